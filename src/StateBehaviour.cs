/*
 * Base of the player's state behaviours. Awake finds the character's parts: its ragdoll,
 * animation, platform movement and controller. CheckForOutOfWorldWipeout sends the character into
 * the wipeout state once it falls below the world's floor.
 */
using UnityEngine;

public class StateBehaviour : MonoBehaviour
{
    [SerializeField]
    protected float m_outOfWorldHeight = -50f;

    protected RagdollBlend m_Ragdoll;
    protected Animation m_Animator;
    protected PlatformCharacter m_Platformer;
    private PlayerController m_controller;

    public PlayerController Controller
    {
        get { return m_controller; }
    }

    private void Awake()
    {
        m_Ragdoll = GetComponentInChildren<RagdollBlend>();
        m_Animator = GetComponentInChildren<Animation>();
        m_Platformer = GetComponentInChildren<PlatformCharacter>();
        m_controller = GetComponentInChildren<PlayerController>();
    }

    public virtual void EnterState()
    {
    }

    public virtual void ExitState()
    {
    }

    public virtual void OnStrongPhysicsHit()
    {
    }

    public virtual void OnWeakPhysicsHit(int direction, int height)
    {
    }

    protected void CheckForOutOfWorldWipeout()
    {
        if (m_Platformer.transform.position.y < m_outOfWorldHeight && m_controller.CurrentState != PlayerBehaviour.eWipeout)
        {
            m_controller.ChangeState(PlayerBehaviour.eWipeout);
        }
    }
}
