/*
 * Front-end helpers shared by the screens.
 */
using System;

public static class UI
{
    private const float c_buttonPressDelay = 0.2f;

    /// <summary>
    /// Returns how long, in seconds, a screen waits after a button press before acting on it.
    /// </summary>
    public static float HandleButtonPress()
    {
        return c_buttonPressDelay;
    }

    /// <summary>
    /// True when the last daily gift was collected on the calendar day before now.
    /// </summary>
    public static bool CollectedPrizeYesterday(DateTime now)
    {
        return GameManager.Instance.m_userData.m_giftTime2.Date == now.Date.AddDays(-1);
    }
}
