/*
 * Runs a solitaire scene as a singleton: it deals 52 cards into seven table columns and a draw
 * pile, and tracks moves, score and play time. It drives hints, auto-play, undo, lose detection
 * and the win sequence. Moves are recorded through AddStepInfo, which counts the move, applies its
 * score and starts the one-second timer, and undo pops the same StepInfo stack. AutoMove is the
 * shared move finder for hints, lose checks and auto-play, and with realMove set it performs only
 * the first move it finds. BackToMenu and StartGame both reset state before a deal, and a win
 * flows from CheckWin through SaveGameData and a win animation into a chain of dialogs linked by
 * event-system messages.
 */
using Ixberex;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using SydaTia.Game;

/// <summary>
/// Other scripts reach this controller through the static Instance, which is assigned in Awake, so
/// they can use it only once this object has woken. The public card lists hold the board state.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// 当前实例对象
    /// </summary>
    public static GameManager Instance;

	/// <summary>
	/// Y轴偏移（正面）
	/// </summary>
	private const float FRONT_OFFSET_Y = 0.27f;
	/// <summary>
	/// Y轴偏移（背面）
	/// </summary>
	public const float BACK_OFFSET_Y = 0.08f;
	/// <summary>
	/// 移动到结束区域后得分
	/// </summary>
	public const int DEST_SCORE = 10;
	/// <summary>
	/// 从进入区域到桌面得分
	/// </summary>
	public const int TABLE_ADD_SCORE = 5;
	/// <summary>
	/// 从桌面到进入区域扣分
	/// </summary>
	public const int TABLE_SUB_SCORE = -15;

    /// <summary>
    /// Vertical step between stacked face-up table cards, used for hint and auto-move target
    /// positions. The larger-text-card option widens it from 0.27 to 0.3.
    /// </summary>
    public float FrontOffSetY
    {
        get
        {
            if (!TSingleton<PlayerStorageMgr>.S.isLargerTextCard)
            {
                return FRONT_OFFSET_Y;
            }

            return 0.3f;
        }
    }

    /// <summary>
    /// Whole seconds counted by RefreshOneSecTime since the first move. OnReplay shows an
    /// interstitial only once this reaches 60.
    /// </summary>
    public int PlayedTime
    {
        get
        {
            return m_nPlayTime;
        }
    }

    /// <summary>
    /// Cards drawn from the pile since the count was last cleared. CheckLose compares it with the
    /// cards left in pileList plus transList. It resets on a recycle and whenever AutoMove finds a
    /// move.
    /// </summary>
    public int exchangeCount
    {
        get
        {
            return m_nExchangeCount;
        }

        set
        {
            m_nExchangeCount = value;
        }
    }

    /// <summary>
    /// InMenu after BackToMenu and InGame after StartGame. The result dialog and the challenge-date
    /// reminder in SystemComeBack act only while this is InGame.
    /// </summary>
    public ConstData.eGameStatus currentStatus
    {
        get
        {
            return m_eCurrentStatus;
        }
    }
	/// <summary>
	/// 主画布
	/// </summary>
	public GameObject canvasGO;

    /// <summary>
    /// Resized in Start on iPhone X devices to fill the strip above the safe area.
    /// </summary>
    [SerializeField]
    private Image m_imageSafeArea;

	/// <summary>
	/// 主画布原始渲染顺序
	/// </summary>
	private int canvasOrder;
	/// <summary>
	/// 是否游戏结束
	/// </summary>
	[HideInInspector]
	public bool isGameOver;
	/// <summary>
	/// 触摸屏幕计时器
	/// </summary>
	[HideInInspector]
	public float touchTimer;
	/// <summary>
	/// Cooldown in seconds between pile taps. The same 0.3 is reused as the card travel time in
	/// WinAnim3D, the inner radius in WinAnim2D_4, and the flip time and pause in the magic-wand
	/// sequence.
	/// </summary>
	private const float TOUCH_CD = 0.3f;
	/// <summary>
	/// 是否自玩状态
	/// </summary>
	[HideInInspector]
	public bool isAuto;
	/// <summary>
	/// 自玩计时器
	/// </summary>
	private float autoTimer;
	/// <summary>
	/// 检测自动完成的协程
	/// </summary>
	private Coroutine autoCoroutine;
	/// <summary>
	/// 游戏时间（秒）
	/// </summary>
	private int m_nPlayTime = 0;
	/// <summary>
	/// 移动步数
	/// </summary>
	private int m_nMoveCount = 0;
	/// <summary>
	/// 本局总积分
	/// </summary>
	private int m_nTotalScore;
	/// <summary>
	/// 从抽牌区交换到底牌区的次数
	/// </summary>
	private int m_nExchangeCount = 0;
	/// <summary>
	/// 12秒提示计时器
	/// </summary>
	private float hintTimer;
	/// <summary>
	/// 扑克的花色数量
	/// </summary>
	private const int TOTAL_SUITS = 4;
	/// <summary>
	/// 各难度段可胜牌局的数量上限
	/// </summary>
	private int[] stepNums = new int[TOTAL_SUITS];
	/// <summary>
	/// 一秒计时器ID
	/// </summary>
	private int m_nGameTimer = -1;
	/// <summary>
	/// 可胜牌局数据
	/// </summary>
	private List<string> winTxtList = new List<string>();
	/// <summary>
	/// 桌面区列数
	/// </summary>
	private const int TABLE_COLS = 7;
	/// <summary>
	/// Pile x position for left-handed play. Right-handed foundation slots also start from this
	/// value.
	/// </summary>
	private const float MIN_X = -1.8f;
	/// <summary>
	/// Pile x position for right-handed play.
	/// </summary>
	private const float MAX_X = 1.8f;
	/// <summary>
	/// 动画播放持续3秒
	/// </summary>
	private const float WIN_ANIM_2D_TIME = 3.0f;
	/// <summary>
	/// 提示文字的间隔
	/// </summary>
	private const float HINT_DELAY = 0.7f;
	/// <summary>
	/// 交换积分
	/// </summary>
	private const int EXCHANGE_SCORE = -100;
	/// <summary>
	/// 悔棋积分
	/// </summary>
	private const int REVERT_SCORE = -2;
	/// <summary>
	/// 提示动画的协程
	/// </summary>
	private List<Coroutine> hintCoroutines = new List<Coroutine>();
	/// <summary>
	/// 发牌类型
	/// </summary>
	[HideInInspector]
	public DealType dealType = DealType.Play;
	/// <summary>
	/// 应用是否退出
	/// </summary>
	private bool m_bApplicationQuit = false;
	/// <summary>
	/// 当前的游戏状态
	/// </summary>
	private ConstData.eGameStatus m_eCurrentStatus;
	/// <summary>
	/// 桌面区卡牌列表
	/// </summary>
	public List<Card>[] tableLists = new List<Card>[TABLE_COLS];
	/// <summary>
	/// 终点区卡牌列表
	/// </summary>
	public List<Card>[] destLists = new List<Card>[TOTAL_SUITS];
	/// <summary>
	/// 内存中所有卡牌列表
	/// </summary>
	private List<Card> allCards = new List<Card>();
	/// <summary>
	/// Cards arranged by suit and rank for the win animations as orderCards[suit value - 1][rank -
	/// 1]. The grid is filled at the end of dealCards and nulled in resetGameData. The Spades,
	/// Hearts, Clubs and Diamonds properties read rows 0 to 3.
	/// </summary>
	private Card[][] orderCards = new Card[TOTAL_SUITS][];
	/// <summary>
	/// 步骤记录列表
	/// </summary>
	public List<StepInfo> stepInfos = new List<StepInfo>();
	/// <summary>
	/// Shared card-back material. Its texture is set to the selected shop back just before a 3D win
	/// animation is spawned.
	/// </summary>
	public Material cardBackMat;
	[SerializeField]
	private RawImage m_RawImageBG;
	/// <summary>
	/// Shown by StartGame. Hidden by BackToMenu and when the post-win dialogs begin.
	/// </summary>
	[SerializeField]
	private GameObject m_goHideInMenu;
	/// <summary>
	/// Instantiated for every dealt card and for the temporary FakeCard copies that hints animate.
	/// </summary>
	public GameObject cardPrefab;
	/// <summary>
	/// Handed to Motion2dCacheMgr as the prefab for the waterfall win animation.
	/// </summary>
	public GameObject cardLimitPrefab;
	/// <summary>
	/// 魔法棒预设
	/// </summary>
	public GameObject magicWandPrefab;
	/// <summary>
	/// 抽牌区GO
	/// </summary>
	public GameObject pileGO;
	/// <summary>
	/// 存放卡牌的容器
	/// </summary>
	public Transform cardsContainer;
	/// <summary>
	/// 自玩按钮
	/// </summary>
	public GameObject autoButton;
	/// <summary>
	/// 输了文字
	/// </summary>
	public GameObject loseText;
	/// <summary>
	/// 自完成标志
	/// </summary>
	public GameObject autoFinishGO;
	/// <summary>
	/// 提示文字
	/// </summary>
	public Text hintText;
	/// <summary>
	/// 游戏局数文字
	/// </summary>
	public Text gameIndexText;
	/// <summary>
	/// 发牌音效
	/// </summary>
	public AudioClip dealSound;
	/// <summary>
	/// 移动音效
	/// </summary>
	public AudioClip moveSound;
	/// <summary>
	/// 胜利音效
	/// </summary>
	public AudioClip winSound;
	/// <summary>
	/// 移动到终点音效
	/// </summary>
	[SerializeField]
	private AudioClip[] m_soundGotoDest;
	/// <summary>
	/// 魔法棒特效
	/// </summary>
	public Material[] particleMaterials;

	/// <summary>
	/// 胜利3D动画
	/// </summary>
	public GameObject[] win3DPrefabs;
    /// <summary>
    /// Win animation ids handled by the 2D methods: WinAnimation sends 0 to 3 to WinAnim2D_1
    /// through WinAnim2D_4, and 7 to WinAnim2D_7.
    /// </summary>
    public static readonly int[] ANIM2D = new int[] { 0, 1, 2, 3, 7 };
    /// <summary>
    /// Win animation ids played by WinAnim3D, which receives the id's position in this array as the
    /// prefab index. For example, id 6 sits at position 2, so win3DPrefabs[2] is spawned. The two
    /// arrays together hold 14 ids, which is the range of keyAnimSelect_ keys that WinAnimation
    /// checks.
    /// </summary>
    public static readonly int[] ANIM3D = new int[] { 4, 5, 6, 8, 9, 10, 11, 12, 13 };



    /// <summary>
    /// 桌面区坐标
    /// </summary>
    public Transform[] tableTransforms;
    /// <summary>
    /// 翻牌区坐标
    /// </summary>
    public Transform[] transTransforms;
	/// <summary>
	/// 终点区坐标
	/// </summary>
	public Transform[] destTransforms;

	/// <summary>
	/// StartGame shows this button and BackToMenu hides it, both only when the CheatWin test switch
	/// is on. OnCheatWin hides it once it is used.
	/// </summary>
	[SerializeField]
	private Button m_buttonCheatWin;
	/// <summary>
	/// 抽牌区卡牌列表
	/// </summary>
	public List<Card> pileList = new List<Card>();
	/// <summary>
	/// 翻牌区卡牌列表
	/// </summary>
	public List<Card> transList = new List<Card>();
	/// <summary>
	/// 是否可以显示提示
	/// </summary>
	private bool canHint = true;
	/// <summary>
	/// 是否全屏暂停中
	/// </summary>
	private bool m_bPausingByFull = false;
	/// <summary>
	/// 暂停面板是否为退出面板
	/// </summary>
	private bool m_pausePanelIsQuit = false;
    /// <summary>
    /// 弹出对话框暂停中
    /// </summary>
    private bool m_bPausingByDialog = false;

    /// <summary>
    /// Set while the pause or quit panel is up with Time.timeScale at 0. While it holds, Update
    /// returns at once unless the panel is the quit panel, and SystemComeBack will not open another
    /// pause panel.
    /// </summary>
    public bool IsPausingByFull
    {
        get
        {
            return m_bPausingByFull;
        }

        set
        {
            m_bPausingByFull = value;
        }
    }

    /// <summary>
    /// While true, Update still handles Escape but skips hints, timers, auto-play and touches.
    /// </summary>
    public bool IsPausingByDialog
    {
        get
        {
            return m_bPausingByDialog;
        }

        set
        {
            m_bPausingByDialog = value;
        }
    }

    /// <summary>
    /// Animation speed from the player settings. It is separate from Unity's Time.timeScale, which
    /// the pause panels set.
    /// </summary>
    public float TimeScale
    {
        get
        {
            return PlayerStorageMgr.S.animationSpeed;
        }
    }

    /// <summary>
    /// Card input is refused after a win, during auto-play, and for the whole time m_magicWandInfo
    /// is non-null during a magic-wand sequence.
    /// </summary>
    public bool CanHandleTouch
    {
        get
        {
            if (Instance.isGameOver || Instance.isAuto)
            {
                return false;
            }
            if (m_magicWandInfo != null)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// 游戏开始
    /// </summary>
    private bool m_bPlaying = false;
	/// <summary>
	/// 是否正在显示Banner
	/// </summary>
	private bool m_bShowingBanner = false;
    /// <summary>
    /// 是否暂停中广告弹出中
    /// </summary>
    private bool m_isShowingPauseInterstitial = false;
    /// <summary>
    /// 标志获取新记录
    /// </summary>
    private int m_nNewScoreType = 0;
	/// <summary>
	/// 魔法棒相关信息
	/// </summary>
	private MagicWandInfo m_magicWandInfo = null;






    /// <summary>
    /// 发牌时刷新礼物Btn
    /// </summary>
    private bool m_bRefreshGift = true;
	/// <summary>
	/// 礼物刷新计时器
	/// </summary>
	private int m_nRefreshGiftTimer = -1;
	/// <summary>
	/// 游戏胜利动画
	/// </summary>
	private WaterfallAniGroup mWaterfallAniGroup;
    /// <summary>
    /// 获取挑战成功皇冠要弹出
    /// </summary>
    private bool m_bShowGetChallengeCrown = true;

    /// <summary>
    /// 庆祝的语句index
    /// </summary>
    private int m_nNextVoiceIndex = 0;
	/// <summary>
	/// 当前牌局的发牌数据
	/// </summary>
	private List<int> m_listCurrentGameCards = new List<int>();

	/// <summary>
	/// 魔法棒弹窗是否已显示过
	/// </summary>
	private bool m_bMagicWandIsShowed = false;

	/// <summary>
	/// Must finish before Start and any deal. It sets Instance and keeps the canvas's original
	/// sorting order as the base that hint cards draw above. It then builds the difficulty bands
	/// from the win list and allocates every board list plus the 4×13 orderCards grid.
	/// </summary>
	void Awake()
	{
		Instance = this;

		canvasOrder = canvasGO.GetComponent<Canvas>().sortingOrder;

		readWinConfig();

		for (int i = 0; i < tableLists.Length; i++)
		{
			tableLists[i] = new List<Card>();
		}
		for (int i = 0; i < destLists.Length; i++)
		{
			destLists[i] = new List<Card>();
		}
		for (int i = 0; i < orderCards.Length; i++)
		{
			orderCards[i] = new Card[13];
		}
	}

	/// <summary>
	/// The setup order matters: layout first, then listeners, then the saved theme and hand
	/// settings, then the menu. The theme and hand settings are applied by calling their handlers
	/// directly, as if the messages had arrived. A player with no wins yet skips the menu and gets
	/// a game at once.
	/// </summary>
	void Start()
	{
		// Scales and positions this object for the screen aspect before any card is placed on it.
		calcOffset();

		SaPush.Current.RefreshNotification();

		// Creates the persistent block panel up front and hides it immediately.
		UIMgr.Current.OpenDontDestroyPanel(
			Ixberex.eUIClassName.BlockPanel,
			(GameObject blockPanel) =>
			{
				blockPanel.SetActive(false);
			},
			new object[] { });

		// Registers the sixteen message handlers. OnDestroy removes the same set.
		TriggerEvents(true);

		recvChangeTheme((int)ePropertyMessage.ChangeTheme, new object[] { });
		recvChangeLeftOrRightHand((int)ePropertyMessage.ChangeLeftOrRightHand, new object[] { });

		BackToMenu();

		RequestDailyAward();

		// On a first launch, when no wins are recorded, a Play deal starts straight away instead
		// of waiting in the menu.
		if (TSingleton<PlayerStorageMgr>.S.totalWinCount == 0)
		{
			StartGame(DealType.Play);
		}

        if(DDJni.IsIphoneX())
        {
            Rect safeArea = DDJni.GetSafetyArea(true);

            // The safe-area bar height is the canvas height minus the safe area's yMax. For
            // example, a canvas 1066 high with yMax 1000 gives a bar 66 units tall.
            int offset = (int)(Utils.GetCanvasSize().y - safeArea.yMax);
            RectTransform rectTrans = m_imageSafeArea.GetComponent<RectTransform>();
            rectTrans.sizeDelta = new Vector2(rectTrans.offsetMin.x, offset);
        }
	}

	/// <summary>
	/// Handlers are always unregistered. The timers are cancelled only when the object is destroyed
	/// without the application quitting, because Unity calls OnApplicationQuit first and that sets
	/// m_bApplicationQuit.
	/// </summary>
	void OnDestroy()
	{
		TriggerEvents(false);
		if (!m_bApplicationQuit)
		{
			if (m_nRefreshGiftTimer != -1)
			{
				TMonoSingleton<Timer>.S.Cancel(m_nRefreshGiftTimer);
				m_nRefreshGiftTimer = -1;
			}
			if (m_nGameTimer != -1)
			{
				TMonoSingleton<Timer>.S.Cancel(m_nGameTimer);
				m_nGameTimer = -1;
			}
		}
	}

	/// <summary>
	/// Unix seconds when the app last went to the background. It stays 0 until the first pause,
	/// which keeps the resume branch from running on the first focus.
	/// </summary>
	private double pausedSecs;
	/// <summary>
	/// Ignored completely until the player has won a game. A resume after a pause the app itself
	/// caused (DDJni.isPausedByApp) only clears that flag, and any other resume goes to
	/// SystemComeBack. SaPush is told about both directions.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
        if (TSingleton<PlayerStorageMgr>.S.totalWinCount == 0)
        {
            return;
        }

        if (pauseStatus)
		{
			pausedSecs = Utils.ConvertToUnixTimestamp(DateTime.Now);
        }
		else
		{
            if (pausedSecs > 0)
            {
                if(!DDJni.isPausedByApp)
                {
                    SystemComeBack();
                }
                else
				{
                    DDJni.isPausedByApp = false;
				}
            }
		}
		SaPush.Current.OnApplicationPause(pauseStatus);
	}
	private void OnApplicationQuit()
	{
		m_bApplicationQuit = true;
        SaPush.Current.OnApplicationQuit();
	}

	/// <summary>
	/// Decides what a return from the background shows, based on the seconds away. Past the
	/// configured full-screen time, a pause interstitial is requested, and the ad's close listener
	/// clears the showing flag. Failing that, more than one second away opens the pause panel and
	/// freezes time. For example, 3 s away with a 30 s setting gives the pause panel. Separately,
	/// more than 5 s away during an unfinished challenge reopens the challenge date dialog.
	/// </summary>
	private void SystemComeBack()
	{
		double nowSecs = Utils.ConvertToUnixTimestamp(DateTime.Now);
		// The ad call comes last in the condition, so an interstitial is requested only when the
		// time check and the not-already-showing check both pass.
		if (nowSecs - pausedSecs >= SaGameConfig.Current.GetPauseFullScreenTime()
            && !m_isShowingPauseInterstitial
            && TSingleton<ADMgr>.S.ShowInterstitialAD(ADData.PositionId.PauseAd))
		{
            TSingleton<ADMgr>.S.AddIntersititialListener(
                ADData.PositionId.PauseAd,
                () =>
                {
                    m_isShowingPauseInterstitial = false;
                });
            m_isShowingPauseInterstitial = true;
		}
		else if (nowSecs - pausedSecs > 1 && !IsPausingByFull)
		{
			GameObject panelGO = UIMgr.Current.OpenUIPanel(Ixberex.eUIClassName.PausePanel, null, new object[] { });
			PausePanel panel = panelGO.GetComponent<PausePanel>();
            panel.panelType = PausePanel.PanelType.Pause;
			m_bPausingByFull = true;
			m_pausePanelIsQuit = false;

			Time.timeScale = 0;
		}
        if (nowSecs - pausedSecs > 5
            && m_eCurrentStatus == ConstData.eGameStatus.InGame
            && dealType == DealType.Challenge
            && !isGameOver)
        {
            ShowChallengeDate();
        }
    }

    /// <summary>
    /// Fits this object to the screen against a 640×1066 reference canvas. Taller screens keep
    /// width 640 and scale by 1.5·width/height, while wider ones keep height 1066 and use the fixed
    /// 1.5·640/1066 ≈ 0.9. rate converts screen pixels to canvas units. Example at 1080×1920: the
    /// ratio 1.778 is at least 1.666, so rate = 640/1080 ≈ 0.593 and scale = 0.84375.
    /// </summary>
    private void calcOffset()
	{
		Vector2 canvasSize = new Vector2(640.0f, 1066.0f);
		float rateHeightWidth = (float)Screen.height / Screen.width;
		float rateCanvas = canvasSize.y / canvasSize.x;

		Vector2 width;
		if (rateHeightWidth >= rateCanvas)
		{
			width = new Vector2(canvasSize.x, canvasSize.x * rateHeightWidth);
		}
		else
		{
			width = new Vector2(canvasSize.y / rateHeightWidth, canvasSize.y);
		}
		float rate = width.x / Screen.width;

		float scale;
		if (rateHeightWidth >= rateCanvas)
		{
			scale = 1.5f * Screen.width / Screen.height;
		}
		else
		{
			scale = 1.5f * canvasSize.x / canvasSize.y;
		}
		transform.localScale = new Vector3(scale, scale, 1.0f);

		// The vertical offset starts from s1 = 0.818·150 − 20 = 102.7, plus the safe area's yMin
		// on iPhone X. s1 becomes distance = s1/rate, which is then divided by height/6.4. At
		// 1080×1920: 102.7/0.593 ≈ 173.3, and 173.3/300 ≈ 0.578, so y = 3.20 − 0.578 −
		// 2.382·0.84375 ≈ 0.61.
		float s = 150;
		float screenXX = Screen.height / 6.4f;
		float s1 = 0.818f * s - 20;
		if (DDJni.IsIphoneX())
		{
			s1 += DDJni.GetSafetyArea(true).yMin;
		}
        float distance = s1 / rate;
        float s2 = 2.382f * scale;
		float loc1 = 3.20f - distance / screenXX;
        float loc11 = loc1 - s2;
        transform.localPosition = new Vector3(0, loc11, 0);
	}



    /// <summary>
    /// Loads the win deal list: one JSON array per line, whose first 52 entries are card numbers
    /// and whose last entry is a score. stepNums[0..2] become the count of leading lines scoring at
    /// most 105, 115 and 125, and stepNums[3] the whole list. For example, scores [100, 104, 110,
    /// 120, 130] give [2, 3, 4, 5].
    /// </summary>
    private void readWinConfig()
	{
		winTxtList = FileMgr.ReadResourcesFile("win");
		for (int i = 0; i < winTxtList.Count; ++i)
		{
            JsonData gameData = JsonMapper.ToObject(winTxtList[i]);
            int score = (int)gameData[gameData.Count - 1];
            // The loop stops at the first score above 125, so the counts are prefix sizes only
            // when lines are ordered by ascending score. A band with no lines keeps 0, which later
            // makes dealCards fall back to a shuffle.
            if (score <= 105)
            {
                stepNums[0] = i + 1;
            }
            else if (score <= 115)
            {
                stepNums[1] = i + 1;
            }
            else if (score <= 125)
            {
                stepNums[2] = i + 1;
            }
            else
            {
                break;
            }
		}
		stepNums[3] = winTxtList.Count;
	}

    /// <summary>
    /// Auto-play toggle from the button. While it is on, Update makes one AutoMove every 0.2 s.
    /// </summary>
    public void OnChangeAuto()
	{
		UIMgr.Current.PlayButtonSound();
		SetAuto(!isAuto);
	}
	/// <summary>
	/// The button's select child mirrors the state.
	/// </summary>
	private void SetAuto(bool auto)
	{
		isAuto = auto;
		autoButton.transform.Find("select").gameObject.SetActive(isAuto);
	}

	/// <summary>
	/// Keeps at most one pending check at a time, and schedules none after a win or during
	/// auto-play, so callers can invoke it after every move.
	/// </summary>
	public void CheckAutoFinish()
	{
		if (isGameOver || isAuto) return;
		if (autoCoroutine != null) return;
		autoCoroutine = StartCoroutine(_CheckAutoFinish());
	}
	/// <summary>
	/// After 0.2 s, shows the auto-finish button when every table card is face up.
	/// </summary>
	private IEnumerator _CheckAutoFinish()
	{
		yield return new WaitForSeconds(0.2f);
		// Cleared before checking so the next move can schedule a fresh check.
		autoCoroutine = null;

		bool allFront = true;
		for (int i = 0; i < tableLists.Length; i++)
		{
			for (int j = 0; j < tableLists[i].Count; j++)
			{
				Card cardObj = tableLists[i][j];
				if (!cardObj.isFront)
				{
					allFront = false;
					break;
				}
			}
		}
		// isAuto and isGameOver are read again because either may have changed during the wait.
		autoFinishGO.SetActive(allFront && !isAuto && !isGameOver);
	}

	/// <summary>
	/// Starts auto-play to finish the deal. It hides the auto-finish button and the gift item, and
	/// hides the bottom panel for the rest of the game.
	/// </summary>
	public void OnAutoFinish()
	{
		autoFinishGO.SetActive(false);

		UIMgr.Current.CloseUIPanel(eUIClassName.GiftMenuItem, false);
		SetAuto(true);
		GameObject go = UIMgr.Current.OpenDontDestroyPanel(
			Ixberex.eUIClassName.BottomPanel,
			null,
			new object[] { });
		if (go)
		{
			go.GetComponent<BottomPanel>().ForceHideInGame();
		}
	}

	/// <summary>
	/// Adds or removes the same sixteen handlers. Both branches must list identical pairs, or a
	/// destroyed manager would still receive messages.
	/// </summary>
	private void TriggerEvents(bool bRegister)
	{
		if (bRegister)
		{
			TSingleton<EventSystem>.S.Register<ePropertyMessage>(ePropertyMessage.ChangeTheme, recvChangeTheme);
			TSingleton<EventSystem>.S.Register<ePropertyMessage>(ePropertyMessage.ChangeLeftOrRightHand, recvChangeLeftOrRightHand);
			TSingleton<EventSystem>.S.Register<ePropertyMessage>(ePropertyMessage.ChangeCardSize, recvChangeCardSize);
			TSingleton<EventSystem>.S.Register<ePropertyMessage>(ePropertyMessage.ChangeCardFace, recvChangeCardFace);
			TSingleton<EventSystem>.S.Register<ePropertyMessage>(ePropertyMessage.ChangeCardBack, recvChangeCardBack);
			TSingleton<EventSystem>.S.Register<eUICommonMessage>(eUICommonMessage.OpenGift, recvOpenGift);
			TSingleton<EventSystem>.S.Register<eUICommonMessage>(eUICommonMessage.CloseGift, recvCloseGift);
			TSingleton<EventSystem>.S.Register<eUICommonMessage>(eUICommonMessage.FlyBoxDidClaimReward, recvFlyBoxDidClaimReward);
			TSingleton<EventSystem>.S.Register<eGameMessage>(eGameMessage.ShowChallengeDate, recvShowChallengeDate);
			TSingleton<EventSystem>.S.Register<eGameMessage>(eGameMessage.ProcessBestScoreOver, recvProcessBestScoreOver);
			TSingleton<EventSystem>.S.Register<eGameMessage>(eGameMessage.ProcessDailyChallengeOver, recvProcessDailyChallengeOver);
			TSingleton<EventSystem>.S.Register<eGameMessage>(eGameMessage.ProcessAddExpOver, recvProcessAddExpOver);
			TSingleton<EventSystem>.S.Register<eGameMessage>(eGameMessage.ProcessDailyTaskOver, recvProcessDailyTaskOver);
			TSingleton<EventSystem>.S.Register<eGameMessage>(eGameMessage.ClickShowHint, recvClickHint);
			TSingleton<EventSystem>.S.Register<eGameMessage>(eGameMessage.ClickUndo, recvClickUndo);
			TSingleton<EventSystem>.S.Register<eGameMessage>(eGameMessage.UseMagicWand, recvUseMagicWand);
		}
		else
		{
			TSingleton<EventSystem>.S.UnRegister<ePropertyMessage>(ePropertyMessage.ChangeTheme, recvChangeTheme);
			TSingleton<EventSystem>.S.UnRegister<ePropertyMessage>(ePropertyMessage.ChangeLeftOrRightHand, recvChangeLeftOrRightHand);
			TSingleton<EventSystem>.S.UnRegister<ePropertyMessage>(ePropertyMessage.ChangeCardSize, recvChangeCardSize);
			TSingleton<EventSystem>.S.UnRegister<ePropertyMessage>(ePropertyMessage.ChangeCardFace, recvChangeCardFace);
			TSingleton<EventSystem>.S.UnRegister<ePropertyMessage>(ePropertyMessage.ChangeCardBack, recvChangeCardBack);
			TSingleton<EventSystem>.S.UnRegister<eUICommonMessage>(eUICommonMessage.OpenGift, recvOpenGift);
			TSingleton<EventSystem>.S.UnRegister<eUICommonMessage>(eUICommonMessage.CloseGift, recvCloseGift);
			TSingleton<EventSystem>.S.UnRegister<eUICommonMessage>(eUICommonMessage.FlyBoxDidClaimReward, recvFlyBoxDidClaimReward);
			TSingleton<EventSystem>.S.UnRegister<eGameMessage>(eGameMessage.ShowChallengeDate, recvShowChallengeDate);
			TSingleton<EventSystem>.S.UnRegister<eGameMessage>(eGameMessage.ProcessBestScoreOver, recvProcessBestScoreOver);
			TSingleton<EventSystem>.S.UnRegister<eGameMessage>(eGameMessage.ProcessDailyChallengeOver, recvProcessDailyChallengeOver);
			TSingleton<EventSystem>.S.UnRegister<eGameMessage>(eGameMessage.ProcessAddExpOver, recvProcessAddExpOver);
			TSingleton<EventSystem>.S.UnRegister<eGameMessage>(eGameMessage.ProcessDailyTaskOver, recvProcessDailyTaskOver);
			TSingleton<EventSystem>.S.UnRegister<eGameMessage>(eGameMessage.ClickShowHint, recvClickHint);
			TSingleton<EventSystem>.S.UnRegister<eGameMessage>(eGameMessage.ClickUndo, recvClickUndo);
			TSingleton<EventSystem>.S.UnRegister<eGameMessage>(eGameMessage.UseMagicWand, recvUseMagicWand);
		}
	}

	/// <summary>
	/// Post-win chain step, reached after the best-score dialog, or directly after a win with no
	/// new record. For a challenge whose date string splits into three parts and has no stored
	/// record, it opens the crown dialog once and stops here. The flag makes any later call in the
	/// same game skip straight on to the experience step.
	/// </summary>
	private void recvProcessBestScoreOver(int key, params object[] param)
	{
		m_goHideInMenu.gameObject.SetActive(false);

        if (dealType == DealType.Challenge && m_bShowGetChallengeCrown)
        {
            string[] param3 = TMonoSingleton<DataManager>.S.challengeDateStr.Split('-');
            if (param3.Length == 3 && !TMonoSingleton<DataManager>.S.HaveDailyChallengeRecord(param3[0], param3[1], param3[2]))
            {
                m_bShowGetChallengeCrown = false;
                UIMgr.Current.OpenUIDialog(
                    eUIClassName.DailyChallengeSuccessDialog,
                    null,
                    new object[] { });
                return;
            }
        }

        recvProcessDailyChallengeOver((int)eGameMessage.ProcessDailyChallengeOver, new object[] { });
	}

    /// <summary>
    /// Next link of the chain, moving on to experience.
    /// </summary>
    private void recvProcessDailyChallengeOver(int key, params object[] param)
    {
        ProcessAddExp();
    }

    /// <summary>
    /// Shows the top panel's experience gain. The amount is DEST_SCORE (10) normally, or the test
    /// amount when the TestButton test switch is on.
    /// </summary>
    private void ProcessAddExp()
    {
        GameObject topGO = UIMgr.Current.OpenDontDestroyPanel(
            Ixberex.eUIClassName.TopPanel,
            null,
            new object[] { });
        if(topGO)
        {
            if(DDJni.IsTestOn("TestButton"))
            {
                topGO.GetComponent<TopPanel>().AutoShowMenu(TopPanel.eAddType.EXP, TestDialog.kTestExp);
            }
            else
            {
                topGO.GetComponent<TopPanel>().AutoShowMenu(TopPanel.eAddType.EXP, DEST_SCORE);
            }
        }
    }

	/// <summary>
	/// Experience is done, so daily tasks are processed for the deal type just finished.
	/// </summary>
	private void recvProcessAddExpOver(int key, params object[] param)
	{
		TMonoSingleton<DataManager>.S.ProcessGameDailyTask(dealType);
	}

	/// <summary>
	/// Last link of the chain. Only while in a game, and only when a first parameter is present and
	/// is not 3, it plays the win sound and opens the result dialog with the final score, moves and
	/// seconds.
	/// </summary>
	private void recvProcessDailyTaskOver(int key, params object[] param)
	{
		if (m_eCurrentStatus == ConstData.eGameStatus.InGame)
		{
			if (param.Length > 0
				&& (int)param[0] != 3
			)
			{
				UIMgr.Current.PlaySound(winSound, null, 0.3f);
				UIMgr.Current.OpenUIDialog(
					eUIClassName.ResultDialog,
					(GameObject resultDialog) =>
					{
						resultDialog.GetComponent<ResultDialog>().scoreNum = m_nTotalScore;
						resultDialog.GetComponent<ResultDialog>().moveNum = m_nMoveCount;
						resultDialog.GetComponent<ResultDialog>().timeNum = m_nPlayTime;
					},
					new object[] { });
			}
		}
	}

	/// <summary>
	/// Applies the selected shop background. With no selection, the current texture stays.
	/// </summary>
	private void recvChangeTheme(int key, params object[] param)
	{
		ShopItem item = TMonoSingleton<DataManager>.S.GetSelectedShopBackground();
		if (item != null)
		{
			m_RawImageBG.texture = SaResourcesLoader.GetInstance().LoadAsset<Sprite>(SaConst.kAssetBundleGameBackgroundUI, item.itemResourceName).texture;
		}
	}

	/// <summary>
	/// Mirrors the top row for handedness, everything at the pile's current y and without
	/// animation. The pile goes to x −1.8 (left) or 1.8 (right). Foundation slots sit 0.6 apart at
	/// 0, 0.6, 1.2, 1.8 (left) or −1.8, −1.2, −0.6, 0 (right). The three transList slots sit 0.28
	/// apart, from −1.18 to −0.62 or from 0.62 to 1.18. Cards in the pile and foundations move with
	/// their slots, and transList is re-laid from the new slots.
	/// </summary>
	private void recvChangeLeftOrRightHand(int key, params object[] param)
	{
		float x = TSingleton<PlayerStorageMgr>.S.isUseLeftHand ? MIN_X : MAX_X;
		float y = pileGO.transform.localPosition.y;
		pileGO.transform.localPosition = new Vector3(x, y, 0.0f);
		for (int i = 0; i < pileList.Count; i++)
		{
			if (pileList[i] != null)
			{
				pileList[i].SetPos(new Vector3(x, y), false, 0, -1);
			}
		}

		for (int i = 0; i < destTransforms.Length; i++)
		{
			x = TSingleton<PlayerStorageMgr>.S.isUseLeftHand ? (0.6f * i) : (MIN_X + 0.6f * i);
			destTransforms[i].localPosition = new Vector3(x, y, 0.0f);
			for (int j = 0; j < destLists[i].Count; j++)
			{
				if (destLists[i][j] != null)
				{
					destLists[i][j].SetPos(new Vector3(x, y), false, 0, -1);
				}
			}
		}

		for (int i = 0; i < transTransforms.Length; i++)
		{
			x = TSingleton<PlayerStorageMgr>.S.isUseLeftHand ? -1.18f + 0.28f * i : 0.62f + 0.28f * i;
			transTransforms[i].localPosition = new Vector3(x, y, 0.0f);
		}

		RefreshTransList(false);
	}

	/// <summary>
	/// Card size, face and back changes all rebuild every card's sprite through RefreshAllCardsRes.
	/// </summary>
	private void recvChangeCardSize(int key, params object[] param)
	{
		RefreshAllCardsRes();
	}
	private void recvChangeCardFace(int key, params object[] param)
	{
		RefreshAllCardsRes();
	}
	private void recvChangeCardBack(int key, params object[] param)
	{
		RefreshAllCardsRes();
	}
	private void recvShowChallengeDate(int key, params object[] param)
	{
		ShowChallengeDate();
	}

	/// <summary>
	/// Stops the play clock while the gift is open. The next recorded move starts it again through
	/// AddMoveCount.
	/// </summary>
	private void recvOpenGift(int key, params object[] param)
	{
		TriggerGameTimer(false);
	}
	private void recvCloseGift(int key, params object[] param)
	{
	}
	/// <summary>
	/// Hides the fly box once its reward has been claimed.
	/// </summary>
	private void recvFlyBoxDidClaimReward(int key, params object[] param)
	{
		UIFlyBox.Current.Active(false);
	}
	/// <summary>
	/// Hint button. isClick true lets OnHint offer the magic wand or the lose text when no move
	/// exists.
	/// </summary>
	private void recvClickHint(int key, params object[] param)
	{
		OnHint(true);
	}
	/// <summary>
	/// Undoes the newest StepInfo. A flipped card is turned back face down for −5. Each recorded
	/// card returns to the step's status and column, with its array index as the row. The step's
	/// score is then reversed, and the undo itself counts as a move costing REVERT_SCORE. Example:
	/// undoing a foundation move at score 30 gives 30 − 10 − 2 = 18, and the score never drops
	/// below 0. The undo is not itself recorded.
	/// </summary>
	private void recvClickUndo(int key, params object[] param)
	{
		if (isGameOver || isAuto) return;
		if (stepInfos.Count > 0)
		{
			if (touchTimer <= 0.0f)
			{
				// Shares the 0.3 s pile-tap cooldown, so rapid taps cannot undo several steps at
				// once.
				touchTimer = 0.3f;
				SetLoseUI(false);
				StepInfo stepInfo = stepInfos[stepInfos.Count - 1];
				if (stepInfo.flippedCard != null)
				{
					stepInfo.flippedCard.SetFrontImmediately(false, true);
					ChangeScore(-5);
				}
				for (int i = 0; i < stepInfo.cards.Length; i++)
				{
					stepInfo.cards[i].SetStatus(
						stepInfo.status,
						stepInfo.column, i,
						true);
				}

				ChangeScore(-stepInfo.score);
				stepInfos.RemoveAt(stepInfos.Count - 1);

				AddMoveCount();
				ChangeScore(REVERT_SCORE);

				CheckAutoFinish();

			}
		}
	}

	/// <summary>
	/// Answer from the magic-wand dialog in param[0]: true plays the wand, false shows the lose
	/// text. Either way the dialog counts as shown, so later dead ends go straight to the lose
	/// text.
	/// </summary>
	private void recvUseMagicWand(int key, params object[] param)
	{
		bool useMagicWand = (bool)param[0];
		m_bMagicWandIsShowed = true;
		if (useMagicWand)
		{
			DealMagicWand();
			SetLoseUI(false);
		}
		else
		{
			if (!loseText.activeSelf)
			{
				SetLoseUI(true);
			}
		}
	}

	/// <summary>
	/// Hint display, tried in this order. First, moves found by AutoMove are replayed with fake
	/// cards under a gray panel. Next, the top pile card is previewed moving to the next transList
	/// slot. Then, with only transList left, the pile glows to prompt a recycle. Finally, a clicked
	/// hint offers the magic wand once, then the lose text. Nothing happens after a win, in
	/// auto-play, with the auto-finish button or lose text up, or while earlier fake cards still
	/// exist.
	/// </summary>
	public void OnHint(bool isClick)
	{
		if (isGameOver || isAuto || autoFinishGO.activeSelf || loseText.activeSelf
			|| GameObject.Find("FakeCard") != null)
		{
			return;
		}

		// Clears any earlier hint first, then re-enables canHint so the new fake-move coroutines
		// may spawn cards.
		HideHintImmediately();
		canHint = true;
		SetLoseUI(false);
		List<Vector3> posList = new List<Vector3>();
		List<Card> fakeList = AutoMove(false, ref posList);
		// The gray panel and text last 0.7 s per hint move, with a minimum of one, so three moves
		// give 2.1 s.
		float times = Mathf.Max(fakeList.Count, 1) * HINT_DELAY;
		// 从牌桌中提示
		if (fakeList.Count > 0 && fakeList.Count == posList.Count)
		{
			for (int i = 0; i < fakeList.Count; i++)
			{
				// A run is animated whole. Card j of move i goes to that move's target lowered by
				// j·FrontOffSetY, with sorting order canvasOrder + 1 + j so lower cards draw on
				// top.
				List<Card> children = fakeList[i].GetSelfAndNextCards();
				for (int j = 0; j < children.Count; j++)
				{
					Vector3 newPos = posList[i] - new Vector3(0.0f, FrontOffSetY * j, 0.0f);
					FakeMove(children[j], canvasOrder + (1 + j), newPos, i, fakeList.Count);
				}
			}
			UIMgr.Current.ShowGrayPanel(times);
			hintText.transform.SetAsLastSibling();
		}
		// 从抽牌区提示到翻牌区
		else if (pileList.Count > 0)
		{
			// The preview goes to the next free transList slot, capped at the third. For example,
			// with one card showing it targets slot 1.
			Vector3 to = transTransforms[Mathf.Min(transList.Count, 2)].localPosition;
			// sum 0 selects the Draw text in _FakeMove.
			FakeMove(pileList[pileList.Count - 1], canvasOrder + 1, to, 0, 0);
			UIMgr.Current.ShowGrayPanel(times);
			hintText.transform.SetAsLastSibling();
		}
		// 提示点击抽牌区
		else if (transList.Count > 0)
		{
			HaloEffect(pileGO);
			hintText.text = autoFinishGO.activeSelf ? string.Empty : I2.Loc.ScriptLocalization.Get("Draw");
		}
		else if (isClick)
		{
			if (m_bMagicWandIsShowed)
			{
				SetLoseUI(true);
			}
			else
			{
				UIMgr.Current.OpenUIDialog(
					eUIClassName.MagicWandDialog,
					null,
					new object[] { });
			}
		}
		// The hint text is cleared after the same span, whether or not any move was shown.
		StartCoroutine(_HideHintText(times));
	}
	private IEnumerator _HideHintText(float delay)
	{
		yield return new WaitForSeconds(delay);
		hintText.text = string.Empty;
	}
	/// <summary>
	/// Cancels a running hint. canHint false stops pending _FakeMove coroutines from spawning
	/// cards. Every FakeCard under the card container and every GrayPanel under the canvas is
	/// destroyed, at any depth.
	/// </summary>
	public void HideHintImmediately()
	{
		canHint = false;
		hintText.text = string.Empty;
		GameObject[] fakes = GetChildrenByName(cardsContainer.gameObject, "FakeCard");
		for (int i = 0; i < fakes.Length; i++)
		{
			Destroy(fakes[i]);
		}
		GameObject[] grays = GetChildrenByName(canvasGO, "GrayPanel");
		for (int i = 0; i < grays.Length; i++)
		{
			Destroy(grays[i]);
		}
		for (int i = 0; i < hintCoroutines.Count; i++)
		{
			StopCoroutine(hintCoroutines[i]);
		}
		hintCoroutines.Clear();
	}

	/// <summary>
	/// Keeps the coroutine so HideHintImmediately can stop it.
	/// </summary>
	private void FakeMove(Card cardObj, int order, Vector3 to, int index, int sum)
	{
		Coroutine w = StartCoroutine(_FakeMove(cardObj, order, to, index, sum));
		hintCoroutines.Add(w);
	}
	/// <summary>
	/// Move i starts after i·0.7 s, and only if no newer hint has cancelled it. The copy mirrors
	/// the real card's info, face and position. Its collider is off so taps still reach real cards.
	/// It glides to the target in 0.5 s and is destroyed after 0.7 s.
	/// </summary>
	private IEnumerator _FakeMove(Card cardObj, int order, Vector3 to, int index, int sum)
	{
		yield return new WaitForSeconds(index * HINT_DELAY);
		if (canHint)
		{
			GameObject fakeCardGO = Instantiate(cardPrefab);
			HaloEffect(fakeCardGO);
			Card fakeCard = fakeCardGO.GetComponent<Card>();
			fakeCard.cardCollider.enabled = false;
			fakeCard.SetInfo(cardObj.cardInfo);
			fakeCard.SetFrontImmediately(cardObj.isFront, false);
			fakeCard.SetOrder(order, true);
			// The local position is set before SetParent with worldPositionStays false, so it is
			// kept as a position inside cardsContainer, matching the real card's local position.
			fakeCardGO.transform.localPosition = cardObj.transform.localPosition;
			fakeCardGO.transform.SetParent(cardsContainer, false);
			fakeCardGO.name = "FakeCard";

			Move2d move2d = fakeCardGO.AddComponent<Move2d>();
			move2d.to = to;
			move2d.duration = 0.5f;

			Destroy(fakeCardGO, HINT_DELAY);

			if (autoFinishGO.activeSelf)
			{
				hintText.text = string.Empty;
			}
			else if (sum == 0)
			{
				hintText.text = I2.Loc.ScriptLocalization.Get("Draw");
			}
			else
			{
				// The step text reads as index + 1 of sum moves, for example 2 of 3.
				hintText.text = string.Format(I2.Loc.ScriptLocalization.Get("Move d of d"), index + 1, sum);
			}
		}
	}

	/// <summary>
	/// Sets times to 6 on the first FadeAction found on go or its children. Used for hint cards and
	/// for the pile.
	/// </summary>
	private void HaloEffect(GameObject go)
	{
		go.GetComponentInChildren<FadeAction>().times = 6;
	}

	/// <summary>
	/// Adds a MoveLoop that swings the object 0.02 either side of its current x, and removes it
	/// after 0.4 s. If one is already attached nothing changes, so repeated calls neither re-centre
	/// nor stack.
	/// </summary>
	public void DoShake(GameObject go)
	{
		MoveLoop move = go.GetComponent<MoveLoop>();
		if (move == null)
		{
			move = go.AddComponent<MoveLoop>();
			move.velocityX = 1.0f;
			move.minX = go.transform.localPosition.x - 0.02f;
			move.maxX = go.transform.localPosition.x + 0.02f;
			move.timer = 0.25f;
			Destroy(move, 0.4f);
		}
	}

	/// <summary>
	/// DestroyImmediate removes the swing before the card is sent back to the pile in the same
	/// frame.
	/// </summary>
	private void StopShake(GameObject go)
	{
		MoveLoop move = go.GetComponent<MoveLoop>();
		if (move != null)
		{
			DestroyImmediate(move);
		}
	}

	/// <summary>
	/// Counts app opens per local date and may show the daily sign dialog. While isFirstOpenDaily
	/// is set (it is cleared here), the dialog needs a second open that day; otherwise the first
	/// open is enough. The reward day is 1 with no stored claim or when more than a day has passed.
	/// It continues the 1–7 cycle when the last claim was yesterday (day 7 wraps to 1, day 3 gives
	/// 4). It is 0, showing nothing, when the last claim was today. The dialog also needs a level
	/// above 1.
	/// </summary>
	private void RequestDailyAward()
	{
		string now = DateTime.Now.ToString("yyyy-MM-dd");
		int times = PlayerPrefs.GetInt("keyDayOpenNum_" + now);
		PlayerPrefs.SetInt("keyDayOpenNum_" + now, times + 1);
		int showNum = PlayerStorageMgr.S.isFirstOpenDaily ? 1 : 0;
		PlayerStorageMgr.S.isFirstOpenDaily = false;
		if (times >= showNum)
		{
			string lastGetDailyTime = PlayerStorageMgr.S.getDailyAwardTime;
			int day = 0;
			if (lastGetDailyTime == string.Empty)
			{
				day = 1;
			}
			else
			{
				int compareValue = DateTime.Compare(DateTime.Now.Date, DateTime.Parse(lastGetDailyTime).AddDays(1));
				if (compareValue > 0)
				{
					day = 1;
				}
				else if (compareValue == 0)
				{
					day = PlayerStorageMgr.S.getDailyAwardDay % 7 + 1;
				}
			}
			if (day > 0 && !DailySignDialog.isShowing
        && TMonoSingleton<DataManager>.S.Level > 1)
			{
				DailySignDialog.Show(day);
			}
		}
	}

	/// <summary>
	/// 记录游戏记录
	/// </summary>
	public void AddStepInfo(
		Card card,
		CardStatus status,
		int column = -1,
		int score = 0)
	{
		// Wraps the single card so both overloads share one recording path.
		List<Card> list = new List<Card>();
		list.Add(card);
		AddStepInfo(list, status, column, score);
	}

	/// <summary>
	/// Records one undoable step. It is ignored after a win. Otherwise it counts the move, which
	/// starts the clock on the first one, and applies the score. status and column are stored as
	/// the place the cards came from, which undo restores.
	/// </summary>
	public void AddStepInfo(
		List<Card> cards,
		CardStatus status,
		int column = -1,
		int score = 0)
	{
		if (isGameOver)
			return;
		AddMoveCount();
		ChangeScore(score);

		StepInfo info = new StepInfo();
		// ToArray copies the list, so later changes to the caller's list leave the record intact.
		// ExchangePileAndTrans passes transList itself and then empties it.
		info.cards = cards.ToArray();
		info.status = status;
		info.column = column;
		info.score = score;
		stepInfos.Add(info);
	}
	/// <summary>
	/// Reports the start of a level numbered by the current win count.
	/// </summary>
	private void statPlay()
	{
		int level = TSingleton<PlayerStorageMgr>.S.totalWinCount;
		DGSta.OnPlayLevel(level, string.Empty);
	}

	/// <summary>
	/// Replays with a fresh deal of the same type, since bReplay stays false. An interstitial shows
	/// only after 60 s of play, and the abandoned game is first saved as a loss when it had moves.
	/// </summary>
	public void OnReplay()
	{
        if(Instance.PlayedTime >= 60)
        {
            TSingleton<ADMgr>.S.ShowInterstitialAD(ADData.PositionId.ReplayAd);
		}
		Instance.SaveLoseData();
		Instance.StartGame(Instance.dealType);
	}

	public void OnMagicWand()
	{
		UIMgr.Current.OpenUIDialog(
			eUIClassName.MagicWandDialog,
			null,
			new object[] { });
	}
	public void OnCancelLoseText()
	{
		SetLoseUI(false);
	}

	/// <summary>
	/// Opens the challenge date dialog unless it is already open.
	/// </summary>
	private void ShowChallengeDate()
	{
		if (UIMgr.Current.GetOpenedDialogByName(
            eUIClassName.DailyChallengeDateDialog) == null)
        {
            UIMgr.Current.OpenUIDialog(
                eUIClassName.DailyChallengeDateDialog,
                null,
                new object[] { });
        }
	}

	/// <summary>
	/// 发牌
	/// </summary>
	/// <param name="type"></param>
	/// <param name="bReplay"></param>
	private void dealCards(DealType type, bool bReplay = false)
	{
		UIMgr.Current.PlaySound(dealSound);
		// dealType is set here, so every later save and task uses the type of the deal in
		// progress.
		dealType = type;

		UIFlyBox.Current.Active(true);

		if (dealType == DealType.Challenge)
		{
			ShowChallengeDate();
            // Re-arms the one-time crown dialog for the new challenge.
            m_bShowGetChallengeCrown = true;
        }
		List<int> allInts = new List<int>();
		// Replay reuses the previous card order unchanged. An empty list is only logged.
		if (bReplay)
		{
			if (m_listCurrentGameCards.Count == 0)
			{
                UnityEngine.Debug.LogError("replay game data error");
			}
		}
		else
		{
			m_listCurrentGameCards.Clear();
            JsonData gameData = null;
            // Challenge deals read the line numbered challengeID from the challenge resource.
            if (dealType == DealType.Challenge)
			{
				List<string> strList = FileMgr.ReadResourcesFile("challenge");
                gameData = JsonMapper.ToObject(strList[TMonoSingleton<DataManager>.S.challengeID]);
                gameIndexText.text = "challenge: " + TMonoSingleton<DataManager>.S.challengeID;
                for (int i = 0; i < 52; ++i)
                {
                    m_listCurrentGameCards.Add((int)gameData[i]);
                }
            }
			else
			{
				// Uniform shuffle: each pass takes a random remaining number from 1..52 and
				// removes it.
				bool bRandomDeal = TMonoSingleton<DataManager>.S.NextGameIsRandomDeal();
				if (bRandomDeal)
				{
					gameIndexText.text = "random deal";
					for (int i = 1; i <= 52; ++i)
					{
						allInts.Add(i);
					}
					for (int i = 1; i <= 52; ++i)
					{
						int index = UnityEngine.Random.Range(0, allInts.Count);
						m_listCurrentGameCards.Add(allInts[index]);
						allInts.RemoveAt(index);
					}
				}
				else
				{
					int winCount = PlayerPrefs.GetInt("keyGameWins_" + PlayerStorageMgr.S.GetDealSuffix());
					if (winCount < 5)
					{
						List<string> strList = FileMgr.ReadResourcesFile("easy");
                        int randomFileIndex = 0;
						if(PlayerStorageMgr.S.totalWinCount == 0)
						{
							randomFileIndex = 8;
						}
						else
						{
							randomFileIndex = UnityEngine.Random.Range(0, strList.Count);
						}
						gameData = JsonMapper.ToObject(strList[randomFileIndex]);
						gameIndexText.text = "easy: " + randomFileIndex;
					}
					else
					{
						// The difficulty config is rows of five: a win-count ceiling, then four
						// percentages for the stepNums bands. The first row whose ceiling exceeds
						// winCount, or is 0, is used, and a random 0..99 roll walks its running
						// totals. Example: row [20, 50, 30, 20, 0], winCount 10 and roll 65 give
						// totals 50 then 80, so band 2 and stepNums[1]. The deal is then a random
						// line among the first scoreLimit lines of the win list.
						int[] difficulty = SaGameConfig.Current.GetGameDifficulty();
						int scoreLimit = 0;

						int randomVal = UnityEngine.Random.Range(0, 100);
						for (int i = 0; i < difficulty.Length / (TOTAL_SUITS + 1); i++)
						{
							int height = difficulty[(TOTAL_SUITS + 1) * i];
							if (winCount < height || height == 0)
							{
								int offset = 0;
								for (int j = 1; j < TOTAL_SUITS + 1; j++)
								{
									offset += difficulty[(TOTAL_SUITS + 1) * i + j];
									if (randomVal < offset)
									{
										scoreLimit = stepNums[j - 1];
										break;
									}
								}
								break;
							}
						}
						// No matching row, a roll past the row's totals, or an empty band leaves
						// scoreLimit 0 and gameData null, which falls through to the shuffle
						// below.
						if (scoreLimit > 0)
						{
							int randomFileIndex = UnityEngine.Random.Range(0, scoreLimit);
							gameData = JsonMapper.ToObject(winTxtList[randomFileIndex]);
							gameIndexText.text = "game: " + randomFileIndex;
						}
					}
				}
				if (gameData != null)
				{
					for (int i = 0; i < 52; ++i)
					{
						m_listCurrentGameCards.Add((int)gameData[i]);
					}
				}
				else
				{
					for (int i = 1; i <= 52; ++i)
					{
						allInts.Add(i);
					}
					for (int i = 1; i <= 52; ++i)
					{
						int index = UnityEngine.Random.Range(0, allInts.Count);
						m_listCurrentGameCards.Add(allInts[index]);
						allInts.RemoveAt(index);
					}
				}
			}
		}

		// Table deal: column i gets i + 1 cards, 28 in all, from the front of the order, with only
		// the last one face up. Each card is forced face down, then flips after 0.2 + 0.08·i
		// seconds, so faces appear column by column from the left.
		int listIndex = 0;
		for (int i = 0; i < tableLists.Length; i++)
		{
			for (int j = 0; j <= i; j++)
			{
				GameObject cardGO = Instantiate(cardPrefab);
				cardGO.transform.localPosition = new Vector3(0.0f, -2.5f, 0.0f);
				Card card = cardGO.GetComponent<Card>();
				allCards.Add(card);
				card.SetInfo(CardHelper.Num2CardInfo((int)m_listCurrentGameCards[listIndex]));
				card.SetFront(false, 0.0f);
				card.SetFront(j == i, 0.2f + BACK_OFFSET_Y * i);
				card.SetStatus(CardStatus.Table, i, j, true);
				cardGO.transform.SetParent(cardsContainer, false);
				++listIndex;
			}
		}
		// Links each table card to the one below it before the colliders are set.
		RefreshNextCard();

		// The remaining 24 numbers go to the pile in order.
		for (int i = listIndex; i < 52; ++i)
		{
			GameObject cardGO = Instantiate(cardPrefab);
			Card card = cardGO.GetComponent<Card>();
			allCards.Add(card);
			card.SetInfo(CardHelper.Num2CardInfo((int)m_listCurrentGameCards[i]));
			card.SetStatus(CardStatus.Pile, -1, 0, true);
			cardGO.transform.SetParent(cardsContainer, false);
		}
		RefreshCardColliders();

		// Indexes every card by suit and rank for the win animations. Suit values must be 1..4 and
		// ranks 1..13.
		for (int i = 0; i < allCards.Count; i++)
		{
			Card card = allCards[i];
			int suitInt = (int)card.cardInfo.cardSuit - 1;
			orderCards[suitInt][card.cardInfo.cardNum - 1] = card;
		}
	}


	/// <summary>
	/// Per-frame input and timers, with early returns in this order. A pause panel other than quit
	/// freezes everything, and a running magic wand blocks all input. Escape then closes the open
	/// panel, or opens the quit panel at time scale 0. A dialog pause or a finished game stops the
	/// rest.
	/// </summary>
	void Update()
	{
		if (m_bPausingByFull && !m_pausePanelIsQuit)
        {
            return;
        }

		if(m_magicWandInfo != null)
		{
			return;
		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (m_bPausingByFull)
			{
				PausePanel.ForceClose();
			}
			else
			{
				GameObject panelGO = UIMgr.Current.OpenUIPanel(Ixberex.eUIClassName.PausePanel, null, new object[] { });
				PausePanel panel = panelGO.GetComponent<PausePanel>();
                panel.panelType = PausePanel.PanelType.Quit;
				m_bPausingByFull = true;
				m_pausePanelIsQuit = true;

				Time.timeScale = 0;
			}
		}

        if(m_bPausingByDialog)
        {
            return;
        }

		if (isGameOver) return;

		// After 12 s with no dialog and no touch (OnTouchBegan resets the timer), a passive hint
		// is shown.
		if (UIDialog.GetPops() == 0)
		{
			hintTimer += Time.deltaTime;
			if (hintTimer >= 12.0f)
			{
				hintTimer = 0.0f;
				OnHint(false);
			}
		}
		// The tap cooldown counts down only once the first move has set m_bPlaying. resetGameData
		// zeroes it for each deal.
		if (m_bPlaying)
		{
			if (touchTimer > 0.0f)
			{
				touchTimer -= Time.deltaTime;
			}
		}
		// Auto-play makes one real AutoMove every 0.2 s, drawing from the pile when nothing else
		// moves. Manual touches are ignored meanwhile.
		if (isAuto)
		{
			autoTimer += Time.deltaTime;
			if (autoTimer >= 0.2f)
			{
				autoTimer = 0.0f;
				AutoMove(true);
			}
		}
		else
		{
			// Only a first-finger touch or mouse press that begins this frame is passed on, and
			// only with no dialog popped.
			if (UIDialog.GetPops() == 0)
			{
				if (UIMgr.Current.isEditor)
				{
					if (Input.GetMouseButtonDown(0))
					{
						OnTouchBegan(true);
					}
				}
				else
				{
					if (Input.touchCount > 0)
					{
						if (Input.GetTouch(0).phase == TouchPhase.Began)
						{
							OnTouchBegan(false);
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// 刷新礼物按钮
	/// </summary>
	private void RefreshGiftButton()
	{
		bool show = false;
		string giftTime = PlayerPrefs.GetString("keyGiftTime");
		if (giftTime == string.Empty)
		{
			show = true;
		}
		else
		{
			int cdTime = SaGameConfig.Current.GetGiftCD();
			DateTime timeLimit = DateTime.Parse(giftTime).AddSeconds(cdTime);
			if (DateTime.Compare(DateTime.Now, timeLimit) >= 0)
			{
				show = true;
			}
		}
		bool bAdReady = DDJni.IsInterstritialOnlyReady();

		bool bGiftControlOn = SaGameConfig.Current.IsGiftOn();
		bool bTimesControlOn = PlayerStorageMgr.S.totalWinCount + 1 >= SaGameConfig.Current.GetGiftNum();

		if (TMonoSingleton<DataManager>.S.showFreeCoin 
            && bAdReady 
            && bGiftControlOn 
			&& bTimesControlOn
            && !isGameOver 
            && !isAuto 
            && allCards.Count > 0
            && m_nPlayTime >= DEST_SCORE)
		{
			show = true;
			GameObject panel = UIMgr.Current.OpenUIPanel(
				eUIClassName.GiftMenuItem,
				openPanel =>
				{
					openPanel.transform.localPosition = new Vector2(-240f, -240f);
					m_bRefreshGift = false;
				},
				new object[] { });
		}
		else
		{
			show = false;
			if (UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.GiftMenuItem))
			{
				UIMgr.Current.CloseUIPanel(eUIClassName.GiftMenuItem, false);
			}
		}
	}

	/// <summary>
	/// 刷新一秒计时器
	/// </summary>
	/// <param name="repeatCount"></param>
	private void RefreshOneSecTime(int repeatCount)
	{
		// Timer callback: adds one second and broadcasts the new total. repeatCount is not used.
		m_nPlayTime++;
		TSingleton<EventSystem>.S.Send(
			eGameMessage.RefreshTime, m_nPlayTime);
	}
	/// <summary>
	/// 增加步数
	/// </summary>
	private void AddMoveCount()
	{
		// Called for each recorded step and each undo. It plays the move sound, marks play as
		// started, starts the clock if it is not running, and broadcasts the new move count.
		UIMgr.Current.PlaySound(moveSound, null, 0.2f);
		m_bPlaying = true;
		TriggerGameTimer(true);
		m_nMoveCount++;
		TSingleton<EventSystem>.S.Send(eGameMessage.Move, m_nMoveCount);
	}

		/// <summary>
	/// 改变积分
	/// </summary>
	/// <param name="change"></param>
	public void ChangeScore(int change)
	{
		// The score is clamped at 0 after each change: 50 plus EXCHANGE_SCORE (−100) gives 0, not
		// −50.
		m_nTotalScore = Mathf.Max(m_nTotalScore + change, 0);
		TSingleton<EventSystem>.S.Send(
			eGameMessage.ChangeScore, m_nTotalScore);
	}

	/// <summary>
	/// Handles the start of a touch. It resets the idle hint timer and draws from the pile when the
	/// pile collider is hit and the cooldown allows. It also closes the challenge date dialog if
	/// open.
	/// </summary>
	private void OnTouchBegan(bool isEditor)
	{
		hintTimer = 0.0f;
		if (pileList.Count + transList.Count > 0)
		{
			Vector3 position = 
				isEditor 
				? Input.mousePosition 
				: new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0.0f);
			Vector2 worldPos = 
				Camera.main.ScreenToWorldPoint(position);
			// A zero-direction raycast returns the collider under the touch point.
			Collider2D hit = 
				Physics2D.Raycast(worldPos, Vector2.zero, float.PositiveInfinity).collider;

			if (hit == pileGO.GetComponent<Collider2D>())
			{
				if (touchTimer <= 0.0f)
				{
					touchTimer = TOUCH_CD;
					ExchangePileAndTrans();
				}
			}
		}

		if (UIMgr.Current.GetOpenedDialogByName(
			eUIClassName.DailyChallengeDateDialog) != null)
		{
			UIMgr.Current.GetOpenedDialogByName(
				eUIClassName.DailyChallengeDateDialog)
			.GetComponent<DailyChallengeDateDialog>().ForceClose();
		}
	}
	/// <summary>
	/// Pile tap. With cards in the pile, it moves the top card, or up to three with draw-three, to
	/// transList. They are recorded as coming from Pile, and their count is added to
	/// m_nExchangeCount. With the pile empty, it recycles all of transList back, recorded as coming
	/// from Trans at EXCHANGE_SCORE (−100). Either path then checks for a lost game.
	/// </summary>
	private void ExchangePileAndTrans()
	{
		if (pileList.Count > 0)
		{
			if (TSingleton<PlayerStorageMgr>.S.isDrawThreeCard)
			{
				List<Card> flippedCards = new List<Card>();
				int start = pileList.Count - 1;
				// The lower bound is clamped at 0, so with two cards left, indices 1 and 0 are
				// drawn.
				int end = Mathf.Max(pileList.Count - 3, 0);
				for (int i = start; i >= end; i--)
				{
					Card front = pileList[i];
					front.SetStatus(CardStatus.Trans, -1, 0, true);
					flippedCards.Add(front);
				}
				// Recorded in pile order, so an undo puts them back as they lay.
				flippedCards.Reverse();
				AddStepInfo(flippedCards, CardStatus.Pile, -1, 0);
				m_nExchangeCount += flippedCards.Count;
			}
			else
			{
				Card front = pileList[pileList.Count - 1];
				front.SetStatus(CardStatus.Trans, -1, 0, true);
				AddStepInfo(front, CardStatus.Pile, -1, 0);
				m_nExchangeCount++;
			}
			HideHintImmediately();
		}
		else if (transList.Count > 0)
		{
			AddStepInfo(transList, CardStatus.Trans, -1, EXCHANGE_SCORE);
			HideHintImmediately();

			// Index 0 is read on every pass for count passes, so this depends on SetStatus taking
			// that card out of transList. The shake is removed first.
			for (int count = transList.Count, i = 0; i < count; i++)
			{
				StopShake(transList[0].gameObject);
				transList[0].SetStatus(
					CardStatus.Pile,
					-1, 0, false);
			}
			// A recycle restarts the no-move count, giving the player a full pass through the
			// pile.
			m_nExchangeCount = 0;
			// Re-lays the cards without animation.
			RefreshCards(false);
		}

		CheckLose();

	}

	/// <summary>
	/// Any available move clears m_nExchangeCount. Otherwise, once draws since the last clear reach
	/// the cards left in pileList plus transList, a whole pass has found nothing. The first time,
	/// the magic-wand dialog opens; later, the lose text shows. Example: 10 cards in the pile and 5
	/// in transList need 15 fruitless draws. A zero count never triggers this.
	/// </summary>
	private void CheckLose()
	{
		List<Card> autoResult = AutoMove(false);
		// 如果可自动移动 则可以继续玩
		if (autoResult.Count > 0)
		{
			m_nExchangeCount = 0;
			return;
		}
		if (m_nExchangeCount >= pileList.Count + transList.Count && m_nExchangeCount > 0)
		{
			if (!m_bMagicWandIsShowed)
			{
				UIMgr.Current.OpenUIDialog(
					eUIClassName.MagicWandDialog,
					null,
					new object[] { });
			}
			else
			{
				SetLoseUI(true);
			}
		}
	}

	/// <summary>
	/// Hiding also resets loseText to unit scale, so it reappears at normal size.
	/// </summary>
	private void SetLoseUI(bool isLose)
	{
		if (!isLose)
		{
			loseText.transform.localScale = Vector3.one;
		}
		loseText.SetActive(isLose);
	}
	/// <summary>
	/// A game counts as a loss only if it is not won and at least one move was made.
	/// </summary>
	public void SaveLoseData()
	{
		if (!IsWin() && m_nMoveCount > 0)
		{
			SaveGameData(
				   false);
		}
	}

	/// <summary>
	/// Chooses the foundation sound. bRevert restarts the sequence outside auto-play. In manual
	/// play the index climbs and then stays on the last clip; in auto-play it wraps. With three
	/// clips, manual play gives 0, 1, 2, 2 and auto-play gives 0, 1, 2, 0.
	/// </summary>
	public void SetNextVoice(bool bRevert, bool bPlay)
	{
		if (bRevert && !isAuto)
		{
			m_nNextVoiceIndex = 0;
		}
		if(bPlay)
		{
			UIMgr.Current.PlaySound(m_soundGotoDest[m_nNextVoiceIndex]);
			if (!isAuto)
			{
				if (m_nNextVoiceIndex < m_soundGotoDest.Length - 1)
				{
					m_nNextVoiceIndex++;
				}
			}
			else
			{
				m_nNextVoiceIndex++;
				if (m_nNextVoiceIndex == m_soundGotoDest.Length)
				{
					m_nNextVoiceIndex = 0;
				}
			}
		}
	}

	/// <summary>
	/// Overload for callers that do not need target positions.
	/// </summary>
	private List<Card> AutoMove(bool realMove)
	{
		List<Vector3> posList = new List<Vector3>();
		return AutoMove(realMove, ref posList);
	}
	/// <summary>
	/// 自动移动
	/// </summary>
	/// <param name="realMove"></param>
	/// <returns></returns>
	private List<Card> AutoMove(bool realMove, ref List<Vector3> posList)
	{
		List<Card> result = new List<Card>();
		bool firstMove = true;

		for (int i = 0; i < tableLists.Length; i++)
		{
			List<Card> list = tableLists[i];
			if (list.Count > 0)
			{
				Card last = list[list.Count - 1];
				// Each card tries the foundation slots in order and stops at the first fit: one
				// rank above the slot's top card in the same suit, or an ace in an empty slot.
				for (int j = 0; j < destLists.Length; j++)
				{
					List<Card> dest = destLists[j];
					if (dest.Count > 0)
					{
						Card frontDest = dest[dest.Count - 1];
						if (last.cardInfo.cardSuit == frontDest.cardInfo.cardSuit
							&& last.cardInfo.cardNum == frontDest.cardInfo.cardNum + 1)
						{
							result.Add(last);
							posList.Add(destTransforms[j].localPosition);
							if (realMove && firstMove)
							{
								firstMove = false;
								AddStepInfo(last, last.cardStatus, last.cardColumn, DEST_SCORE);
								last.SetStatus(CardStatus.Dest, j, 0, true);
							}
							break;
						}
					}
					else
					{
						if (last.cardInfo.cardNum == 1)
						{
							result.Add(last);
							posList.Add(destTransforms[j].localPosition);
							if (realMove && firstMove)
							{
								firstMove = false;
								AddStepInfo(last, last.cardStatus, last.cardColumn, DEST_SCORE);
								last.SetStatus(CardStatus.Dest, j, 0, true);
							}
							break;
						}
					}
				}
			}
		}

		if (transList.Count > 0)
		{
			Card last = transList[transList.Count - 1];
			for (int i = 0; i < destLists.Length; i++)
			{
				List<Card> dest = destLists[i];
				if (dest.Count > 0)
				{
					Card frontDest = dest[dest.Count - 1];
					if (last.cardInfo.cardSuit == frontDest.cardInfo.cardSuit
						&& last.cardInfo.cardNum == frontDest.cardInfo.cardNum + 1)
					{
						result.Add(last);
						posList.Add(destTransforms[i].localPosition);
						if (realMove && firstMove)
						{
							firstMove = false;
							AddStepInfo(last, last.cardStatus, last.cardColumn, DEST_SCORE);
							last.SetStatus(CardStatus.Dest, i, 0, true);
						}
						break;
					}
				}
				else
				{
					if (last.cardInfo.cardNum == 1)
					{
						result.Add(last);
						posList.Add(destTransforms[i].localPosition);
						if (realMove && firstMove)
						{
							firstMove = false;
							AddStepInfo(last, last.cardStatus, last.cardColumn, DEST_SCORE);
							last.SetStatus(CardStatus.Dest, i, 0, true);
						}
						break;
					}
				}
			}
		}

		for (int i = 0; i < tableLists.Length; i++)
		{
			List<Card> column = tableLists[i];
			// The first face-up card in a column is the top of its movable run.
			Card frontCard = null;
			for (int j = 0; j < column.Count; j++)
			{
				Card card = column[j];
				if (card.isFront)
				{
					frontCard = card;
					break;
				}
			}
			if (frontCard != null)
			{
				for (int j = 0; j < tableLists.Length; j++)
				{
					if (i == j) continue;
					List<Card> toColumn = tableLists[j];
					if (toColumn.Count > 0)
					{
						Card lastOfToColumn = toColumn[toColumn.Count - 1];
						if (Card.IsDifferentColor(frontCard.cardInfo.cardSuit, lastOfToColumn.cardInfo.cardSuit)
							&& frontCard.cardInfo.cardNum == lastOfToColumn.cardInfo.cardNum - 1)
						{
							result.Add(frontCard);
							// A run goes onto an opposite-colour card one rank higher, placed one
							// FrontOffSetY below it.
							posList.Add(lastOfToColumn.transform.localPosition - new Vector3(0.0f, FrontOffSetY, 0.0f));
						}
					}
					else
					{
						// Empty columns take only a king, and not a king already at the bottom of
						// its own column, since that move would change nothing.
						if (frontCard.cardInfo.cardNum == 13 && frontCard != column[0])
						{
							// 空列只能放K，且该K不在本列最底部
							result.Add(frontCard);
							posList.Add(tableTransforms[j].localPosition);
						}
					}

					if (result.Count > 0)
					{
                        if (realMove && firstMove)
						{
							firstMove = false;
							// The whole run moves, each card taking row k in the target column.
							List<Card> children = frontCard.GetSelfAndNextCards();
							AddStepInfo(children, frontCard.cardStatus, frontCard.cardColumn, 0);
							for (int k = 0; k < children.Count; k++)
							{
								Card child = children[k];
								child.SetStatus(CardStatus.Table, j, k, true);
							}
						}
					}
				}
			}
		}

        if (transList.Count > 0)
		{
			Card card = transList[transList.Count - 1];
			for (int i = 0; i < tableLists.Length; i++)
			{
				List<Card> toColumn = tableLists[i];
				if (toColumn.Count > 0)
				{
					Card lastOfToColumn = toColumn[toColumn.Count - 1];
					if (Card.IsDifferentColor(card.cardInfo.cardSuit, lastOfToColumn.cardInfo.cardSuit)
						&& card.cardInfo.cardNum == lastOfToColumn.cardInfo.cardNum - 1)
					{
						result.Add(card);
						posList.Add(lastOfToColumn.transform.localPosition - new Vector3(0.0f, FrontOffSetY, 0.0f));
						if (realMove && firstMove)
						{
							firstMove = false;
							AddStepInfo(card, card.cardStatus, card.cardColumn, TABLE_ADD_SCORE);
							card.SetStatus(CardStatus.Table, i, 0, true);

						}
					}
				}
				else
				{
					if (card.cardInfo.cardNum == 13)
					{
						// 空列只能放K
						result.Add(card);
						posList.Add(tableTransforms[i].localPosition);
						if (realMove && firstMove)
						{
							firstMove = false;
							AddStepInfo(card, card.cardStatus, card.cardColumn, TABLE_ADD_SCORE);
							card.SetStatus(CardStatus.Table, i, 0, true);
						}
					}
				}
			}
		}

        // A real move that found nothing draws instead, so auto-play keeps cycling the pile.
        if (realMove && firstMove)
		{
			firstMove = false;
			ExchangePileAndTrans();
		}

		// Any hit, even during a hint or a lose check, clears the no-move draw count.
		if (result.Count > 0)
		{
			m_nExchangeCount = 0;
		}

		return result;
	}


	/// <summary>
	/// 是否赢了
	/// </summary>
	/// <returns></returns>
	private bool IsWin()
	{
		int counter = 0;
		for (int i = 0; i < destLists.Length; i++)
		{
			counter += destLists[i].Count;
		}
		return counter == TOTAL_SUITS * 13;
	}
	/// <summary>
	/// 检查赢了
	/// </summary>
	public void CheckWin()
	{
		if (!isGameOver && IsWin())
		{
			isGameOver = true;
			TriggerGameTimer(false);

			GameObject panelGO = UIMgr.Current.OpenDontDestroyPanel(
				eUIClassName.BottomPanel,
				null,
				new object[] { });
			if (panelGO)
			{
				panelGO.GetComponent<BottomPanel>().ForceHideInGame();
			}
			UIMgr.Current.CloseUIPanel(eUIClassName.GiftMenuItem, false);
			if (autoCoroutine != null)
			{
				StopCoroutine(autoCoroutine);
				autoCoroutine = null;
			}
			autoFinishGO.SetActive(false);

			SaveGameData(
				true);
		}
	}

	/// <summary>
	/// Saves the finished game. Per deal setting (GetDealSuffix), the play count and total seconds
	/// grow, and the global counts follow, with Play deals also counted as random. Analytics get
	/// level = wins + 1, read before a win increments it, so it is the level just played. A win
	/// also raises today's and total wins, lowers mustWinCount and runs SaveWinData. PlayerPrefs
	/// are flushed at the end.
	/// </summary>
	private void SaveGameData(
		bool isWin)
	{
		int totalPlays = PlayerPrefs.GetInt("keyTotalPlays_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
		PlayerPrefs.SetInt("keyTotalPlays_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix(), totalPlays + 1);
		int totalTime = PlayerPrefs.GetInt("keyTotalTime_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
		PlayerPrefs.SetInt("keyTotalTime_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix(), totalTime + m_nPlayTime);
		TSingleton<PlayerStorageMgr>.S.totalPlayCount++;
		if (dealType == DealType.Play)
		{
			TSingleton<PlayerStorageMgr>.S.totalRandomCount++;
		}

		int level = TSingleton<PlayerStorageMgr>.S.totalWinCount + 1;
		DGSta.OnConsume(
			DGSta.GameConsume.Hp,
			1.0f,
			level
			);
		DGSta.OnLevelEnd(
			level,
			isWin,
			m_nMoveCount,
			string.Empty
			);
		SaStaRecord.OnEventPlayLevels(TSingleton<PlayerStorageMgr>.S.totalPlayCount);
		if (isWin)
		{
			SaStaRecord.OnEventLevelPassed(level);
			TSingleton<PlayerStorageMgr>.S.todayWinCount++;
			TSingleton<PlayerStorageMgr>.S.totalWinCount++;
			TSingleton<PlayerStorageMgr>.S.mustWinCount--;

			if (dealType == DealType.Play)
			{
				TSingleton<PlayerStorageMgr>.S.totalRandomWinCount++;
			}

			SaveWinData();
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Win bonus and records. The bonus is 200000 / max(seconds, 50), so 120 s adds 1666 and
	/// anything under 50 s adds 4000. Best moves and best time, per deal setting and per challenge
	/// date, treat a stored 0 as no record. m_nNewScoreType ends as 1 for a new best of the UTC
	/// day, or 2 for a new all-time best. Then the panels hide and the win animation plays.
	/// </summary>
	private void SaveWinData()
	{
		m_nNewScoreType = 0;

		int wins = PlayerPrefs.GetInt("keyGameWins_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
		PlayerPrefs.SetInt("keyGameWins_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix(), wins + 1);
		ChangeScore(200000 / Mathf.Max(m_nPlayTime, 50));

		int bestMove = PlayerPrefs.GetInt("keyBestMove_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
		if (bestMove == 0 || m_nMoveCount < bestMove)
		{
			PlayerPrefs.SetInt("keyBestMove_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix(), m_nMoveCount);
		}

		int bestTime = PlayerPrefs.GetInt("keyBestTime_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
		if (bestTime == 0 || m_nPlayTime < bestTime)
		{
			PlayerPrefs.SetInt("keyBestTime_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix(), m_nPlayTime);
		}

		if (dealType == DealType.Challenge)
		{
			int prevScore = PlayerPrefs.GetInt(
				"keyChallengeScore_" + TMonoSingleton<DataManager>.S.challengeDateStr);
			if (m_nTotalScore > prevScore)
			{
				PlayerPrefs.SetInt(
				  "keyChallengeScore_" + TMonoSingleton<DataManager>.S.challengeDateStr, m_nTotalScore);
			}

			int challengeBestMove = PlayerPrefs.GetInt(
				"keyChallengeMove_" + TMonoSingleton<DataManager>.S.challengeDateStr);
			if (challengeBestMove == 0 || m_nMoveCount < challengeBestMove)
			{
				PlayerPrefs.SetInt("keyChallengeMove_" + TMonoSingleton<DataManager>.S.challengeDateStr, m_nMoveCount);
			}

			int challengeBestTime = PlayerPrefs.GetInt(
				"keyChallengeTime_" + TMonoSingleton<DataManager>.S.challengeDateStr);
			if (challengeBestTime == 0 || m_nPlayTime < challengeBestTime)
			{
				PlayerPrefs.SetInt("keyChallengeTime_" + TMonoSingleton<DataManager>.S.challengeDateStr, m_nPlayTime);
			}
		}

		string now = DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd");
		int prevDayScore = PlayerPrefs.GetInt("keyDayScore_" + now);
		if (m_nTotalScore > prevDayScore)
		{
			m_nNewScoreType = 1;

			PlayerPrefs.SetInt("keyDayScore_" + now, m_nTotalScore);
		}
		int bestScore = PlayerPrefs.GetInt("keyBestScore_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix());
		if (m_nTotalScore > bestScore)
		{
			PlayerPrefs.SetInt("keyBestScore_" + TSingleton<PlayerStorageMgr>.S.GetDealSuffix(), m_nTotalScore);
			m_nNewScoreType = 2;
		}

		UIFlyBox.Current.Freeze();
		GameObject bottomGO = UIMgr.Current.GetOpenedUIPanelByName(
			Ixberex.eUIClassName.BottomPanel);
		if (bottomGO)
		{
			bottomGO.GetComponent<BottomPanel>().ForceHideInGame();
		}
		GameObject topGO = UIMgr.Current.GetOpenedUIPanelByName(
			Ixberex.eUIClassName.TopPanel);
		if (topGO)
		{
			topGO.GetComponent<TopPanel>().ForceHideInGame();
		}
		// A positive wait schedules the score dialogs here. WinAnim3D returns −1 and the waterfall
		// returns 0, and both start the dialogs from their own finish callbacks.
		float waitTime = WinAnimation();
		if (waitTime > 0.0f)
		{
			StartCoroutine(_ShowRefreshScorePanel(waitTime, m_nNewScoreType));
		}

        SaPush.Current.RefreshNotification();
	}

	/// <summary>
	/// 等待动画动画播放完成弹出 如果有值的话
	/// </summary>
	/// <param name="cardAnimationDelay"></param>
	/// <param name="nNewScoreType"></param>
	/// <returns></returns>
	private IEnumerator _ShowRefreshScorePanel(float cardAnimationDelay, int nNewScoreType)
	{
		yield return new WaitForSeconds(cardAnimationDelay);
		
		// Removes the remaining cards. Then it shows the best-score dialog for a new record, or
		// goes straight to the next link of the chain.
		for (int i = 0; i < allCards.Count; i++)
		{
			Destroy(allCards[i].gameObject);
		}
		allCards.Clear();

		if (nNewScoreType != 0)
		{
			UIMgr.Current.OpenUIDialog(
				eUIClassName.BestScoreDialog,
				(GameObject bestScoreDialog) =>
				{
					bestScoreDialog.GetComponent<BestScoreDialog>().SetNewScoreType(
						nNewScoreType,
						m_nTotalScore);
				},
				new object[] { });
		}
		else
		{
			recvProcessBestScoreOver((int)eGameMessage.ProcessBestScoreOver, new object[] { });
		}
	}
	/// <summary>
	/// Picks the win animation id. A forced id is used once and then cleared. Otherwise it picks a
	/// random id among 0..13 enabled in keyAnimSelect_ prefs, or 0 when none is enabled. Only id 7,
	/// the waterfall, leaves the card container where it is; all others move it back to the origin.
	/// </summary>
	private float WinAnimation()
	{
		int animationIndex = 0;
		if (PlayerStorageMgr.S.forcedWinAnimation != -1)
		{
			animationIndex = PlayerStorageMgr.S.forcedWinAnimation;
			PlayerStorageMgr.S.forcedWinAnimation = -1;

		}
		else
		{
			List<int> animCanPlay = new List<int>();
			int totalAnims = ANIM2D.Length + ANIM3D.Length;
			for (int i = 0; i < totalAnims; i++)
			{
				if (PlayerPrefs.GetInt("keyAnimSelect_" + i) == 1)
				{
					animCanPlay.Add(i);
				}
			}
			if (animCanPlay.Count > 0)
			{
				animationIndex = animCanPlay[
					UnityEngine.Random.Range(0, animCanPlay.Count)];

			}
		}

		if (animationIndex != 7)
		{
			cardsContainer.transform.position = Vector3.zero;
		}

		float waitTime = 0.0f;
		if (animationIndex == 0)
		{
			waitTime = WinAnim2D_1();
		}
		else if (animationIndex == 1)
		{
			waitTime = WinAnim2D_2();
		}
		else if (animationIndex == 2)
		{
			waitTime = WinAnim2D_3();
		}
		else if (animationIndex == 3)
		{
			waitTime = WinAnim2D_4();
		}
		else if (animationIndex == 7)
		{
			waitTime = WinAnim2D_7();
		}
		else
		{
			waitTime = WinAnim3D(Utils.ArrayIndexOf(ANIM3D, animationIndex));
		}
		return waitTime;
	}

	/// <summary>
	/// index is a position in ANIM3D. Positions 3 and 4 fly the cards up to y 10; the others send
	/// them to the origin. Cards travel for TOUCH_CD (0.3 s) and are destroyed on arrival. allCards
	/// is cleared at once, so the later score step finds nothing to remove. Returns −1 so
	/// SaveWinData does not schedule the dialogs.
	/// </summary>
	private float WinAnim3D(int index)
	{
		Vector3 topPos = Vector3.zero;
		if (index == 3 || index == 4)
		{
			topPos = new Vector3(0.0f, 10.0f, 0.0f);
		}

		float moveTime = TOUCH_CD;
		float aheadTime = 0.0f;
		for (int i = 0; i < allCards.Count; i++)
		{
			allCards[i].SetPos(topPos, true, 0, -1);
			Destroy(allCards[i].gameObject, moveTime);
		}
		allCards.Clear();
		StartCoroutine(_WinAnim3D(index, moveTime, aheadTime));
		return -1.0f;
	}

	/// <summary>
	/// After the cards leave, sets the shared card-back texture to the selected back, spawns the
	/// prefab and waits for its finished callback.
	/// </summary>
	private IEnumerator _WinAnim3D(int index, float moveTime, float aheadTime)
	{
		yield return new WaitForSeconds(moveTime - aheadTime);
		cardBackMat.mainTexture = TMonoSingleton<DataManager>.S.GetSelectedShopCardBack().itemResourceSprite.texture;
		GameObject winAnimGO = Instantiate(win3DPrefabs[index]);
		WinAni3dEvents event3d = winAnimGO.GetComponentInChildren<WinAni3dEvents>();
		if (null == event3d)
			event3d = winAnimGO.GetComponent<WinAni3dEvents>();
		event3d.AniRoot = winAnimGO.transform;
		event3d.SetAniFinishedCallback(OnWin3dAniFinishedEvent);
	}

	/// <summary>
	/// The animation root is destroyed before the score dialogs begin, with no delay.
	/// </summary>
	private void OnWin3dAniFinishedEvent(WinAni3dEvents event3d)
	{
		Destroy(event3d.AniRoot.gameObject);
		StartCoroutine(_ShowRefreshScorePanel(0.0f, m_nNewScoreType));
	}

	/// <summary>
	/// Lays the cards, in allCards order, on a circle of radius 1.5, each turned to face outward,
	/// spreading 52 cards over 1.4 turns. Example: card 13 has angle 2π·13/52·1.4 = 0.7π (126°), so
	/// it sits at (1.21, −0.88) with z rotation −126°. The container then either rotates or pulses
	/// six times, chosen at random.
	/// </summary>
	private float WinAnim2D_1()
	{
		float r = 1.5f;
		float rateOfHorizontal = 1.4f;
		for (int i = 0; i < allCards.Count; i++)
		{
			Card cardObj = allCards[i];
			float angle = (2 * Mathf.PI * i / 52) * rateOfHorizontal;
			float xxx = r * Mathf.Sin(angle);
			float yyy = r * Mathf.Cos(angle);
			cardObj.SetOrder((i + 1) * 2, true);
			cardObj.SetPos(
				new Vector3(xxx, yyy, 0.0f),
				true, i, -1);
			float zRot = -(angle * Mathf.Rad2Deg);
			cardObj.transform.localEulerAngles = new Vector3(0.0f, 0.0f, zRot);
		}

		if (UnityEngine.Random.value > 0.5f)
		{
			cardsContainer.GetComponent<Rotate>().rotateTime = WIN_ANIM_2D_TIME;
		}
		else
		{
			cardsContainer.GetComponent<ScaleAction>().times = 6;
		}
		return WIN_ANIM_2D_TIME;
	}

	/// <summary>
	/// One small circle per suit, under the container's four corner children.
	/// </summary>
	private float WinAnim2D_2()
	{
		SmallCircleRotate(Spades, cardsContainer.Find("topLeft"));
		SmallCircleRotate(Hearts, cardsContainer.Find("topRight"));
		SmallCircleRotate(Clubs, cardsContainer.Find("bottomRight"));
		SmallCircleRotate(Diamonds, cardsContainer.Find("bottomLeft"));
		return WIN_ANIM_2D_TIME;
	}
	/// <summary>
	/// Reparents the suit's cards to the corner and lays them on a circle of radius 0.6 in steps of
	/// 0.98·2π/13, each turned outward. The corner then rotates for the 2D animation time.
	/// </summary>
	void SmallCircleRotate(
		Card[] suitList, Transform parent)
	{
		float r = 0.6f;
		float rateOfHorizontal = 0.98f;

		for (int i = 0; i < suitList.Length; i++)
		{
			suitList[i].transform.SetParent(parent);

			float angle = (2 * Mathf.PI * i / 13.0f * rateOfHorizontal);
			float xxx = r * Mathf.Sin(angle);
			float yyy = r * Mathf.Cos(angle);
			int num = suitList[i].cardInfo.cardNum;
			suitList[i].SetPos(
				new Vector3(xxx, yyy, 0.0f),
				true, num, -1);
			float zRot = -(angle * Mathf.Rad2Deg);
			suitList[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, zRot);
		}

		parent.GetComponent<Rotate>().rotateTime = WIN_ANIM_2D_TIME;
	}

	/// <summary>
	/// 正方形边框
	/// </summary>
	private float WinAnim2D_3()
	{
		// Square of side 3 with 12 gaps of 0.25, so a suit's 13 cards span one edge from −1.5 to
		// 1.5. Spades run along the top left to right, Hearts down the right, Clubs along the
		// bottom right to left, and Diamonds up the left, each turned to follow its edge.
		float totalLength = 3.0f;

		float offset = totalLength / 12.0f;
		for (int i = 0; i < Spades.Length; i++)
		{
			int num = Spades[i].cardInfo.cardNum;
			Spades[i].SetPos(
				new Vector3(
					-totalLength / 2.0f + offset * i,
					totalLength / 2.0f,
					0.0f),
				true, num, -1);
			Spades[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -90.0f);
		}

		for (int i = 0; i < Hearts.Length; i++)
		{
			int num = Hearts[i].cardInfo.cardNum;
			Hearts[i].SetPos(
				new Vector3(
					totalLength / 2.0f,
					totalLength / 2.0f - offset * i,
					0.0f),
				true, num, -1);
			Hearts[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		}

		for (int i = 0; i < Clubs.Length; i++)
		{
			int num = Clubs[i].cardInfo.cardNum;
			Clubs[i].SetPos(
				new Vector3(
					totalLength / 2.0f - offset * i,
					-totalLength / 2.0f,
					0.0f),
				true, num, -1);
			Clubs[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
		}

		for (int i = 0; i < Diamonds.Length; i++)
		{
			int num = Diamonds[i].cardInfo.cardNum;
			Diamonds[i].SetPos(
				new Vector3(
					-totalLength / 2.0f,
					-totalLength / 2.0f + offset * i,
					0.0f),
				true, num, -1);
			Diamonds[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
		}

		cardsContainer.GetComponent<Rotate>().rotateTime = WIN_ANIM_2D_TIME;

		return WIN_ANIM_2D_TIME;
	}

	/// <summary>
	/// 十字形
	/// </summary>
	private float WinAnim2D_4()
	{
		// Cross shape: the arms start 0.3 from the centre with cards 0.23 apart, Hearts up, Spades
		// right, Diamonds down and Clubs left. Sorting orders fall outward along each arm (Hearts
		// 52 to 40, Spades 39 to 27, Diamonds 26 to 14, Clubs 13 to 1), so inner cards draw over
		// outer ones. For example, the Hearts ace sits at y 0.3 and its king at y 3.06.
		float r = 0.0f + TOUCH_CD;
		float distance = 0.23f;
		for (int i = 0; i < Hearts.Length; i++)
		{
			Hearts[i].SetPos(
				new Vector3(0.0f, r + distance * i, 0.0f),
				true, 0, -1);
			Hearts[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			Hearts[i].SetOrder(TOTAL_SUITS * 13 - i, true);
		}

		for (int i = 0; i < Spades.Length; i++)
		{
			Spades[i].SetPos(
				new Vector3(r + distance * i, 0.0f, 0.0f),
				true, 0, -1);
			Spades[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, -90.0f);
			Spades[i].SetOrder(13 * 3 - i, true);
		}

		for (int i = 0; i < Diamonds.Length; i++)
		{
			Diamonds[i].SetPos(
				new Vector3(0.0f, -r - distance * i, 0.0f),
				true, 0, -1);
			Diamonds[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
			Diamonds[i].SetOrder(13 * 2 - i, true);
		}

		for (int i = 0; i < Clubs.Length; i++)
		{
			Clubs[i].SetPos(
				new Vector3(-r - distance * i, 0.0f, 0.0f),
				true, 0, -1);
			Clubs[i].transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
			Clubs[i].SetOrder(13 * 1 - i, true);
		}

		cardsContainer.GetComponent<Rotate>().rotateTime = WIN_ANIM_2D_TIME;
		return WIN_ANIM_2D_TIME;
	}

	/// <summary>
	/// Rows of orderCards by suit value 1..4. WinAnim2D_2 to WinAnim2D_4 reach the suits only
	/// through these four properties.
	/// </summary>
	private Card[] Spades
	{
		get
		{
			int index = 0;
			return orderCards[index];
		}
	}
	private Card[] Hearts
	{
		get
		{
			int index = 1;
			return orderCards[index];
		}
	}
	private Card[] Clubs
	{
		get
		{
			int index = 2;
			return orderCards[index];
		}
	}
	private Card[] Diamonds
	{
		get
		{
			int index = 3;
			return orderCards[index];
		}
	}

	/// <summary>
	/// Returns the foundation whose bottom card has the given suit, or null when no foundation has
	/// started it.
	/// </summary>
	private List<Card> GetDestList(ConstData.eCardSuit cardSuit)
	{
		for (int i = 0; i < destLists.Length; i++)
		{
			List<Card> list = destLists[i];
			if (list.Count > 0)
			{
				if (list[0].cardInfo.cardSuit == cardSuit)
				{
					return list;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Waterfall win. It reads each foundation's bottom card, so every foundation must be
	/// non-empty. Each suit's ordered cards go out through one WaterfallAni per foundation, with
	/// emission starting 0.1 s apart per slot and horizontal speed 1.5, 1.6 and so on. In
	/// right-hand layout slot 0 goes right, in left-hand layout the last slot goes left, and the
	/// others pick a random side. Returns 0, and the group's finish callback starts the dialogs.
	/// </summary>
	private float WinAnim2D_7()
	{
		ConstData.eCardSuit[] startCardSuits = new ConstData.eCardSuit[destLists.Length];
		for (int i = 0; i < destLists.Length; i++)
		{
			startCardSuits[i] = destLists[i][0].cardInfo.cardSuit;
		}

		Card[][] lists = new Card[startCardSuits.Length][];
		for (int i = 0; i < startCardSuits.Length; i++)
		{
			int suitInt = (int)startCardSuits[i] - 1;
			lists[i] = orderCards[suitInt];
		}

		Motion2d.Gravity = -19.6f;
		WaterfallAni.ZOrder = 1000;
		Motion2dCacheMgr.Instance.Prefab = Instance.cardLimitPrefab;
		// Prepares 52 cached cards under the real cards' parent.
		Motion2dCacheMgr.Instance.Prepare(52, lists[0][0].transform.parent);

		mWaterfallAniGroup = new WaterfallAniGroup(startCardSuits.Length);
		mWaterfallAniGroup.SetAniFinishedCallback(OnWaterfallAniDone);
		for (int i = 0; i < lists.Length; i++)
		{
			WaterfallAni wf = this.gameObject.AddComponent<WaterfallAni>();
			wf.Cards = lists[i];
			wf.Repeats = 1;
			wf.EmitDelay = 0.1f * i;
			wf.EmitInterval = BACK_OFFSET_Y;
			wf.SpeedH = 1.5f + i * 0.1f;
			if (i == 0 && !TSingleton<PlayerStorageMgr>.S.isUseLeftHand)
			{
				wf.SpeedDir = 1;
			}
			else if (lists.Length - 1 == i && TSingleton<PlayerStorageMgr>.S.isUseLeftHand)
			{
				wf.SpeedDir = -1;
			}
			else
			{
				wf.SpeedDir = (UnityEngine.Random.Range(0f, 1f) < 0.5f) ? 1 : -1;
			}

			mWaterfallAniGroup.Add(wf);
			wf.Play();
		}


		return 0.0f;
	}

	/// <summary>
	/// Dropping the group keeps resetGameData from stopping a finished animation. The cache is
	/// purged after the dialogs are started.
	/// </summary>
	private void OnWaterfallAniDone(WaterfallAniGroup group)
	{
		mWaterfallAniGroup = null;
		StartCoroutine(_ShowRefreshScorePanel(0.0f, m_nNewScoreType));
		Motion2dCacheMgr.Purge();
	}

	//刷新牌桌各个牌的添加顺序和位置
	public void RefreshCards(bool anim = true)
	{
		// Defers the relayout by a frame, so it sees every status change made in the current one.
		StartCoroutine(_RefreshCards(anim));
	}
	private IEnumerator _RefreshCards(bool anim)
	{
		yield return new WaitForSeconds(0.0f);
		RefreshTransList(anim);
		RefreshNextCard();
		RefreshCardColliders();
    }

	/// <summary>
	/// Spreads out at most three transList cards. The last card takes slot 2, the one before it
	/// slot 1, and everything else stacks on slot 0. With five cards, indices 0 to 2 share slot 0,
	/// 3 takes slot 1 and 4 takes slot 2; with two cards, they take slots 0 and 1. Sorting orders
	/// follow list order, so later cards draw on top.
	/// </summary>
	public void RefreshTransList(bool anim = true)
	{
		for (int i = 0; i < transList.Count; i++)
		{
			if (transList[i] != null)
			{
				Card card = transList[i];
				card.SetOrder(i + 1, true);
				if (i == 0 || i <= transList.Count - 3)
				{
					card.SetPos(transTransforms[0].localPosition, anim, 0, -1);
				}
				else if (i == 1 || i == transList.Count - 2)
				{
					card.SetPos(transTransforms[1].localPosition, anim, 0, -1);
				}
				else if (i == 2 || i == transList.Count - 1)
				{
					card.SetPos(transTransforms[2].localPosition, anim, 0, -1);
				}
			}
		}
	}
	// 刷新下一张牌
	public void RefreshNextCard()
	{
		// Rebuilds the table links. Every card is first unlinked and given a full 0.88×1.3
		// collider. Then each table card with a card below it links to that card and gets a
		// collider 0.41 high, shifted up 0.48, so it catches touches only on its top part.
		for (int i = 0; i < allCards.Count; i++)
		{
			allCards[i].nextCard = null;
			allCards[i].GetComponent<BoxCollider2D>().size = new Vector2(0.88f, 1.3f);
			allCards[i].GetComponent<BoxCollider2D>().offset = new Vector2(0.0f, 0.03f);
		}

		for (int i = 0; i < tableLists.Length; i++)
		{
			for (int j = 0; j < tableLists[i].Count; j++)
			{
				if (j < tableLists[i].Count - 1)
				{
					tableLists[i][j].nextCard = tableLists[i][j + 1];
					tableLists[i][j].GetComponent<BoxCollider2D>().size = new Vector2(0.88f, 0.41f);
					tableLists[i][j].GetComponent<BoxCollider2D>().offset = new Vector2(0.0f, 0.48f);
				}
			}
		}

	}

	/// <summary>
	/// 控制卡牌用来点击的碰撞盒
	/// </summary>
	public void RefreshCardColliders()
	{
		// Enables only the colliders meant to be tapped: face-up table cards, the top transList
		// card and each foundation's top card. Pile cards never get one, since the pile is tapped
		// through pileGO.
		for (int i = 0; i < tableLists.Length; i++)
		{
			for (int j = 0; j < tableLists[i].Count; j++)
			{
				Card card = tableLists[i][j];
				tableLists[i][j].GetComponent<BoxCollider2D>().enabled = card.isFront;
			}

		}
		for (int i = 0; i < pileList.Count; i++)
		{
			pileList[i].GetComponent<BoxCollider2D>().enabled = false;
		}
		for (int i = 0; i < transList.Count; i++)
		{
			transList[i].GetComponent<BoxCollider2D>().enabled = i == transList.Count - 1; 
		}
		for (int i = 0; i < destLists.Length; i++)
		{
			for (int j = 0; j < destLists[i].Count; j++)
			{
				destLists[i][j].GetComponent<BoxCollider2D>().enabled = j == destLists[i].Count - 1; 
			}
		}
	}
	/// <summary>
    /// 刷新全部卡牌贴图
    /// </summary>
    public void RefreshAllCardsRes()
	{
		// Reapplies each card's info from its id across the pile, transList, table and
		// foundations. The size, face and back handlers use this to redraw the cards.
		for (int i = 0; i < pileList.Count; i++)
		{
			Card card = pileList[i];
			card.SetInfo(CardHelper.Num2CardInfo(card.cardInfo.CardId));
		}
		for (int i = 0; i < transList.Count; i++)
		{
			Card card = transList[i];
			card.SetInfo(CardHelper.Num2CardInfo(card.cardInfo.CardId));
		}
		for (int i = 0; i < tableLists.Length; i++)
		{
			List<Card> list = tableLists[i];
			for (int j = 0; j < list.Count; j++)
			{
				Card card = list[j];
				card.SetInfo(CardHelper.Num2CardInfo(card.cardInfo.CardId));
			}
		}

		for (int i = 0; i < destLists.Length; i++)
		{
			List<Card> list = destLists[i];
			for (int j = 0; j < list.Count; j++)
			{
				Card card = list[j];
				card.SetInfo(CardHelper.Num2CardInfo(card.cardInfo.CardId));
			}
		}
	}

	public GameObject[] GetChildrenByName(
		GameObject go, string name)
	{
		// Depth-first search below go, not including go itself, returning every descendant with
		// exactly this name.
		List<GameObject> result = new List<GameObject>();
		foreach (Transform child in go.transform)
		{
			if (child.name == name)
			{
				result.Add(child.gameObject);
			}

			GameObject[] children = GetChildrenByName(child.gameObject, name);
			for (int i = 0; i < children.Length; i++)
			{
				result.Add(children[i]);
			}
		}
		return result.ToArray();
	}

	public void BackToMenu(int nAddStarCount = 0)
	{
		// Returns to the menu: status becomes InMenu, the top and bottom panels switch to menu
		// mode, and all game state and cards are cleared. When stars were just added and the total
		// is still under the star-box threshold, the screen is blocked and the star fly dialog
		// opens. Banner type 1 is shown if the ad manager allows it, and hidden otherwise.
		if(DDJni.IsTestOn("CheatWin"))
		{
			m_buttonCheatWin.gameObject.SetActive(false);
		}

        m_eCurrentStatus = ConstData.eGameStatus.InMenu;

		GameObject topGO = UIMgr.Current.OpenDontDestroyPanel(
			Ixberex.eUIClassName.TopPanel,
			null,
			new object[] { });
		if (topGO)
		{
			topGO.GetComponent<TopPanel>().TriggerShowInMenu(true, DealType.Play);
		}

		GameObject bottomGO = UIMgr.Current.OpenDontDestroyPanel(
			Ixberex.eUIClassName.BottomPanel,
			null,
			new object[] { });
		if (bottomGO)
		{
			bottomGO.GetComponent<BottomPanel>().SetShowType(
				ConstData.eBottomMenuShowType.InMenu,
				nAddStarCount);
		}

		m_goHideInMenu.gameObject.SetActive(false);

		resetGameData();

		if(PlayerStorageMgr.S.starCount < TMonoSingleton<DataManager>.S.GetStarBoxOpenStar() 
		&& nAddStarCount > 0)
		{
			UIMgr.Current.TriggerBlockPanel(true);
			UIMgr.Current.OpenUIDialog(
				eUIClassName.StarFlyToBoxDialog,
				null,
				new object[] { });
		}

        int nADType = 1;
        if(TSingleton<ADMgr>.S.AskForABanner(nADType, false))
        {
            TSingleton<ADMgr>.S.ShowBanner(nADType);
        }   
        else
        {
            TSingleton<ADMgr>.S.HideBanner();
        }
    }
    private void resetGameData()
    {
        // Clears everything a deal set up. The clock is stopped before play time is zeroed. The
        // card container's position, rotation and scale are reset, because the win animations
        // move, turn and scale it. A running waterfall is stopped, every card object is destroyed
        // and all board lists are emptied.
        m_nNextVoiceIndex = 0;
        isGameOver = false;
		m_nExchangeCount = 0;
		m_bPlaying = false;
		m_nMoveCount = 0;
        m_nTotalScore = 0;
		TriggerGameTimer(false);
		m_nPlayTime = 0;
		m_bRefreshGift = true;
        hintTimer = 0;
        touchTimer = 0;
        cardsContainer.localPosition = Vector3.zero;
        cardsContainer.localEulerAngles = Vector3.zero;
        cardsContainer.localScale = Vector3.one;
        SetLoseUI(false);
        autoFinishGO.SetActive(false);
        hintText.text = string.Empty;

		autoTimer = 0f;
        SetAuto(false);
        if (autoCoroutine != null)
        {
            StopCoroutine(autoCoroutine);
            autoCoroutine = null;
        }

        stepInfos.Clear();
        for (int i = 0; i < orderCards.Length; i++)
        {
            Card[] cards = orderCards[i];
            for (int j = 0; j < cards.Length; j++)
            {
                cards[j] = null;
            }
        }
        if (mWaterfallAniGroup != null)
        {
            mWaterfallAniGroup.Stop();
            mWaterfallAniGroup = null;
        }
        for (int i = 0; i < allCards.Count; i++)
        {
            Destroy(allCards[i].gameObject);
        }
        allCards.Clear();
        for (int i = 0; i < tableLists.Length; i++)
        {
			tableLists[i].Clear();
        }
        for (int i = 0; i < destLists.Length; i++)
        {
			destLists[i].Clear();
        }
        pileList.Clear();
        transList.Clear();

        UIFlyBox.Current.Freeze();
        m_bMagicWandIsShowed = false;
    }

	public void StartGame(DealType type, bool bReplay = false)
    {
		// The panels switch to game mode and the start interstitial is requested before
		// resetGameData and dealCards, so the board is rebuilt after them. statPlay then reports
		// the level.
		if(DDJni.IsTestOn("CheatWin"))
		{
			m_buttonCheatWin.gameObject.SetActive(true);
		}

        m_eCurrentStatus = ConstData.eGameStatus.InGame;

        GameObject topGO = UIMgr.Current.GetOpenedUIPanelByName(
            Ixberex.eUIClassName.TopPanel);
        if (topGO)
        {
            topGO.GetComponent<TopPanel>().TriggerShowInMenu(false, type);
        }

        GameObject bottomGO = UIMgr.Current.GetOpenedUIPanelByName(
            Ixberex.eUIClassName.BottomPanel);
        if (bottomGO)
        {
			bottomGO.GetComponent<BottomPanel>().SetShowType(
				ConstData.eBottomMenuShowType.InGame,
                0);
        }

        m_goHideInMenu.gameObject.SetActive(true);

        TSingleton<ADMgr>.S.ShowInterstitialAD(ADData.PositionId.StartGameAd);

        resetGameData();

        dealCards(type, bReplay);
        statPlay();
    }

	private void TriggerGameTimer(bool bStart)
    {
        // Idempotent: −1 means no timer, so starting while running or stopping while stopped does
        // nothing. The stored id is what Cancel needs.
        if (bStart)
        {
            if (m_nGameTimer == -1)
            {
				m_nGameTimer = TMonoSingleton<Timer>.S.Post2Scale(RefreshOneSecTime, 1f, 0);
            }
        }
        else
        {
            if (m_nGameTimer != -1)
            {
				TMonoSingleton<Timer>.S.Cancel(m_nGameTimer);
                m_nGameTimer = -1;
            }
        }
    }

	public CardInfo NextCollection(out int column)
	{
		// Chooses the card the magic wand sends home, and its foundation slot in column. For
		// started foundations it takes the next rank of their suit, keeping the first one found
		// unless a later one is face down and lower. Any empty slot overrides this: column becomes
		// the first empty slot, and the result is the ace numbered (suit − 1)·13 + 1 of the lowest
		// suit value not yet on a foundation. Example: with suits 1 and 2 started, it returns
		// number 27. Returns null when no next card exists.
		column = -1;
		CardInfo cardInfo = null;
		ConstData.eCardSuit[] finishSuits = new ConstData.eCardSuit[TOTAL_SUITS];

		for (int i = 0; i < destLists.Length; ++i)
		{
			List<Card> list = destLists[i];
			if (list.Count > 0)
			{
				Card last = list[list.Count - 1];
				finishSuits[i] = last.cardInfo.cardSuit;
				Card next = NextCard(last.cardInfo);

				if (next != null && (cardInfo == null || (!next.isFront && next.cardInfo.cardNum < cardInfo.cardNum)))
				{
					column = i;
					cardInfo = next.cardInfo;
				}
			}
		}
		for (int i = 0; i < finishSuits.Length; ++i)
		{
			if (finishSuits[i] == 0)
			{
				column = i;
				for (int j = 0; j < finishSuits.Length; ++j)
				{
					int next = 1 + j;
					ConstData.eCardSuit nextSuit = (ConstData.eCardSuit)(next);
					if (!Utils.ArrayContains<ConstData.eCardSuit>(finishSuits, nextSuit))
					{
						int value = ((next - 1) * 13 + 1);
						return CardHelper.Num2CardInfo(value);
					}
				}
			}
		}
		return cardInfo;
	}

	public Card NextCard(CardInfo cardInfo)
	{
		// Kings have no next card. Otherwise it finds the live card one rank higher in the same
		// suit.
		if (cardInfo.cardNum >= 13)
		{
			return null;
		}

		CardInfo next = new CardInfo(cardInfo);
		++next.cardNum;

		return FindCard(next);
	}

	public Card FindCard(CardInfo cardInfo)
	{
		// Linear search of allCards using CardInfo.Equals. Returns null when no dealt card
		// matches.
		for (int i = 0; i < allCards.Count; i++)
		{
			if (allCards[i].cardInfo.Equals(cardInfo))
			{
				return allCards[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 使用魔法棒
	///  准备动画所需的数据
	/// </summary>
	public void DealMagicWand()
	{
		// Blocks the screen and sets m_magicWandInfo, which halts Update and card input until
		// MoveCardToDestWithDelay clears it. It then finds the chosen card and starts the wand
		// animation.
		UIMgr.Current.TriggerBlockPanel(true);
		m_magicWandInfo = new MagicWandInfo();
		CardInfo info = NextCollection(out m_magicWandInfo.destIndex);

		Card card = FindCard(info);
		m_magicWandInfo.card = card;
		DoMagicWandAni(card);
	}
	private void DoMagicWandAni(Card card)
	{
		// Places the wand over the card by converting world to viewport, then to canvas
		// coordinates centred on the middle. For example, viewport (0.5, 0.75) on a 640×1066
		// canvas gives (0, 266.5), and the wand sits 20 left and 20 up from there. On the knock
		// the card is raised to order 53, above all 52 cards. A pile card moves on at once. A
		// table card also raises the cards below it to 53 + 2k, stores their old orders less one,
		// and is lifted 0.9 first.
		RectTransform canvasRect = canvasGO.transform.GetComponent<RectTransform>();

		Vector2 viewPos = Camera.main.WorldToViewportPoint(card.transform.position);
		Vector2 canvasPos = new Vector2((
			viewPos.x * canvasRect.sizeDelta.x) - canvasRect.sizeDelta.x * 0.5f,
			(viewPos.y * canvasRect.sizeDelta.y) - canvasRect.sizeDelta.y * 0.5f);

		GameObject wandGO = Instantiate(magicWandPrefab, canvasGO.transform);
		wandGO.GetComponent<RectTransform>().anchoredPosition = canvasPos + new Vector2(-20.0f, 20.0f);
		MagicWandBehaviour behaviour = wandGO.GetComponentInChildren<MagicWandBehaviour>();
		
		behaviour.SetKnockOnCallback(
			() =>
			{
				// for pile card
				if (card.cardColumn == -1)
				{
					m_magicWandInfo.restoreCards = new Card[] { card };
					m_magicWandInfo.restoreOrders = new int[] { card.SortingOrder };

					card.SetOrder(TOTAL_SUITS * 13 + 1, true);
					OnCardMoveFinished(card);
				}
				// for table card
				else
				{
					List<int> orders = new List<int>();
					List<Card> cardsOnSameTable = new List<Card>();
					cardsOnSameTable.Add(card);
					orders.Add(card.SortingOrder);
					card.SetOrder(TOTAL_SUITS * 13 + 1, true);

					int column = card.cardColumn;
					List<Card> list = Instance.tableLists[column];
					int index = list.IndexOf(card);
					for (int i = index + 1; i < list.Count; i++)
					{
						cardsOnSameTable.Add(list[i]);
						orders.Add(list[i].SortingOrder - 1);
						list[i].SetOrder(TOTAL_SUITS * 13 + 1 + (i - index) * 2, true);
					}
					// 所有需要修改ORDER的卡牌信息
					m_magicWandInfo.restoreCards = cardsOnSameTable.ToArray();
					m_magicWandInfo.restoreOrders = orders.ToArray();

					Vector3 posTop = card.transform.localPosition + new Vector3(0.0f, 0.9f, 0.0f);
					card.eventMoveFinished += OnCardMoveFinished;
					card.SetPos(posTop, true, 0, -1);
				}
			});
	}
	private void OnCardMoveFinished(Card card)
	{
		// After the lift, the table cards below shift up by BACK_OFFSET_Y (0.08), and those
		// ordered above 53 pass the excess to SetPos. A face-down card then flips over TOUCH_CD
		// and reaches OnCardFlipFinished through the event; a face-up card goes straight there.
		card.eventMoveFinished -= OnCardMoveFinished;
		card.eventFlipFinished += OnCardFlipFinished;
		// 桌面区的牌 则需要移位
		if (card.cardColumn != -1)
		{
			int column = card.cardColumn;
			List<Card> list = Instance.tableLists[column];
			int index = list.IndexOf(card);

			Vector3 offset = new Vector3(0.0f, BACK_OFFSET_Y, 0.0f);
			for (int i = index + 1; i < list.Count; i++)
			{
				Vector3 pos = list[i].transform.localPosition + offset;
				if (list[i].SortingOrder > 53)
				{
					list[i].SetPos(pos, true, list[i].SortingOrder - 53);
				}
				else
				{
					list[i].SetPos(pos, true, 0);
				}
			}
		}

		if (!card.isFront)
		{
			card.SetFront(true, TOUCH_CD);
		}
		else
		{
			OnCardFlipFinished(card);
		}
	}
	private void OnCardFlipFinished(Card card)
	{
		// Last event step: unsubscribes, then sends the card home after TOUCH_CD.
		card.eventFlipFinished -= OnCardFlipFinished;
		StartCoroutine(MoveCardToDestWithDelay(card, TOUCH_CD));
	}

	private IEnumerator MoveCardToDestWithDelay(Card card, float delay)
	{
		yield return new WaitForSeconds(delay);
		// Unblocks the screen, restores the stored sorting orders, moves the card to the chosen
		// foundation and clears m_magicWandInfo so input resumes.
		UIMgr.Current.TriggerBlockPanel(false);
		// 恢复渲染顺序
		if (m_magicWandInfo.restoreCards != null)
		{
			for (int i = 0; i < m_magicWandInfo.restoreCards.Length; i++)
			{
				m_magicWandInfo.restoreCards[i].SetOrder(m_magicWandInfo.restoreOrders[i], true);
			}
		}
		card.SetStatus(CardStatus.Dest, m_magicWandInfo.destIndex, 0, true);
		m_magicWandInfo = null;
	}


	public void OnCheatWin()
	{
		// Test shortcut that ends the game as a win without checking the board. It runs the same
		// stop, hide and save steps as CheckWin.
		m_buttonCheatWin.gameObject.SetActive(false);
		isGameOver = true;
		TriggerGameTimer(false);

		GameObject panelGO = UIMgr.Current.OpenDontDestroyPanel(
			eUIClassName.BottomPanel,
			null,
			new object[] { });
		if (panelGO)
		{
			panelGO.GetComponent<BottomPanel>().ForceHideInGame();
		}
		UIMgr.Current.CloseUIPanel(eUIClassName.GiftMenuItem, false);
		if (autoCoroutine != null)
		{
			StopCoroutine(autoCoroutine);
			autoCoroutine = null;
		}
		autoFinishGO.SetActive(false);

		SaveGameData(
			true);
	}
}
