/*
 * An event raised by the stage during a round.
 */
public enum EStageEvent
{
    IntroFinished,
    CharacterObstacleEntered,
    CharacterRaceFinished
}

public class StageEvent
{
    private EStageEvent m_type;

    public StageEvent(EStageEvent type)
    {
        m_type = type;
    }

    public EStageEvent Type
    {
        get { return m_type; }
    }
}
