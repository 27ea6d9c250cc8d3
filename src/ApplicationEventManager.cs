/*
 * Hands application events on. The analytics service that would receive them is not part of the
 * game, so each event is logged.
 */
using UnityEngine;

public class ApplicationEventManager
{
    private static ApplicationEventManager s_instance;

    public static ApplicationEventManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ApplicationEventManager();
            }
            return s_instance;
        }
    }

    public void DispatchEvent(AppEvent appEvent)
    {
        Debug.Log("AppEvent " + appEvent.m_type + ": " + string.Join(", ", appEvent.m_data));
    }
}
