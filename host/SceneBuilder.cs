using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene and prefabs hold, as the engine would load them: the camera, the
/// Canvas, the boot object, UIMgr and its screen prefabs, GameManager with its board, ResMgr and
/// the fly box. Only prefab fields, arrays and the children that the code looks up by name are
/// set here; SerializedFields fills the rest. Then the objects wake, Inits first.
/// </summary>
public static class SceneBuilder
{
    public const int SCREEN_WIDTH = 640;
    public const int SCREEN_HEIGHT = 1136;
    public const float ORTHOGRAPHIC_SIZE = 3.2f;

    /// <summary>
    /// Board layout in GameManager's space: the top row (foundations, waste, pile) and the
    /// table row, 0.6 apart as GameManager lays out the foundations; cards are scaled so that a
    /// covered card shows the 0.27 strip GameManager offsets by.
    /// </summary>
    private const float TOP_ROW_Y = 1.9f;
    private const float TABLE_ROW_Y = 0.85f;
    private const float COLUMN_X = -1.8f;
    private const float COLUMN_GAP = 0.6f;
    private const float CARD_SCALE = 0.65f;
    private static readonly Vector2 CARD_SIZE = new Vector2(0.88f, 1.3f);

    /// <summary>
    /// What ResMgr holds art for, as many as the shop's catalogue (Resources/ShopCatalogue) has:
    /// card grades (grade n is m_cardGradeInfos[n-1]), backgrounds, card backs, win animations.
    /// </summary>
    public const int CARD_GRADES = 4;
    public const int BACKGROUNDS = 9;
    public const int CARD_BACKS = 12;
    public const int WIN_ANIMATIONS = 14;
    private static readonly string[] SUITS = { "Heart", "Spade", "Diamond", "Club" };

    private static List<GameObject> s_listRoots = new List<GameObject>();

    /// <summary>
    /// A fresh world (EngineLoop.Reset) with the scene built and woken; frames start with the
    /// first Step (Commands). PlayerPrefs come from the data folder (EngineLoop.SetDataFolder or
    /// GAME_DATA_DIR).
    /// </summary>
    public static GameScene Build()
    {
        EngineLoop.Reset();
        EngineLoop.SetScreenSize(SCREEN_WIDTH, SCREEN_HEIGHT);
        s_listRoots.Clear();

        GameScene scene = new GameScene();
        Inits inits = BuildBoot();
        scene.camera = BuildCamera();
        GameObject canvas = BuildCanvas(scene.camera);
        GameObject events = Root("EventSystem");
        Add<UnityEngine.EventSystems.EventSystem>(events);
        Add<UnityEngine.EventSystems.StandaloneInputModule>(events);
        BuildResMgr();
        scene.uiMgr = Add<UIMgr>(Root("UIMgr"));
        ScreenPrefabs.Build(scene.uiMgr);
        scene.gameManager = BuildGameManager(canvas);
        Add<UIFlyBox>(Child(canvas.transform, "UIFlyBox"));

        SerializedFields.Fill(s_listRoots);
        ScreenPrefabs.AfterFill(scene.uiMgr);

        // Inits runs first (script execution order); the rest wake in scene order.
        EngineLoop.WakeScene(inits.gameObject);
        return scene;
    }

    #region Objects
    /// <summary>
    /// A scene object, not awake until Build wakes it.
    /// </summary>
    public static GameObject Root(string name, bool bRect = false)
    {
        GameObject go = EngineLoop.CreateObject(name, null, bRect);
        s_listRoots.Add(go);
        return go;
    }

