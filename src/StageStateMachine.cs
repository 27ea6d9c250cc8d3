/*
 * Holds the round in play: its course, HUD and character, the obstacle the character last
 * entered and the round's score. Score adds points, scaled by the wipeout penalty, and logs them.
 * It follows obstacles from the stage's CharacterObstacleEntered events, whose sender sits under
 * the obstacle's object.
 */
using UnityEngine;

public class StageStateMachine : MonoBehaviour
{
    /// <summary>
    /// Multiplier on scored points; wipeouts halve it and finishing an obstacle restores it.
    /// </summary>
    public float m_scorePenalty = 1.0f;
    public bool m_hasCharacterWipedout;
    public int m_roundScore;

    [SerializeField]
    private CourseDescriptor m_courseDescriptor;
    [SerializeField]
    private GameObject m_hud;
    [SerializeField]
    private GameObject m_character;

    private GameObject m_currentObstacle;
    private int m_obstacleIndex = -1;

    private static StageStateMachine s_instance;

    public static StageStateMachine Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(StageStateMachine)) as StageStateMachine;
            }
            return s_instance;
        }
    }

    public CourseDescriptor CourseDescriptor
    {
        get { return m_courseDescriptor; }
    }

    public GameObject HUD
    {
        get { return m_hud; }
    }

    public GameObject Character
    {
        get { return m_character; }
    }

    public GameObject CurrentObstacle
    {
        get { return m_currentObstacle; }
    }

    public int ObstacleIndex
    {
        get { return m_obstacleIndex; }
    }

    private void Awake()
    {
        // Subscribing in Awake puts this ahead of handlers added in Start, so they see the
        // obstacle just entered.
        StageEventManager.Instance.onStageEvent += HandleStageEvent;
    }

    private void HandleStageEvent(MonoBehaviour sender, StageEvent e)
    {
        if (e.Type == EStageEvent.CharacterObstacleEntered && sender.transform.parent.gameObject != m_currentObstacle)
        {
            m_currentObstacle = sender.transform.parent.gameObject;
            ++m_obstacleIndex;
        }
    }

    public void Score(string id, string name, int points)
    {
        int scored = Mathf.FloorToInt(points * m_scorePenalty);
        m_roundScore += scored;
        Debug.Log("Score " + name + " (" + id + "): " + scored);
    }
}
