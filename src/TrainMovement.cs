/*
 * Moves one car by coroutines, keeping moving true from the start of a move to its end, so a
 * caller can wait until no car is moving. A straight move steps toward the point by speed times
 * deltaTime each frame. A branch move first drives the car to the spline's start, plays the guide,
 * copies the guide's position every frame until the guide reaches the spline's end, destroys the
 * guide and then drives straight to the end point.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Splines;

/// <summary>
/// Moves one train car, in straight lines or along a branch behind its own spline guide.
/// </summary>
public class TrainMovement : MonoBehaviour
{
    public bool moving {get; private set;} = false;

    public void MoveToPoint(Vector3 point, float speed)
    {
        StartCoroutine(MoveTo(point, speed));
    }

    public void MoveOnSpline(Vector3 startPos, Vector3 endPos, SplineAnimate splineGuide, float speed, Vector3 splineEndPos)
    {
        StartCoroutine(FollowSpline(startPos, endPos, splineGuide, speed, splineEndPos));
    }

    IEnumerator MoveTo(Vector3 point, float speed)
    {
        moving = true;
        // Exact equality ends the loop because MoveTowards lands on the target once it is within
        // one step.
        while(transform.position != point)
        {
            transform.position = Vector3.MoveTowards(transform.position, point, speed * Time.deltaTime);
            yield return null;
        }
        moving = false;
    }

    IEnumerator FollowSpline(Vector3 startPos, Vector3 endPos, SplineAnimate splineGuide, float speed, Vector3 splineEndPos)
    {
        yield return MoveTo(startPos, speed);
        // Set again because the MoveTo before it cleared the flag on arrival.
        moving = true;
        splineGuide.Play();
        // The loop ends only when the guide stands exactly on splineEndPos, so that must be the
        // spline's last knot in world space.
        while(splineGuide.transform.position != splineEndPos)
        {
            yield return null;
            transform.position = splineGuide.transform.position;
        }
        Destroy(splineGuide.gameObject);
        yield return MoveTo(endPos, speed);
    }
}
