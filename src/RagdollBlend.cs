/*
 * Switches the character between its animation and its ragdoll. The last one to wake is the
 * active player. The stand-in engine has no physics, so the ragdoll is the character's own pose
 * and layer collisions are not changed.
 */
using UnityEngine;

public class RagdollBlend : MonoBehaviour
{
    public static RagdollBlend activePlayer;

    private void Awake()
    {
        activePlayer = this;
    }

    public Vector3 GetCameraTarget()
    {
        return transform.position;
    }

    /// <summary>
    /// While ragdolled, the character's animation no longer drives it.
    /// </summary>
    public void Ragdoll(bool on, float blendTime)
    {
        Animation animation = GetComponentInChildren<Animation>();
        if (animation != null)
        {
            animation.enabled = !on;
        }
    }

    public static void SetGhostIgnoreLayerCollision(bool ignore)
    {
    }

    private void EnterWipeoutState()
    {
        StageStateMachine.Instance.m_hasCharacterWipedout = true;
    }
}
