/*
 * The start: plays the host's part for the game's scripts. It loads each scene (Scenes.cs), steps
 * frames through the stand-in engine's loop, sends the messages that a press, a trigger or an
 * animation event would send, and prints what comes back.
 */
using System;
using UnityEngine;

/// <summary>
/// Runs three scenes one after another from Main. Each starts from Host.NewScene, is built through
/// Scenes, and prints the results it reads back through Say.
/// </summary>
static class Program
{
    /// <summary>
    /// Hands the loop 0.02 per step, so Frames(50) passes 1.0 in total and Frames(150) passes 3.0.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            Host.Step(0.02f);
        }
    }

    static void Say(string line)
    {
        Console.WriteLine("> " + line);
    }

    static int Main()
    {
        // Clearing PlayerPrefs first means GameManager.Awake finds no saved keys and keeps the
        // values Scenes.Game gives it, such as 100 soft and 5 hard currency. It also means the
        // achievement count read at the end of Round starts from 0.
        PlayerPrefs.DeleteAll();
        FrontEnd();
        DailyGift();
        Round();
        return 0;
    }

    static void FrontEnd()
    {
        Say("Front end");
        // Each scene part rebuilds GameManager and the item bank through Scenes.Game rather than
        // carrying them over from the previous part.
        Host.NewScene();
        GameManager game = Scenes.Game();
        Scenes.FrontEnd f = Scenes.Frontend();
        // One step runs the Start of the objects just built, which Scenes.Frontend leaves
        // unstarted.
        Frames(1);

        CharacterSelectBuyButton.HideBuyButton(f.BuyButton);
        // 30 steps hand 0.6 to the loop, more than the 0.5 length of the BuyHide clip Scenes gives
        // the button, so the position printed next is read after that length has passed.
        Frames(30);
        Say("buy button hidden at " + f.BuyButton.transform.localPosition);
        CharacterSelectBuyButton.ShowBuyButton(f.BuyButton, true);

        // Ratings of 3, 1 and 2 go to speed, agility and stamina before OnCharacterChange is sent;
        // only the speed bar's five stars are then counted, by those whose PlayingAnim is 0.
        game.CurrentCharacter = Host.Set(new CharacterSelectionData(), new { m_attributes = new { m_speedRating = 3f, m_agilityRating = 1f, m_staminaRating = 2f } });
        f.Stats.OnCharacterChange();
        Say("speed stars lit: " + Array.FindAll(f.Stats.m_speedStats.m_stars, s => s.PlayingAnim == 0).Length);

        f.Panel.Set(2, new ShowInfo.ContestantInfoData { Name = "Contestant Number One", RoundTime = 83.45f, IsQualified = true }, true);
        // The three texts are children Scenes.Frontend creates under infoPanel with empty text, so
        // any text printed was written after the scene was built.
        Transform info = f.Panel.transform.Find("infoPanel");
        Say("panel: " + info.Find("PlayerNameText").GetComponent<SpriteText>().Text + " " + info.Find("PlayerTime").GetComponent<SpriteText>().Text + " " + info.Find("PlayerTimeBest").GetComponent<SpriteText>().Text);
        Say("controls placed at " + f.ControlScheme.transform.Find("Movement").localPosition);

        Frames(150);
        Say("credits: " + f.CreditsList.Count + " items, scrolled to " + f.CreditsList.ScrollPosition);

        Say("more games: " + f.MoreGames.transform.Find("GameSlot0/GameSlot_Art/GameTitle").GetComponent<SpriteText>().Text);
        // Focus is put on slot 0's go button before ButtonPress is sent; with RequireReceiver,
        // Unity reports an error if no component on MoreGames has that method.
        UIManager.instance.FocusTransform = f.MoreGames.transform.Find("GameSlot0/ButtonContainer/GoButton/Button");
        f.MoreGames.SendMessage("ButtonPress", null, SendMessageOptions.RequireReceiver);
        Frames(15);
        f.MoreGames.SendMessage("Cancel", null, SendMessageOptions.RequireReceiver);
        Frames(15);
        // FrontendManager shows only the page at the index of the ePages value it moves to, and
        // Scenes puts MainMenu at index 0, the value of ePages.MainMenu.
        Say("main menu shown: " + f.MainMenu.activeSelf + ", more games shown: " + f.MoreGames.activeSelf);
    }

    static void DailyGift()
    {
        Say("Daily gift");
        Host.NewScene();
        GameManager game = Scenes.Game();
        // The reel's maximum roll is 10 here, and the handler is attached before the first step so
        // it is in place for anything the popup raises from then on.
        DailyGift gift = Scenes.Gift(10);
        gift.OnCollected += () => Say("gift collected");
        Frames(1);
        gift.SendMessage("IntroAnimFinished");
        Frames(20);
        gift.SendMessage("LeverPress");
        Frames(40);
        Say("reel stopped: " + gift.transform.Find("BottomMessage").GetComponent<SpriteText>().Text);
        gift.SendMessage("CloseGiftPopup");
        Frames(40);
        // Unity's == reports a destroyed object as null, so True means the popup is gone; the hat
        // counts started at 1 and 5, out of a maximum of 5 each, as Scenes.Game sets them.
        Say("popup destroyed: " + (gift == null) + "; hats " + ItemDataBank.Instance.GetHat("hat_cowboy").Count + "/" + ItemDataBank.Instance.GetHat("hat_viking").Count);
    }

    static void Round()
    {
        Say("Round");
        Host.NewScene();
        Scenes.Stage st = Scenes.Round();
        Frames(1);
        // Scenes gives the CamIntro clip a length of 2 and gives CameraAlphaSort the Orthographic
        // sort mode read here.
        Say("camera sort mode " + st.Camera.GetComponent<Camera>().transparencySortMode + ", intro " + st.Camera.GetComponent<CameraAnimation>().PlayIntroAnim().length + " s");

        st.Raise(EStageEvent.IntroFinished, st.Machine);
        // 50 moves of 0.25, one per step, carry the player 12.5 along x, past the Sweeper at x 10
        // but short of Big Balls at x 25.
        for (int i = 0; i < 50; ++i)
        {
            st.Player.transform.position += new Vector3(0.25f, 0f, 0f);
            Frames(1);
        }
        Say("camera follows to " + st.Camera.transform.position + "; water scrolled to " + st.Water.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));

        st.Raise(EStageEvent.CharacterObstacleEntered, st.Sweeper);
        Say("hat powerup triggered: " + st.Hat.TriggerPower() + ", value " + st.Hat.Value);
        // The hit's relative speed of 5 is above the 3 Scenes sets as the Arm's m_impactMagnitude,
        // and the contact point is put at the player's position.
        st.Arm.OnCollisionEnter(new Collision { collider = st.Ragdoll.GetComponent<Collider>(), relativeVelocity = new Vector3(5f, 0f, 0f), contacts = new[] { new ContactPoint { point = st.Player.transform.position } } });
        st.Scores.OnObstacleFinished(st.Sweeper, null);

        st.Raise(EStageEvent.CharacterObstacleEntered, st.BigBalls);
        st.Override.SendMessage("OnTriggerEnter", st.Ragdoll.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
        Frames(10);
        // Scenes fills only index 2 of the controller's m_stateBehaviours, with the disabled
        // WipeoutBehaviour.
        st.Controller.ChangeState(PlayerBehaviour.eWipeout);
        Say("wiped out: penalty " + st.Machine.m_scorePenalty + ", powerup button " + st.PowerupButton.controlIsEnabled);

        st.Replay.StartPlayback();
        // The button is held for 30 steps at a fixed screen position and then released, with one
        // more step so the release is seen before the replay position is read.
        Input.mousePosition = new Vector3(938.4f, 100f, 0f);
        Input.SetMouseButton(0, true);
        Frames(30);
        Input.SetMouseButton(0, false);
        Frames(1);
        Say("replay scrubbed to " + st.Replay.Position.ToString("0.00") + " s, play button shown: " + st.PlayButton.activeSelf);
        st.PlayButton.transform.parent.SendMessage("OnPlayPressed");
        Say("replay speed " + st.Replay.PlaySpeed);
        st.Replay.StopPlayback();

        // A jump of 20 takes the player from 12.5 to 32.5 along x, beyond Big Balls at 25, before
        // that obstacle is finished and the race end is raised.
        st.Player.transform.position += new Vector3(20f, 0f, 0f);
        st.Scores.OnObstacleFinished(st.BigBalls, null);
        st.Raise(EStageEvent.CharacterRaceFinished, st.Machine);
        // The key matches AchievementManager's "Achievements." prefix, so this prints the progress
        // stored for just_dripping, or 0 if none was stored.
        Say("round score " + st.Machine.m_roundScore + "; wipeout achievements " + PlayerPrefs.GetInt("Achievements.just_dripping"));

        PowerupDataBank.Instance.Serialize("Save.");
        Say("powerup icon " + st.Hat.IconMaterial);
    }
}
