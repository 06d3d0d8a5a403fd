// The scene: what the Unity scene and its prefabs would hold, built under one inactive root,
// filled in, then loaded. Tuned so that the game plays: a top-down camera, platforms a few units
// apart with tall colliders as wide as their outer radius, the player circling platform 0.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CompleteProject;
using JALNOVAN;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;

public static class Scene
{
    /// <summary>
    /// The same identifier is assigned to Application.identifier at load and given to
    /// CrossPromotion as its bundleId.
    /// </summary>
    public const string BundleId = "com.example.arrowspin";
    /// <summary>
    /// Root holds everything the scene loads. Canvas is the UI root whose direct children
    /// Program.Print lists as panels.
    /// </summary>
    public static GameObject Root, Canvas;

    /// <summary>Loads the scene with the PlayerPrefs file at prefsPath and the cross-promotion
    /// server at promoUrl (null: PLAYERPREFS_PATH and PROMO_URL).</summary>
    public static void Load(string prefsPath = null, string promoUrl = null)
    {
        // Host is reset before anything is built, so objects from an earlier load do not mix with
        // the new ones.
        Host.Reset(prefsPath);
        Application.identifier = BundleId;
        // The chosen address is handed to both CrossPromotionModule and CrossPromotion as their
        // path.
        Build(promoUrl ?? Environment.GetEnvironmentVariable("PROMO_URL") ?? "http://127.0.0.1:8765/");
        // Loading comes only after Build has filled in every field, with Root still inactive until
        // this point.
        Host.LoadScene(Root);
    }

