/*
 * Stores the player's settings, progress counters and daily counters in Unity PlayerPrefs behind a
 * singleton. Some properties keep a cached field that InitData loads, and their setters write
 * through to PlayerPrefs. Others read and write PlayerPrefs directly on every access. Most setters
 * call PlayerPrefs.Save at once, and several broadcast UI messages through EventSystem so
 * listeners can reread the value. InitData must run before the cached properties are read. It also
 * stamps the first play and first messenger dates and seeds defaults on the first launch.
 */
using UnityEngine;
using Ixberex;
using FenvoVan.ConfigHub;
using System;

public class PlayerStorageMgr : TSingleton<PlayerStorageMgr>
{
    public const string keyHearts = "keyHearts";
    public const string keyGiftTime = "keyGiftTime";
    /// <summary>
    /// Together with keyChallengeNoon, keyChallengeHour and keyChallengeMinute, this key is seeded
    /// only in InitData's first-launch block, with 1, 1, 7 and 0.
    /// </summary>
    public const string keyChallengeNotify = "keyChallengeNotify";
    public const string keyChallengeNoon = "keyChallengeNoon";
    public const string keyChallengeHour = "keyChallengeHour";
    public const string keyChallengeMinute = "keyChallengeMinute";
    //统计
    public const string keyTotalPlays_ = "keyTotalPlays_";
    public const string keyTotalTime_ = "keyTotalTime_";
    public const string keyGameWins_ = "keyGameWins_";
    public const string keyBestScore_ = "keyBestScore_";
    public const string keyBestMove_ = "keyBestMove_";
    public const string keyBestTime_ = "keyBestTime_";
    public const string keyDayScore_ = "keyDayScore_";
    public const string keyThemeOpen_ = "keyThemeOpen_";
    public const string keyCardBackOpen = "keyCardBack";
    public const string keyAnimOpen_ = "keyAnimOpen_";
    /// <summary>
    /// Used as a prefix: InitData appends a loop index to it, so the first-launch block writes
    /// keyAnimSelect_0 with the value 1.
    /// </summary>
    public const string keyAnimSelect_ = "keyAnimSelect_"; 
    public const string keyCardGrade_ = "keyCardGrade_";
    public const string keySelectedCardGrade = "keySelectedCardGrade";
    public const string keyDayOpenNum_ = "keyDayOpenNum_";
    //挑战赛
    public const string keyChallengeScore_ = "keyChallengeScore_";
    public const string keyChallengeMove_ = "keyChallengeMove_";
    public const string keyChallengeTime_ = "keyChallengeTime_";
    public const string keyClickChallenge_ = "keyClickChallenge_";

    #region Key

    //日常挑战
    public const string DAILY_CHALLENGE_LIST = "DAILYCHALLENGELIST";
    //成就
    public const string MEDAL_LIST = "MEDALLIST";
    //每日任务
    public const string DAILY_TASK_LIST = "DAILYTASKLIST";
    public const string DAILY_TASK_DATE = "DAILYTASKDATE";
    //每日观看视频次数

    public const string DAY_WATCH_VIDEO_COUNT = "DAYWATCHVIDEOCOUNT";
    public const string DAY_LUCKY_SPIN_COUNT = "DAYLUCKYSPINCOUNT";
    public const string DAY_HOMEPAGE_VIDEO_COUNT = "DAY_HOMEPAGE_VIDEO_COUNT";

