/*
 * Keeps each achievement's progress by id with PlayerPrefs. No platform achievement service is
 * reported to.
 */
using UnityEngine;

public class AchievementManager
{
    private const string c_keyPrefix = "Achievements.";

    private static AchievementManager s_instance;

    public static AchievementManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AchievementManager();
            }
            return s_instance;
        }
    }

    public void UpdateProgress(string id, int amount)
    {
        SetProgress(id, PlayerPrefs.GetInt(c_keyPrefix + id, 0) + amount);
    }

    public void SetProgress(string id, int progress)
    {
        PlayerPrefs.SetInt(c_keyPrefix + id, progress);
    }
}