    /// <summary>
    /// An object outside the scene, for Instantiate.
    /// </summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        return Prefab(name, false, components);
    }

    public static GameObject Prefab(string name, bool bRect, params Type[] components)
    {
        GameObject go = EngineLoop.CreatePrefab(name, bRect);
        s_listRoots.Add(go);
        foreach (Type t in components)
        {
            Add(go, t);
        }
        return go;
    }

    /// <summary>
    /// A child of a scene object or a prefab; a UI child gets a RectTransform.
    /// </summary>
    public static GameObject Child(Transform parent, string name, params Type[] components)
    {
        GameObject go = EngineLoop.CreateObject(name, parent);
        foreach (Type t in components)
        {
            Add(go, t);
        }
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)Add(go, typeof(T));
    }

    /// <summary>
    /// Adds a component; a Selectable gets the Image it tints, as the engine's own menu makes it.
    /// </summary>
    public static Component Add(GameObject go, Type type)
    {
        if (typeof(Selectable).IsAssignableFrom(type))
        {
            Image image = go.GetComponent<Image>() ?? go.AddComponent<Image>();
            Selectable sel = (Selectable)(go.GetComponent(type) ?? go.AddComponent(type));
            sel.targetGraphic = image;
            return sel;
        }
        return go.GetComponent(type) ?? go.AddComponent(type);
    }

    /// <summary>
    /// A Button child that calls a handler wired in the inspector.
    /// </summary>
    public static Button Button(Transform parent, string name, Component target, string method)
    {
        Button button = Add<Button>(Child(parent, name));
        EngineLoop.AddPersistentListener(button.onClick, target, method);
        return button;
    }
    #endregion

    #region Scene
    private static Inits BuildBoot()
    {
        Inits inits = Add<Inits>(Root("Inits"));

        // The global-resources prefab: the managers kept across loads.
        GameObject goGlobal = Prefab("GlobalRes");
        IAPMgr iap = Add<IAPMgr>(goGlobal);
        SerializedFields.Set(iap, "allIapNormalDatas", new List<IAPDataNormal>
        {
            CoinPack(1, 1.99f, "solitairedaily.coins1", 1200),
            CoinPack(2, 4.99f, "solitairedaily.coins2", 3500),
        });
        SerializedFields.Set(inits, "m_prefabGlobalRes", goGlobal);
        return inits;
    }

    private static IAPDataNormal CoinPack(int no, float price, string id, int coins)
    {
        IAPDataNormal data = new IAPDataNormal();
        data.no = no;
        data.price = price;
        data.coinNum = coins;
        SerializedFields.Set(data, "apppStoreIapId", id);
        SerializedFields.Set(data, "googlePlayIapId", id);
        return data;
    }

    private static Camera BuildCamera()
    {
        GameObject go = Root("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 0f, -10f);
        Camera cam = Add<Camera>(go);
        cam.orthographic = true;
        cam.orthographicSize = ORTHOGRAPHIC_SIZE;
        return cam;
    }

    private static GameObject BuildCanvas(Camera camera)
    {
        // The UI is seen through the main camera, which the game reads UI positions through.
        GameObject go = Root("Canvas", true);
        Canvas canvas = Add<Canvas>(go);
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = camera;
        Add<AudioSource>(go);
        return go;
    }

    private static void BuildResMgr()
    {
        ResMgr res = Add<ResMgr>(Root("ResMgr"));
        ResMgr.CardGradeInfo[] grades = new ResMgr.CardGradeInfo[CARD_GRADES];
        for (int g = 1; g <= CARD_GRADES; g++)
        {
            ResMgr.CardGradeInfo info = new ResMgr.CardGradeInfo();
            info.grade = g;
            info.spriteCardFrontBG = Placeholders.Sprite("front" + g);
            info.spriteUnlockedPreview = Placeholders.Sprite("preview" + g);
            info.spriteCardNormalNumber = Placeholders.Sprites(13, i => "num" + (i + 1));
            info.spriteCardLargeNumber = Placeholders.Sprites(13, i => "num" + (i + 1) + "L");
            info.spriteCardNormalMainSuit = Placeholders.Sprites(4, i => "suit" + SUITS[i]);
            info.spriteCardLargeMainSuit = Placeholders.Sprites(4, i => "suit" + SUITS[i] + "L");
            info.spriteCardNormalThumbnailSuit = Placeholders.Sprites(4, i => "small" + SUITS[i]);
            info.spriteCardLargeThumbnailSuit = Placeholders.Sprites(4, i => "small" + SUITS[i] + "L");
            // No head art: face cards show their suit, as ResMgr falls back to.
            info.spriteCardRedHead = new Sprite[0];
            info.spriteCardBlackHead = new Sprite[0];
            grades[g - 1] = info;
        }
        SerializedFields.Set(res, "m_cardGradeInfos", grades);
        SerializedFields.Set(res, "m_spriteBackgroundThumbnails", Placeholders.Sprites(BACKGROUNDS, i => "bgThumb" + i));
        SerializedFields.Set(res, "m_spriteCardbackThumbnails", Placeholders.Sprites(CARD_BACKS, i => "cardbackThumb" + i));
        SerializedFields.Set(res, "m_spriteWinAnimationThumbnails", Placeholders.Sprites(WIN_ANIMATIONS, i => "winAnimThumb" + i));
        SerializedFields.Set(res, "m_spriteMedalSmallIcon", Placeholders.Sprites(4, i => "medal" + i));
        SerializedFields.Set(res, "m_spriteStarBoxButton", Placeholders.Sprites("starbox", "starboxFull"));
        SerializedFields.Set(res, "m_spriteGameRewardIcons", Placeholders.Sprites("rewardPlay", "rewardChallenge", "rewardChallengeToday", "rewardExp"));
    }

    private static GameManager BuildGameManager(GameObject canvas)
    {
        GameObject go = Root("GameManager");
        GameManager gm = Add<GameManager>(go);
        Transform tf = go.transform;
        gm.canvasGO = canvas;
        gm.cardPrefab = BuildCardPrefab();
        gm.cardLimitPrefab = Prefab("CardLimit", typeof(CardLimit));
        gm.magicWandPrefab = BuildMagicWandPrefab();

        GameObject goCards = Child(tf, "Cards", typeof(Rotate), typeof(ScaleAction));
        foreach (string corner in new string[] { "topLeft", "topRight", "bottomRight", "bottomLeft" })
        {
            Child(goCards.transform, corner, typeof(Rotate));
        }
        gm.cardsContainer = goCards.transform;

        gm.pileGO = Slot(tf, "Pile", new Vector2(-COLUMN_X, TOP_ROW_Y), true);
        Child(gm.pileGO.transform, "halo", typeof(FadeAction));
        gm.tableTransforms = new Transform[7];
        for (int i = 0; i < gm.tableTransforms.Length; i++)
        {
            gm.tableTransforms[i] = Slot(tf, "Table" + i, new Vector2(COLUMN_X + COLUMN_GAP * i, TABLE_ROW_Y), false).transform;
        }
        gm.destTransforms = new Transform[4];
        for (int i = 0; i < gm.destTransforms.Length; i++)
        {
            gm.destTransforms[i] = Slot(tf, "Foundation" + i, new Vector2(COLUMN_X + COLUMN_GAP * i, TOP_ROW_Y), false).transform;
            Child(gm.destTransforms[i], "particle", typeof(ParticleSystem), typeof(Renderer)).SetActive(false);
        }
        gm.transTransforms = new Transform[3];
        for (int i = 0; i < gm.transTransforms.Length; i++)
        {
            gm.transTransforms[i] = Child(tf, "Waste" + i).transform;
            gm.transTransforms[i].localPosition = new Vector3(0.62f + 0.28f * i, TOP_ROW_Y, 0f);
        }
        gm.particleMaterials = new Material[4];
        for (int i = 0; i < 4; i++)
        {
            gm.particleMaterials[i] = (Material)Placeholders.Asset("particle" + SUITS[i], typeof(Material));
        }
        SerializedFields.Set(gm, "m_soundGotoDest", new AudioClip[]
        {
            (AudioClip)Placeholders.Asset("gotoDest1", typeof(AudioClip)),
            (AudioClip)Placeholders.Asset("gotoDest2", typeof(AudioClip)),
            (AudioClip)Placeholders.Asset("gotoDest3", typeof(AudioClip)),
        });
        gm.win3DPrefabs = new GameObject[GameManager.ANIM3D.Length];
        for (int i = 0; i < gm.win3DPrefabs.Length; i++)
        {
            gm.win3DPrefabs[i] = EventPrefab("WinAnim3D_" + GameManager.ANIM3D[i], typeof(WinAni3dEvents), "OnAniFinished");
        }

        // The board's UI sits on the Canvas; its buttons call the handlers wired in the scene.
        Transform tfCanvas = canvas.transform;
        SerializedFields.Set(gm, "m_RawImageBG", Add<RawImage>(Child(tfCanvas, "m_RawImageBG")));
        SerializedFields.Set(gm, "m_imageSafeArea", Add<Image>(Child(tfCanvas, "m_imageSafeArea")));
        GameObject goInGame = Child(tfCanvas, "m_goHideInMenu");
        SerializedFields.Set(gm, "m_goHideInMenu", goInGame);
        Button(goInGame.transform, "ButtonReplay", gm, "OnReplay");
        Button(goInGame.transform, "ButtonMagicWand", gm, "OnMagicWand");
        gm.autoButton = Button(goInGame.transform, "autoButton", gm, "OnChangeAuto").gameObject;
        Child(gm.autoButton.transform, "select", typeof(Image));
        gm.autoFinishGO = Button(tfCanvas, "autoFinishGO", gm, "OnAutoFinish").gameObject;
        gm.loseText = Button(tfCanvas, "loseText", gm, "OnCancelLoseText").gameObject;
        Child(gm.loseText.transform, "Text", typeof(Text));
        gm.hintText = Add<Text>(Child(tfCanvas, "hintText"));
        gm.gameIndexText = Add<Text>(Child(tfCanvas, "gameIndexText"));
        Button cheat = Button(tfCanvas, "m_buttonCheatWin", gm, "OnCheatWin");
        cheat.gameObject.SetActive(false);
        SerializedFields.Set(gm, "m_buttonCheatWin", cheat);
        return gm;
    }

    /// <summary>
    /// A place on the board with a card-sized collider: the pile's takes taps; the table's and
    /// foundations' stay off except while a card tests them.
    /// </summary>
    private static GameObject Slot(Transform parent, string name, Vector2 pos, bool bEnabled)
    {
        GameObject go = Child(parent, name);
        go.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
        BoxCollider2D box = Add<BoxCollider2D>(go);
        box.size = CARD_SIZE * CARD_SCALE;
        box.enabled = bEnabled;
        return go;
    }

    /// <summary>
    /// The card: its back or face (cardSR) and collider on the root, the number and suits under
    /// frontGO, the back shown while it turns (flipGO), and the halo that hints fade.
    /// </summary>
    private static GameObject BuildCardPrefab()
    {
        GameObject go = Prefab("Card");
        go.transform.localScale = new Vector3(CARD_SCALE, CARD_SCALE, 1f);
        Card card = Add<Card>(go);
        card.cardSR = Add<SpriteRenderer>(go);
        BoxCollider2D box = Add<BoxCollider2D>(go);
        box.size = CARD_SIZE;
        card.cardCollider = box;
        card.frontGO = Child(go.transform, "front");
        card.numSR = Renderer(card.frontGO.transform, "num", new Vector2(-0.28f, 0.45f));
        card.suitSR1 = Renderer(card.frontGO.transform, "suitSmall", new Vector2(0.28f, 0.45f));
        card.suitSR2 = Renderer(card.frontGO.transform, "suit", new Vector2(0f, -0.15f));
        card.flipGO = Child(go.transform, "flip", typeof(SpriteRenderer));
        card.flipGO.SetActive(false);
        Child(go.transform, "halo", typeof(FadeAction));
        return go;
    }

    private static SpriteRenderer Renderer(Transform parent, string name, Vector2 pos)
    {
        GameObject go = Child(parent, name);
        go.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
        return Add<SpriteRenderer>(go);
    }

    /// <summary>
    /// The wand's clip knocks on the card halfway and ends by removing the wand.
    /// </summary>
    private static GameObject BuildMagicWandPrefab()
    {
        GameObject go = Prefab("MagicWand", true);
        GameObject goWand = Child(go.transform, "wand", typeof(MagicWandBehaviour));
        Animator animator = Add<Animator>(goWand);
        EngineLoop.SetAnimatorClip(animator, "wand", 1.2f, "OnMagicWandOver", true);
        EngineLoop.AddAnimationEvent(animator, "wand", 0.6f, "OnMagicWandKnock");
        return go;
    }

    /// <summary>
    /// A prefab whose animation calls this method at the end of its clip.
    /// </summary>
    private static GameObject EventPrefab(string name, Type component, string method)
    {
        GameObject go = Prefab(name, component);
        EngineLoop.SetAnimatorClip(Add<Animator>(go), "play", 2f, method, true);
        return go;
    }
    #endregion
}
