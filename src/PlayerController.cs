/*
 * Runs the player's state machine: one StateBehaviour per PlayerBehaviour, in m_stateBehaviours
 * by state. ChangeState exits and disables the old state's behaviour, then enables and enters the
 * new one's. HatPowerup is the worn hat's powerup, if any.
 */
using UnityEngine;

public enum PlayerBehaviour
{
    eDiveJogStart,
    eDiveJumpStart,
    eWipeout
}

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private StateBehaviour[] m_stateBehaviours = new StateBehaviour[0];
    [SerializeField]
    private PlayerBehaviour m_currentState;
    [SerializeField]
    private Powerup m_hatPowerup;

    public PlayerBehaviour CurrentState
    {
        get { return m_currentState; }
    }

    public Powerup HatPowerup
    {
        get { return m_hatPowerup; }
    }

    public void ChangeState(PlayerBehaviour state)
    {
        StateBehaviour old = GetStateBehaviour(m_currentState);
        if (old != null)
        {
            old.ExitState();
            old.enabled = false;
        }

        m_currentState = state;

        StateBehaviour next = GetStateBehaviour(state);
        if (next != null)
        {
            next.enabled = true;
            next.EnterState();
        }
    }

    private StateBehaviour GetStateBehaviour(PlayerBehaviour state)
    {
        return (int)state < m_stateBehaviours.Length ? m_stateBehaviours[(int)state] : null;
    }
}
