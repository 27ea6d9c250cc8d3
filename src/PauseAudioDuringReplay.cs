/*
 * Pauses this object's AudioSource while a replay plays and resumes it with Play when the replay
 * stops, subscribing to the replay event in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Audio/PauseAudioDuringReplay")]
public class PauseAudioDuringReplay : MonoBehaviour
{
    #region MonoBehaviour

    private void Awake()
    {
        Replay.OnReplayPlaying += OnReplayPlaying;
    }

    private void OnDestroy()
    {
        Replay.OnReplayPlaying -= OnReplayPlaying;
    }

    private void OnReplayPlaying(bool _playing)
    {
        if (_playing)
        {
            this.audio.Pause();
        }
        else
        {
            this.audio.Play();
        }
    }

    #endregion
}
