/*
 * The replay's screen: its play button shows while the user scrubs, and pressing it resumes the
 * replay.
 */
using UnityEngine;

public class ReplayScreen : MonoBehaviour
{
    [SerializeField]
    private GameObject m_playButton;

    public void ShowPlayButton(bool show)
    {
        m_playButton.SetActiveRecursively(show);
    }

    private void OnPlayPressed()
    {
        WipeoutBehaviour wipeout = FindObjectOfType(typeof(WipeoutBehaviour)) as WipeoutBehaviour;
        if (wipeout)
        {
            wipeout.ResumeFromReplayPause();
        }
    }
}
