/*
 * Switches between the front end's pages: Transition shows the page's object after a delay and
 * hides the others. m_pages holds the page objects in ePages order.
 */
using System.Collections.Generic;
using UnityEngine;

public class FrontendManager : MonoBehaviour
{
    public enum ePages
    {
        MainMenu
    }

    [SerializeField]
    private List<GameObject> m_pages = new List<GameObject>();

    private ePages m_nextPage;

    private static FrontendManager s_instance;

    public static FrontendManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(FrontendManager)) as FrontendManager;
            }
            return s_instance;
        }
    }

    public void Transition(ePages page, float delay)
    {
        m_nextPage = page;
        Invoke("ShowNextPage", delay);
    }

    private void ShowNextPage()
    {
        for (int i = 0; i < m_pages.Count; ++i)
        {
            m_pages[i].SetActiveRecursively(i == (int)m_nextPage);
        }
    }
}
