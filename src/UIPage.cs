/*
 * A front-end page with a back button it can show or hide.
 */
using UnityEngine;

public class UIPage : MonoBehaviour
{
    [SerializeField]
    protected GameObject m_backButton;

    /// <summary>
    /// Pages here have no transition animation, so a change is always immediate.
    /// </summary>
    public void ShowBackButton(bool show, bool immediate)
    {
        if (m_backButton != null)
        {
            m_backButton.SetActiveRecursively(show);
        }
    }
}
