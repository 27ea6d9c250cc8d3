/*
 * Covers what follows when the player character enters the wipeout state on a round stage: the
 * ragdoll, scream, score penalty and hat shutdown, and then the replay, with mouse scrubbing along
 * a strip, touch camera turning, screenshot freezing and skipping. It also checks impact sounds
 * from ragdoll collisions, music pausing during playback and comedy clip selection. The
 * constructor has the player enter the sweeper obstacle, so every test starts mid-obstacle. Input
 * is faked by assigning Input properties, and each Mouse call steps one frame so the game reads
 * the new state.
 */
using UnityEngine;
using Xunit;

public class WipeoutTests : Play
{
    readonly Scenes.Stage st;

    public WipeoutTests()
    {
        st = Scenes.Round();
        Frames(1);
        st.Raise(EStageEvent.CharacterObstacleEntered, st.Sweeper);
    }

    /// <summary>
    /// The recorded frames set the replay's length: 300 frames is 6 s at the default step.
    /// </summary>
    void WipeOutAndReplay(int recordedFrames)
    {
        Frames(recordedFrames);
        st.Controller.ChangeState(PlayerBehaviour.eWipeout);
        st.Replay.StartPlayback();
    }

    static void Mouse(float x, float y, bool held)
    {
        Input.mousePosition = new Vector3(x, y, 0f);
        Input.SetMouseButton(0, held);
        Frames(1);
    }

