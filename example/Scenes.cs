// The engine host's part of the scenes and assets: the Unity editor's scene and prefab files are
// not here, so the objects the scripts look up by name or reach through their public fields are
// built in code, with those names, components and starting visibility, and nothing for looks.
// The art is blank placeholders.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Same names and order as TrashEnum; each becomes the resource key "Trash/&lt;name&gt;"
    /// holding a placeholder sprite of that name.
    /// </summary>
    static readonly string[] Trash = { "Recyclable", "Dry", "Wet", "Harmful" };

    public static void Register()
    {
        // The prefabs are stored as resources to be copied, not placed in any scene.
        Prefabs();
        foreach (string name in Trash)
            Engine.AddResource("Trash/" + name, Placeholder(name));
        Engine.AddResource(GameDefine.PATH_SETTLE_TITLE_WIN, Placeholder("shangban"));
        Engine.AddResource(GameDefine.PATH_SETTLE_TITLE_LOSE, Placeholder("jiayou"));
        // Keys are built from the names, so this different order changes nothing.
        foreach (string name in new[] { "Recyclable", "Harmful", "Wet", "Dry" })
            Engine.AddResource("GarbageTip/" + name, Placeholder(name));
        Engine.AddResource(GameDefine.PATH_BGM, new AudioClip { name = "bgm" });

        // Each scene is registered as the method that builds it, not as ready-made objects.
        Engine.RegisterScene("StartScene", StartScene);
        Engine.RegisterScene("MachScene", MachScene);
        Engine.RegisterScene("GameScene", GameScene);
    }

    /// <summary>
    /// Only the name is set; Host's show command prints it, which is how a sprite change can be
    /// seen.
    /// </summary>
    static Sprite Placeholder(string name) => new Sprite { name = name };

    /// <summary>
    /// Names count from 0: Placeholders("guide", 4) gives guide0 to guide3.
    /// </summary>
    static Sprite[] Placeholders(string prefix, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Placeholder(prefix + i);
        return sprites;
    }

    /// <summary>
    /// With no parent the object is a root that Host.Find reaches by its name. x and y are relative
    /// to the parent, so a namePos at (0, 4) sits 4 units above its player.
    /// </summary>
    static GameObject World(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The RectTransform marks a UI object, so Host's show prints no position for it. With active
    /// false the object starts hidden, and Host's commands answer that it is not shown.
    /// </summary>
    static GameObject UI(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the added component rather than the object, so callers can set its fields at once.
    /// </summary>
    static T UI<T>(string name, Transform parent, bool active = true) where T : Component =>
        UI(name, parent, active).AddComponent<T>();

    static Transform Canvas()
    {
        // A root named Canvas, so UI paths for Host.Find begin "Canvas/"; its RectTransform is
        // sized 1280 by 720.
        GameObject canvas = UI("Canvas", null);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1280, 720);
        return canvas.transform;
    }

    static void Prefabs()
    {
        // Player template: a 5 by 5 trigger box, a Rigidbody2D and an Animator, with a namePos
        // child 4 units up.
        GameObject player = World("player");
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Collider2D>().size = new Vector2(5, 5);
        player.GetComponent<Collider2D>().isTrigger = true;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        World("namePos", player.transform, 0, 4);
        Engine.AddResource(GameDefine.PATH_PLAYER, player);

        // Garbage template: tagged Food, a trigger box of the default size, the Garbage script,
        // and a namePos child 0.8 units up.
        GameObject garbage = World("garbage");
        garbage.tag = "Food";
        garbage.AddComponent<SpriteRenderer>();
        garbage.AddComponent<Collider2D>().isTrigger = true;
        garbage.AddComponent<Garbage>();
        World("namePos", garbage.transform, 0, 0.8f);
        Engine.AddResource(GameDefine.PATH_GARBAGE, garbage);

        GameObject shine = World("shine");
        shine.AddComponent<SpriteRenderer>();
        Engine.AddResource(GameDefine.PATH_SHINE, shine);

        GameObject killAim = World("killAim");
        killAim.AddComponent<SpriteRenderer>();
        Engine.AddResource(GameDefine.PATH_KILL_EFFECT, killAim);
    }

    public static void StartScene()
    {
        Transform canvas = Canvas();
        Transform content = UI("Content", canvas).transform;
        UI<Toggle>("ToggleMusic", content);
        UI<Button>("BtnStartGame", content);
        UI<InputField>("InputFieldNickName", content);
        UI<Button>("BtnPlayInfo", content);
        UI<Button>("BtnClassify", content);

        // Starts hidden, so Host refuses paths inside it until a script activates it.
        Transform playInfo = UI("PanelPlayInfo", canvas, false).transform;
        UI("dot", playInfo);

        Transform classify = UI("PanelClassify", canvas, false).transform;
        UI<Image>("ImageGarbageTip", classify);
        Transform group = UI("ToggleGroup", classify).transform;
        // The four classify toggles start off.
        foreach (string name in new[] { "ToggleRecyclable", "ToggleHarmful", "ToggleWet", "ToggleDry" })
            UI<Toggle>(name, group).isOn = false;

        UI("Mask", canvas, false);
        UI<Button>("BtnBack", canvas, false);
        UI<Text>("TextCoin", canvas);

        // Created after the UI it looks up by name.
        World("GameStartController").AddComponent<GameStartController>();
    }

    public static void MachScene()
    {
        Transform canvas = Canvas();
        Transform self = UI("PlayerSelf", canvas).transform;
        UI<Image>("ImageGarbage", self, false);
        UI<Text>("TextPlayerName", self);

        // One rival per GameDefine.PLAYER_AI_COUNT, named PlayerAI0, PlayerAI1 and so on, each
        // with PlayerSelf's children plus a rotate object.
        var rivals = new Transform[GameDefine.PLAYER_AI_COUNT];
        for (int i = 0; i < rivals.Length; i++)
        {
            rivals[i] = UI("PlayerAI" + i, canvas).transform;
            UI("rotate", rivals[i]);
            UI<Image>("ImageGarbage", rivals[i], false);
            UI<Text>("TextPlayerName", rivals[i]);
        }

        // The public fields are filled in after AddComponent; the scripts start only in a later
        // frame (see Host.Step), so they are set by then.
        MachManager mach = World("MachManager").AddComponent<MachManager>();
        mach.tfPlayerSelf = self;
        mach.array_tfPlayerAI = rivals;
        mach.textPercent = UI<Text>("TextPercent", canvas);
    }

    public static void GameScene()
    {
        // GameController's Start collects the buildings that GarbageManager's Start reads, so it
        // is created first.
        GameController game = World("GameController").AddComponent<GameController>();

        GameObject cameraObject = World("Main Camera");
        // The tag lets Camera.main find this camera. z −10 keeps it behind the z 0 world, and
        // CameraFollow keeps that z as it moves.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = GameDefine.ADJUST_CAMERA_ORIGINAEL;
        RapidBlurEffect blur = cameraObject.AddComponent<RapidBlurEffect>();
        blur.enabled = false;
        cameraObject.AddComponent<CameraFollow>();

        Transform canvas = Canvas();
        game.easyJoystick = World("EasyJoystick").AddComponent<EasyJoystick>();
        game.uiCamera = camera;
        game.tfCanvas = canvas;
        game.rapidBlurEffect = blur;
        // GameController, GarbageManager and PlayerManager all get the same −20..20 bounds; the
        // borders below sit just outside them.
        game.leftButtomPosition = new Vector2(-20, -20);
        game.rightUpPosition = new Vector2(20, 20);

        UI("Mask", canvas, false);
        UI<Button>("BtnBack", canvas, false);
        Transform coinBg = UI("CoinBG", canvas, false).transform;
        UI<Text>("TextCoin", coinBg);

        Transform resurgence = UI("PanelResurgence", canvas, false).transform;
        UI<Image>("imageCircle", resurgence);
        Transform reviveNow = UI<Button>("btnImmediatelyResurgence", resurgence).transform;
        // The button's score text is filled from GameDefine.PLAYER_SCORE_RESURENCE_NEED.
        UI<Text>("TextScore", reviveNow).text = GameDefine.PLAYER_SCORE_RESURENCE_NEED.ToString();
        UI("tip", reviveNow, false);
        UI<Text>("TextTime", resurgence).gameObject.AddComponent<TimeResurgence>();

        SettlePanel(canvas);
        RewardPanel(canvas);

        Transform tipKill = UI("TipKill", canvas, false).transform;
        UI<Image>("Image", tipKill);
        UI<Image>("Text", tipKill);
        UI<Text>("textKiller", tipKill);
        UI<Text>("textKilled", tipKill);
        UI<Image>("imgKiller", tipKill);
        UI<Image>("imgKilled", tipKill);

        Transform tipScore = UI("TipScore", canvas, false).transform;
        UI<Image>("Image", tipScore);
        UI<Text>("textTip", tipScore);

        // UIPlayerAISign sits on the list's root, with a hidden playerAIitem row under it.
        Transform sign = UI<UIPlayerAISign>("PlayerAISign", canvas).transform;
        Transform signItem = UI("playerAIitem", sign, false).transform;
        UI<Text>("Text", signItem);
        UI<Image>("imgTrash", signItem);

        UIGuide guide = UI<UIGuide>("GuidePanel", canvas);
        // Four placeholders, guide0 to guide3, for UIGuide.
        guide.sprites = Placeholders("guide", 4);
        Transform tenSecond = UI<Image>("TenScondTip", guide.transform, false).transform;
        UI<Image>("Image", tenSecond);
        // PlayerTip sits under PlayerParent, so its path is
        // Canvas/GuidePanel/PlayerParent/PlayerTip.
        Transform playerTip = UI("PlayerTip", UI("PlayerParent", guide.transform).transform).transform;
        UI<Image>("Image", playerTip);
        Transform finger = UI("FingerTip", guide.transform, false).transform;
        UI<Image>("finger", finger);
        UI<Image>("circle", finger);

        Transform playerName = UI("PlayerName", canvas).transform;
        UI<Text>("name", playerName, false);
        UI("GarbageName", canvas);
        UI("ImgGameTimeBg", canvas);
        UI<Text>("TextGameTime", canvas).gameObject.AddComponent<TimeGame>();
        UI<Image>("ImgBeAttack", canvas, false);

        Transform rank = UI<RankManager>("RankList", canvas).transform;
        // A hidden row with Text, name, imgTrash and score children for RankManager.
        GameObject rankItem = UI("rankItem", rank, false);
        rankItem.AddComponent<Image>();
        UI<Text>("Text", rankItem.transform);
        UI<Text>("name", rankItem.transform);
        UI<Image>("imgTrash", rankItem.transform);
        UI<Text>("score", rankItem.transform);

        Transform buildings = World("Buildings").transform;
        // A 3 by 3 grid: column i % 3, row i / 3, 12 apart starting at −12. Building4 is at (0, 0)
        // and Building5 at (12, 0).
        for (int i = 0; i < 9; i++)
        {
            GameObject building = World("Building" + i, buildings, -12 + 12 * (i % 3), -12 + 12 * (i / 3));
            building.AddComponent<SpriteRenderer>();
            Collider2D box = building.AddComponent<Collider2D>();
            box.size = new Vector2(3, 3);
            box.isTrigger = true;
            building.AddComponent<BuildingItem>();
        }

        Transform borders = World("Borders").transform;
        // Each border is 2 thick and 44 long, centred at ±21. The left one spans x −22 to −20 and
        // y −22 to 22, so its inner edge meets the −20 bound and the corners close.
        Border(borders, -21, 0, 2, 44);
        Border(borders, 21, 0, 2, 44);
        Border(borders, 0, -21, 44, 2);
        Border(borders, 0, 21, 44, 2);

        GarbageManager garbage = World("GarbageManager").AddComponent<GarbageManager>();
        garbage.leftButtomPosition = new Vector2(-20, -20);
        garbage.rightUpPosition = new Vector2(20, 20);
        // Eight placeholders per kind, e.g. Recyclable0 to Recyclable7.
        garbage.array_garbageRecyclable = Placeholders("Recyclable", 8);
        garbage.array_garbageDry = Placeholders("Dry", 8);
        garbage.array_garbageWet = Placeholders("Wet", 8);
        garbage.array_garbageHarmful = Placeholders("Harmful", 8);

        PlayerManager players = World("PlayerManager").AddComponent<PlayerManager>();
        players.leftButtomPosition = new Vector2(-20, -20);
        players.rightUpPosition = new Vector2(20, 20);
        players.tf_playerSelfNode = World("PlayerSelfNode", players.transform).transform;
        players.tf_playerAINode = World("PlayerAINode", players.transform).transform;
    }

    /// <summary>
    /// isTrigger is left false, so the box is solid; the tag Border names it for the scripts.
    /// </summary>
    static void Border(Transform parent, float x, float y, float width, float height)
    {
        GameObject border = World("Border", parent, x, y);
        border.tag = "Border";
        border.AddComponent<Collider2D>().size = new Vector2(width, height);
    }

    static void SettlePanel(Transform canvas)
    {
        // rank1 to rank3 repeat under three parents, so only the full path tells them apart, as in
        // Canvas/PanelSettle/rank_list/rank2/score.
        Transform settle = UI("PanelSettle", canvas, false).transform;
        Transform iconMask = UI("Mask", UI("rankIcon", settle).transform).transform;
        Transform names = UI("rankNames", settle).transform;
        Transform list = UI("rank_list", settle).transform;
        for (int i = 1; i <= 3; i++)
        {
            UI<Image>("rank" + i, iconMask);
            UI<Text>("rank" + i, names);
            Transform row = UI("rank" + i, list).transform;
            foreach (string field in new[] { "name", "score", "kill", "dead" })
                UI<Text>(field, row);
            // Each row carries its own hidden rankMeBg.
            UI("rankMeBg", row, false);
        }
        // rankMe has the four row fields plus rank.
        Transform me = UI("rankMe", list).transform;
        foreach (string field in new[] { "rank", "name", "score", "kill", "dead" })
            UI<Text>(field, me);
        UI<Image>("imageTitle", settle);
        UI<Text>("TextCoin", settle);
        UI<Button>("BtnStartGame", settle);
        UI<Button>("BtnVideoAD", settle);
    }

    static void RewardPanel(Transform canvas)
    {
        Transform reward = UI("PanelReward", canvas, false).transform;
        Transform claim = UI<Button>("BtnVideoADReward", reward).transform;
        UI("tfCoin", claim);
        UI<Image>("RewardCoinsBg", reward, false);
        // Ten coins; the reward text goes up one step as each lands.
        Transform coins = UI("RewardCoins", reward, false).transform;
        // coin0 to coin9, under the hidden RewardCoins.
        for (int i = 0; i < 10; i++)
            UI<Image>("coin" + i, coins);
        UI("TargetPos", reward);
    }
}
