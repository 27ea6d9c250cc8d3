/*
 * Holds the level's sounds.
 */
using UnityEngine;

/// <summary>
/// Exposes the level's comedy sound clip, taken from its serialized RandomSound, through an
/// Instance that is found in the scene on first access and then cached.
/// </summary>
public class LevelSoundManager : MonoBehaviour
{
    [SerializeField]
    private RandomSound m_sounds;

    private static LevelSoundManager s_instance;

    public static LevelSoundManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                // When no LevelSoundManager is found, Instance returns null and the search runs
                // again on the next access.
                s_instance = FindObjectOfType(typeof(LevelSoundManager)) as LevelSoundManager;
            }
            return s_instance;
        }
    }

    public AudioClip ComedySound
    {
        get { return m_sounds.ComedySound; }
    }
}
