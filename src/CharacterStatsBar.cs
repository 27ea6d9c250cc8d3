/*
 * Lights the first numStars stars of a bar by playing their first animation and returns the rest
 * to their static frame.
 */
using UnityEngine;

public class CharacterStatsBar : MonoBehaviour
{
    public PackedSprite[] m_stars;

    public void SetNumStars(int numStars)
    {
        for (int i = 0; i < m_stars.Length; i++)
        {
            // Values above the array length light every star; zero or negative values light none.
            if (i < numStars)
            {
                m_stars[i].PlayAnim(0);
            }
            else
            {
                m_stars[i].RevertToStatic();
            }
        }
    }
}