	/// <summary>
	/// Private keys are reached only through the properties and InitData below; booleans are stored
	/// as 1 for true and 0 for false.
	/// </summary>
	private const string FIRST_OPEN_APP = "FIRSTOPENAPP";
	private const string SOUND_OPEN = "SOUNDOPEN";
    private const string DRAW_THREE_CARD = "DRAWTHREECARD";
    private const string USE_LEFT_HAND = "USELEFTHAND";
    private const string USE_LARGER_TEXT_CARD = "USELARGERTEXTCARD";
    private const string ANIMATION_SPEED = "ANIMATIONSPEED";
    private const string CARD_THEME = "CARDTHEME";
    private const string CARD_BACK = "CARDBACK";
    private const string WATCH_COIN_VIDEO_TIME = "WATCHCOINVIDEOTIME";
    private const string GET_DAILY_AWARD_TIME = "GETDAILYAWARDTIME";
    private const string GET_DAILY_AWARD_DAY = "GETDAILYAWARDDAY";
    private const string FIRST_OPEN_DAILY = "FIRSTOPENDAILY";
    private const string GUIDE_STEP = "GUIDESTEP";
    private const string OPEN_STAR_BOX_COUNT = "OPENSTARBOXCOUNT";
    private const string STAR_BOX_NO_ITEM_TIMES = "STARBOXNOITEMTIMES";
    private const string FIRST_PLAY_DATE = "FIRSTPLAYDATE";
    private const string FIRST_MESSENGER_DATE = "FIRSTMESSENGERDATE";
    private const string MUST_WIN_COUNT = "MUSTWINCOUNT";
    private const string COIN = "COIN";
    private const string NAME = "NAME";
    private const string EXP = "EXP";
    private const string STAR_COUNT = "STARCOUNT";
    private const string TODAY_WIN_COUNT = "TODAYWINCOUNT";
    private const string SHOW_RATE_PANEL_COUNT = "SHOWRATEPANELCOUNT";
    private const string TOTAL_WIN_COUNT = "TOTALWINCOUNT";
    private const string TOTAL_PLAY_COUNT = "TOTALPLAYCOUNT";
    private const string TOTAL_WIN_RANDOMCOUNT = "TOTALWINRANDOMCOUNT";
    private const string TOTAL_PLAY_RANDOMCOUNT = "TOTALPLAYRANDOMCOUNT";
    private const string NEW_MEDAL_COUNT = "NEWMEDALCOUNT";
    private const string FIRST_GENERATE_BAG_ITEM = "FIRSTGENERATEBAGITEM";
    private const string FORCED_WIN_ANIMATION = "FORCEDWINANIMATION";//强制赢获取动画

    private const string PLAYER_SHOW_MESSENGER_SHARE_PANEL_COUNT = "SHOWMESSENGERSHAREPANELCOUNT";
    private const string PLAYER_LAST_MESSENGER_SHARE_DAY = "LASTMESSENGERSHAREDAY";
    #endregion Key

