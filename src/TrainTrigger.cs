using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Calls trainEvent once, when the first train car body enters this trigger.
/// </summary>
public class TrainTrigger : MonoBehaviour
{
    public UnityEvent trainEvent;

    bool triggered = false;

    void OnTriggerEnter(Collider other)
    {
        if(!triggered && other.tag.Equals("Train Car Body"))
        {
            triggered = true;
            trainEvent.Invoke();
        }
    }
}
