/*
 * Runs a daily-gift slot machine: a reel cycles through gift icons until the lever is pulled,
 * slows over a set number of steps, then lands on a randomly chosen gift that is awarded when the
 * popup closes. IntroAnimFinished builds a weighted pool from the gift list and starts the reel.
 * LeverPress picks a pool entry and starts the slowdown. On the final step, Update swaps a
 * maxed-out hat via IsGiftValid and shows the prize. CloseGiftPopup updates the consecutive-day
 * streak, grants the hat or currency, saves, dispatches an event, and reverses and destroys the
 * popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyGift : MonoBehaviour
{
    /// <summary>
    /// A gift with its hat lookup name, a description key passed to Language.Get, an amount, an
    /// icon material and a type; indexMax − indexMin + 1 is how many pool slots it takes.
    /// </summary>
    [Serializable]
    class Gift
    {
        public enum GiftType { eHat, eCoins, eBucks }

        public string name = string.Empty;
        public string description = string.Empty;
        public int count;
        public int indexMin;
        public int indexMax;
        public Material material;
        public GiftType type;
    }

    [SerializeField]
    private GameObject m_lever;
    [SerializeField]
    private SpriteText m_bottomMessage;

    [SerializeField]
    private float m_flickTime;
    [SerializeField]
    private float m_slowIncrement;
    [SerializeField]
    private int m_stopCount;

    [SerializeField]
    private List<Gift> m_gifts;
    [SerializeField]
    private Gift m_defaultGift;
    [SerializeField]
    private Renderer m_icon;
    [SerializeField]
    private GameObject m_sunRays;
    /// <summary>
    /// Base cap on the pool size, raised by the user's successive-collect count, so gifts later in
    /// m_gifts enter the pool only on longer streaks.
    /// </summary>
    [SerializeField]
    private int m_maxRoll;
    /// <summary>
    /// Upper bound on the streak when it grows in CloseGiftPopup.
    /// </summary>
    [SerializeField]
    private int m_rollModifier;

    [SerializeField]
    private AudioClip m_scrollSfx;
    [SerializeField]
    private AudioClip m_fanfare;
    [SerializeField]
    private AudioClip m_leverGrab;

    /// <summary>
    /// Set when the reel stops and cleared on close; CloseGiftPopup does nothing while it is null,
    /// so closing before the reel stops, or a second time, awards nothing.
    /// </summary>
    private Gift m_awardedGift = null;
    private float m_currTime;
    private List<Gift> m_shuffleList = new List<Gift>();
    private bool m_shuffling;
    private bool m_slowing;
    private bool m_reversing;
    private int m_index;
    private int m_slowingCount;
    private int m_selectedIndex;

    public event Action OnCollected;

    private void Start()
    {
        m_bottomMessage.Text = Language.Get("DAILY_GIFT_MSG");

        m_sunRays.SetActiveRecursively(false);

        GameObject title = transform.Find("TitlePanelExit").gameObject;
        title.SetActiveRecursively(false);
    }

    private void Update()
    {
        if (m_shuffling)
        {
            m_currTime += Time.deltaTime;
            
            // Each step waits m_flickTime plus m_slowIncrement per slowdown step taken: with 0.05
            // and 0.03, the fourth step after the pull waits 0.05 + 0.03 × 3 = 0.14 s.
            float stopTime = m_flickTime + (m_slowIncrement * m_slowingCount);

            if (m_currTime >= stopTime)
            {
                // Subtracting keeps leftover time for the next step instead of discarding it.
                m_currTime -= stopTime;

                // The shown reel index wraps through m_gifts, not the shuffled pool; the pool only
                // decides the final gift.
                if (m_index == m_gifts.Count - 1)
                {
                    m_index = 0;
                }
                else
                {
                    ++m_index;
                }

                if (m_slowing)
                {
                    ++m_slowingCount;
                }

                // After m_stopCount slowdown steps the reel lands on the pool entry picked in
                // LeverPress, not the gift currently shown.
                if (m_slowingCount == m_stopCount)
                {                    
                    Gift g = m_shuffleList[m_selectedIndex];
                    g = IsGiftValid(g);

                    m_icon.material = g.material;
                    SpriteText count = m_icon.transform.parent.FindChild("ItemCount").GetComponent<SpriteText>();
                    // A count of one or less shows no number.
                    count.Text = g.count > 1 ? g.count.ToString() : string.Empty;

                    // Hat descriptions are shown as they are; currency descriptions get the amount
                    // put in place of {0}.
                    if (g.type == Gift.GiftType.eHat)
                    {
                        m_bottomMessage.Text = Language.Get(g.description);
                    }
                    else
                    {
                        m_bottomMessage.Text = string.Format(Language.Get(g.description), g.count);
                    }

                    m_shuffling = false;

                    m_sunRays.SetActiveRecursively(true);
                    animation.Play("DailyGiftPopUpRearSunRay");

                    GameObject title = transform.Find("TitlePanelExit").gameObject;
                    title.SetActiveRecursively(true);                    
                    title.animation.Play();

                    if (audio != null && m_fanfare != null)
                    {
                        audio.PlayOneShot(m_fanfare);
                    }

                    m_awardedGift = g;
                }
                else
                {
                    m_icon.material = m_gifts[m_index].material;
                    SpriteText count = m_icon.transform.parent.FindChild("ItemCount").GetComponent<SpriteText>();
                    count.Text = m_gifts[m_index].count > 1 ? m_gifts[m_index].count.ToString() : string.Empty;

                    if (audio != null && m_scrollSfx != null)
                    {
                        audio.PlayOneShot(m_scrollSfx);
                    }
                }
            }
        }
    }

    private void LeverPress()
    {
        print("LeverPress");
        m_lever.animation.Play();

        m_bottomMessage.Text = string.Empty;

        m_slowing = true;
        m_slowingCount = 0;

        // The integer overload of Random.Range excludes its upper bound, so this is any valid pool
        // index.
        m_selectedIndex = UnityEngine.Random.Range(0, m_shuffleList.Count);

        if (audio != null && m_leverGrab != null)
        {
            audio.PlayOneShot(m_leverGrab);
        }

        // Disabling the lever stops a second pull from restarting the slowdown or picking a new
        // gift.
        UIButton btn = m_lever.GetComponentInChildren<UIButton>();
        btn.controlIsEnabled = false;
    }

    private void IntroAnimFinished()
    {
        // Once CloseGiftPopup has set m_reversing, the pool is not rebuilt and the reel does not
        // restart.
        if (m_reversing)
        {
            return;
        }

        m_shuffleList.Clear();

        foreach (Gift g in m_gifts)
        {
            bool halt = false;

            for (int i = 0; i < g.indexMax - g.indexMin + 1; ++i)
            {
                m_shuffleList.Add(g);

                // With m_maxRoll 10, a streak of 2 and gifts taking 6, 4 and 5 slots, the pool
                // holds 6 of the first, 4 of the second and 2 of the third.
                if (m_shuffleList.Count == m_maxRoll + GameManager.Instance.m_userData.m_successiveGiftCollect)
                {
                    halt = true;
                    break;
                }
            }

            if (halt)
            {
                break;
            }
        }

        Shuffle(m_shuffleList);

        m_index = 0;
        // The reel starts on the first gift and steps at m_flickTime until LeverPress sets
        // m_slowing.
        m_icon.material = m_gifts[0].material;
        m_shuffling = true;
    }

    private void CloseGiftPopup()
    {
        if (m_awardedGift == null)
        {
            return;
        }
        
        m_sunRays.SetActiveRecursively(false);
                
        // A collection on the previous day extends the streak up to m_rollModifier; otherwise the
        // streak resets to zero and the achievement progress goes back to 1.
        if (UI.CollectedPrizeYesterday(DateTime.Now))
        {
            AchievementManager.Instance.UpdateProgress("bargain_hunter", 1);
            GameManager.Instance.m_userData.m_successiveGiftCollect = Mathf.Min(m_rollModifier, GameManager.Instance.m_userData.m_successiveGiftCollect + 1);
        }
        else
        {
            AchievementManager.Instance.SetProgress("bargain_hunter", 1);
            GameManager.Instance.m_userData.m_successiveGiftCollect = 0;
        }

        GameManager.Instance.m_userData.m_giftTime2 = System.DateTime.Now;

        switch (m_awardedGift.type)
        {
            case Gift.GiftType.eHat:
            {
                ItemDataBank.ShopItem hat = ItemDataBank.Instance.GetHat(m_awardedGift.name);
                // The hat's stored count is raised directly; IsGiftValid has already replaced a
                // hat held at its maximum where it could.
                hat.Count += m_awardedGift.count;
                break;
            }

            case Gift.GiftType.eCoins:
                GameManager.Instance.IncrementSoftCurrency(m_awardedGift.count);
                break;

            case Gift.GiftType.eBucks:
                GameManager.Instance.IncrementHardCurrency(m_awardedGift.count);
                break;
        }

        // Saving after both the streak and the reward change means they persist together.
        GameManager.Instance.SaveGame();

        m_reversing = true;

        List<string> data = new List<string>();
        data.Add("SuccessiveGifts");
        data.Add(GameManager.Instance.m_userData.m_successiveGiftCollect.ToString());

        ApplicationEventManager.Instance.DispatchEvent(new AppEvent(AppEvent.Type.DailyGift, data));

        // Destruction waits for the delay Anim.Reverse returns, while OnCollected fires right
        // away, before that delay ends.
        Destroy(gameObject, Anim.Reverse(gameObject));

        if (OnCollected != null)
        {
            OnCollected();
        }

        m_awardedGift = null;
    }

    /// <summary>
    /// Returns the gift to award in place of g. Non-hat gifts and hats below their MaxCount pass
    /// through unchanged. For a maxed hat, it finds the hat with the lowest count and returns the
    /// gift naming it, or m_defaultGift when even that hat is at the limit, or g unchanged when no
    /// gift names that hat.
    /// </summary>
    private Gift IsGiftValid(Gift g)
    {
        if (g.type == Gift.GiftType.eHat)
        {
            ItemDataBank.ShopItem giftHat = ItemDataBank.Instance.GetHat(g.name);

            if (giftHat.Count >= giftHat.MaxCount)
            {
                ItemDataBank.ShopItem lowestHat = giftHat;

                foreach (ItemDataBank.ShopItem hat in ItemDataBank.Instance.Hats)
                {
                    // Hats with negative counts are skipped, and the later limit check uses the
                    // original hat's MaxCount, not the lowest hat's own.
                    if (hat != giftHat && hat.Count >= 0 && hat.Count < lowestHat.Count)
                    {
                        lowestHat = hat;
                    }
                }

                if (lowestHat.Count >= giftHat.MaxCount)
                {
                    g = m_defaultGift;
                }
                else
                {
                    foreach (Gift giftComp in m_gifts)
                    {
                        if (giftComp.name == lowestHat.Reference)
                        {
                            return giftComp;
                        }
                    }
                }
            }
        }

        return g;
    }

    /// <summary>
    /// Fisher–Yates shuffle: working back from the end, each position swaps with a random index at
    /// or before it, giving every ordering equal odds.
    /// </summary>
    private void Shuffle<T>(List<T> list)
    {
        System.Random rng = new System.Random();
        int n = list.Count;

        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);

            T temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }
    }
}
