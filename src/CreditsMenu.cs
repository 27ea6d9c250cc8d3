/*
 * Builds a scrolling credits page from the text resource Misc/credits and then scrolls it to the
 * end on its own. ParseCreditsText turns the lines into groups of roles, each role holding a list
 * of names. Start adds one title item per group, then, for each role, a subtitle item and one text
 * item with the names joined by line breaks. After about two seconds, Update starts a linear
 * scroll to the end whenever the list has stopped moving short of the end. That scroll's duration
 * scales with the remaining distance and the item count.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditsMenu : UIPage
{
    private class CreditsGroup
    {
        public class RolePair {
            public string name;
            public List<string> person;
        };

        public string name;
        public List<RolePair> roles;
    };

    public UIScrollList m_scroller;
	public float m_scrollSpeed;
    public GameObject m_titlePrefab;
    public GameObject m_subTitlePrefab;
    public GameObject m_textPrefab;
    
    float         m_prevPos;
    float         m_initDelay;
    List<CreditsGroup> m_credGroups;
    
	public void Start()
	{
        ParseCreditsText();
        GameObject obj;
        foreach(CreditsGroup groups in m_credGroups)
        {
            obj = Instantiate(m_titlePrefab) as GameObject;
            // The leading and trailing line breaks add space above and below each group title.
            obj.GetComponentInChildren<SpriteText>().Text = "\n"+ groups.name +"\n";
            m_scroller.AddItem(obj);

            foreach (CreditsGroup.RolePair roles in groups.roles)
            {
                obj = Instantiate(m_subTitlePrefab) as GameObject;
                obj.GetComponentInChildren<SpriteText>().Text = roles.name;
                m_scroller.AddItem(obj);

                string content = string.Empty;
                foreach (string name in roles.person)
                {
                    content += name;
                    content += "\n";
                }

                obj = Instantiate(m_textPrefab) as GameObject;
                obj.GetComponentInChildren<SpriteText>().Text = content;
                m_scroller.AddItem(obj);
            }
        }

		ShowBackButton(true, false);
        // The negative delay counts up in Update, and scrolling starts once it reaches zero, about
        // two seconds after Start.
        m_initDelay = -2.0f;
        m_prevPos = 0.0f;
        // Nudges the list off the very top, then animates it back to the first item over one
        // second.
        m_scroller.ScrollListTo(0.01f);
        m_scroller.ScrollToItem(0, 1.0f);
	}

    public void Update()
    {
        if (m_initDelay < 0.0f)
            m_initDelay += Time.deltaTime;

        // A new scroll is issued only when the position has not changed since the last frame, so a
        // running scroll or a drag is not restarted each frame, and scrolling resumes once a drag
        // stops.
        if(m_initDelay >= 0.0f)
            if (m_prevPos >= m_scroller.ScrollPosition - float.Epsilon && m_prevPos <= m_scroller.ScrollPosition + float.Epsilon && m_scroller.ScrollPosition < 1.0f)
            {
                // The duration is m_scrollSpeed times the remaining fraction times the item count:
                // at speed 0.5, position 0.2 and 30 items it is 0.5 × 0.8 × 30 = 12 seconds.
                m_scroller.ScrollToItem(m_scroller.Count - 1, (m_scrollSpeed * (1.0f - m_scroller.ScrollPosition)) * m_scroller.Count);
                m_scroller.ScrollToPos(1, (m_scrollSpeed * (1.0f - m_scroller.ScrollPosition)) * m_scroller.Count, EZAnimation.EASING_TYPE.Linear);
            }

        m_prevPos = m_scroller.ScrollPosition;
    }

    private void ParseCreditsText()
    {
        TextAsset text = Resources.Load("Misc/credits") as TextAsset;

        string txt = text.text;
        string[] lines = txt.Split('\n');

        m_credGroups = new List<CreditsGroup>();

        CreditsGroup curGroup = null;
        CreditsGroup.RolePair curRole = null;

        foreach (string line in lines)
        {
            // Leading tabs are removed and the line is split at '=' into a keyword and a value, so
            // a line Role=Art gives a role named Art.
            string[] parts = line.TrimStart('\t').Split('=');

            if (parts[0] == "Group")
            {
                curGroup = new CreditsGroup();
                curGroup.name = parts[1];
                curGroup.roles = new List<CreditsGroup.RolePair>();
                m_credGroups.Add(curGroup);
            }
            else if (parts[0] == "Role")
            {
                // A role before any group is logged and skipped.
                if (LogParseWarning(curGroup == null, "Cannot add role to as no group exists"))
                    continue;

                curRole = new CreditsGroup.RolePair();
                curRole.name = parts[1];
                curRole.person = new List<string>();
                curGroup.roles.Add(curRole);
            }
            else if (parts[0] == "Name")
            {
                // A name before any role is logged and skipped.
                if (LogParseWarning(curRole == null, "Cannot add name as no Role exists"))
                    continue;

                curRole.person.Add(parts[1]);
            }
            else
            {
                // Any other keyword, a blank line included, only logs a warning and the line is
                // ignored.
                LogParseWarning(true, "Error parsing credits, incorrect format: Line " + line);
            }
        }

        // The parsed strings stay usable after the asset is unloaded.
        Resources.UnloadAsset(text);
    }

    /// <summary>
    /// Logs msg only when cond holds and returns cond, so a caller can log and skip with a single
    /// test.
    /// </summary>
    bool LogParseWarning(bool cond, string msg)
    {
        if (cond)
            Debug.LogWarning(msg);
        return cond;
    }    

}
