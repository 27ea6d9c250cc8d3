/*
 * Records how long the character has played and the sounds played on the way, and plays them
 * back: while Playing, Position moves by PlaySpeed per second within 0..ReplayLength, and each
 * recorded sound plays again when Position passes its time. Starting and stopping playback raise
 * OnReplayPlaying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Replay : MonoBehaviour
{
    private class SoundPlay
    {
        public float time;
        public AudioClip clip;
    }

    public static event Action<bool> OnReplayPlaying;

    private static bool s_playing;

    private float m_playSpeed = 0.5f;
    private float m_position;
    private float m_replayLength;
    private List<SoundPlay> m_sounds = new List<SoundPlay>();

    public static bool Playing
    {
        get { return s_playing; }
    }

    public float PlaySpeed
    {
        get { return m_playSpeed; }
        set { m_playSpeed = value; }
    }

    public float Position
    {
        get { return m_position; }
    }

    public float ReplayLength
    {
        get { return m_replayLength; }
    }

    public void RegisterSoundPlay(AudioClip clip)
    {
        SoundPlay sound = new SoundPlay();
        sound.time = m_replayLength;
        sound.clip = clip;
        m_sounds.Add(sound);
    }

    public void StartPlayback()
    {
        m_position = 0f;
        SetPlaying(true);
    }

    public void StopPlayback()
    {
        SetPlaying(false);
    }

    private void SetPlaying(bool playing)
    {
        s_playing = playing;
        if (OnReplayPlaying != null)
        {
            OnReplayPlaying(playing);
        }
    }

    private void Update()
    {
        if (!s_playing)
        {
            m_replayLength += Time.deltaTime;
            return;
        }

        float previous = m_position;
        m_position = Mathf.Clamp(m_position + m_playSpeed * Time.deltaTime, 0f, m_replayLength);

        foreach (SoundPlay sound in m_sounds)
        {
            if (sound.time > previous && sound.time <= m_position)
            {
                AudioSource.PlayClipAtPoint(sound.clip, transform.position);
            }
        }
    }

    private void OnDestroy()
    {
        if (s_playing)
        {
            StopPlayback();
        }
    }
}
