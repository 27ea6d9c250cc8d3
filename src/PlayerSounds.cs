/*
 * Plays the character's own sounds through its audio source.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    [SerializeField]
    private RandomSound m_wipeoutSounds;

    public void Wipeout()
    {
        AudioClip clip = m_wipeoutSounds.Sound;
        if (audio != null && clip != null)
        {
            audio.PlayOneShot(clip);
        }
    }
}
