/*
 * These tests check the daily gift popup end to end. Each one opens the popup with Scenes.Gift,
 * spins the reel with IntroAnimFinished and LeverPress messages, and closes it with
 * CloseGiftPopup. They then check hat counts, currency, the streak, the achievement, the log and
 * the saved user data. The constructor builds the GameManager, whose user data the tests edit
 * before spinning. Spin bundles the message sequence with frame counts long enough for the reel to
 * stop.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class DailyGiftTests : Play
{
    GameManager game;

    public DailyGiftTests()
    {
        game = Scenes.Game();
    }

    static ItemDataBank.ShopItem Hat(string name)
    {
        return ItemDataBank.Instance.GetHat(name);
    }

    static string Message(DailyGift gift)
    {
        return gift.transform.Find("BottomMessage").GetComponent<SpriteText>().Text;
    }

    /// <summary>
    /// Opens the popup, starts the reel, pulls the lever and waits for the reel to stop.
    /// </summary>
    static string Spin(DailyGift gift)
    {
        Frames(1);
        gift.SendMessage("IntroAnimFinished");
        Frames(5);
        gift.SendMessage("LeverPress");
        // In the first test, the result text appears between 20 and 30 frames after the lever
        // press, so 40 leaves a margin.
        Frames(40);
        return Message(gift);
    }

    [Fact]
    public void GiftIsSpunAwardedSavedAndTheStreakGrows()
    {
        DailyGift gift = Scenes.Gift(1);
        bool collected = false;
        gift.OnCollected += () => collected = true;
        Frames(1);
        Assert.Equal("Pull the lever for your daily gift!", Message(gift));
        Assert.False(gift.transform.Find("SunRays").gameObject.activeSelf || gift.transform.Find("TitlePanelExit").gameObject.activeSelf);
        gift.SendMessage("IntroAnimFinished");
        Frames(5);
        Assert.Contains("plays ReelTick", Log.ToString());
        gift.SendMessage("LeverPress");
        // The lever's button is disabled as soon as it is pressed, before any frame passes.
        Assert.False(gift.transform.Find("Lever").GetComponentInChildren<UIButton>().controlIsEnabled);
        Frames(20);
        // While the reel turns, the bottom message is empty.
        Assert.Equal("", Message(gift));
        Frames(10);
        Assert.Equal("You won a hat!", Message(gift));
        Assert.Equal("hat_cowboyIcon", gift.transform.Find("Reel/Icon").GetComponent<Renderer>().material.name);
        Assert.True(gift.transform.Find("SunRays").gameObject.activeSelf && gift.animation.IsPlaying("DailyGiftPopUpRearSunRay"));
        Assert.Contains("plays Fanfare", Log.ToString());

        // The last gift is dated yesterday with a streak of 2, so this close continues the streak
        // and logs 3.
        game.m_userData.m_giftTime2 = DateTime.Now.AddDays(-1);
        game.m_userData.m_successiveGiftCollect = 2;
        gift.SendMessage("CloseGiftPopup");
        Assert.True(collected);
        // The hat starts at a count of 1, as the closing-early test shows, so winning it once
        // gives 2.
        Assert.Equal(2, Hat("hat_cowboy").Count);
        Assert.Equal(1, Achievement("bargain_hunter"));
        Assert.Contains("AppEvent DailyGift: SuccessiveGifts, 3", Log.ToString());
        Frames(29);
        // The popup is still alive 29 frames after closing and gone by 31.
        Assert.True(gift);
        Frames(2);
        Assert.False(gift);

        Host.NewScene();
        game = Scenes.Game();
        // These values hold in a freshly built scene, so closing must have saved the streak,
        // today's date and the hat count.
        Assert.Equal(3, game.m_userData.m_successiveGiftCollect);
        Assert.Equal(DateTime.Now.Date, game.m_userData.m_giftTime2.Date);
        Assert.Equal(2, Hat("hat_cowboy").Count);
    }

    [Fact]
    public void MaxedHatIsSwappedForTheLowestHatOrTheDefaultGift()
    {
        Hat("hat_cowboy").Count = 5;
        Hat("hat_viking").Count = 2;
        DailyGift gift = Scenes.Gift(1);
        Spin(gift);
        gift.SendMessage("CloseGiftPopup");
        // A won hat already at 5 is replaced by the hat with the lowest count, so the viking hat
        // goes from 2 to 3 and the cowboy hat stays at 5.
        Assert.Equal(new[] { 5, 3 }, new[] { Hat("hat_cowboy").Count, Hat("hat_viking").Count });

        Host.NewScene();
        // Clearing preferences keeps the first half's saved hats and coins out of the rebuilt
        // game.
        PlayerPrefs.DeleteAll();
        game = Scenes.Game();
        Hat("hat_cowboy").Count = 5;
        Hat("hat_viking").Count = -1;
        gift = Scenes.Gift(1);
        // With the only other hat at -1, no hat can take the cowboy's place, so the default gift
        // of 25 coins is given. A result of 125 means the cleared game starts with 100.
        Assert.Equal("You won 25 coins!", Spin(gift));
        Assert.Equal("25", gift.transform.Find("Reel/ItemCount").GetComponent<SpriteText>().Text);
        gift.SendMessage("CloseGiftPopup");
        Assert.Equal(125, PlayerPrefs.GetInt("Game.SoftCurrency"));
        Assert.Equal(5, Hat("hat_cowboy").Count);
    }

    [Fact]
    public void CurrencyGiftsPassUnchangedAndTheStreakResetsAfterAMissedDay()
    {
        DailyGift gift = Scenes.Gift(1);
        // The pool is replaced by a single currency gift of 2 bucks, so the spin has one possible
        // result.
        Host.Set(gift, new { m_gifts = new[] { new { name = "bucks", description = "DAILY_GIFT_BUCKS", count = 2, indexMin = 0, indexMax = 0, type = 2, material = new Material() } } });
        // A gift two days old counts as a missed day. Both the streak of 4 and the achievement
        // count of 4 drop back, to 0 and 1.
        game.m_userData.m_giftTime2 = DateTime.Now.AddDays(-2);
        game.m_userData.m_successiveGiftCollect = 4;
        PlayerPrefs.SetInt("Achievements.bargain_hunter", 4);
        Assert.Equal("You won 2 bucks!", Spin(gift));
        gift.SendMessage("CloseGiftPopup");
        // A result of 7 means 5 bucks before the gift, with the 2 added unchanged.
        Assert.Equal(7, PlayerPrefs.GetInt("Game.HardCurrency"));
        Assert.Equal(0, game.m_userData.m_successiveGiftCollect);
        Assert.Equal(1, Achievement("bargain_hunter"));
    }

    [Fact]
    public void StreakGrowsNoFurtherThanTheRollModifier()
    {
        DailyGift gift = Scenes.Gift(1);
        game.m_userData.m_giftTime2 = DateTime.Now.AddDays(-1);
        game.m_userData.m_successiveGiftCollect = 5;
        Spin(gift);
        gift.SendMessage("CloseGiftPopup");
        // A streak of 5 from yesterday stays at 5, so it does not grow past that value.
        Assert.Equal(5, game.m_userData.m_successiveGiftCollect);
    }

    [Fact]
    public void PoolIsCappedAtTheMaxRollPlusTheStreak()
    {
        game.m_userData.m_successiveGiftCollect = 2;
        // A maximum roll of 10 plus a streak of 2 caps the shuffle pool at 12 entries, two of them
        // coins. A cap of 100 yields 18, which is the whole pool below the cap.
        DailyGift gift = Scenes.Gift(10);
        gift.SendMessage("IntroAnimFinished");
        IList pool = Field<IList>(gift, "m_shuffleList");
        Assert.Equal(12, pool.Count);
        int coins = 0;
        foreach (object g in pool)
        {
            coins += Field<string>(g, "name") == "coins" ? 1 : 0;
        }
        Assert.Equal(2, coins);
        DailyGift whole = Scenes.Gift(100);
        whole.SendMessage("IntroAnimFinished");
        Assert.Equal(18, Field<IList>(whole, "m_shuffleList").Count);
    }

    [Fact]
    public void ClosingBeforeTheReelStopsAwardsNothing()
    {
        DailyGift gift = Scenes.Gift(1);
        Frames(1);
        gift.SendMessage("IntroAnimFinished");
        Frames(5);
        // Closing during the spin leaves the popup in place even 60 frames later. It awards no
        // hat, logs no app event and saves no gift time.
        gift.SendMessage("CloseGiftPopup");
        Frames(60);
        Assert.True(gift);
        Assert.Equal(1, Hat("hat_cowboy").Count);
        Assert.DoesNotContain("AppEvent", Log.ToString());
        Assert.False(PlayerPrefs.HasKey("Game.GiftTime"));
    }
}
