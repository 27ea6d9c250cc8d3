/*
 * Shows and hides a character-select buy button by playing show or hide animation clips and
 * switching its child UIButton on or off. Callers use the static ShowBuyButton and HideBuyButton
 * entry points with a GameObject, which find this component and forward to the private instance
 * methods. A non-immediate hide plays the hide clip and, after the clip's length, moves the button
 * far off screen instead of deactivating it. Showing cancels any pending move, so a show during
 * the hide animation is not undone later.
 */
using UnityEngine;

public class CharacterSelectBuyButton : MonoBehaviour
{
    public AnimationClip ShowAnim;
    public AnimationClip HideAnim;

    private void Awake()
    {
        // AnimationClip.length ignores this speed, so a 0.5 s clip now plays in 0.25 s while the
        // delayed move in _hideBuyButton still waits 0.5 s.
        base.animation[ShowAnim.name].speed *= 2;
        base.animation[HideAnim.name].speed *= 2;
    }

    // PlayAnim
    public void PlayAnim(AnimationClip anim)
    {
        // Does nothing without an Animation component or a clip; assigning the clip first makes
        // Play() start that clip.
        if (base.animation != null && anim != null)
        {
            base.animation.clip = anim;
            base.animation.Play();
        }
    }

    //ShowBuyButton
    public static void ShowBuyButton(GameObject obj, bool show) { ShowBuyButton(obj, show, false); }
    public static void ShowBuyButton(GameObject obj, bool show, bool immediate)
    {
        if (show)
        {
            ShowBuyButton(obj);
        }
        else
        {
            HideBuyButton(obj, immediate);
        }
    }

    public static void ShowBuyButton(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // Reactivates the object and all its children before the button is enabled and the show
        // clip plays.
        obj.SetActiveRecursively(true);

        UIButton uibutton = obj.GetComponentInChildren<UIButton>();
        if (uibutton)
        {
            uibutton.controlIsEnabled = true;
        }

        CharacterSelectBuyButton charbuybutton = obj.GetComponent<CharacterSelectBuyButton>();

        if (charbuybutton)
        {
            charbuybutton._showBuyButton();
        }
    }

    private void _showBuyButton()
    {
        // Drops a move queued by an earlier non-immediate hide, so it cannot fire after the button
        // is shown again.
        base.CancelInvoke("_doHideButton");
        PlayAnim(ShowAnim);
    }

    //HideBuyButton

    public static void HideBuyButton(GameObject obj) { HideBuyButton(obj, false); }
    public static void HideBuyButton(GameObject obj, bool immediate)
    {
        if (obj == null)
        {
            return;
        }

        CharacterSelectBuyButton charbuybutton = obj.GetComponent<CharacterSelectBuyButton>();
        UIButton uibutton = obj.GetComponentInChildren<UIButton>();

        // Input stops at once, even while the hide animation is still playing.
        if (uibutton)
        {
            uibutton.controlIsEnabled = false;
        }


        if (charbuybutton)
        {
            charbuybutton._hideBuyButton(immediate);
        }
    }

    private void _hideBuyButton(bool immediate)
    {
        if (immediate)
        {
            _doHideButton();
        }
        else
        {
            PlayAnim(HideAnim);
            // The off-screen move waits one clip length, then runs through _doHideButton.
            base.Invoke("_doHideButton", HideAnim.length);
        }
    }

    private void _doHideButton()
    {
        // The button stays active; it is only placed far to the right of the view.
        base.transform.localPosition = new Vector3(100000, 0, 0);
    }
    /// <summary>
    /// Hook for subclasses to show a shop item; the base version does nothing.
    /// </summary>
    public virtual void SetShopItem(ItemDataBank.ShopItem si)
    {
    }
}
