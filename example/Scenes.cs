/*
 * The host's part: builds the game's scenes from its real classes the way the Unity scenes hold
 * them (objects, child names, inspector fields), for the example program and the tests.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds each scene from plain objects. Obj makes the hierarchy, and Add attaches components with
/// serialized fields given as anonymous objects named like those fields. Program then drives what
/// is returned.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Without a parent the object stays at the root, where the managers that others find by type
    /// are put.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    /// <summary>
    /// Adds a component with its inspector fields filled before it wakes.
    /// </summary>
    public static T Add<T>(GameObject go, object fields) where T : Component
    {
        return (T)go.AddComponent(typeof(T), fields);
    }

    public static AnimationClip Clip(string name, float length)
    {
        return new AnimationClip { name = name, length = length };
    }

    /// <summary>
    /// Registers each clip under its own name and makes the first one the default, or none when no
    /// clips are given; Anim.Reverse plays that default clip backwards.
    /// </summary>
    public static Animation Animated(GameObject go, params AnimationClip[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach (AnimationClip clip in clips)
        {
            animation.AddClip(clip, clip.name);
        }
        animation.clip = clips.Length > 0 ? clips[0] : null;
        return animation;
    }

    /// <summary>
    /// Every LevelScoreValue entry shares this shape: a display name, an id and a point value.
    /// </summary>
    static object Points(string name, string id, int points)
    {
        return new { name = name, id = id, points = points };
    }

    /// <summary>
    /// The objects that live across screens: the item bank (two hats, the viking one maxed) and
    /// the game manager with the round's score values.
    /// </summary>
    public static GameManager Game()
    {
        // The item bank goes in before GameManager because GameManager.Awake loads hat counts from
        // PlayerPrefs only when ItemDataBank.Instance is found; with no saved keys the counts stay
        // at 1 and 5.
        Add<ItemDataBank>(Obj("ItemDataBank", null), new
        {
            m_hats = new[] { new { m_reference = "hat_cowboy", m_count = 1, m_maxCount = 5 }, new { m_reference = "hat_viking", m_count = 5, m_maxCount = 5 } },
            m_currentHat = "hat_cowboy"
        });
        GameObject game = Obj("GameManager", null);
        Add<LevelScoreValue>(game, new
        {
            perfectObstacleClear = Points("Perfect Obstacle", "perfect_obstacle", 10),
            bigBallsBonus = Points("Big Balls Bonus", "big_balls", 50),
            roundClear = Points("Round Clear", "round_clear", 100),
            firstTime = Points("First Time", "first_time", 50),
            bestTime = Points("Best Time", "best_time", 75),
            winner = Points("Winner", "winner", 200),
            dryRun = Points("Dry Run", "dry_run", 150),
            perfectRun = Points("Perfect Run", "perfect_run", 300)
        });
        // These fields are set before GameManager wakes, and Awake uses them as defaults for its
        // PlayerPrefs reads. The second game's icon name, unknown, matches neither kart nor
        // defaultIcon, the icon names Frontend gives CrossSell.
        return Add<GameManager>(game, new
        {
            m_moreGames = new[]
            {
                new { name = "Kart Party", descr = "Race your friends", icon = "kart", url = "http://games.example/kart?from={0}&id={1}" },
                new { name = "Puzzle Pop", descr = "Pop them all", icon = "unknown", url = "http://games.example/pop?from={0}&id={1}" }
            },
            m_softCurrency = 100,
            m_hardCurrency = 5
        });
    }

    /// <summary>
    /// Handles to the front end's objects, so Program can send messages and read results without
    /// searching the hierarchy.
    /// </summary>
    public class FrontEnd
    {
        public GameObject BuyButton, HatBuyButton, MainMenu, MoreGames, NoNet, Credits;
        public CharacterStats Stats;
        public ContestantPanel Panel;
        public ControlSchemeScreen ControlScheme;
        public UIScrollList CreditsList;
        public CrossSell CrossSell;
    }

    /// <summary>
    /// Both buy buttons share this layout: a root holding the show and hide clips, each 0.5 long,
    /// and a child named Button with a UIButton. The button component of the given type gets both
    /// clips as ShowAnim and HideAnim, and BuyShow, passed first, is the root's default clip.
    /// </summary>
    static GameObject BuyButton(string name, Type type)
    {
        GameObject button = Obj(name, null);
        Obj("Button", button, typeof(UIButton));
        AnimationClip show = Clip("BuyShow", 0.5f), hide = Clip("BuyHide", 0.5f);
        Animated(button, show, hide);
        button.AddComponent(type, new { ShowAnim = show, HideAnim = hide });
        return button;
    }

    static GameObject Sprite(string name, GameObject parent, string text)
    {
        GameObject go = Obj(name, parent, typeof(SpriteText));
        go.GetComponent<SpriteText>().Text = text;
        return go;
    }

    /// <summary>
    /// The front end: character select (buy buttons and stats), a result panel, the control
    /// scheme screen, credits, the more-games page and the popups. Built but not started: Start
    /// runs at the first Step.
    /// </summary>
    public static FrontEnd Frontend()
    {
        FrontEnd f = new FrontEnd();
        f.BuyButton = BuyButton("BuyButton", typeof(CharacterSelectBuyButton));
        f.HatBuyButton = BuyButton("HatBuyButton", typeof(CharacterSelectHatHCBuyButton));

        GameObject stats = Obj("CharacterStats", null);
        CharacterStatsBar[] bars = new CharacterStatsBar[3];
        // Three bars of five stars each are built; bar 0 becomes speed, 1 agility and 2 stamina,
        // the order CharacterStats is given below.
        for (int i = 0; i < 3; ++i)
        {
            GameObject bar = Obj("Bar" + i, stats, typeof(CharacterStatsBar));
            PackedSprite[] stars = new PackedSprite[5];
            for (int s = 0; s < stars.Length; ++s)
            {
                stars[s] = Obj("Star" + s, bar, typeof(PackedSprite)).GetComponent<PackedSprite>();
            }
            // The bar component already exists from Obj, so its stars are given through Host.Set
            // rather than Add.
            bars[i] = Host.Set(bar.GetComponent<CharacterStatsBar>(), new { m_stars = stars });
        }
        f.Stats = Add<CharacterStats>(stats, new { m_speedStats = bars[0], m_agilityStats = bars[1], m_staminaStats = bars[2] });

        // The panel's children carry the names Program finds under infoPanel: the three texts
        // start empty, and the KO and Qualified badges get a Renderer and a 64 by 32 size.
        GameObject panel = Obj("ContestantPanel", null);
        GameObject info = Obj("infoPanel", panel);
        foreach (string badge in new[] { "KO", "Qualified" })
        {
            PackedSprite sprite = Obj(badge, info, typeof(Renderer), typeof(PackedSprite)).GetComponent<PackedSprite>();
            sprite.width = 64f;
            sprite.height = 32f;
        }
        Obj("Background", info, typeof(PackedSprite));
        Sprite("PlayerNameText", info, "");
        Sprite("PlayerTime", info, "");
        Sprite("PlayerTimeBest", info, "");
        Obj("PlayerFlagLabelBLUE", info, typeof(Renderer));
        Obj("PlayerIcon4", info, typeof(Renderer));
        f.Panel = panel.AddComponent<ContestantPanel>();

        GameObject scheme = Obj("ControlSchemeScreen", null);
        // The positions mirror each other on x: movement sits at -300 for the right layout and
        // +300 for the left, action the other way round, all at y -200. Program prints the
        // Movement child's position afterwards.
        f.ControlScheme = Add<ControlSchemeScreen>(scheme, new
        {
            m_movementRight = new Vector3(-300f, -200f, 0f), m_movementLeft = new Vector3(300f, -200f, 0f),
            m_actionRight = new Vector3(300f, -200f, 0f), m_actionLeft = new Vector3(-300f, -200f, 0f),
            m_movementTrans = Obj("Movement", scheme).transform, m_actionTrans = Obj("Action", scheme).transform
        });

        GameObject pages = Obj("FrontendManager", null);
        f.MainMenu = Obj("MainMenu", pages);
        f.MoreGames = Obj("MoreGames", pages);
        f.Credits = Obj("Credits", pages);
        // FrontendManager activates the page whose index equals the ePages value, so list order
        // matters: MainMenu must stay at index 0 to match ePages.MainMenu.
        Add<FrontendManager>(pages, new { m_pages = new[] { f.MainMenu, f.MoreGames, f.Credits } });

        // The credits back button starts inactive, and the title, subtitle and text prefabs live
        // under a separate Prefabs root, not inside the credits page.
        GameObject back = Obj("BackButton", f.Credits, typeof(UIButton));
        back.SetActiveRecursively(false);
        f.CreditsList = Obj("Scroller", f.Credits, typeof(UIScrollList)).GetComponent<UIScrollList>();
        GameObject prefabs = Obj("Prefabs", null);
        Add<CreditsMenu>(f.Credits, new
        {
            m_backButton = back, m_scroller = f.CreditsList, m_scrollSpeed = 0.5f,
            m_titlePrefab = Sprite("Title", prefabs, ""), m_subTitlePrefab = Sprite("SubTitle", prefabs, ""), m_textPrefab = Sprite("Text", prefabs, "")
        });

        // Three slots are built, each with the child paths Program reads, GameSlot_Art/GameTitle
        // and ButtonContainer/GoButton/Button, and authored text and url. GameManager lists two
        // games, so slots and games differ in count.
        object[] panels = new object[3];
        for (int i = 0; i < panels.Length; ++i)
        {
            GameObject slot = Obj("GameSlot" + i, f.MoreGames);
            GameObject art = Obj("GameSlot_Art", slot);
            Sprite("GameTitle", art, "Authored title");
            Sprite("ItemDescriptionText", art, "Authored description");
            Obj("GameIconSlot", art, typeof(Renderer));
            Obj("Button", Obj("GoButton", Obj("ButtonContainer", slot)), typeof(UIButton));
            panels[i] = new { gameObj = slot, url = "http://games.example/authored" };
        }
        GameObject description = Obj("DescriptionPanel", f.MoreGames);
        Sprite("ItemTitleText", description, "");
        Sprite("ItemDescriptionText", description, "");
        // CrossSell sits on the MoreGames page object itself, so the messages Program sends to
        // that page reach it.
        f.CrossSell = Add<CrossSell>(f.MoreGames, new
        {
            m_panels = panels,
            m_icons = new[] { new { icon = new Texture { name = "KartIcon" }, name = "kart" }, new { icon = new Texture { name = "DefaultIcon" }, name = "defaultIcon" } }
        });

        // DialogueManager.DisplayPopup finds the manager by type and activates a child by name, so
        // NoNet is a direct child and starts hidden.
        GameObject dialogues = Obj("DialogueManager", null, typeof(DialogueManager));
        f.NoNet = Obj("NoNet", dialogues);
        f.NoNet.SetActiveRecursively(false);
        return f;
    }

    /// <summary>
    /// Each reel gift carries an icon material named after it, for example hat_cowboyIcon.
    /// </summary>
    static object Gift(string name, string description, int count, int indexMin, int indexMax, int type)
    {
        return new { name = name, description = description, count = count, indexMin = indexMin, indexMax = indexMax, type = type, material = new Material { name = name + "Icon" } };
    }

    /// <summary>
    /// The daily gift popup: two hats, coins and bucks on the reel, coins as the default gift.
    /// </summary>
    public static DailyGift Gift(int maxRoll)
    {
        // The intro clip, passed first, becomes the popup's default. The lever, reel and title
        // panel get their own animations and children before DailyGift is added with references to
        // them.
        GameObject popup = Obj("DailyGiftPopup", null, typeof(AudioSource));
        Animated(popup, Clip("DailyGiftPopUpIntro", 0.6f), Clip("DailyGiftPopUpRearSunRay", 1f));
        GameObject lever = Obj("Lever", popup);
        Animated(lever, Clip("LeverPull", 0.3f));
        Obj("Button", lever, typeof(UIButton));
        GameObject reel = Obj("Reel", popup);
        Sprite("ItemCount", reel, "");
        Animated(Obj("TitlePanelExit", popup), Clip("TitleIn", 0.4f));
        // The four gifts cover roll indices 0 to 17 without gaps: 0-5 cowboy hat, 6-9 viking hat,
        // 10-14 fifty coins, 15-17 two bucks. The default gift of 25 coins uses 0 for both bounds.
        return Add<DailyGift>(popup, new
        {
            m_lever = lever,
            m_bottomMessage = Sprite("BottomMessage", popup, "").GetComponent<SpriteText>(),
            m_flickTime = 0.05f, m_slowIncrement = 0.03f, m_stopCount = 5,
            m_gifts = new[]
            {
                Gift("hat_cowboy", "DAILY_GIFT_HAT", 1, 0, 5, 0), Gift("hat_viking", "DAILY_GIFT_HAT", 1, 6, 9, 0),
                Gift("coins", "DAILY_GIFT_COINS", 50, 10, 14, 1), Gift("bucks", "DAILY_GIFT_BUCKS", 2, 15, 17, 2)
            },
            m_defaultGift = Gift("coins", "DAILY_GIFT_COINS", 25, 0, 0, 1),
            m_icon = Obj("Icon", reel, typeof(Renderer)).GetComponent<Renderer>(),
            m_sunRays = Obj("SunRays", popup),
            m_maxRoll = maxRoll, m_rollModifier = 5,
            m_scrollSfx = new AudioClip { name = "ReelTick" }, m_fanfare = new AudioClip { name = "Fanfare" }, m_leverGrab = new AudioClip { name = "LeverGrab" }
        });
    }

    /// <summary>
    /// References into a built round, so Program can raise stage events and read the round's state.
    /// </summary>
    public class Stage
    {
        public GameManager Game;
        public GameObject Player, Camera, Ragdoll, Music, Water, Override;
        public ObstacleData Sweeper, BigBalls;
        public PlayerImpactSounds Arm;
        public StageStateMachine Machine;
        public LevelScores Scores;
        public PlayerController Controller;
        public WipeoutBehaviour Wipeout;
        public Replay Replay;
        public Powerup Hat;
        public PowerupDataBank Powerups;
        public MainHUD Hud;
        public UIButton PowerupButton;
        public GameObject PlayButton;
        public DebugInfo Debug;

        /// <summary>
        /// Sends the event through the StageEventManager that Round creates before any other
        /// object.
        /// </summary>
        public void Raise(EStageEvent type, MonoBehaviour sender)
        {
            StageEventManager.Instance.DispatchEvent(sender, new StageEvent(type));
        }
    }

    /// <summary>
    /// Puts the obstacle root at x and ObstacleData on a child named Entry, so the returned
    /// component's parent is the obstacle root.
    /// </summary>
    static ObstacleData Obstacle(string name, float x, GameObject course)
    {
        GameObject obstacle = Obj(name, course);
        obstacle.transform.position = new Vector3(x, 0f, 0f);
        return Add<ObstacleData>(Obj("Entry", obstacle), new { m_obstacleName = name });
    }

    /// <summary>
    /// A wipeout-zone round on a course of two obstacles, with its HUD, cameras, sounds and the
    /// player wearing a hat powerup, set up as the stage does when the round starts: the camera
    /// follows the player and the hat's powerup is set up in game.
    /// </summary>
    public static Stage Round()
    {
        Stage st = new Stage();
        // The event manager comes first, so it exists before any component added later in this
        // method wakes.
        Obj("StageEventManager", null, typeof(StageEventManager));
        st.Game = Game();
        st.Game.CurrentCharacter = new CharacterSelectionData();
        // The level is a wipeout zone with a best time of 30; the show's one round, also a wipeout
        // zone, lists one rival at 40.
        st.Game.CurrentLevel = Host.Set(new LevelData(), new { m_type = ERoundType.WipeoutZone, m_bestTime = 30f });
        st.Game.CurrentShow = Host.Set(new ShowData(), new { m_rounds = new[] { new { m_type = ERoundType.WipeoutZone, m_contestants = new[] { new ShowInfo.ContestantInfoData { Name = "Rival", RoundTime = 40f } } } } });
        // The one powerup entry is hat_power, the id the hat's Powerup names in m_dataId below.
        st.Powerups = Add<PowerupDataBank>(Obj("PowerupDataBank", null), new
        {
            m_powerups = new[] { new { m_id = "hat_power", m_type = PowerupType.eHat, m_activeMode = PowerActiveMode.eTimed, m_value = 2f, m_secondaryValue = 0.5f, m_duration = 5f, m_buttonCooldown = 8f } }
        });

        GameObject course = Obj("Course", null);
        // The camera nodes rise in x from 0 to 40, the ascending order CourseDescriptor describes;
        // the second is higher, further back and turned 10 degrees about x.
        GameObject node0 = Obj("CamNode0", course), node1 = Obj("CamNode1", course);
        node0.transform.position = new Vector3(0f, 2f, -10f);
        node1.transform.position = new Vector3(40f, 4f, -14f);
        node1.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
        Add<CourseDescriptor>(course, new { m_inGameCameraNodes = new[] { node0.transform, node1.transform }, m_courseType = ECourseType.Standard });
        // The obstacles sit at x 10 and 25, both inside the span of the two camera nodes.
        st.Sweeper = Obstacle("Sweeper Run_2QT", 10f, course);
        st.BigBalls = Obstacle("Big Balls", 25f, course);
        // The Arm hangs from the Sweeper's root beside Entry; Program's hit comes in at relative
        // speed 5 against this threshold of 3.
        st.Arm = Add<PlayerImpactSounds>(Obj("Arm", st.Sweeper.transform.parent.gameObject, typeof(Collider)), new { m_impactSound = new AudioClip { name = "SweeperThud" }, m_impactMagnitude = 3f });
        st.Override = Obj("CameraOverride", course, typeof(Collider));
        GameObject overrideNode = Obj("OverrideNode", st.Override);
        overrideNode.transform.position = new Vector3(30f, 10f, -20f);
        // The override's camera node sits at x 30, between Big Balls and the second camera node,
        // with a blend time of 2.
        Add<PlatformerCameraOverride>(st.Override, new { m_cameraNode = overrideNode.transform, m_blendTime = 2f });

        GameObject hud = Obj("HUD", null);
        st.PowerupButton = Obj("PowerupButton", hud, typeof(UIButton)).GetComponent<UIButton>();
        st.Hud = Add<MainHUD>(hud, new { m_powerupButton = st.PowerupButton });
        GameObject replayScreen = Obj("ReplayScreen", null);
        st.PlayButton = Obj("PlayButton", replayScreen, typeof(UIButton));
        // The play button starts inactive, and Program prints whether it has been shown after the
        // replay is scrubbed.
        st.PlayButton.SetActiveRecursively(false);
        Add<ReplayScreen>(replayScreen, new { m_playButton = st.PlayButton });
        // DebugInfo sets Time.timeScale from gameTimeScale each frame, so with its default of 1
        // any time scale set elsewhere is replaced on the next update.
        st.Debug = Obj("DebugInfo", null, typeof(DebugInfo)).GetComponent<DebugInfo>();
        Add<LevelSoundManager>(Obj("LevelSoundManager", null), new { m_sounds = new { Sounds = new[] { new AudioClip { name = "Crowd" } }, ComedySounds = new[] { new AudioClip { name = "Boing" } } } });

        // Replay and the other player components come in with the object. PlayerController is
        // added separately so it can be kept, and Replay is fetched back by type below.
        st.Player = Obj("Player", null, typeof(AudioSource), typeof(PlatformCharacter), typeof(RagdollBlend), typeof(Replay), typeof(TimingScores));
        Animated(st.Player, Clip("Run", 0.8f));
        Add<PlayerSounds>(st.Player, new { m_wipeoutSounds = new { Sounds = new[] { new AudioClip { name = "Scream" } }, ComedySounds = new[] { new AudioClip { name = "Yodel" } } } });
        st.Controller = st.Player.AddComponent<PlayerController>();
        st.Ragdoll = Obj("Ragdoll", st.Player, typeof(Collider));
        // The ragdoll's collider goes on the PlayerRagdoll layer before Program hands it to the
        // camera override trigger and the Arm collision.
        st.Ragdoll.layer = LayerMask.NameToLayer("PlayerRagdoll");
        GameObject model = Obj("Model", st.Player);
        // CharacterMoodData.SetShowHat switches HatModel on and off, and does nothing when m_hat
        // is missing.
        Add<CharacterMoodData>(model, new { m_hat = Obj("HatModel", model) });
        GameObject hat = Obj("HatPowerup", st.Player, typeof(AudioSource));
        hat.GetComponent<AudioSource>().clip = new AudioClip { name = "HatPower" };
        GameObject prefabs = Obj("Prefabs", null);
        st.Hat = Add<Powerup>(hat, new
        {
            m_dataId = "hat_power", m_effectLocator = Obj("Locator", hat).transform, m_iconName = "Icons/PowerupIcon",
            m_effectPrefab = Obj("HatBurst", prefabs, typeof(ParticleSystem)), m_persistentEffectPrefab = Obj("HatGlow", prefabs, typeof(ParticleSystem))
        });
        // The wipeout behaviour starts disabled and fills index 2 of the controller's state
        // behaviours; indices 0 and 1 stay null.
        st.Wipeout = st.Player.AddComponent<WipeoutBehaviour>();
        st.Wipeout.enabled = false;
        Host.Set(st.Controller, new { m_stateBehaviours = new StateBehaviour[] { null, null, st.Wipeout }, m_hatPowerup = st.Hat });
        st.Replay = st.Player.GetComponent<Replay>();

        // All camera components share one object: CameraZoomPinch looks up PlatformerCamera on its
        // own object each Update while two touches are down.
        st.Camera = Obj("Main Camera", null, typeof(Camera), typeof(AudioListener));
        st.Camera.transform.position = new Vector3(0f, 3f, -10f);
        Add<CameraAlphaSort>(st.Camera, new { m_sortMode = TransparencySortMode.Orthographic });
        Add<CameraFogSetting>(st.Camera, new { enableFog = true });
        AnimationClip intro = Clip("CamIntro", 2f), outro = Clip("CamOutro", 1.5f);
        Animated(st.Camera, intro, outro);
        Add<CameraAnimation>(st.Camera, new { m_intro = intro, m_outro = outro });
        // The level bounds span x -100 to 900 and y -5 to 55, the same rectangle given to
        // CameraController.
        Add<PlatformerCamera>(st.Camera, new { m_springForce = 40f, m_springTimeToDamp50 = 0.1f, m_maxDampVel = 20f, m_levelBounds = new Rect(-100f, -5f, 1000f, 60f) });
        st.Camera.AddComponent<CameraZoomPinch>();
        Add<CameraController>(st.Camera, new { m_levelBounds = new Rect(-100f, -5f, 1000f, 60f) });

        st.Machine = Add<StageStateMachine>(Obj("StageStateMachine", null), new { m_courseDescriptor = course.GetComponent<CourseDescriptor>(), m_hud = hud, m_character = st.Player });
        st.Scores = Obj("LevelScores", null, typeof(LevelScores)).GetComponent<LevelScores>();
        st.Music = Obj("Music", null, typeof(PauseAudioDuringReplay));
        st.Music.GetComponent<AudioSource>().clip = new AudioClip { name = "Theme" };
        st.Water = Obj("Water", null, typeof(Renderer));
        Add<ScrollUV>(st.Water, new { uvAnimationRate = new Vector2(0.5f, 0.25f) });

        // Targeting and the hat setup come last, after every object they may look up exists.
        st.Camera.GetComponent<PlatformerCamera>().SetTarget(st.Player.GetComponent<PlatformCharacter>());
        st.Hat.Setup(true);
        return st;
    }
}