    [Fact]
    public void WipingOutRagdollsScoresHalvesThePenaltyAndStopsTheHat()
    {
        st.Hat.TriggerPower();
        st.Controller.ChangeState(PlayerBehaviour.eWipeout);
        Assert.True(st.Wipeout.enabled);
        Assert.Contains("Audio: Player plays Scream", Log.ToString());
        Assert.False(st.Player.animation.enabled);
        Assert.True(st.Machine.m_hasCharacterWipedout);
        Assert.Equal(1, Achievement("just_dripping"));
        // The penalty is halved from its starting 1.
        Assert.Equal(0.5f, st.Machine.m_scorePenalty);
        Assert.False(st.Hat.IsActive || st.Hat.IsCoolingDown || st.PowerupButton.controlIsEnabled);
        Assert.False(st.Hat.transform.Find("HatBurst(Clone)").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void LoadingAReplayWipesOutWithoutSoundOrScore()
    {
        // While a replay is loading the state change keeps its visuals but skips the scream, the
        // wiped-out flag, the achievement and the penalty.
        st.Game.LoadingReplay = true;
        st.Controller.ChangeState(PlayerBehaviour.eWipeout);
        Assert.DoesNotContain("Scream", Log.ToString());
        Assert.False(st.Machine.m_hasCharacterWipedout);
        Assert.Equal(0, Achievement("just_dripping"));
        Assert.Equal(1f, st.Machine.m_scorePenalty);
    }

    [Fact]
    public void MouseInTheClockStripScrubsTheReplayUntilPlayIsPressed()
    {
        WipeOutAndReplay(300);
        // The end of this span is the farthest the scrubber may seek; a press at x 938.4 is
        // expected to reach half of it and a press at 1400 its end, each after 100 frames of
        // easing.
        float seekable = st.Replay.ReplayLength - 3.3f;
        Mouse(938.4f, 100f, true);
        Assert.True(st.PlayButton.activeSelf);
        // Pinch zoom is off while the mouse is held in the strip and comes back on release.
        Assert.False(st.Camera.GetComponent<CameraZoomPinch>().enablePinch);
        Frames(100);
        Assert.Equal(seekable / 2f, st.Replay.Position, 2);
        Assert.Equal(0f, st.Replay.PlaySpeed);
        Mouse(1400f, 100f, true);
        Frames(100);
        Assert.Equal(seekable, st.Replay.Position, 2);
        Mouse(1400f, 100f, false);
        Assert.True(st.Camera.GetComponent<CameraZoomPinch>().enablePinch);
        // Pressing play resumes at half speed and hides the button.
        st.PlayButton.transform.parent.SendMessage("OnPlayPressed");
        Assert.Equal(0.5f, st.Replay.PlaySpeed);
        Assert.False(st.PlayButton.activeSelf);
    }

    [Fact]
    public void TouchesAboveTheStripTurnTheCameraUnlessPinching()
    {
        // PlatformerCamera is disabled so that only CameraController turns the camera in response
        // to touches.
        st.Camera.GetComponent<PlatformerCamera>().enabled = false;
        st.Camera.GetComponent<CameraController>().SetTarget(st.Player);
        Input.multiTouchEnabled = true;
        WipeOutAndReplay(1);
        Input.touches = new[] { new Touch { fingerId = 1, phase = TouchPhase.Began, position = new Vector2(900f, 600f) } };
        Frames(1);
        Input.touches = new[] { new Touch { fingerId = 1, phase = TouchPhase.Moved, position = new Vector2(1008f, 600f) } };
        Frames(1);
        // A 108-pixel drag to the right, from 900 to 1008, gives a yaw of 351 degrees.
        Assert.Equal(351f, st.Camera.transform.rotation.eulerAngles.y, 2);
        // A second finger makes this a pinch, so the further 108-pixel move leaves the yaw at 351.
        Input.touches = new[] { Input.touches[0], new Touch { fingerId = 2, phase = TouchPhase.Stationary, position = new Vector2(100f, 900f) } };
        Input.touches[0].position = new Vector2(1116f, 600f);
        Frames(1);
        Assert.Equal(351f, st.Camera.transform.rotation.eulerAngles.y, 2);
        Assert.False(st.PlayButton.activeSelf);
    }

    [Fact]
    public void ScreenshotFreezesTheReplayAndSkipKeepsItsSpeed()
    {
        WipeOutAndReplay(300);
        Mouse(938.4f, 100f, true);
        // A screenshot taken while scrubbing keeps the speed at 0, and one taken after play is
        // pressed returns to the 0.5 play speed when it ends.
        st.Wipeout.StartScreenshot();
        Frames(10);
        Assert.Equal(0f, st.Replay.PlaySpeed);
        st.Wipeout.EndScreenshot();
        Assert.Equal(0f, st.Replay.PlaySpeed);
        st.PlayButton.transform.parent.SendMessage("OnPlayPressed");
        st.Wipeout.StartScreenshot();
        st.Wipeout.EndScreenshot();
        Assert.Equal(0.5f, st.Replay.PlaySpeed);

        st.Debug.gameTimeScale = 2f;
        // RequireReceiver makes Unity log an error if nothing on the player handles the message;
        // the skip resets the replay speed and the debug time scale to 1 and turns the wipeout
        // off.
        st.Player.SendMessage("OnSkipWipeoutPressed", null, SendMessageOptions.RequireReceiver);
        Assert.Equal(1f, st.Replay.PlaySpeed);
        Assert.Equal(1f, st.Debug.gameTimeScale);
        Assert.False(st.Wipeout.enabled);
    }

    [Fact]
    public void FallingOutOfTheWorldWipesOut()
    {
        st.Wipeout.enabled = true;
        // At y -60 the player is below the world, but no wipeout happens while a screenshot is in
        // progress; it happens on the first frame after the screenshot ends.
        st.Player.transform.position = new Vector3(0f, -60f, 0f);
        st.Wipeout.StartScreenshot();
        Frames(1);
        Assert.Equal(PlayerBehaviour.eDiveJogStart, st.Controller.CurrentState);
        st.Wipeout.EndScreenshot();
        Frames(1);
        Assert.Equal(PlayerBehaviour.eWipeout, st.Controller.CurrentState);
        Assert.Contains("Scream", Log.ToString());
    }

    Collision Hit(float speed, GameObject part)
    {
        // The relative velocity points straight up at the given speed, and the single contact at
        // (1, 2, 3) is the position that shows up in the logged sound line.
        return new Collision { collider = part.GetComponent<Collider>(), relativeVelocity = new Vector3(0f, speed, 0f), contacts = new[] { new ContactPoint { point = new Vector3(1f, 2f, 3f) } } };
    }

    int Sounds()
    {
        // Splitting on the phrase gives one more piece than there are positioned sounds in the
        // log.
        return Log.ToString().Split(" plays at ").Length - 1;
    }

    [Fact]
    public void HardRagdollImpactsPlayAndAreReplayed()
    {
        Frames(10);
        // Of the impacts that follow, only this 3.1 hit makes a sound: the 9 right after it, the
        // 2.9 and the hit on the arm's own object stay silent, and during playback at ten times
        // speed a hard hit sounds again.
        st.Arm.OnCollisionEnter(Hit(3.1f, st.Ragdoll));
        Assert.Contains("Audio: SweeperThud plays at (1.00, 2.00, 3.00)", Log.ToString());
        st.Arm.OnCollisionEnter(Hit(9f, st.Ragdoll));
        Frames(10);
        st.Arm.OnCollisionEnter(Hit(2.9f, st.Ragdoll));
        st.Arm.OnCollisionEnter(Hit(9f, st.Arm.gameObject));
        Assert.Equal(1, Sounds());
        st.Replay.StartPlayback();
        st.Replay.PlaySpeed = 10f;
        st.Arm.OnCollisionEnter(Hit(9f, st.Ragdoll));
        Frames(10);
        Assert.Equal(2, Sounds());
    }

    [Fact]
    public void ImpactWithNoAudioSourceLogsAnError()
    {
        // With every audio source under the player removed, the impact can only log an error.
        foreach (AudioSource source in st.Player.GetComponentsInChildren<AudioSource>())
        {
            Object.Destroy(source);
        }
        Frames(10);
        st.Arm.OnCollisionEnter(Hit(9f, st.Ragdoll));
        Assert.Contains("Error: Object cannot play impact sound, no audio source", Log.ToString());
        Assert.Equal(0, Sounds());
    }

    [Fact]
    public void MusicPausesDuringTheReplayUntilDestroyed()
    {
        AudioSource music = st.Music.GetComponent<AudioSource>();
        music.Play();
        st.Replay.StartPlayback();
        Assert.False(music.isPlaying);
        st.Replay.StopPlayback();
        Assert.True(music.isPlaying);
        // After the music object is destroyed, starting and stopping playback logs nothing about
        // music.
        Object.Destroy(st.Music);
        Log.GetStringBuilder().Clear();
        st.Replay.StartPlayback();
        st.Replay.StopPlayback();
        Assert.DoesNotContain("Music", Log.ToString());
    }

    [Fact]
    public void RandomSoundPicksComedyClipsDuringTheReplay()
    {
        AudioClip normal = new AudioClip(), comedy = new AudioClip();
        RandomSound sound = new RandomSound { Sounds = new[] { normal }, ComedySounds = new[] { comedy } };
        Assert.Same(normal, sound.Sound);
        st.Replay.StartPlayback();
        Assert.Same(comedy, sound.Sound);
        // With both clip lists empty, no clip is returned.
        Assert.Null(new RandomSound { Sounds = new AudioClip[0], ComedySounds = new AudioClip[0] }.Sound);
        bool[] drawn = new bool[2];
        // Over 64 draws during playback both the normal and the comedy clip are expected to come
        // up at least once.
        for (int i = 0; i < 64; ++i)
        {
            drawn[sound.RndSound == normal ? 0 : 1] = true;
        }
        Assert.Equal(new[] { true, true }, drawn);
    }
}
