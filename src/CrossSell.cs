/*
 * Fills a panel promoting other games from GameManager's MoreGames list and opens a game's link
 * when its go button is pressed. Start maps icon names to textures, then fills each panel in order
 * with one entry's title, description, icon and URL, deactivating panels beyond the list. If the
 * list is empty, the panels keep what they were authored with. ButtonPress records the focused
 * control, and after the delay UI.HandleButtonPress returns, OpenLink opens the matching panel's
 * URL, or shows a no-network popup when offline. Cancel goes back to the main menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrossSell : MonoBehaviour
{
    [SerializeField]
    private List<Panel> m_panels;
    [SerializeField]
    private List<GameIcon> m_icons;

    private Dictionary<string, Texture> m_iconsMap;

    private Transform m_pressedButton;

    private void Start()
    {
        m_iconsMap = new Dictionary<string, Texture>();

        foreach (GameIcon icon in m_icons)
        {
            // If two icons share a name, the later one replaces the earlier.
            m_iconsMap[icon.name] = icon.icon;
        }

        List<GameManager.MoreGamesData> moreGames = GameManager.Instance.MoreGames;

        if (moreGames.Count > 0)
        {
            for (int i = 0; i < m_panels.Count; ++i)
            {
                if (i < moreGames.Count)
                {
                    SpriteText text = GetComponentInChild<SpriteText>(m_panels[i].gameObj, "GameSlot_Art/GameTitle");
                    text.Text = moreGames[i].name;

                    text = GetComponentInChild<SpriteText>(m_panels[i].gameObj, "GameSlot_Art/ItemDescriptionText");
                    text.Text = moreGames[i].descr;

                    Renderer renderer = GetComponentInChild<Renderer>(m_panels[i].gameObj, "GameSlot_Art/GameIconSlot");
                    // Icon names with no matching entry use the texture registered as defaultIcon.
                    renderer.material.mainTexture = m_iconsMap.ContainsKey(moreGames[i].icon) ? m_iconsMap[moreGames[i].icon] : m_iconsMap["defaultIcon"];

                    m_panels[i].url = moreGames[i].url;
                }
                else
                {
                    // With three panels and two games, only the third panel is hidden.
                    m_panels[i].gameObj.SetActiveRecursively(false);
                }
            }
        }

        SpriteText title = transform.Find("DescriptionPanel/ItemTitleText").GetComponent<SpriteText>();
        title.Text = Language.Get("MORE_GAMES_TITLE");

        SpriteText descr = transform.Find("DescriptionPanel/ItemDescriptionText").GetComponent<SpriteText>();
        descr.Text = Language.Get("MORE_GAMES_DESCR");
    }

    private void ButtonPress()
    {
        // The focus is read now because OpenLink runs only after the button-press delay.
        m_pressedButton = UIManager.instance.FocusTransform;
        Invoke("OpenLink", UI.HandleButtonPress());
    }

    private void OpenLink()
    {
        foreach (Panel panel in m_panels)
        {
            Transform gameButton = panel.gameObj.transform.Find("ButtonContainer/GoButton");

            // A panel matches when the focused control's parent is its GoButton; if no panel
            // matches, nothing opens.
            if (gameButton == m_pressedButton.transform.parent)
            {
                // The stored URL is a format string: {0} receives a fixed string and {1} the
                // MELSAVIAUtils.ODIN value.
                string url = string.Format(panel.url, "wipeout", MELSAVIAUtils.ODIN);

                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    Debug.Log("Opening URL: " + url);
                    Application.OpenURL(url);
                }
                else
                {
                    DialogueManager.DisplayPopup("NoNet");
                }

                break;
            }
        }
    }

    private T GetComponentInChild<T>(GameObject parent, string childname) where T:Component
    {
        // Returns null when no child exists at that path or when the child has no T component.
        Transform child = parent.transform.FindChild(childname);

        if (child != null)
        {
            return child.GetComponent<T>();
        }

        return null;
    }

    private void Cancel()
    {
        // Waits for the same button-press delay that ButtonPress uses before changing page.
        FrontendManager.Instance.Transition(FrontendManager.ePages.MainMenu, UI.HandleButtonPress());
    }

    /// <summary>
    /// A panel object paired with its URL format string, which Start overwrites from MoreGames.
    /// </summary>
    [Serializable]
    class Panel
    {
        public GameObject gameObj;
        public string url = string.Empty;
    }

    /// <summary>
    /// Inspector entry that maps an icon name, matched against MoreGames icon names, to a texture.
    /// </summary>
    [Serializable]
    class GameIcon
    {
        public Texture icon;
        public string name = string.Empty;
    }
}
