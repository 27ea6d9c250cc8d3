/*
 * Scores the character's progress along the course in chunks: the distance run in x since the
 * chunk began earns GameManager's LevelScoreValue progress score.
 */
using UnityEngine;

public class TimingScores : MonoBehaviour
{
    private float m_chunkStart;

    private void Start()
    {
        m_chunkStart = transform.position.x;
    }

    public void FinishProgressScore()
    {
        LevelScoreValue scores = GameManager.Instance.GetComponent<LevelScoreValue>();
        int points = scores.GetProgressScore(transform.position.x - m_chunkStart);
        if (points > 0)
        {
            StageStateMachine.Instance.Score("survivor", "Survivor", points);
        }
        m_chunkStart = transform.position.x;
    }
}
