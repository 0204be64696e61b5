/*
 * Describes one track segment: its type, length, stop point, items and junction splines, and
 * passes snow and rockslide hits on to GameManager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;

using DG.Tweening;

public class Tile : MonoBehaviour
{
    [field: SerializeField] public TileType tileType {get; set;}
    /// <summary>
    /// TileSpawner places neighbouring tiles center to center using half of this value from each.
    /// </summary>
    [field: SerializeField] public float length {get; set;}
    public Transform nextStop;
    public Item[] itemList;
    public GameManager gameManager;
    [field: SerializeField] public GameObject tutorialText {get; private set;} = null;

    public bool trainCarBought {get; set;} = false;
    public bool isJunction = false;

    public SplineContainer LeftSpline;
    public SplineContainer RightSpline;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SnowTriggered()
    {
        gameManager.SnowHit();
    }

    public void RockslideHit(TrainCar trainCarScript)
    {
        gameManager.RockslideHit(trainCarScript);
    }
}
