/*
 * A round of the game: its kind, whether it has been played and its best time.
 */
using UnityEngine;

public enum ERoundType
{
    Knockout,
    WipeoutZone
}

[System.Serializable]
public class LevelData
{
    public ERoundType m_type;
    public bool m_isPlayed;
    [SerializeField]
    private float m_bestTime;

    public float BestTime
    {
        get { return m_bestTime; }
        set { m_bestTime = value; }
    }
}