    /// <summary>
    /// Cached copies of stored values. Until InitData loads them they hold their initializers, such
    /// as false, 0, 1f or 3, and the matching properties return those.
    /// </summary>
    private bool m_bFirstOpenApplication;
    private bool m_bFirstPlayDay;
    private bool m_bFirstMessengerDay;
    private bool m_bOpenSound;
    private bool m_bDrawThreeCards;
    private bool m_bUseLeftHand;
    private bool m_bLargerTextCard;
    private float m_fAnimationSpeed = 1f;
    private int m_nCardTheme;
    private int m_nCardBack;
    private string m_strWatchCoinVideoTime = string.Empty;
    private string m_strGetDailyAwardTime = string.Empty;
    private int m_nGetDailyAwardDay;
    private bool m_bFirstOpenDaily;
    private int m_nGuideStep;
    private string m_strName = string.Empty;
    private int m_nStarCount;
    private int m_nShowRateCount;
    private int m_nTotalWinCount;
    private int m_nTotalPlayCount;
    private int m_nShowMessengerShareCount;
    private string m_lastMessengerShareDay;
    private int m_nTodayWinCount;
    private int m_nTotalWinRandomCount;
    private int m_nTotalPlayRandomCount;
    private int m_nMustWinCount = 3;
    #region 属性
    /// <summary>
    /// Only writing false persists: setting true changes the cached value alone, so a relaunch
    /// still reads the stored flag. InitData writes false after seeding the first-launch defaults.
    /// </summary>
    public bool isFirstOpenApplication
    {
        get { return m_bFirstOpenApplication; }
        set
        {
            m_bFirstOpenApplication = value;
            if (!m_bFirstOpenApplication)
            {
                PlayerPrefs.SetInt(FIRST_OPEN_APP, m_bFirstOpenApplication ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Set only in InitData, by comparing the stored first play date with today, so it keeps that
    /// value for the whole session even past midnight.
    /// </summary>
    public bool isFirstPlayDay
    {
        get { return m_bFirstPlayDay; }
    }

    public bool isFirstMessengerDay
    {
        get { return m_bFirstMessengerDay; }
    }

	/// <summary>
	/// Like most setters below, this writes through to PlayerPrefs and saves immediately rather
	/// than waiting for Unity's own flush.
	/// </summary>
	public bool isOpenSound
	{
		get { return m_bOpenSound; }
		set
		{
			m_bOpenSound = value;
			PlayerPrefs.SetInt(SOUND_OPEN, m_bOpenSound ? 1 : 0);
			PlayerPrefs.Save();

		}
	}

    public bool isDrawThreeCard
    {
        get { return m_bDrawThreeCards; }
        set
        {
            m_bDrawThreeCards = value;
            PlayerPrefs.SetInt(DRAW_THREE_CARD, m_bDrawThreeCards ? 1 : 0);
            PlayerPrefs.Save();
        }

    }

    public bool isUseLeftHand
    {
        get { return m_bUseLeftHand; }
        set
        {
            m_bUseLeftHand = value;
            PlayerPrefs.SetInt(USE_LEFT_HAND, m_bUseLeftHand ? 1 : 0);
            PlayerPrefs.Save();
        }

    }

    public bool isLargerTextCard
    {
        get { return m_bLargerTextCard; }
        set
        {
            m_bLargerTextCard = value;
            PlayerPrefs.SetInt(USE_LARGER_TEXT_CARD, m_bLargerTextCard ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Stored as a float; InitData falls back to 1 when the key is absent.
    /// </summary>
    public float animationSpeed
    {
        get { return m_fAnimationSpeed; }
        set
        {
            m_fAnimationSpeed = value;
            PlayerPrefs.SetFloat(ANIMATION_SPEED, m_fAnimationSpeed);
            PlayerPrefs.Save();
        }
    }

    public int cardTheme
    {
        get { return m_nCardTheme; }
        set
        {
            m_nCardTheme = value;
            PlayerPrefs.SetInt(CARD_THEME, m_nCardTheme);
            PlayerPrefs.Save();
        }
    }

    public int cardBack
    {
        get { return m_nCardBack; }
        set
        {
            m_nCardBack = value;
            PlayerPrefs.SetInt(CARD_BACK, m_nCardBack);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Stored exactly as given; after saving, RefreshWatchVideoCD is broadcast so listeners can
    /// reread it.
    /// </summary>
    public string watchCoinVideoTime
    {
        get { return m_strWatchCoinVideoTime; }
        set
        {
            m_strWatchCoinVideoTime = value;
            PlayerPrefs.SetString(WATCH_COIN_VIDEO_TIME, m_strWatchCoinVideoTime);
            PlayerPrefs.Save();
            EventSystem.S.Send(eUICommonMessage.RefreshWatchVideoCD);
        }
    }
    public string getDailyAwardTime
    {
        get { return m_strGetDailyAwardTime; }
        set
        {
            m_strGetDailyAwardTime = value;
            PlayerPrefs.SetString(GET_DAILY_AWARD_TIME, m_strGetDailyAwardTime);
            PlayerPrefs.Save();
        }
    }
    public int getDailyAwardDay
    {
        get { return m_nGetDailyAwardDay; }
        set
        {
            m_nGetDailyAwardDay = value;
            PlayerPrefs.SetInt(GET_DAILY_AWARD_DAY, m_nGetDailyAwardDay);
            PlayerPrefs.Save();
        }
    }

    public bool isFirstOpenDaily
    {
        get { return m_bFirstOpenDaily; }
        set
        {
            m_bFirstOpenDaily = value;
            PlayerPrefs.SetInt(FIRST_OPEN_DAILY, m_bFirstOpenDaily ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public int guideStep
    {
        get { return m_nGuideStep; }
        set
        {
            m_nGuideStep = value;
            PlayerPrefs.SetInt(GUIDE_STEP, m_nGuideStep);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Not cached: each get reads PlayerPrefs. A change sends RefreshStarCount with false, whereas
    /// starCount sends true when its count rises.
    /// </summary>
    public int openStarBoxCount
    {
        get { return PlayerPrefs.GetInt(OPEN_STAR_BOX_COUNT, 0); }
        set
        {
            PlayerPrefs.SetInt(OPEN_STAR_BOX_COUNT, value);
            PlayerPrefs.Save();
            EventSystem.S.Send(eUICommonMessage.RefreshStarCount, false);
        }
    }

    public int starBoxNoItemsTimes
    {
        get { return PlayerPrefs.GetInt(STAR_BOX_NO_ITEM_TIMES, 0); }
        set
        {
            PlayerPrefs.SetInt(STAR_BOX_NO_ITEM_TIMES, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Read straight from PlayerPrefs on every access, so it does not depend on InitData; the
    /// default is 0 and no event is sent.
    /// </summary>
    public int coin
    {
        get { return PlayerPrefs.GetInt(COIN, 0); }
        set
        {
            PlayerPrefs.SetInt(COIN, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Falls back to "player" when no name is stored; setting it broadcasts RefreshName.
    /// </summary>
    public string name
    {
        get { return PlayerPrefs.GetString(NAME, "player"); }
        set
        {
            PlayerPrefs.SetString(NAME, value);
            PlayerPrefs.Save();
            EventSystem.S.Send(eUICommonMessage.RefreshName);
        }
    }

    public int exp
    {
        get { return PlayerPrefs.GetInt(EXP, 0); }
        set
        {
            PlayerPrefs.SetInt(EXP, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The flag sent with RefreshStarCount is true only when the count rises: 5 to 7 sends true,
    /// while 7 to 7 or 7 to 4 sends false. It must be computed before the field is overwritten,
    /// because the comparison uses the old value.
    /// </summary>
    public int starCount
    {
        get { return m_nStarCount; }
        set
        {
            bool bShowGainStar = value > m_nStarCount ? true : false;
            m_nStarCount = value;
            PlayerPrefs.SetInt(STAR_COUNT, value);
            PlayerPrefs.Save();
            EventSystem.S.Send(eUICommonMessage.RefreshStarCount, bShowGainStar);
        }
    }

    public int todayWinCount
    {
        get { return m_nTodayWinCount; }
        set
        {
            m_nTodayWinCount = value;
            PlayerPrefs.SetInt(TODAY_WIN_COUNT, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Writes are ignored on the first play day and for negative values. The count therefore never
    /// goes below 0 and keeps its loaded value (default 3) throughout that first day.
    /// </summary>
    public int mustWinCount
    {
        get { return m_nMustWinCount; }
        set
        {
            if (isFirstPlayDay || value < 0)
                return;
            m_nMustWinCount = value;
            PlayerPrefs.SetInt(MUST_WIN_COUNT, value);
            PlayerPrefs.Save();
        }
    }

    public int showRatePanelCount
    {
        get { return m_nShowRateCount; }
        set
        {
            m_nShowRateCount = value;
            PlayerPrefs.SetInt(SHOW_RATE_PANEL_COUNT, value);
            PlayerPrefs.Save();
        }
    }

    public int totalWinCount
    {
        get { return m_nTotalWinCount; }
        set
        {
            m_nTotalWinCount = value;
            PlayerPrefs.SetInt(TOTAL_WIN_COUNT, m_nTotalWinCount);
            PlayerPrefs.Save();
        }
    }

    public int totalPlayCount
    {
        get { return m_nTotalPlayCount; }
        set
        {
            m_nTotalPlayCount = value;
            PlayerPrefs.SetInt(TOTAL_PLAY_COUNT, m_nTotalPlayCount);
            PlayerPrefs.Save();
        }
    }

    public int totalRandomWinCount
    {
        get { return m_nTotalWinRandomCount; }
        set
        {
            m_nTotalWinRandomCount = value;
            PlayerPrefs.SetInt(TOTAL_WIN_RANDOMCOUNT, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// When the new count equals any entry in SaGameConfig's win-deal intervals,
    /// totalRandomWinCount is reset to 0 through its setter, which saves it. With intervals 10 and
    /// 20, setting 10 resets the wins and 11 does not. Duplicate entries only repeat the same
    /// reset.
    /// </summary>
    public int totalRandomCount
    {
        get { return m_nTotalPlayRandomCount; }
        set
        {
            m_nTotalPlayRandomCount = value;
            for (int i = 0; i < SaGameConfig.Current.GetWinDealIntervals().Count; i++)
            {
                if (m_nTotalPlayRandomCount == SaGameConfig.Current.GetWinDealIntervals()[i])
                {
                    totalRandomWinCount = 0;
                }
            }

            PlayerPrefs.SetInt(TOTAL_PLAY_RANDOMCOUNT, value);
            PlayerPrefs.Save();
        }
    }

    public int newMedalCount
    {
        get { return PlayerPrefs.GetInt(NEW_MEDAL_COUNT, 0); }
        set
        {
            PlayerPrefs.SetInt(NEW_MEDAL_COUNT, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Reads true when the key has never been written, so a fresh install starts true until
    /// something sets it false.
    /// </summary>
    public bool firstGeneratorBagItem
    {
        get { return PlayerPrefs.GetInt(FIRST_GENERATE_BAG_ITEM, 1) == 1 ? true : false; }
        set
        {
            PlayerPrefs.SetInt(FIRST_GENERATE_BAG_ITEM, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Returns -1 when the key has never been set.
    /// </summary>
    public int forcedWinAnimation
    {
        get { return PlayerPrefs.GetInt(FORCED_WIN_ANIMATION, -1); }
        set
        {
            PlayerPrefs.SetInt(FORCED_WIN_ANIMATION, value);
            PlayerPrefs.Save();
        }
    }
    #endregion

    /// <summary>
    /// Returns "3" when draw-three mode is on, otherwise "1". It reads the cached flag, so it gives
    /// "1" until InitData has loaded the stored value.
    /// </summary>
    public string GetDealSuffix()
    {
        return isDrawThreeCard ? "3" : "1";
    }

    public int todayWatchVideoCount
    {
        get { return PlayerPrefs.GetInt(DAY_WATCH_VIDEO_COUNT,0);}
        set { 
            PlayerPrefs.SetInt(DAY_WATCH_VIDEO_COUNT, value);
            PlayerPrefs.Save();
        }
    }

    public int todayLuckySpinCount {
        get { return PlayerPrefs.GetInt(DAY_LUCKY_SPIN_COUNT,0);}
        set { 
            PlayerPrefs.SetInt(DAY_LUCKY_SPIN_COUNT, value);
            PlayerPrefs.Save();
        }
    }
    
    public int todayHomepageVideoCount {
        get { return PlayerPrefs.GetInt(DAY_HOMEPAGE_VIDEO_COUNT,0);}
        set { 
            PlayerPrefs.SetInt(DAY_HOMEPAGE_VIDEO_COUNT, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// This setter and lastMessengerShareDay's write to PlayerPrefs without calling Save. The value
    /// reaches disk at the next Save from another setter, or when Unity flushes PlayerPrefs.
    /// </summary>
    public int showMessengerSharePanelCount
    {
        get { return m_nShowMessengerShareCount; }
        set
        {
            m_nShowMessengerShareCount = value;
            PlayerPrefs.SetInt(PLAYER_SHOW_MESSENGER_SHARE_PANEL_COUNT, m_nShowMessengerShareCount);
        }
    }

    public string lastMessengerShareDay
    {
        get { return m_lastMessengerShareDay; }
        set
        {
            m_lastMessengerShareDay = value;
            PlayerPrefs.SetString(PLAYER_LAST_MESSENGER_SHARE_DAY, m_lastMessengerShareDay);
        }
    }

    /// <summary>
    /// Call once before using the cached properties. It stamps any missing date first, then loads
    /// every cached field, and only then checks the first-open flag. The seeding block relies on
    /// the flag having just been loaded.
    /// </summary>
    public void InitData()
    {
        // Dates use the local yyyy-MM-dd form. On a fresh install the stamp is today, so
        // isFirstPlayDay is true on that calendar day and false on any later date.
        string firstDay = PlayerPrefs.GetString(FIRST_PLAY_DATE, string.Empty);
        if (string.IsNullOrEmpty(firstDay))
        {
            firstDay = System.DateTime.Now.ToString("yyyy-MM-dd");
            // Not saved here; on a first launch, the Save inside the isFirstOpenApplication setter
            // later in this method writes it to disk.
            PlayerPrefs.SetString(FIRST_PLAY_DATE, firstDay);
        }

        if (firstDay == System.DateTime.Now.ToString("yyyy-MM-dd"))
        {
            m_bFirstPlayDay = true;
        }

        // Same rule as the play date, with its own key and flag.
        string firstMessengerDay = PlayerPrefs.GetString(FIRST_MESSENGER_DATE, string.Empty);
        if (string.IsNullOrEmpty(firstMessengerDay))
        {
            firstMessengerDay = System.DateTime.Now.ToString("yyyy-MM-dd");
            PlayerPrefs.SetString(FIRST_MESSENGER_DATE, firstMessengerDay);
        }

        if (firstMessengerDay == System.DateTime.Now.ToString("yyyy-MM-dd"))
        {
            m_bFirstMessengerDay = true;
        }

        // Defaults used when a key is absent: sound and the first-open flags start on, while
        // draw-three, left hand and larger text start off.
        m_bFirstOpenApplication = PlayerPrefs.GetInt(FIRST_OPEN_APP, 1) == 1 ? true : false;
        m_bOpenSound = PlayerPrefs.GetInt(SOUND_OPEN, 1) == 1 ? true : false;
        m_bDrawThreeCards = PlayerPrefs.GetInt(DRAW_THREE_CARD, 0) == 0 ? false : true;
        m_bUseLeftHand = PlayerPrefs.GetInt(USE_LEFT_HAND, 0) == 0 ? false : true;
        m_bLargerTextCard = PlayerPrefs.GetInt(USE_LARGER_TEXT_CARD, 0) == 0 ? false : true;
        m_fAnimationSpeed = PlayerPrefs.GetFloat(ANIMATION_SPEED, 1f);
        m_nCardTheme = PlayerPrefs.GetInt(CARD_THEME, 0);
        m_nCardBack = PlayerPrefs.GetInt(CARD_BACK, 0);
        m_strWatchCoinVideoTime = PlayerPrefs.GetString(WATCH_COIN_VIDEO_TIME, string.Empty);
        m_strGetDailyAwardTime = PlayerPrefs.GetString(GET_DAILY_AWARD_TIME, string.Empty);
        m_nGetDailyAwardDay = PlayerPrefs.GetInt(GET_DAILY_AWARD_DAY, 0);
        m_bFirstOpenDaily = PlayerPrefs.GetInt(FIRST_OPEN_DAILY, 1) == 1 ? true : false;
        m_nGuideStep = PlayerPrefs.GetInt(GUIDE_STEP, 0);
        m_nStarCount = PlayerPrefs.GetInt(STAR_COUNT, 0);
        m_nShowRateCount = PlayerPrefs.GetInt(SHOW_RATE_PANEL_COUNT, 0);
        m_nTotalWinCount = PlayerPrefs.GetInt(TOTAL_WIN_COUNT, 0);
        m_nTotalPlayCount = PlayerPrefs.GetInt(TOTAL_PLAY_COUNT, 0);
        m_nTodayWinCount = PlayerPrefs.GetInt(TODAY_WIN_COUNT, 0);
        m_nTotalWinRandomCount = PlayerPrefs.GetInt(TOTAL_WIN_RANDOMCOUNT, 0);
        m_nTotalPlayRandomCount = PlayerPrefs.GetInt(TOTAL_PLAY_RANDOMCOUNT, 0);
        m_nShowMessengerShareCount = PlayerPrefs.GetInt(PLAYER_SHOW_MESSENGER_SHARE_PANEL_COUNT, 0);
        // Without a default argument, a missing key yields an empty string.
        m_lastMessengerShareDay = PlayerPrefs.GetString(PLAYER_LAST_MESSENGER_SHARE_DAY);
        m_nMustWinCount = PlayerPrefs.GetInt(MUST_WIN_COUNT, 3);

        // This block runs once per install. Clearing the flag, after the defaults, saves them with
        // the key, which makes the next launch skip them.
        if (isFirstOpenApplication)
        {
            //and reset
            for (int i = 0; i < 1; i++)
            {
                // The key is built by appending the index, so this writes keyAnimSelect_0 = 1.
                PlayerPrefs.SetInt(keyAnimSelect_ + i, 1);
            }
            PlayerPrefs.SetInt(keyChallengeNotify, 1);
            PlayerPrefs.SetInt(keyChallengeNoon, 1);
            PlayerPrefs.SetInt(keyChallengeHour, 7);
            PlayerPrefs.SetInt(keyChallengeMinute, 0);

            // Setting false persists the flag and calls Save, which also writes the keys set above
            // and the date stamps.
            isFirstOpenApplication = false;
        }
    }
}
