/*
 * The in-game HUD: the race time, counted from the stage's IntroFinished event, and the powerup
 * button.
 */
using UnityEngine;

public class MainHUD : MonoBehaviour
{
    [SerializeField]
    private UIButton m_powerupButton;

    private float m_startTime = -1f;

    private void Start()
    {
        StageEventManager.Instance.onStageEvent += HandleStageEvent;
    }

    private void HandleStageEvent(MonoBehaviour sender, StageEvent e)
    {
        if (e.Type == EStageEvent.IntroFinished)
        {
            m_startTime = Time.time;
        }
    }

    /// <summary>
    /// Seconds since the intro finished; 0 before it has.
    /// </summary>
    public float RaceTime
    {
        get { return m_startTime < 0f ? 0f : Time.time - m_startTime; }
    }

    public void EnablePowerupButton(bool enable)
    {
        m_powerupButton.controlIsEnabled = enable;
    }
}
