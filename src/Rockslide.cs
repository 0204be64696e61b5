/*
 * Holds a rock still until TriggerListener fires, then releases it with an impulse after a random
 * delay, and reports the first train car it hits to its Tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rockslide : MonoBehaviour
{
    public Tile tile;
    public Rigidbody rock;
    public Animator animator;
    public float force;

    bool alreadyHit = false;
    // Start is called before the first frame update
    void Start()
    {
        rock.isKinematic = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TriggerListener()
    {
        StartCoroutine(enableRock());
    }

    private IEnumerator enableRock()
    {
        float randomNum = Random.Range(0, 100);
        // Random.Range with int arguments yields 0 to 99, so the delay runs from 0 to 0.99 s.
        yield return new WaitForSeconds(randomNum / 100f);
        rock.isKinematic = false;
        rock.AddForce(new Vector3(-1, -4, 0) * force, ForceMode.Impulse);
    }

    public void OnCollisionEnter(Collision collision)
    {
        if(!alreadyHit && collision.transform.tag.Equals("Train Car Body"))
        {
            animator.SetBool("Fade", true);
            tile.RockslideHit(collision.transform.GetComponentInParent<TrainCar>());
            // This is set after reporting, so later contacts from the same rock are ignored.
            alreadyHit = true;
        }
    }
}
