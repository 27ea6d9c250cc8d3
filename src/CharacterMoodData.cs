/*
 * The character model's look; SetShowHat shows or hides its hat.
 */
using UnityEngine;

public class CharacterMoodData : MonoBehaviour
{
    [SerializeField]
    private GameObject m_hat;

    public void SetShowHat(bool show)
    {
        if (m_hat != null)
        {
            m_hat.SetActiveRecursively(show);
        }
    }
}
