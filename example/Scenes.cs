/*
 * Fills in the scene builders: Register gives five of them to Host under the names that Program
 * and SplashFade load, and the first time it also builds the shared prefabs, which the builders
 * reach through static fields. Each builder creates its camera, canvas and manager objects, then
 * assigns the inspector fields that the game scripts read; a field not set here stays null in
 * play. Make, Add and Hidden create objects with a RectTransform wherever UI needs one, and the
 * RectTransform casts in Playing depend on this. BuildPrefabs must run before any builder that
 * uses kite, block, hunter, star or friend.
 */
using System.Collections.Generic;
using Solvinix.Kite.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects as the engine's scene files would: names, tags, children,
/// components and field references as the scripts expect, with blank placeholders for art and
/// sound. The prefabs are built once and kept out of the scenes.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Prefabs made once by BuildPrefabs and shared by every later scene load.
    /// </summary>
    static GameObject kite, block, hunter, star, friend;
    static ParticleSystem explosion;
    /// <summary>
    /// Holds the four non-star bonus prefabs in the order they are built.
    /// </summary>
    static readonly List<GameObject> bonuses = new List<GameObject>();

    public static void Register()
    {
        Host.RegisterScene("Splash", Splash);
        Host.RegisterScene("Launcher", Launcher);
        Host.RegisterScene("Playing", Playing);
        Host.RegisterScene("Store", Store);
        Host.RegisterScene("Friends", Friends);
        // The kite field doubles as the marker that prefabs exist, so a second call builds no
        // second set.
        if (kite == null)
            BuildPrefabs();
    }

    static GameObject Make(string name, Transform parent = null, bool ui = false)
    {
        // UI objects get a RectTransform at creation, because the casts to RectTransform in
        // Playing would fail on a plain Transform.
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // SetParent with false keeps the local position, so a child starts at its parent's origin.
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Only components from the UnityEngine.UI namespace, such as Text, Image and Button, get a
    /// RectTransform object; SpriteRenderer and Animator get a plain one even under a canvas.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component =>
        Make(name, parent, typeof(T).Namespace == "UnityEngine.UI").AddComponent<T>();

    /// <summary>
    /// Used for panels and buttons that start hidden until the game scripts turn them on.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Make(name, parent, true);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A 1×1 texture with its pivot at the center, standing in for every sprite.
    /// </summary>
    static Sprite Blank() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void MainCamera(bool aspect = false)
    {
        GameObject go = Make("Main Camera");
        go.tag = "MainCamera";
        // At z = -10 the camera sits in front of the objects built at z = 0.
        go.transform.position = new Vector3(0f, 0f, -10f);
        go.AddComponent<Camera>();
        if (aspect)
            go.AddComponent<ControllingCameraAspectScript>();
    }

    static void BuildPrefabs()
    {
        // The explosion must exist before Block runs, because Block copies it into each block's
        // ExplosionFX; built later, the blocks would hold null.
        explosion = Host.Prefab("Explosion").AddComponent<ParticleSystem>();
        explosion.startLifetime = 0.5f;
        block = Block("Block");
        hunter = Block("Block_Destroyer");
        // Builds five bonus prefabs: Star goes to the star field and the other four go to bonuses.
        foreach (Bonus.BonusType type in new[] { Bonus.BonusType.Shield, Bonus.BonusType.Explosion, Bonus.BonusType.Smaller, Bonus.BonusType.Collect, Bonus.BonusType.Star })
        {
            GameObject bonus = Host.Prefab(type.ToString());
            // Only the star is tagged "Star"; the rest share the "Bonus" tag.
            bonus.tag = type == Bonus.BonusType.Star ? "Star" : "Bonus";
            bonus.AddComponent<Bonus>().bonusType = type;
            bonus.AddComponent<SpriteRenderer>().sprite = Blank();
            if (type == Bonus.BonusType.Star)
            {
                bonus.AddComponent<Star>();
                star = bonus;
            }
            else
                bonuses.Add(bonus);
        }

        kite = Host.Prefab("Kite");
        kite.tag = "Player";
        kite.AddComponent<Collider2D>();
        GameObject tails = Make("Tails", kite.transform);
        // MainTail carries ParticleCollide, which Program.Hit finds with FindObjectOfType and
        // sends its collision message to.
        ParticleSystem main = Make("MainTail", tails.transform).AddComponent<ParticleSystem>();
        main.gameObject.AddComponent<ParticleCollide>();
        ParticleSystem left = Make("LeftTail", tails.transform).AddComponent<ParticleSystem>();
        ParticleSystem right = Make("RightTail", tails.transform).AddComponent<ParticleSystem>();
        // ParticleSystem.emission returns a struct, so its enabled flag can't be set on the
        // property directly; the local copy still refers to the same system, so the change takes
        // effect, and the same local is then reused for the right tail.
        ParticleSystem.EmissionModule off = left.emission;
        off.enabled = false;
        off = right.emission;
        off.enabled = false;
        // The shield starts off; PlayerController.OnChangeShield turns it on and off.
        GameObject shield = Make("Shield", kite.transform);
        shield.SetActive(false);
        // The double tail starts inactive; OnCollectPickup activates doubleTail.parent, which is
        // this same object.
        GameObject lines = Make("DoubleTail", kite.transform);
        lines.SetActive(false);
        DoubleTail doubleTail = lines.AddComponent<DoubleTail>();
        doubleTail.parent = lines;
        doubleTail.leftTail = Make("LeftLine", lines.transform).AddComponent<LineRenderer>();
        doubleTail.leftCollider = doubleTail.leftTail.gameObject.AddComponent<EdgeCollider2D>();
        doubleTail.rightTail = Make("RightLine", lines.transform).AddComponent<LineRenderer>();
        doubleTail.rightCollider = doubleTail.rightTail.gameObject.AddComponent<EdgeCollider2D>();
        // PlayerController.Start gets PlayerManager and TailController through GetComponent, so
        // both must sit on the kite itself.
        kite.AddComponent<PlayerManager>();
        PlayerController controller = kite.AddComponent<PlayerController>();
        controller.shield = shield;
        controller.doubleTail = doubleTail;
        TailController tail = kite.AddComponent<TailController>();
        tail.mainTail = main;
        tail.leftDTail = left;
        tail.rightDTail = right;

        // The Friend prefab is shared by FBScript and FacebookListController in the Friends scene.
        friend = Host.Prefab("Friend");
        Add<Text>("Name", friend.transform);
        Add<Text>("Score", friend.transform);
        Add<Image>("Avatar", friend.transform);
    }

    /// <summary>
    /// Regular blocks and destroyers are both tagged "Block", which is the tag PlayerController
    /// checks on contact and gathers for the explosion pickup.
    /// </summary>
    static GameObject Block(string name)
    {
        GameObject go = Host.Prefab(name);
        go.tag = "Block";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Collider2D>();
        Make("Sprite", go.transform).AddComponent<SpriteRenderer>().sprite = Blank();
        go.AddComponent<Block>().ExplosionFX = explosion;
        return go;
    }

    /// <summary>
    /// The loadLevel value must match a name registered in Register, here the Launcher builder.
    /// </summary>
    static void Splash()
    {
        MainCamera();
        SplashFade fade = Make("Splash").AddComponent<SplashFade>();
        fade.splashImage = Add<Image>("SplashImage");
        // Names the scene SplashFade moves on to.
        fade.loadLevel = "Launcher";
    }

    static void Launcher()
    {
        MainCamera();
        Transform canvas = Make("Canvas", null, true).transform;
        GameObject highscore = Hidden("PanelHighscore", canvas);
        LauncherManager launcher = Make("LauncherManager").AddComponent<LauncherManager>();
        launcher.panelHighscore = highscore;
        launcher.animatorHighScore = highscore.AddComponent<Animator>();
        launcher.textHighscore = Add<Text>("TextHighscore", highscore.transform);
        launcher.settings = Hidden("Settings", canvas);
        launcher.share = Hidden("Share", canvas);

        Loading loading = Make("Loading").AddComponent<Loading>();
        loading.loadingScreenBG = Hidden("LoadingScreen", canvas);
        // Seven pairs of images are made, matching the length of both arrays.
        loading.right = new Image[7];
        loading.left = new Image[7];
        for (int i = 0; i < 7; i++)
        {
            loading.right[i] = Add<Image>("Right" + i, loading.loadingScreenBG.transform);
            loading.left[i] = Add<Image>("Left" + i, loading.loadingScreenBG.transform);
        }

        // GoogleController and FBManager each keep their first instance across scene loads; copies
        // built by a later Launcher load destroy themselves in Awake.
        GoogleController google = Make("GoogleController").AddComponent<GoogleController>();
        Make("FBManager").AddComponent<FBManager>();
        SocialController social = Make("SocialController").AddComponent<SocialController>();
        social.googleController = google;
        // FacebookController is added to the SocialController object itself rather than to an
        // object of its own.
        social.facebookController = social.gameObject.AddComponent<FacebookController>();
        social.ConnectWith = Hidden("ConnectWith", canvas);
        social.PlayGamesButton = Hidden("PlayGamesButton", canvas);
        social.Leaderboard = Hidden("Leaderboard", canvas);
    }

    static void Playing()
    {
        // Only the Playing camera gets ControllingCameraAspectScript.
        MainCamera(true);
        Transform canvas = Make("Canvas", null, true).transform;

        GameObject over = Hidden("GameOver", canvas);
        over.AddComponent<CanvasGroup>();
        GameOverPanel overPanel = over.AddComponent<GameOverPanel>();
        overPanel.textTime = Add<Text>("TextTime", over.transform);
        overPanel.textBlock = Add<Text>("TextBlock", over.transform);
        overPanel.textScore = Add<Text>("TextScore", over.transform);
        overPanel.highscoreObject = Hidden("Highscore", over.transform);

        GameObject pause = Hidden("Pause", canvas);
        pause.AddComponent<CanvasGroup>();
        PausePanel pausePanel = pause.AddComponent<PausePanel>();
        // The cast holds because Add<Text> created the object with a RectTransform.
        pausePanel.countDown = (RectTransform)Add<Text>("CountDown", pause.transform).transform;
        pausePanel.countDown.gameObject.SetActive(false);

        Notifications notification = Make("Notification", canvas, true).AddComponent<Notifications>();
        notification.animatorNotify = notification.gameObject.AddComponent<Animator>();
        notification.textCountDown = Add<Text>("NotifyCountDown", notification.transform);
        notification.imageNotify = Add<Image>("NotifyImage", notification.transform);
        notification.imageShield = Blank();
        notification.imageDoubleTail = Blank();
        notification.imageNone = Blank();

        GameObject gameManager = Make("GameManager");
        GameManager manager = gameManager.AddComponent<GameManager>();
        gameManager.AddComponent<AdmobController>();
        // The prefab is handed to GameManager, while the kite in play is a separate instance
        // created at the end of this method.
        manager.kitePrefab = kite;
        manager.panelGameOver = (RectTransform)over.transform;
        manager.panelPause = (RectTransform)pause.transform;
        manager.noticication = notification;
        manager.color1 = new Color(0.2f, 0.4f, 0.8f);
        manager.color2 = new Color(0.8f, 0.3f, 0.5f);
        manager.Hand = Make("Hand", canvas, true);
        manager.Tutorial = (RectTransform)Add<Text>("Tutorial", canvas).transform;
        manager.Tutorial.GetComponent<Text>().text = "Smash the blocks with the tail";
        manager.TutorialBlocks = Make("TutorialBlocks");
        // With i = -1, 0 and 1 the blocks land at (-1.5, 1), (0, 2) and (1.5, 1), an arch of
        // three. They are parented to TutorialBlocks so that PlayerController.TutorialControl can
        // end the tutorial when their child count reaches zero.
        for (int i = -1; i <= 1; i++)
            ((GameObject)Object.Instantiate(block, new Vector3(i * 1.5f, 2f - i * i, 0f), Quaternion.identity)).transform.SetParent(manager.TutorialBlocks.transform);

        Transform hud = Make("HUD", null, true).transform;
        // Animator is not in UnityEngine.UI, so Combo is a plain object under the HUD.
        Add<Animator>("Combo", hud);
        Transform gui = Make("GUI", hud, true).transform;
        Add<Text>("TextBlock", Make("BlockWindow", gui, true).transform);
        Add<Text>("TextTime", Make("TimeWindow", gui, true).transform);
        Transform starWindow = Make("Star", gui, true).transform;
        Add<Image>("Image", starWindow).gameObject.AddComponent<Animator>();
        Add<Text>("StarCount", starWindow);

        BlockManager blocks = Make("BlockManager").AddComponent<BlockManager>();
        // Only the regular block is in the spawn list; the destroyer is given separately.
        blocks.blockPrefabList = new List<GameObject> { block };
        blocks.blockDestroyer = hunter;
        blocks.blockSpawnArea = Make("SpawnArea", blocks.transform).transform;
        // Blocks spawn from a point 6 units above the origin.
        blocks.blockSpawnArea.position = new Vector3(0f, 6f, 0f);
        BonusManager bonus = Make("BonusManager").AddComponent<BonusManager>();
        // A new list is made, so changes BonusManager makes to it leave the shared prefab list
        // intact for later Playing loads.
        bonus.bonusPrefabs = new List<GameObject>(bonuses);
        bonus.starPrefab = star;

        // PlayerController uses SoundManager.instance when the kite is lost, so Playing needs this
        // object.
        SoundManagerObject();
        GameObject music = Make("FonSound");
        music.AddComponent<AudioSource>().clip = Clip("music");
        music.AddComponent<FonMusic>();
        Make("BackgroundParticle").AddComponent<ParticleSystem>();

        // The name is reset because Instantiate names the copy "Kite(Clone)", and Program.Crash
        // finds the kite with GameObject.Find("Kite").
        Object.Instantiate(kite, Vector3.zero, Quaternion.identity).name = "Kite";
    }

    static void SoundManagerObject()
    {
        GameObject go = Make("SoundManager");
        // The AudioSource is added before SoundManager, so it is already on the object when
        // SoundManager is added.
        go.AddComponent<AudioSource>();
        SoundManager sound = go.AddComponent<SoundManager>();
        sound.playerExplode = Clip("playerExplode");
        sound.blockExplode = Clip("blockExplode");
        sound.skillPickup = Clip("skillPickup");
        sound.starPickup = Clip("starPickup");
        sound.achievement = Clip("achievement");
        sound.headStart = Clip("headStart");
        sound.highscore = Clip("highscore");
        sound.comboSound = Clip("combo");
    }

    static void Store()
    {
        MainCamera();
        SoundManagerObject();
        KitesSingleton kites = Make("KitesSingleton").AddComponent<KitesSingleton>();
        string[] names = { "Classic", "Ocean", "Sunset", "Fire", "Lightning" };
        // Costs line up with names by index, so Classic costs 0 and Lightning costs 10.
        int[] costs = { 0, 1, 3, 5, 10 };
        GameObject parent = Make("Kites");
        for (int i = 0; i < names.Length; i++)
        {
            SpriteRenderer sprite = Add<SpriteRenderer>(names[i], parent.transform);
            // Kites are laid out in a row, 6 units apart on x.
            sprite.transform.localPosition = new Vector3(i * 6f, 0f, 0f);
            // Each kite's index is its position in names, which is also its place in kiteList.
            kites.kiteList.Add(new KitePropertie(names[i], i, sprite, null, null, null, costs[i]));
        }

        Transform canvas = Make("Canvas", null, true).transform;
        MarketController market = Make("MarketController").AddComponent<MarketController>();
        market.kitesParent = parent;
        market.btnGet = Add<Button>("GET", canvas);
        market.GET = market.btnGet.gameObject;
        market.btnUse = Add<Button>("USE", canvas);
        market.USE = market.btnUse.gameObject;
        market.textActive = Add<Text>("TextActive", market.USE.transform);
        // The USE button's label reads "ACTIVE" from the start.
        market.textActive.text = "ACTIVE";
        market.textKiteName = Add<Text>("TextKiteName", canvas);
        market.textKiteCost = Add<Text>("TextKiteCost", canvas);
        market.textPlayerStar = Add<Text>("TextPlayerStar", canvas);
    }

    static void Friends()
    {
        MainCamera();
        Transform canvas = Make("Canvas", null, true).transform;
        FBScript script = Make("FBScript").AddComponent<FBScript>();
        // Both friend lists build entries from the same prefab and fall back to a blank avatar.
        script.prefabFriend = friend;
        script.listParent = Make("FriendList", canvas, true);
        script.defaultAvatar = Blank();
        FacebookListController list = Make("FacebookListController").AddComponent<FacebookListController>();
        list.friendPrefab = friend;
        list.scoreScrollList = Make("ScoreList", canvas, true);
        list.defaultAvatar = Blank();
    }
}