    /// <summary>
    /// Only buttons that are active in the hierarchy and interactable are counted. Both the
    /// "buttons" command and Click use this list, so a button inside an inactive panel cannot be
    /// clicked.
    /// </summary>
    public static IEnumerable<Button> Buttons() =>
        Host.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Button>()).Where(b => b != null && b.interactable);

    /// <summary>Clicks an active, interactable button by name, unless the event system is off.</summary>
    public static bool Click(string name)
    {
        // If several buttons share a name, the first one in Host.Objects order is taken.
        var button = Buttons().FirstOrDefault(b => b.name == name);
        // False covers two cases, a missing button and a disabled event system. Program tells them
        // apart by checking EventSystem.current.enabled.
        if (button == null || !EventSystem.current.isActiveAndEnabled) return false;
        // Listeners run in the order they were added. For example, Restart restarts the game
        // before its CustomEvent.OnClick runs.
        button.onClick.Invoke();
        return true;
    }

    /// <summary>The object of that name, an active one first.</summary>
    public static GameObject Find(string name) => Host.Objects.Where(go => go.name == name).OrderBy(go => !go.activeInHierarchy).First();

    static GameObject Make(string name, GameObject parent, params Type[] types) => Make(name, parent, false, types);
    static GameObject Ui(string name, GameObject parent, params Type[] types) => Make(name, parent, true, types);

    static GameObject Make(string name, GameObject parent, bool ui, Type[] types)
    {
        // UI objects are given a RectTransform at construction; other objects keep the plain
        // transform.
        var go = new GameObject(name, ui ? typeof(RectTransform) : null);
        // Passing false keeps local values, so positions set later on a child are relative to its
        // parent. A null parent leaves the object at the top level.
        go.transform.SetParent(parent?.transform, false);
        foreach (var type in types) go.AddComponent(type);
        return go;
    }

    static T Get<T>(GameObject go) => go.GetComponent<T>();

    /// <summary>Fills serialized fields by name, as the inspector does.</summary>
    static T Set<T>(T target, params object[] fields)
    {
        // Fields come as name/value pairs. For example, Set(coin, "m_ScoreAmount", 5) sets one
        // field and returns the coin.
        for (int i = 0; i < fields.Length; i += 2)
        {
            var type = target.GetType();
            FieldInfo field = null;
            // The name is looked up on the runtime type and then on each base type in turn, public
            // or not, so private serialized fields declared on a base class can be set as well.
            for (; field == null; type = type.BaseType)
                field = type.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(target, fields[i + 1]);
        }
        // Returning the target allows chaining, as in Set(...).m_LockedMaterial or
        // Set(Get<Player>(player), ...).
        return target;
    }

    static Text Label(string name, GameObject parent, string text, params Type[] types)
    {
        // Text always comes first in the component list, ahead of any extra types such as the text
        // updaters.
        var label = Get<Text>(Ui(name, parent, types.Prepend(typeof(Text)).ToArray()));
        label.text = text;
        return label;
    }

    static GameObject Btn(string name, GameObject parent, UnityAction onClick, params Type[] types)
    {
        var go = Ui(name, parent, types.Prepend(typeof(Button)).ToArray());
        // A null onClick leaves the button without a listener. Social, Link, WebLink and the
        // promotion panels use this to attach a listener from a component created together with
        // the button.
        if (onClick != null) Get<Button>(go).onClick.AddListener(onClick);
        return go;
    }

    static Material Mat(string name, Color color)
    {
        var material = new Material(name);
        // The colour is stored under "_Color" on the material.
        material.SetColor("_Color", color);
        return material;
    }

    static GameObject Arrow(string name, GameObject parent, Material material)
    {
        // Arrows serve both as each character's prefab and as the arrow in the scene. They are
        // tagged Player, and their collider is shorter than the 0.9-long mesh.
        var arrow = Make(name, parent, typeof(MeshRenderer), typeof(Collider));
        arrow.tag = "Player";
        var renderer = Get<MeshRenderer>(arrow);
        renderer.size = new Vector3(0.3f, 0.2f, 0.9f);
        renderer.material = material;
        Get<Collider>(arrow).size = new Vector3(0.3f, 0.3f, 0.5f);
        // Each arrow carries a trail on a child object.
        Make("Trail", arrow, typeof(TrailRenderer));
        return arrow;
    }

    static void Build(string promoUrl)
    {
        Root = new GameObject("Scene");
        // Root stays inactive while fields are filled and is activated through Host.LoadScene.
        Root.SetActive(false);
        var prefabs = new GameObject("Prefabs");
        // Prefabs is a separate inactive root, not under Root. The templates it holds are passed
        // to managers and components as prefab references.
        prefabs.SetActive(false);

        // Prefabs
        Transform Coin(string name, bool center, int score, int crystals, float size, params Type[] more)
        {
            // Every coin gets a mesh, a collider and Coin, followed by any extra types.
            var go = Make(name, prefabs, new[] { typeof(MeshRenderer), typeof(Collider), typeof(Coin) }.Concat(more).ToArray());
            Get<MeshRenderer>(go).size = Vector3.one * size;
            Get<Collider>(go).isTrigger = true;
            // The trigger collider is a cube of the same size as the mesh.
            Get<Collider>(go).size = Vector3.one * size;
            // The center coin is flagged and worth nothing. MovingCrystal is worth 5 score and 2
            // crystals, and BetweenCoin is worth 3 and 1.
            Set(Get<Coin>(go), "m_IsCenterCoin", center, "m_ScoreAmount", score, "m_CrystalAmount", crystals);
            return go.transform;
        }
        var centerCoin = Coin("CenterCoin", true, 0, 0, 0.4f);
        var movingCrystal = Coin("MovingCrystal", false, 5, 2, 0.8f, typeof(CoinRotator));
        // The moving crystal's CoinRotator speed range is 60 to 120.
        Set(Get<CoinRotator>(movingCrystal.gameObject), "m_MinSpeed", 60f, "m_MaxSpeed", 120f);
        var betweenCoin = Coin("BetweenCoin", false, 3, 1, 0.4f);

        Transform Effect(string name, Type type)
        {
            var go = Make(name, prefabs, type, typeof(AutoDestroy));
            // Both effects carry an AutoDestroy with a one-second time.
            Set(Get<AutoDestroy>(go), "m_DestroyTime", 1f);
            return go.transform;
        }
        var landParticle = Effect("LandParticle", typeof(ParticleSystem));
        var jumpAudio = Effect("JumpAudio", typeof(AudioSource));
        var pickupParticle = Effect("MovingCoinPickupParticle", typeof(ParticleSystem));

        var emissive = new Material("Emissive");
        var platform = Make("Platform", prefabs, typeof(MeshRenderer), typeof(Collider), typeof(Platform));
        // The platform is scaled by 0.6 in x and z, so sizes below are divided by 0.6 to get world
        // values.
        platform.transform.localScale = new Vector3(0.6f, 1, 0.6f);
        // The mesh width 2/0.6 times the 0.6 scale gives a world width of 2, which is twice the
        // outer radius of 1.
        Get<MeshRenderer>(platform).size = new Vector3(2 / 0.6f, 0.2f, 2 / 0.6f);
        Get<MeshRenderer>(platform).material = emissive;
        // The collider width 1/0.6 gives a world width of 1. With its height of 10 centred at -5,
        // it spans local y 0 down to -10.
        Get<Collider>(platform).size = new Vector3(1 / 0.6f, 10, 1 / 0.6f);
        Get<Collider>(platform).center = new Vector3(0, -5, 0);
        var spawnSocket = Make("SpawnSocket", platform);
        // The local x of 0.7/0.6 is a world offset of 0.7, the medium radius, and matches the
        // player's start at x 0.7.
        spawnSocket.transform.localPosition = new Vector3(0.7f / 0.6f, 0.5f, 0);
        var coinSocket = Make("CenterCoinSocket", platform);
        coinSocket.transform.localPosition = new Vector3(0, 0.5f, 0);
        Set(Get<Platform>(platform), "m_MovingCrystalPrefab", movingCrystal, "m_CenterCoinPrefab", centerCoin);
        // The radii run from outer to inner: 1, 0.7, 0.45 and 0.3.
        var p = Get<Platform>(platform);
        (p.m_OuterRadius, p.m_MediumRadius, p.m_SmallRadius, p.m_InnerRadius) = (1f, 0.7f, 0.45f, 0.3f);
        p.m_SpawnSocket = spawnSocket;
        p.m_CenterCoinSocket = coinSocket.transform;

        CharacterScriptableObject Character(string name, int price, Color color)
        {
            var character = ScriptableObject.CreateInstance<CharacterScriptableObject>();
            character.characterName = name;
            character.price = price;
            character.baseMaterial = Mat(name, color);
            // Only a price of 0 is unlocked by default, which here means White alone.
            character.isUnlockedDefault = price == 0;
            // Each character gets its own material and an arrow prefab painted with it.
            character.playerPrefab = Arrow("Arrow" + name, prefabs, character.baseMaterial);
            return character;
        }
        var characters = new List<CharacterScriptableObject>
        {
            Character("White", 0, Color.white), Character("Red", 100, Color.red), Character("Blue", 250, Color.blue),
        };

        var scrollElement = Ui("ScrollElement", prefabs, typeof(ScrollElement));
        // The socket sits 200 units up inside each scroll element.
        Ui("Socket", scrollElement).transform.localPosition = new Vector3(0, 200, 0);

        var popup = Ui("ScorePopup", prefabs, typeof(Animator), typeof(ScoreAnnouncerElement), typeof(AutoDestroy));
        Set(Get<ScoreAnnouncerElement>(popup), "m_Text", Label("Popup", popup, ""));
        // Score popups remove themselves after 1.5 seconds.
        Set(Get<AutoDestroy>(popup), "m_DestroyTime", 1.5f);

        // Camera, player and level
        // CameraFollow moves a rig at the player's height (on revive, to the player himself);
        // the camera looks straight down from above it.
        var rig = Make("CameraRig", Root, typeof(CameraFollow));
        // The rig starts at y 0.5, the height of the player.
        rig.transform.position = new Vector3(0, 0.5f, 0);
        var cam = Make("Main Camera", rig, typeof(Camera), typeof(SimpleBlit), typeof(FilterTest), typeof(Kino.Bloom));
        cam.tag = "MainCamera";
        // The camera sits 9.5 above the rig, at world y 10, and 2 along z. Its 90-degree x
        // rotation points it down.
        cam.transform.localPosition = new Vector3(0, 9.5f, 2);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        // Both blur effects start disabled and are handed to the GameOver panel's BlurController.
        Get<SimpleBlit>(cam).enabled = false;
        Get<FilterTest>(cam).enabled = false;

        var player = Make("Player", Root, typeof(Player));
        player.transform.position = new Vector3(0.7f, 0.5f, 0);
        // The scene arrow is a separate object, not a child of Player. It starts at the player's
        // position with the first character's material.
        var arrow = Arrow("Arrow", Root, characters[0].baseMaterial);
        arrow.transform.position = player.transform.position;
        // Set returns the Player, so the remaining references are assigned directly.
        var pl = Set(Get<Player>(player), "m_LandParticle", landParticle, "m_DeathTime", 1f);
        pl.m_ArrowGo = arrow;
        pl.m_FireEffect = Make("FireEffect", Root, typeof(ParticleSystem));
        pl.m_StreakStartAudio = Get<AudioSource>(Make("StreakStartAudio", player, typeof(AudioSource)));
        pl.m_StreakFlyAudio = Get<AudioSource>(Make("StreakFlyAudio", player, typeof(AudioSource)));
        var aimGuide = Make("AimGuide", Root);

        // UI
        Canvas = Ui("Canvas", Root);
        // The canvas is centred on the screen in pixel coordinates.
        Canvas.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        var menu = Ui("MainMenu", Canvas);
        // The game is started first and the UI told afterwards.
        Btn("Start", menu, () => { GameManager.Instance.StartGame(); UIManager.Instance.OnGameStart(); });
        Label("Best", menu, "", typeof(HighscoreTextUpdater));
        Label("MenuCrystals", menu, "", typeof(CoinTextUpdater));
        var skins = Btn("Skins", menu, () => UIManager.Instance.OnOpenCharacterSelector(), typeof(Animator), typeof(ToggleSkinNotification));
        // The Skins button's Animator starts disabled; UpgradeHelper is given this Animator.
        Get<Animator>(skins).enabled = false;
        Set(Get<ToggleSkinNotification>(skins), "m_NotificationImage", Ui("Badge", skins, typeof(Image)), "m_Color", Color.white);
        var autoUpgrade = Btn("AutoUpgrade", menu, () => UpgradeHelper.Instance.TriggerAutoUpgrade());
        var vip = Btn("Vip", menu, () => IAPManager.Instance.BuyVipAccess());
        var restore = Btn("Restore", menu, () => IAPManager.Instance.RestorePurchases());
        Btn("Leaderboard", menu, () => GameServices.Instance.ShowLeaderboards());

        void Social(string name, string url, string appUrl, bool facebook, bool twitter = false,
            SocialIncentive.FacebookType facebookType = SocialIncentive.FacebookType.SHARE)
        {
            var go = Btn(name, menu, null, typeof(SocialIncentive));
            var social = Get<SocialIncentive>(go);
            // The listener is added here because SocialIncentive exists only once the button has
            // been made.
            Get<Button>(go).onClick.AddListener(social.OnClick);
            // m_OpenInNativeApp is true exactly when an app address is given. Each social button
            // starts labelled "+50" and has a crystal image.
            Set(social, "m_Url", url, "m_AppUrl", appUrl, "m_OpenInNativeApp", appUrl != "", "m_IsFacebook", facebook,
                "m_IsTwitterShare", twitter, "m_FacebookBehaviourType", facebookType, "m_Button", Get<Button>(go),
                "m_ButtonText", Label(name + "Label", go, "+50"), "m_CrystalImageGo", Ui(name + "Crystal", go, typeof(Image)));
        }
        Social("SocialWeb", "https://photos.example/arrowspin", "", false);
        Social("SocialApp", "https://video.example/arrowspin", "video://channel/arrowspin", false);
        Social("SocialFacebook", "https://facebook.example/arrowspin", "fb", true);
        Social("SocialTwitter", "https://twitter.example/arrowspin", "twitter", false, twitter: true);
        Social("SocialFacebookPage", "https://facebook.example/arrowspin/page", "fb", true, facebookType: SocialIncentive.FacebookType.OPEN_PAGE);

        void Link(string name, string text, Func<OpenURL, UnityAction> call)
        {
            var go = Btn(name, menu, null, typeof(OpenURL));
            Get<OpenURL>(go).m_String = text;
            // The selector picks which OpenURL method handles the click. m_String holds an
            // address, a handle or a page id to suit that method.
            Get<Button>(go).onClick.AddListener(call(Get<OpenURL>(go)));
        }
        Link("Instagram", "https://photos.example/arrowspin", o => o.OpenUrl);
        Link("TwitterPage", "arrowspin", o => o.OpenTwitterPage);
        Link("FacebookPage", "1234567890", o => o.OpenFacebookPage);

        void WebLink(string name, string url, string appUrl)
        {
            var go = Btn(name, menu, null, typeof(OpenUrl));
            // As with Social, an empty app address turns off opening in the native app.
            Set(Get<OpenUrl>(go), "m_Url", url, "m_AppUrl", appUrl, "m_OpenInNativeApp", appUrl != "");
            Get<Button>(go).onClick.AddListener(Get<OpenUrl>(go).OnClicked);
        }
        WebLink("Website", "https://arrowspin.example", "");
        WebLink("Channel", "https://video.example/arrowspin", "video://channel/arrowspin");

        var title = Ui("Title", Canvas);
        // The title text gets a two-colour gradient, and SetDirty is pointed at that text.
        var titleText = Label("TitleText", title, "ARROW SPIN", typeof(UITextGradient), typeof(SetDirty));
        var gradient = titleText.GetComponent<UITextGradient>();
        (gradient.m_color1, gradient.m_color2) = (new Color(1, 0.8f, 0.2f), new Color(0.9f, 0.2f, 0.5f));
        titleText.GetComponent<SetDirty>().m_graphic = titleText;
        var home = Ui("HomeScreen", Canvas);
        Label("Hint", home, "PRESS START");

        var hud = Ui("Hud", Canvas);
        // The HUD starts hidden.
        hud.SetActive(false);
        // Only the in-game score label uses the UPDATE method; FinalScore keeps the default.
        Set(Label("Score", hud, "0", typeof(ScoreTextUpdater)).GetComponent<ScoreTextUpdater>(), "m_UpdateMethod", ScoreTextUpdater.UpdateMethod.UPDATE);
        Label("Crystals", hud, "0", typeof(CoinTextUpdater));

        var over = Ui("GameOver", Canvas, typeof(BlurController), typeof(CustomEvent));
        // GameOver starts hidden, and its blur uses a spacing of 2 together with the camera's two
        // effects.
        over.SetActive(false);
        Set(over.GetComponent<BlurController>(), "m_Spacing", 2f, "m_Blit", Get<SimpleBlit>(cam), "m_FilterTest", Get<FilterTest>(cam));
        var shown = over.GetComponent<CustomEvent>();
        (shown.m_Category, shown.m_Action, shown.sendEventOnEnable) = ("GameOver", "Shown", true);
        Label("FinalScore", over, "", typeof(ScoreTextUpdater));
        Label("FinalBest", over, "", typeof(HighscoreTextUpdater));
        var revive = Btn("Revive", over, () => UIManager.Instance.ShowRewarded());
        // The revive button holds the countdown clock, whose text and fill image are passed to
        // UIManager.
        var clock = Ui("CountDown", revive);
        var countText = Label("CountDownText", clock, "");
        var countFill = Get<Image>(Ui("CountDownFill", clock, typeof(Image)));
        var restart = Btn("Restart", over, () => { GameManager.Instance.RestartGame(); UIManager.Instance.OnGameRestart(); }, typeof(CustomEvent));
        var retried = restart.GetComponent<CustomEvent>();
        (retried.m_Category, retried.m_Action) = ("GameOver", "Retry");
        // Restart carries two listeners, run in order: the restart lambda first, then the Retry
        // event.
        restart.GetComponent<Button>().onClick.AddListener(retried.OnClick);
        var bottom = Ui("BottomButtons", over);
        // Home notifies the UI first and restarts the game second, the reverse of Restart's order.
        Btn("Home", bottom, () => { UIManager.Instance.OnBackToMainMenuFromGameOver(); GameManager.Instance.RestartGame(); });

        var selector = Ui("CharacterSelector", Canvas, typeof(HorizontalScrollSnap), typeof(ScrollPositionCorrigator));
        // The selector starts hidden. Its pages live under Content, which is also passed to
        // CharacterManager.
        selector.SetActive(false);
        var snap = Get<HorizontalScrollSnap>(selector);
        snap.content = Ui("Content", selector).transform;
        // Each time a page change ends, UpgradeHelper.PurchaseSkin is called.
        snap.pageChangeEnded.AddListener(() => UpgradeHelper.Instance.PurchaseSkin());
        var nameText = Label("CharacterName", selector, "");
        var priceText = Label("Price", Ui("PriceBox", selector), "");
        Btn("Apply", selector, () => CharacterManager.Instance.OnApply());
        Btn("Back", selector, () => UIManager.Instance.OnBackToMenuFromCharacterSelector());

        var review = Ui("ReviewPrompt", Canvas);
        review.SetActive(false);
        Label("ReviewText", review, "ENJOYING THE GAME?");
        // Rate saves the review flag before hiding the prompt; Later only hides it.
        Btn("Rate", review, () => { UIManager.Instance.SaveReviewDoneAndroid(); review.SetActive(false); });
        Btn("Later", review, () => review.SetActive(false));

        var confetti = Ui("Confetti", Canvas, typeof(ParticleSystem));
        confetti.SetActive(false);
        Label("Announcer", Canvas, "", typeof(Animator), typeof(Announcer));
        var announcer = Ui("ScoreAnnouncer", Canvas, typeof(ScoreAnnouncer));
        // Popups spawn from the popup prefab 0.3 seconds apart.
        Set(Get<ScoreAnnouncer>(announcer), "m_ScoreAnnounceElementPrefab", popup, "m_DelayBetweenSpawns", 0.3f,
            "m_CrystalAnnouncer", Label("CrystalAnnouncer", announcer, "", typeof(Animator)).gameObject);

        var tutorialPanel = Ui("TutorialPanel", Canvas);
        // The tutorial panel, touch hint and aim hand all start hidden.
        tutorialPanel.SetActive(false);
        var tutorialText = Label("TutorialText", tutorialPanel, "");
        var touchHint = Ui("TouchHint", Canvas, typeof(Animator));
        touchHint.SetActive(false);
        var aimHand = Ui("AimHand", Canvas, typeof(Animator));
        aimHand.SetActive(false);

        var promoPanel = Btn("CrossPromoPanel", Canvas, null, typeof(OpenURL), typeof(Animator));
        promoPanel.SetActive(false);
        // The promotion panel is itself a button that opens its OpenURL. Its image and video
        // children start hidden.
        Get<Button>(promoPanel).onClick.AddListener(Get<OpenURL>(promoPanel).OpenUrl);
        var promoImage = Ui("PromoImage", promoPanel, typeof(Image));
        promoImage.SetActive(false);
        var promoVideo = Ui("PromoVideo", promoPanel, typeof(RawImage));
        promoVideo.SetActive(false);
        // Closing tells the module first, then hides the panel.
        Btn("ClosePromo", promoPanel, () => { CrossPromotionModule.Instance.CloseCrossPromotion(); promoPanel.SetActive(false); });

        var gamePromo = Ui("GamePromoPanel", Canvas);
        gamePromo.SetActive(false);
        var gamePromoImage = Btn("GamePromoImage", gamePromo, null, typeof(Image), typeof(OpenUrl));
        // The game promotion image is a button opening its OpenUrl.
        Get<Button>(gamePromoImage).onClick.AddListener(Get<OpenUrl>(gamePromoImage).OnClicked);
        Btn("CloseGamePromo", gamePromo, () => gamePromo.SetActive(false));

        // Click checks EventSystem.current before it invokes any button.
        Ui("EventSystem", Canvas, typeof(EventSystem));

        // Managers
        var managers = Make("Managers", Root);
        // Each manager is an object named after its type under Managers, with T added first, then
        // any extra types; T is returned.
        T Manager<T>(params Type[] more) where T : Component => Get<T>(Make(typeof(T).Name, managers, more.Prepend(typeof(T)).ToArray()));

        var gm = Manager<GameManager>();
        (gm.m_PlayerDefaultTorque, gm.m_PlayerMaxTorque, gm.m_PlayerDefaultFlySpeed, gm.m_PlayerMaxFlySpeed, gm.m_ScoreToReachMaxDifficulty) = (120, 220, 8, 14, 200);
        // The level uses six platforms, an offset range of 0.6 and size multipliers of 0.8 to 1.1.
        var level = Set(Manager<LevelManager>(), "m_PlatformPrefab", platform, "m_BetweenCoinPrefab", betweenCoin, "m_PlatformCount", 6,
            "m_OffsetRange", 0.6f, "m_SizeMultiplierRange", new Vector2(0.8f, 1.1f));
        (level.m_PlatformDistanceRange, level.m_MovingCoinProbability, level.m_BetweenCoinProbability) = (new Vector2(1.2f, 1.8f), 50, 30);

        var sound = Manager<SoundManager>();
        (sound.m_BgMusicNormalVolume, sound.m_BgMusicIngameVolume, sound.m_InterpolationTime) = (0.75f, 0.3f, 2);
        var music = Get<AudioSource>(Make("Music", sound.gameObject, typeof(AudioSource)));
        // The music starts at 0.75, the same value as m_BgMusicNormalVolume.
        music.volume = 0.75f;
        Set(sound, "m_BgMusicASource", music, "m_Choir", Get<AudioSource>(Make("Choir", sound.gameObject, typeof(AudioSource))));

        var skyMaterial = new Material("Sky");
        var fogMaterial = new Material("Fog");
        ColorScheme Scheme(Color top, Color bottom, Color glow, float score) =>
            new ColorScheme { m_TopGradientColor = top, m_BottomGradientColor = bottom, m_EmissiveColor = glow, m_TargetScore = score };
        // The emissive material is the one shared by the platform prefab. The schemes apply from
        // target scores 0, 30 and 80.
        Set(Manager<ColorManager>(), "m_SkyMaterial", skyMaterial, "m_EmissiveMaterial", emissive, "m_VerticalFogMaterial", fogMaterial,
            "m_ColorSchemes", new List<ColorScheme>
            {
                Scheme(new Color(0.2f, 0.4f, 0.8f), new Color(0.1f, 0.1f, 0.3f), new Color(0.2f, 0.6f, 1f), 0),
                Scheme(new Color(0.8f, 0.3f, 0.5f), new Color(0.3f, 0.1f, 0.2f), new Color(1f, 0.3f, 0.6f), 30),
                Scheme(new Color(0.9f, 0.6f, 0.2f), new Color(0.3f, 0.2f, 0.1f), new Color(1f, 0.7f, 0.2f), 80),
            });

        Set(Manager<CharacterManager>(), "m_Characters", characters, "m_NameText", nameText, "m_PriceText", priceText,
            "m_HorizontalScrollSnap", snap, "m_ScrollElementPrefab", scrollElement, "m_Content", snap.content).m_LockedMaterial = Mat("Locked", new Color(0.2f, 0.2f, 0.2f));
        // UpgradeHelper gets the AutoUpgrade button, the Skins Animator and the same scroll snap
        // as CharacterManager.
        Set(Manager<UpgradeHelper>(), "m_AutoUpgradeButtonGO", autoUpgrade, "m_SkinsButtonAnimator", Get<Animator>(skins), "m_HorizontalScrollSnap", snap);

        var tutorial = Manager<Tutorial>();
        (tutorial.m_TutorialPanel, tutorial.m_AnimatedTouch, tutorial.m_TutorialText) = (tutorialPanel, touchHint, tutorialText);

        var aim = Manager<AimAssist>();
        (aim.m_AimAssistHand, aim.m_AimAssistGuide, aim.m_AimAssistMat) = (aimHand, aimGuide, new Material("AimGuide"));
        (aim.m_StartColor, aim.m_OffTargetColor, aim.m_OnTargetColor) = (new Color(1, 1, 1, 0.6f), new Color(1, 1, 1, 0.2f), new Color(0.2f, 1, 0.3f, 0.9f));

        // Ad pacing is set here: an interstitial frequency of 3, then 2 once past a hundred, and a
        // 5-second revive timer.
        Set(Manager<UIManager>(), "m_MainMenuPanel", menu, "m_CharacterSelectorPanel", selector, "m_HudPanel", hud, "m_GameOverPanel", over,
            "m_Title", title, "m_HomeScreenPanel", home, "m_BottomButtons", bottom, "m_ReviveButton", revive, "m_CountDownClock", clock,
            "m_RestartButton", restart, "m_VipButton", vip, "m_ReviewPromptPanel", review, "m_RestoreButton", restore, "m_ConfettiFx", confetti,
            "m_CountBackText", countText, "m_CountBackFillImage", countFill,
            "m_InterstitialFrequency", 3, "m_InterstitialFrequencyAfterHundred", 2, "m_RewardedAdTimer", 5f);
        Set(Manager<AdManager>(), "m_BannerId", "banner-unit", "m_InterstitialId", "interstitial-unit", "m_RewardedVideoId", "rewarded-unit");
        Manager<IAPManager>();
        var services = Manager<GameServices>();
        (services.m_GooglePlayID, services.m_GameCenterID) = ("leaderboard_best_score", "best_score");
        Manager<FacebookManager>();
        Manager<OneSignalManager>();
        Manager<GoogleAnalyticsV4>();

        var module = Manager<CrossPromotionModule>();
        (module.m_ShowAtStartup, module.m_Path, module.m_CrossPromoPanel, module.m_PanelAnimator) = (true, promoUrl, promoPanel, Get<Animator>(promoPanel));
        (module.m_CrossPromoImageUI, module.m_CrossPromoVideoUI, module.m_BackgroundMusicSource) = (Get<Image>(promoImage), Get<RawImage>(promoVideo), music);
        module.m_CrossPromoVideoPlayer = Get<VideoPlayer>(Make("PromoVideoPlayer", managers, typeof(VideoPlayer)));
        var promotion = Manager<CrossPromotion>();
        (promotion.bundleId, promotion.path, promotion.crossPromoPanel, promotion.crossPromoImage) = (BundleId, promoUrl, gamePromo, Get<Image>(gamePromoImage));

        // SettingsManager is given the camera's bloom.
        Manager<SettingsManager>().m_Bloom = Get<Kino.Bloom>(cam);
        Manager<DebugFps>();
        // Pooly is given the jump audio and pickup particle templates.
        Manager<Ez.Pooly.Pooly>().items.AddRange(new[] { jumpAudio, pickupParticle });
    }
}
