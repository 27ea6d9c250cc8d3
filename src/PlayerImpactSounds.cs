/*
 * Plays an impact clip when a player ragdoll part hits this object hard enough. It also registers
 * a clip with the active character's Replay. Hits during replay playback are ignored, and a
 * cooldown separates successive sounds.
 */
using UnityEngine;

public class PlayerImpactSounds : MonoBehaviour
{
    [SerializeField]
    AudioClip m_impactSound;

    [SerializeField]
    AudioClip m_impactSoundReplay;

    [SerializeField]
    float m_impactMagnitude;

    [SerializeField]
    AudioSource m_audioSource;

    float m_lastImpact = 0f;

    [SerializeField]
    float m_timeDelay = 0.1f;
    public void Awake()
    {
        // Seeding with the Awake time means no impact sound can play during the first m_timeDelay
        // seconds.
        m_lastImpact = Time.time;
    }

    public void OnCollisionEnter(Collision collisionInfo)
    {
        if (!Replay.Playing && Time.time - m_lastImpact > m_timeDelay)
        {
            if (collisionInfo.collider.gameObject.layer == LayerMask.NameToLayer("PlayerRagdoll"))
            {
                // Compares squared speeds to avoid a square root; with m_impactMagnitude 3, a
                // relative speed whose square exceeds 9 qualifies.
                if (collisionInfo.relativeVelocity.sqrMagnitude > m_impactMagnitude * m_impactMagnitude)
                {
                    if (m_audioSource == null)
                    {
                        m_audioSource = RagdollBlend.activePlayer.GetComponentInChildren<AudioSource>();
                    }

                    if (m_audioSource == null)
                    {
                        Debug.LogError("Object cannot play impact sound, no audio source");
                        return;
                    }

                    AudioClip clip = m_impactSound;

                    if (clip != null)
                    {
                        AudioSource.PlayClipAtPoint(clip, collisionInfo.contacts[0].point);
                    }


                    // Range(0, 2) returns 0 or 1, so about half the time the level's comedy sound
                    // replaces the impact clip for the replay registration; the clip already
                    // played at the contact point is unchanged.
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        clip = LevelSoundManager.Instance.ComedySound;
                    }

                    if (clip != null)
                    {
                        StageStateMachine.Instance.Character.GetComponent<Replay>().RegisterSoundPlay(clip);
                    }
                    
                    // The cooldown restarts only after a qualifying hit, not on every collision.
                    m_lastImpact = Time.time;
                }
            }
        }
    }
}
