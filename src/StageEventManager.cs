/*
 * Hands the stage's events to everything subscribed to onStageEvent. The sender is the object
 * that raised the event, such as an obstacle's trigger.
 */
using UnityEngine;

public class StageEventManager : MonoBehaviour
{
    public delegate void EventDelegate(MonoBehaviour sender, StageEvent e);

    public event EventDelegate onStageEvent;

    private static StageEventManager s_instance;

    public static StageEventManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(StageEventManager)) as StageEventManager;
            }
            return s_instance;
        }
    }

    public void DispatchEvent(MonoBehaviour sender, StageEvent e)
    {
        if (onStageEvent != null)
        {
            onStageEvent(sender, e);
        }
    }
}
