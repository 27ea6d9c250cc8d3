/*
 * Stand-in for the EZGUI interface library, not the library itself: the controls the screens use,
 * keeping the state the screens set. The host's part presses a control by setting
 * UIManager.instance.FocusTransform and sending the press message, as EZGUI would.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public string Text = string.Empty;
}

public class UIButton : MonoBehaviour
{
    public bool controlIsEnabled = true;
}

/// <summary>
/// A sprite that plays one of its animations by index or shows its static frame (PlayingAnim -1).
/// </summary>
[RequireComponent(typeof(Renderer))]
public class PackedSprite : MonoBehaviour
{
    public float width;
    public float height;
    public int defaultAnim;
    int m_playingAnim = -1;

    public int PlayingAnim
    {
        get { return m_playingAnim; }
    }

    public void PlayAnim(int index)
    {
        m_playingAnim = index;
    }

    public void RevertToStatic()
    {
        m_playingAnim = -1;
    }

    public void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }
}

/// <summary>
/// A list of items under its transform, with a scroll position from 0 (first item) to 1 (last).
/// Timed scrolls move the position linearly in Update; ScrollListTo moves it at once and ends them.
/// </summary>
public class UIScrollList : MonoBehaviour
{
    List<GameObject> m_items = new List<GameObject>();
    float m_scrollFrom;
    float m_scrollTo;
    float m_scrollTime;
    float m_scrollElapsed;
    bool m_scrolling;

    public int Count
    {
        get { return m_items.Count; }
    }

    public float ScrollPosition { get; private set; }

    public void AddItem(GameObject item)
    {
        item.transform.parent = transform;
        m_items.Add(item);
    }

    public void ScrollListTo(float pos)
    {
        m_scrolling = false;
        ScrollPosition = Mathf.Clamp01(pos);
    }

    public void ScrollToItem(int index, float scrollTime)
    {
        ScrollToPos(Count > 1 ? (float)index / (Count - 1) : 0f, scrollTime, EZAnimation.EASING_TYPE.Linear);
    }

    public void ScrollToPos(float pos, float scrollTime, EZAnimation.EASING_TYPE easing)
    {
        ScrollListTo(scrollTime > 0f ? ScrollPosition : pos);
        m_scrollFrom = ScrollPosition;
        m_scrollTo = Mathf.Clamp01(pos);
        m_scrollTime = scrollTime;
        m_scrollElapsed = 0f;
        m_scrolling = scrollTime > 0f;
    }

    private void Update()
    {
        if (m_scrolling)
        {
            m_scrollElapsed += Time.deltaTime;
            ScrollPosition = Mathf.Lerp(m_scrollFrom, m_scrollTo, m_scrollElapsed / m_scrollTime);
            m_scrolling = m_scrollElapsed < m_scrollTime;
        }
    }
}

public class UIManager
{
    public static readonly UIManager instance = new UIManager();

    /// <summary>
    /// The control that got the last press.
    /// </summary>
    public Transform FocusTransform;
}

public class EZAnimation
{
    public enum EASING_TYPE { Linear }
}
