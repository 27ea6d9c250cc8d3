/*
 * These tests check the front-end screens of a built game. The screens are the buy button
 * animations, character stat stars, the contestant info panel, the control scheme layout, the
 * scrolling credits and the more-games panel. The constructor builds the GameManager and then the
 * front end, so tests can change user data or the games list before the first frame runs Start
 * code. Enabled reads a button's UIButton state, and Text reads a SpriteText found by child path.
 * Several tests read the captured console log to check warnings and opened URLs.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FrontEndTests : Play
{
    readonly GameManager game;
    readonly Scenes.FrontEnd f;

    public FrontEndTests()
    {
        game = Scenes.Game();
        f = Scenes.Frontend();
    }

    static bool Enabled(GameObject buyButton)
    {
        return buyButton.GetComponentInChildren<UIButton>().controlIsEnabled;
    }

    SpriteText Text(GameObject root, string path)
    {
        return root.transform.Find(path).GetComponent<SpriteText>();
    }

    [Fact]
    public void BuyButtonHidesAfterItsClipAndAShowCancelsTheMove()
    {
        Frames(1);
        // Hiding without the immediate flag disables the button at once and starts the BuyHide
        // clip.
        CharacterSelectBuyButton.ShowBuyButton(f.BuyButton, false);
        Assert.False(Enabled(f.BuyButton));
        Assert.True(f.BuyButton.animation.IsPlaying("BuyHide"));
        Frames(26);
        // Once the clip has run its 26 frames, the button is parked at x 100000.
        Assert.Equal(new Vector3(100000f, 0f, 0f), f.BuyButton.transform.localPosition);

        f.BuyButton.transform.localPosition = Vector3.zero;
        // This hide is still pending after 10 frames. The show that follows, on a deactivated
        // button, must reactivate it and enable it, play BuyShow and cancel the move, so it stays
        // at zero.
        CharacterSelectBuyButton.HideBuyButton(f.BuyButton);
        Frames(10);
        f.BuyButton.SetActiveRecursively(false);
        CharacterSelectBuyButton.ShowBuyButton(f.BuyButton, true);
        Frames(30);
        Assert.True(f.BuyButton.activeInHierarchy && Enabled(f.BuyButton));
        Assert.True(f.BuyButton.animation.IsPlaying("BuyShow"));
        Assert.Equal(Vector3.zero, f.BuyButton.transform.localPosition);
    }

    [Fact]
    public void BuyButtonHidesAtOnceWhenImmediateDoublesClipSpeedsAndIgnoresNull()
    {
        // This button's show and hide clips run at double speed.
        Assert.Equal(2f, f.HatBuyButton.animation["BuyShow"].speed);
        Assert.Equal(2f, f.HatBuyButton.animation["BuyHide"].speed);
        // The third argument hides the button at once. It moves with no BuyHide clip.
        CharacterSelectBuyButton.ShowBuyButton(f.HatBuyButton, false, true);
        Assert.Equal(new Vector3(100000f, 0f, 0f), f.HatBuyButton.transform.localPosition);
        Assert.False(f.HatBuyButton.animation.IsPlaying("BuyHide"));
        // Both calls with null must return without throwing.
        CharacterSelectBuyButton.ShowBuyButton(null, true);
        CharacterSelectBuyButton.HideBuyButton(null);
    }

    [Fact]
    public void StatsLightOneStarMoreThanEachRating()
    {
        f.Stats.OnCharacterChange();
        // Each speed star shows animation -1 before a rating is given.
        Assert.All(f.Stats.m_speedStats.m_stars, s => Assert.Equal(-1, s.PlayingAnim));
        // Ratings of 3, 0 and 9 light 4, 1 and all 5 stars, one more than the rating and capped at
        // the five stars there are.
        game.CurrentCharacter = Host.Set(new CharacterSelectionData(), new { m_attributes = new { m_speedRating = 3f, m_agilityRating = 0f, m_staminaRating = 9f } });
        f.Stats.OnCharacterChange();
        Assert.Equal(new[] { 0, 0, 0, 0, -1 }, System.Array.ConvertAll(f.Stats.m_speedStats.m_stars, s => s.PlayingAnim));
        Assert.Equal(new[] { 0, -1, -1, -1, -1 }, System.Array.ConvertAll(f.Stats.m_agilityStats.m_stars, s => s.PlayingAnim));
        Assert.All(f.Stats.m_staminaStats.m_stars, s => Assert.Equal(0, s.PlayingAnim));
    }

    [Fact]
    public void ContestantPanelShowsTheContestant()
    {
        Frames(1);
        GameObject info = f.Panel.transform.Find("infoPanel").gameObject;
        Assert.Equal("", Text(info, "PlayerNameText").Text);
        Texture portrait = new Texture { name = "Face" };
        f.Panel.Set(3, new ShowInfo.ContestantInfoData { Name = "Contestant Number One", RoundTime = 83.45f, Colour = Color.red, Portrait = portrait, IsKO = true }, true);
        // The 21-character name is cut to its first 12 characters, and 83.45 seconds are shown as
        // "1:23.45".
        Assert.Equal("Contestant N", Text(info, "PlayerNameText").Text);
        Assert.Equal("1:23.45", Text(info, "PlayerTime").Text);
        Assert.Equal("BEST TIME", Text(info, "PlayerTimeBest").Text);
        // The first argument picks the background animation, and true on the third argument adds
        // the best-time label.
        Assert.Equal(3, info.transform.Find("Background").GetComponent<PackedSprite>().PlayingAnim);
        Assert.Equal(Color.red, info.transform.Find("PlayerFlagLabelBLUE").GetComponent<Renderer>().material.color);
        Assert.Same(portrait, info.transform.Find("PlayerIcon4").GetComponent<Renderer>().material.mainTexture);
        PackedSprite ko = info.transform.Find("KO").GetComponent<PackedSprite>();
        // A KO contestant shows the KO sprite at width 64 with render queue 2001, while the
        // qualified sprite is flattened to height 0.
        Assert.Equal(2001, ko.GetComponent<Renderer>().material.renderQueue);
        Assert.Equal(64f, ko.width);
        Assert.Equal(0f, info.transform.Find("Qualified").GetComponent<PackedSprite>().height);

        f.Panel.Set(0, new ShowInfo.ContestantInfoData { Name = "Bo", IsQualified = true }, false);
        // With no round time, both time texts are empty. The KO and qualified sprites swap sizes
        // for a qualified contestant.
        Assert.Equal("", Text(info, "PlayerTime").Text + Text(info, "PlayerTimeBest").Text);
        Assert.Equal(0f, ko.width);
        Assert.Equal(32f, info.transform.Find("Qualified").GetComponent<PackedSprite>().height);
    }

    [Fact]
    public void ControlSchemeFollowsLeftyControlsAtStart()
    {
        game.m_userData.IsLeftyControls = true;
        Frames(1);
        // With lefty controls, the movement pad sits at x +300 and the action pad at -300.
        Assert.Equal(new Vector3(300f, -200f, 0f), f.ControlScheme.transform.Find("Movement").localPosition);
        Assert.Equal(new Vector3(-300f, -200f, 0f), f.ControlScheme.transform.Find("Action").localPosition);
        Object.Destroy(f.ControlScheme.gameObject);
        game.m_userData.IsLeftyControls = false;
        Frames(1);
        // A rebuilt front end, read after the setting is turned off, puts movement back at x -300.
        ControlSchemeScreen right = Scenes.Frontend().ControlScheme;
        Frames(1);
        Assert.Equal(new Vector3(-300f, -200f, 0f), right.transform.Find("Movement").localPosition);
    }

    [Fact]
    public void CreditsListTheShippedCreditsAndScrollThemselvesToTheEnd()
    {
        Frames(1);
        Assert.Equal(8, f.CreditsList.Count);
        string[] items = System.Array.ConvertAll(f.CreditsList.GetComponentsInChildren<SpriteText>(), t => t.Text);
        // Groups are wrapped in line breaks, roles stand alone, and the names under a role are
        // joined, each ending in a line break.
        Assert.Equal(new[] { "\nDevelopment Team\n", "Programming", "First Programmer\nSecond Programmer\n", "Art" }, items[..4]);
        Assert.True(f.Credits.transform.Find("BackButton").gameObject.activeSelf);
        Assert.DoesNotContain("Warning", Log.ToString());
        // The list holds still for at least 95 frames, has scrolled partway by 155 and reaches the
        // end by 355.
        Frames(95);
        Assert.Equal(0f, f.CreditsList.ScrollPosition);
        Frames(60);
        Assert.InRange(f.CreditsList.ScrollPosition, 0.1f, 0.9f);
        Frames(200);
        Assert.Equal(1f, f.CreditsList.ScrollPosition);
        // Scrolling back to the middle is followed by scrolling to the end again within 110
        // frames.
        f.CreditsList.ScrollListTo(0.5f);
        Frames(110);
        Assert.Equal(1f, f.CreditsList.ScrollPosition);
    }

    [Fact]
    public void CreditsSkipRolesAndNamesWithoutTheirParent()
    {
        string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Misc", "credits.txt");
        string shipped = File.ReadAllText(path);
        try
        {
            // The file is swapped for malformed lines only during the first frame, which reads it.
            // The finally block restores the shipped file for the other tests.
            File.WriteAllText(path, "Role=Lost\nName=Orphan\nGroup=Team\nName=Early\n\tRole=Code\n\tName=Ann\nOops");
            Frames(1);
        }
        finally
        {
            File.WriteAllText(path, shipped);
        }
        // Only Team, Code and Ann become items. The four warnings come from the role with no
        // group, the name with no role, the name directly under a group, and the line with no "=".
        Assert.Equal(3, f.CreditsList.Count);
        Assert.Equal("Ann\n", f.CreditsList.GetComponentsInChildren<SpriteText>()[2].Text);
        Assert.Equal(4, Log.ToString().Split("Warning:").Length - 1);
    }

    [Fact]
    public void MoreGamesFillsPanelsAndOpensThePressedGameAfterTheDelay()
    {
        Frames(1);
        // The first two listed games fill slots 0 and 1. A game without its own icon gets
        // DefaultIcon, and the unused slot 2 is hidden.
        Assert.Equal("Kart Party", Text(f.MoreGames, "GameSlot0/GameSlot_Art/GameTitle").Text);
        Assert.Equal("Pop them all", Text(f.MoreGames, "GameSlot1/GameSlot_Art/ItemDescriptionText").Text);
        Assert.Equal("KartIcon", f.MoreGames.transform.Find("GameSlot0/GameSlot_Art/GameIconSlot").GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal("DefaultIcon", f.MoreGames.transform.Find("GameSlot1/GameSlot_Art/GameIconSlot").GetComponent<Renderer>().material.mainTexture.name);
        Assert.False(f.MoreGames.transform.Find("GameSlot2").gameObject.activeSelf);
        Assert.Equal("MORE GAMES", Text(f.MoreGames, "DescriptionPanel/ItemTitleText").Text);

        // The focused transform decides which slot's game a press opens.
        UIManager.instance.FocusTransform = f.MoreGames.transform.Find("GameSlot1/ButtonContainer/GoButton/Button");
        f.MoreGames.SendMessage("ButtonPress", null, SendMessageOptions.RequireReceiver);
        // The URL is opened only after more than 9 and no more than 11 frames.
        Frames(9);
        Assert.DoesNotContain("OpenURL", Log.ToString());
        Frames(2);
        Assert.Contains("OpenURL: http://games.example/pop?from=wipeout&id=" + MELSAVIAUtils.ODIN + "\n", Log.ToString());

        // With no network, the press shows the no-network panel and opens nothing more, so the log
        // still has one URL.
        Application.internetReachability = NetworkReachability.NotReachable;
        f.MoreGames.SendMessage("ButtonPress", null, SendMessageOptions.RequireReceiver);
        Frames(11);
        Assert.True(f.NoNet.activeSelf);
        Assert.Single(Log.ToString().Split("OpenURL:")[1..]);

        // Cancel returns to the main menu and leaves both the more-games and credits panels
        // inactive.
        f.MoreGames.SendMessage("Cancel", null, SendMessageOptions.RequireReceiver);
        Frames(11);
        Assert.True(f.MainMenu.activeSelf);
        Assert.False(f.MoreGames.activeSelf || f.Credits.activeSelf);
    }

    [Fact]
    public void MoreGamesKeepsAuthoredPanelsWithNoGamesListed()
    {
        // With no games listed, the authored slot texts and slot 2 are left as they are.
        game.MoreGames.Clear();
        Frames(1);
        Assert.Equal("Authored title", Text(f.MoreGames, "GameSlot0/GameSlot_Art/GameTitle").Text);
        Assert.True(f.MoreGames.transform.Find("GameSlot2").gameObject.activeSelf);
        // The focus is on a transform that is not a slot's Go button, so the press opens no URL.
        UIManager.instance.FocusTransform = f.BuyButton.transform;
        f.MoreGames.SendMessage("ButtonPress", null, SendMessageOptions.RequireReceiver);
        Frames(11);
        Assert.DoesNotContain("OpenURL", Log.ToString());
    }
}
