using System;
using System.Collections.Generic;
using Ixberex;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's model over PlayerStorageMgr and PlayerPrefs: coins, experience and level, the shop
/// catalogue and its statuses, the grades of the 52 cards, the bag and star-box rewards, daily
/// tasks, daily-challenge records and medals. Values PlayerStorageMgr already keeps (coins, exp,
/// stars, selected theme and card back...) are read and written there. What the code leaves open
/// (catalogue, prices, level curve, tasks, star-box costs) is read from the JSON files in
/// Resources. InitData loads everything; Inits calls it after PlayerStorageMgr.InitData.
/// </summary>
public class DataManager : TMonoSingleton<DataManager>
{
    private const string SHOP_CATALOGUE_FILE = "ShopCatalogue";
    private const string LEVEL_EXP_FILE = "LevelExp";
    private const string DAILY_TASKS_FILE = "DailyTasks";
    private const string STAR_BOX_FILE = "StarBox";

    private const int CARD_COUNT = 52;
    private const int CARDS_PER_SUIT = 13;

    /// <summary>
    /// Saved per background or card back: not owned, owned but not seen yet, owned and seen.
    /// </summary>
    private const int ITEM_NOT_OWNED = 0;
    private const int ITEM_OWNED_NEW = 1;
    private const int ITEM_OWNED_SEEN = 2;

    private bool m_bInited;

    private List<ShopItem> m_listBackgrounds;
    private List<ShopItem> m_listCardBacks;
    private List<ShopItem> m_listCardFaces;
    private List<ShopItem> m_listWinAnimations;
    /// <summary>
    /// Entry g - 1 is the price of raising one card from grade g to g + 1; the grade count is one
    /// more than the entries.
    /// </summary>
    private List<int> m_listCardUpgradePrices;
    /// <summary>
    /// Grade of each card, by card id - 1 (ids 1..52 as CardHelper.Num2CardInfo maps them).
    /// </summary>
    private List<int> m_listCardGrades;

    /// <summary>
    /// Entry l - 1 is the experience needed from level l to l + 1; the last entry holds for every
    /// higher level.
    /// </summary>
    private List<int> m_listLevelUpExp;

    /// <summary>
    /// Entry n is the star cost of the chest opened after n chests; the last entry holds after.
    /// </summary>
    private List<int> m_listStarBoxOpenStars;
    private int m_nStarBoxEmptyBoxesBeforeItem;

    private Dictionary<ConstData.eDailyTaskType, DailyTaskData> m_dicDailyTasks;
    private Dictionary<ConstData.eDailyTaskType, int> m_dicDailyTaskProgress;

    /// <summary>
    /// Each challenge day won, as "year-month-day-flag", flag 1 when won on that very day.
    /// </summary>
    private List<string> m_listDailyChallenge;
    /// <summary>
    /// Crowns won per month, as "year-month-count".
    /// </summary>
    private List<string> m_listMedal;

    /// <summary>
    /// The line of Resources/challenge that the chosen daily challenge deals.
    /// </summary>
    public int challengeID;

    /// <summary>
    /// The chosen daily challenge's date as "year-month-day", unpadded; empty before any is chosen.
    /// </summary>
    public string challengeDateStr = string.Empty;

    /// <summary>
    /// Set once the player has run short of coins; GameManager offers the free-coin gift only then.
    /// </summary>
    public bool showFreeCoin;

    #region Properties

    public int CoinNum
    {
        get { return TSingleton<PlayerStorageMgr>.S.coin; }
    }

    public int Exp
    {
        get { return TSingleton<PlayerStorageMgr>.S.exp; }
    }

    /// <summary>
    /// The highest level whose starting experience the player has reached; levels start at 1.
    /// </summary>
    public int Level
    {
        get
        {
            CheckInit();
            int nExp = Exp;
            int nLevel = 1;
            int nNextLevelExp = GetLevelExp(2);
            while (nExp >= nNextLevelExp)
            {
                nLevel++;
                nNextLevelExp += GetLevelUpExp(nLevel);
            }
            return nLevel;
        }
    }

    #endregion

    #region Init

    public void InitData()
    {
        LoadCatalogue();
        LoadCardGrades();
        LoadItemStatuses();
        LoadDailyTasks();
        LoadDailyChallenge();
        m_bInited = true;
        CheckNewDay();
    }

    private void CheckInit()
    {
        if (!m_bInited)
        {
            InitData();
        }
    }

    private static JsonData LoadJson(string strFile)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(strFile);
        return JsonMapper.ToObject(textAsset.text);
    }

    private static List<int> ReadIntList(JsonData jsonArray)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < jsonArray.Count; i++)
        {
            list.Add((int)jsonArray[i]);
        }
        return list;
    }

    private void LoadCatalogue()
    {
        JsonData catalogue = LoadJson(SHOP_CATALOGUE_FILE);

        m_listBackgrounds = new List<ShopItem>();
        JsonData backgrounds = catalogue["backgrounds"];
        for (int i = 0; i < backgrounds.Count; i++)
        {
            ShopItem item = new ShopItem(ShopItem.ItemType.Background, i, OnShopItemStatusChanged);
            item.itemResourceName = (string)backgrounds[i];
            m_listBackgrounds.Add(item);
        }

        m_listCardBacks = new List<ShopItem>();
        JsonData cardBacks = catalogue["cardBacks"];
        for (int i = 0; i < cardBacks.Count; i++)
        {
            ShopItem item = new ShopItem(ShopItem.ItemType.CardBack, i, OnShopItemStatusChanged);
            item.itemResourceName = (string)cardBacks[i];
            m_listCardBacks.Add(item);
        }

        m_listCardUpgradePrices = ReadIntList(catalogue["cardUpgradePrices"]);
        m_listCardFaces = new List<ShopItem>();
        for (int i = 0; i < GetTopCardGrade(); i++)
        {
            m_listCardFaces.Add(new ShopItemCardFace(i, OnShopItemStatusChanged));
        }

        // GameManager plays the win animations by the ids in ANIM2D and ANIM3D, 0 to 13.
        List<int> listAnimPrices = ReadIntList(catalogue["winAnimationPrices"]);
        int nAnimCount = GameManager.ANIM2D.Length + GameManager.ANIM3D.Length;
        m_listWinAnimations = new List<ShopItem>();
        for (int i = 0; i < nAnimCount; i++)
        {
            ShopItem item = new ShopItem(ShopItem.ItemType.WinAnimation, i, OnShopItemStatusChanged);
            item.price = i < listAnimPrices.Count ? listAnimPrices[i] : 0;
            m_listWinAnimations.Add(item);
        }

        m_listLevelUpExp = ReadIntList(LoadJson(LEVEL_EXP_FILE)["levelUpExp"]);

        JsonData starBox = LoadJson(STAR_BOX_FILE);
        m_listStarBoxOpenStars = ReadIntList(starBox["openStars"]);
        m_nStarBoxEmptyBoxesBeforeItem = (int)starBox["emptyBoxesBeforeItem"];

        m_dicDailyTasks = new Dictionary<ConstData.eDailyTaskType, DailyTaskData>();
        JsonData tasks = LoadJson(DAILY_TASKS_FILE)["tasks"];
        for (int i = 0; i < tasks.Count; i++)
        {
            ConstData.eDailyTaskType eType = (ConstData.eDailyTaskType)Enum.Parse(typeof(ConstData.eDailyTaskType), (string)tasks[i]["type"]);
            DailyTaskData data = new DailyTaskData();
            data.title = (string)tasks[i]["title"];
            data.conditionValue = (int)tasks[i]["conditionValue"];
            data.rewardValue = (int)tasks[i]["rewardValue"];
            m_dicDailyTasks[eType] = data;
        }
    }

    private void LoadCardGrades()
    {
        m_listCardGrades = new List<int>();
        for (int nCardId = 1; nCardId <= CARD_COUNT; nCardId++)
        {
            m_listCardGrades.Add(Mathf.Clamp(PlayerPrefs.GetInt(PlayerStorageMgr.keyCardGrade_ + nCardId, 1), 1, GetTopCardGrade()));
        }
    }

    /// <summary>
    /// Background 0, card back 0 and win animation 0 are owned from the start.
    /// </summary>
    private void LoadItemStatuses()
    {
        LoadOwnedItemStatuses(m_listBackgrounds, PlayerStorageMgr.keyThemeOpen_, TSingleton<PlayerStorageMgr>.S.cardTheme);
        LoadOwnedItemStatuses(m_listCardBacks, PlayerStorageMgr.keyCardBackOpen, TSingleton<PlayerStorageMgr>.S.cardBack);

        for (int i = 0; i < m_listWinAnimations.Count; i++)
        {
            ShopItem item = m_listWinAnimations[i];
            bool bOwned = i == 0 || PlayerPrefs.GetInt(PlayerStorageMgr.keyAnimOpen_ + i, 0) == 1;
            if (!bOwned)
            {
                item.LoadStatus(ShopItem.ItemStatus.NewAvailable);
            }
            else if (PlayerPrefs.GetInt(PlayerStorageMgr.keyAnimSelect_ + i, 0) == 1)
            {
                item.LoadStatus(ShopItem.ItemStatus.Selected);
            }
            else
            {
                item.LoadStatus(ShopItem.ItemStatus.Normal);
            }
        }

        RefreshCardFaces();
    }

    private void LoadOwnedItemStatuses(List<ShopItem> items, string strOpenKey, int nSelected)
    {
        // A selection that points at an item not owned falls back to the default one.
        if (nSelected < 0 || nSelected >= items.Count || GetOwnedState(strOpenKey, nSelected) == ITEM_NOT_OWNED)
        {
            nSelected = 0;
        }

        for (int i = 0; i < items.Count; i++)
        {
            int nState = GetOwnedState(strOpenKey, i);
            if (i == nSelected)
            {
                items[i].LoadStatus(ShopItem.ItemStatus.Selected);
            }
            else if (nState == ITEM_NOT_OWNED)
            {
                items[i].LoadStatus(ShopItem.ItemStatus.Unavailable);
            }
            else if (nState == ITEM_OWNED_NEW)
            {
                items[i].LoadStatus(ShopItem.ItemStatus.NewAvailable);
            }
            else
            {
                items[i].LoadStatus(ShopItem.ItemStatus.Normal);
            }
        }
    }

    private int GetOwnedState(string strOpenKey, int nIndex)
    {
        if (nIndex == 0)
        {
            return ITEM_OWNED_SEEN;
        }
        return PlayerPrefs.GetInt(strOpenKey + nIndex, ITEM_NOT_OWNED);
    }

    private void LoadDailyTasks()
    {
        m_dicDailyTaskProgress = new Dictionary<ConstData.eDailyTaskType, int>();
        string strSaved = PlayerPrefs.GetString(PlayerStorageMgr.DAILY_TASK_LIST, string.Empty);
        JsonData saved = string.IsNullOrEmpty(strSaved) ? null : JsonMapper.ToObject(strSaved);
        foreach (ConstData.eDailyTaskType eType in m_dicDailyTasks.Keys)
        {
            int nCount = 0;
            if (saved != null && saved.IsObject && saved.ContainsKey(eType.ToString()))
            {
                nCount = (int)saved[eType.ToString()];
            }
            m_dicDailyTaskProgress[eType] = nCount;
        }
    }

    private void LoadDailyChallenge()
    {
        m_listDailyChallenge = LoadStringList(PlayerStorageMgr.DAILY_CHALLENGE_LIST);
        m_listMedal = LoadStringList(PlayerStorageMgr.MEDAL_LIST);
    }

    private static List<string> LoadStringList(string strKey)
    {
        string strSaved = PlayerPrefs.GetString(strKey, string.Empty);
        if (string.IsNullOrEmpty(strSaved))
        {
            return new List<string>();
        }
        return JsonMapper.ToObject<List<string>>(strSaved);
    }

    private static void SaveStringList(string strKey, List<string> list)
    {
        PlayerPrefs.SetString(strKey, JsonMapper.ToJson(list));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// On the first call of a new local day the daily tasks start again, and so do the per-day
    /// counters that PlayerStorageMgr keeps under fixed keys.
    /// </summary>
    private void CheckNewDay()
    {
        string strToday = DateTime.Now.ToString("yyyy-MM-dd");
        if (PlayerPrefs.GetString(PlayerStorageMgr.DAILY_TASK_DATE, string.Empty) == strToday)
        {
            return;
        }

        List<ConstData.eDailyTaskType> listTypes = new List<ConstData.eDailyTaskType>(m_dicDailyTaskProgress.Keys);
        foreach (ConstData.eDailyTaskType eType in listTypes)
        {
            m_dicDailyTaskProgress[eType] = 0;
        }
        PlayerPrefs.SetString(PlayerStorageMgr.DAILY_TASK_DATE, strToday);
        SaveDailyTaskProgress();

        PlayerStorageMgr storage = TSingleton<PlayerStorageMgr>.S;
        storage.todayWinCount = 0;
        storage.todayWatchVideoCount = 0;
        storage.todayLuckySpinCount = 0;
        storage.todayHomepageVideoCount = 0;
    }

    #endregion

    #region Coins, experience, hearts

    /// <summary>
    /// Adds nDelta coins (negative to spend); the count never goes below zero. With bPlayAction
    /// the top bar plays the gain and then sends RefreshCoins; without it, or with no top bar
    /// open, RefreshCoins is sent at once.
    /// </summary>
    public void AddCoin(int nDelta, bool bPlayAction = true)
    {
        int nCoin = TSingleton<PlayerStorageMgr>.S.coin + nDelta;
        if (nCoin < 0)
        {
            nCoin = 0;
        }
        TSingleton<PlayerStorageMgr>.S.coin = nCoin;

        bool bTopPanelOpen = UIMgr.Current != null && UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel) != null;
        if (bPlayAction && bTopPanelOpen)
        {
            TSingleton<EventSystem>.S.Send(eUICommonMessage.PlayAddCoinAction, nDelta);
        }
        else
        {
            TSingleton<EventSystem>.S.Send(eUICommonMessage.RefreshCoins);
        }
    }

    public void AddExp(int nAdd)
    {
        TSingleton<PlayerStorageMgr>.S.exp = Math.Max(0, TSingleton<PlayerStorageMgr>.S.exp + nAdd);
    }

    /// <summary>
    /// The total experience at which nLevel starts; level 1 starts at 0.
    /// </summary>
    public int GetLevelExp(int nLevel)
    {
        CheckInit();
        int nExp = 0;
        for (int l = 1; l < nLevel; l++)
        {
            nExp += GetLevelUpExp(l);
        }
        return nExp;
    }

    /// <summary>
    /// The total experience at which the next level starts.
    /// </summary>
    public int GetNextLevelNeedExp()
    {
        return GetLevelExp(Level + 1);
    }

    private int GetLevelUpExp(int nLevel)
    {
        int nIndex = Mathf.Min(nLevel - 1, m_listLevelUpExp.Count - 1);
        return Math.Max(1, m_listLevelUpExp[nIndex]);
    }

    public void SetHearts(int nValue, bool bSave)
    {
        PlayerPrefs.SetInt(PlayerStorageMgr.keyHearts, nValue);
        if (bSave)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Seconds as "mm:ss"; minutes go past 99 if need be.
    /// </summary>
    public string GetMinSecString(int nSeconds)
    {
        if (nSeconds < 0)
        {
            nSeconds = 0;
        }
        return (nSeconds / 60).ToString("00") + ":" + (nSeconds % 60).ToString("00");
    }

    /// <summary>
    /// A player who lost the last deal (mustWinCount is set back to 3) gets winnable deals until
    /// three wins, and so does one with no win since the last play count in the win-deal
    /// intervals (PlayerStorageMgr resets the random-win count there); otherwise a fresh shuffle.
    /// </summary>
    public bool NextGameIsRandomDeal()
    {
        PlayerStorageMgr storage = TSingleton<PlayerStorageMgr>.S;
        return storage.mustWinCount <= 0 && storage.totalRandomWinCount > 0;
    }

    #endregion

    #region Shop lists

    public List<ShopItem> GetAllShopBackgrounds()
    {
        CheckInit();
        return m_listBackgrounds;
    }

    public List<ShopItem> GetAllShopCardBacks()
    {
        CheckInit();
        return m_listCardBacks;
    }

    /// <summary>
    /// Grades in order, grade n at index n - 1, with inventory and status brought up to date.
    /// </summary>
    public List<ShopItem> GetAllShopCardFaces()
    {
        CheckInit();
        RefreshCardFaces();
        return m_listCardFaces;
    }

    public List<ShopItem> GetAllShopWinAnimations()
    {
        CheckInit();
        return m_listWinAnimations;
    }

    public List<ShopItem> GetSelectedShopWinAnimations()
    {
        CheckInit();
        return m_listWinAnimations.FindAll(item => item.status == ShopItem.ItemStatus.Selected);
    }

    /// <summary>
    /// The background in use, or null when none is selected.
    /// </summary>
    public ShopItem GetSelectedShopBackground()
    {
        CheckInit();
        return m_listBackgrounds.Find(item => item.status == ShopItem.ItemStatus.Selected);
    }

    /// <summary>
    /// The card back in use; the default one when none is selected, so cards always have a back.
    /// </summary>
    public ShopItem GetSelectedShopCardBack()
    {
        CheckInit();
        ShopItem selected = m_listCardBacks.Find(item => item.status == ShopItem.ItemStatus.Selected);
        return selected != null ? selected : m_listCardBacks[0];
    }

    public int GetBuyWinCardAnimationNeedCoin(int nIndex)
    {
        CheckInit();
        return m_listWinAnimations[nIndex].price;
    }

    public bool GetShopBackgroundsHasNew()
    {
        CheckInit();
        return m_listBackgrounds.Exists(item => item.status == ShopItem.ItemStatus.NewAvailable);
    }

    public bool GetShopCardBacksHasNew()
    {
        CheckInit();
        return m_listCardBacks.Exists(item => item.status == ShopItem.ItemStatus.NewAvailable);
    }

    /// <summary>
    /// True when the coins pay for the next card upgrade.
    /// </summary>
    public bool GetShopCardFacesHasNew()
    {
        int nNeed = GetBuyCardFrontNeedCoin();
        return nNeed != 0 && CoinNum >= nNeed;
    }

    /// <summary>
    /// True when the coins pay for a win animation not bought yet.
    /// </summary>
    public bool GetShopWinAnimationsHasNew()
    {
        CheckInit();
        int nCoin = CoinNum;
        return m_listWinAnimations.Exists(item => item.status == ShopItem.ItemStatus.NewAvailable && item.price <= nCoin);
    }

    /// <summary>
    /// The shop's pages: card faces and win animations.
    /// </summary>
    public bool GetShopHasNew()
    {
        return GetShopCardFacesHasNew() || GetShopWinAnimationsHasNew();
    }

    /// <summary>
    /// Backgrounds or card backs won and not seen yet.
    /// </summary>
    public bool GetBagHasNew()
    {
        return GetShopBackgroundsHasNew() || GetShopCardBacksHasNew();
    }

    /// <summary>
    /// Saves a status set by a caller: the selected theme and card back go to PlayerStorageMgr, the
    /// owned flags and win-animation choices to their PlayerPrefs keys, the chosen card-face grade
    /// to keySelectedCardGrade.
    /// </summary>
    private void OnShopItemStatusChanged(ShopItem item)
    {
        switch (item.itemType)
        {
            case ShopItem.ItemType.Background:
                SaveOwnedItemStatus(item, PlayerStorageMgr.keyThemeOpen_);
                if (item.status == ShopItem.ItemStatus.Selected)
                {
                    TSingleton<PlayerStorageMgr>.S.cardTheme = item.index;
                }
                break;
            case ShopItem.ItemType.CardBack:
                SaveOwnedItemStatus(item, PlayerStorageMgr.keyCardBackOpen);
                if (item.status == ShopItem.ItemStatus.Selected)
                {
                    TSingleton<PlayerStorageMgr>.S.cardBack = item.index;
                }
                break;
            case ShopItem.ItemType.CardFace:
                int nGrade = ((ShopItemCardFace)item).grade;
                if (item.status == ShopItem.ItemStatus.Selected)
                {
                    PlayerPrefs.SetInt(PlayerStorageMgr.keySelectedCardGrade, nGrade);
                }
                else if (PlayerPrefs.GetInt(PlayerStorageMgr.keySelectedCardGrade, 0) == nGrade)
                {
                    PlayerPrefs.SetInt(PlayerStorageMgr.keySelectedCardGrade, 0);
                }
                PlayerPrefs.Save();
                break;
            case ShopItem.ItemType.WinAnimation:
                bool bOwned = item.status == ShopItem.ItemStatus.Normal || item.status == ShopItem.ItemStatus.Selected;
                if (item.index != 0)
                {
                    PlayerPrefs.SetInt(PlayerStorageMgr.keyAnimOpen_ + item.index, bOwned ? 1 : 0);
                }
                PlayerPrefs.SetInt(PlayerStorageMgr.keyAnimSelect_ + item.index, item.status == ShopItem.ItemStatus.Selected ? 1 : 0);
                PlayerPrefs.Save();
                break;
        }
    }

    private void SaveOwnedItemStatus(ShopItem item, string strOpenKey)
    {
        if (item.index == 0)
        {
            return;
        }
        int nState;
        switch (item.status)
        {
            case ShopItem.ItemStatus.Unavailable:
            case ShopItem.ItemStatus.Locked:
                nState = ITEM_NOT_OWNED;
                break;
            case ShopItem.ItemStatus.NewAvailable:
                nState = ITEM_OWNED_NEW;
                break;
            default:
                nState = ITEM_OWNED_SEEN;
                break;
        }
        PlayerPrefs.SetInt(strOpenKey + item.index, nState);
        PlayerPrefs.Save();
    }

    #endregion

    #region Card grades

    private int GetTopCardGrade()
    {
        return m_listCardUpgradePrices.Count + 1;
    }

    private static int GetCardId(int nCardNum, ConstData.eCardSuit eSuit)
    {
        return ((int)eSuit - 1) * CARDS_PER_SUIT + nCardNum;
    }

    /// <summary>
    /// A grade no card has reached is Locked; the chosen grade is Selected, the rest Normal.
    /// </summary>
    private void RefreshCardFaces()
    {
        int nSelectedGrade = PlayerPrefs.GetInt(PlayerStorageMgr.keySelectedCardGrade, 0);
        for (int i = 0; i < m_listCardFaces.Count; i++)
        {
            ShopItemCardFace face = (ShopItemCardFace)m_listCardFaces[i];
            face.inventory = m_listCardGrades.FindAll(g => g >= face.grade).Count;
            face.price = face.grade >= 2 ? m_listCardUpgradePrices[face.grade - 2] : 0;
            if (face.inventory == 0)
            {
                face.LoadStatus(ShopItem.ItemStatus.Locked);
            }
            else if (face.grade == nSelectedGrade)
            {
                face.LoadStatus(ShopItem.ItemStatus.Selected);
            }
            else
            {
                face.LoadStatus(ShopItem.ItemStatus.Normal);
            }
        }
    }

    /// <summary>
    /// The highest grade this card has reached.
    /// </summary>
    public int GetCardMaxGrade(int nCardNum, ConstData.eCardSuit eSuit)
    {
        CheckInit();
        return m_listCardGrades[GetCardId(nCardNum, eSuit) - 1];
    }

    /// <summary>
    /// The grade the card is drawn with: its own grade, or the chosen card-face grade when that is
    /// lower.
    /// </summary>
    public int GetCardCurrentGrade(int nCardNum, ConstData.eCardSuit eSuit)
    {
        int nMaxGrade = GetCardMaxGrade(nCardNum, eSuit);
        int nSelectedGrade = PlayerPrefs.GetInt(PlayerStorageMgr.keySelectedCardGrade, 0);
        if (nSelectedGrade > 0 && nSelectedGrade < nMaxGrade)
        {
            return nSelectedGrade;
        }
        return nMaxGrade;
    }

    public int GetMaxCardGroupGrade()
    {
        CheckInit();
        int nMax = 1;
        foreach (int nGrade in m_listCardGrades)
        {
            nMax = Mathf.Max(nMax, nGrade);
        }
        return nMax;
    }

    /// <summary>
    /// How many cards stand at the highest grade reached; 1 right after a card reaches a new grade.
    /// </summary>
    public int GetCardsOfMaxCardGroupGrade()
    {
        int nMax = GetMaxCardGroupGrade();
        return m_listCardGrades.FindAll(g => g == nMax).Count;
    }

    private int GetMinCardGrade()
    {
        int nMin = GetTopCardGrade();
        foreach (int nGrade in m_listCardGrades)
        {
            nMin = Mathf.Min(nMin, nGrade);
        }
        return nMin;
    }

    /// <summary>
    /// The price of the next upgrade, which raises a card of the lowest grade; 0 once every card
    /// is at the top grade.
    /// </summary>
    public int GetBuyCardFrontNeedCoin()
    {
        CheckInit();
        int nMin = GetMinCardGrade();
        if (nMin >= GetTopCardGrade())
        {
            return 0;
        }
        return m_listCardUpgradePrices[nMin - 1];
    }

    /// <summary>
    /// Raises one card, picked at random among those of the lowest grade, by one grade and saves
    /// it. Returns its card number 1..52, or 0 when every card is at the top grade. The coins are
    /// taken by the caller.
    /// </summary>
    public int UpgradeARandomCard()
    {
        CheckInit();
        int nMin = GetMinCardGrade();
        if (nMin >= GetTopCardGrade())
        {
            return 0;
        }

        List<int> listCandidates = new List<int>();
        for (int i = 0; i < m_listCardGrades.Count; i++)
        {
            if (m_listCardGrades[i] == nMin)
            {
                listCandidates.Add(i + 1);
            }
        }

        int nCardId = listCandidates[UnityEngine.Random.Range(0, listCandidates.Count)];
        m_listCardGrades[nCardId - 1] = nMin + 1;
        PlayerPrefs.SetInt(PlayerStorageMgr.keyCardGrade_ + nCardId, nMin + 1);
        PlayerPrefs.Save();
        RefreshCardFaces();
        return nCardId;
    }

    #endregion

    #region Star box and bag rewards

    public int GetStarBoxOpenStar()
    {
        CheckInit();
        int nIndex = Mathf.Min(TSingleton<PlayerStorageMgr>.S.openStarBoxCount, m_listStarBoxOpenStars.Count - 1);
        return m_listStarBoxOpenStars[nIndex];
    }

    /// <summary>
    /// Decides, once for each chest opened, whether it holds a background or card back: the first
    /// always does, then one after each run of emptyBoxesBeforeItem empty chests, while any is
    /// left to win.
    /// </summary>
    public bool GetStarBoxWillGetItem()
    {
        CheckInit();
        if (GetBagItemsNotOwned(false).Count == 0)
        {
            return false;
        }

        PlayerStorageMgr storage = TSingleton<PlayerStorageMgr>.S;
        if (storage.firstGeneratorBagItem || storage.starBoxNoItemsTimes >= m_nStarBoxEmptyBoxesBeforeItem)
        {
            return true;
        }

        storage.starBoxNoItemsTimes = storage.starBoxNoItemsTimes + 1;
        return false;
    }

    /// <summary>
    /// Gives the player a background or card back not owned yet, picked at random (the very first
    /// one is a background), marked new in the bag. Returns null when all are owned.
    /// </summary>
    public ShopItem GeneratorNewBagItemBonus()
    {
        CheckInit();
        PlayerStorageMgr storage = TSingleton<PlayerStorageMgr>.S;
        List<ShopItem> listCandidates = GetBagItemsNotOwned(storage.firstGeneratorBagItem);
        if (listCandidates.Count == 0)
        {
            listCandidates = GetBagItemsNotOwned(false);
        }
        if (listCandidates.Count == 0)
        {
            return null;
        }

        ShopItem item = listCandidates[UnityEngine.Random.Range(0, listCandidates.Count)];
        item.status = ShopItem.ItemStatus.NewAvailable;
        storage.firstGeneratorBagItem = false;
        storage.starBoxNoItemsTimes = 0;
        TSingleton<EventSystem>.S.Send(eUICommonMessage.RefreshBagNew);
        return item;
    }

    private List<ShopItem> GetBagItemsNotOwned(bool bBackgroundsOnly)
    {
        List<ShopItem> list = m_listBackgrounds.FindAll(item => item.status == ShopItem.ItemStatus.Unavailable);
        if (!bBackgroundsOnly)
        {
            list.AddRange(m_listCardBacks.FindAll(item => item.status == ShopItem.ItemStatus.Unavailable));
        }
        return list;
    }

    #endregion

    #region Daily tasks

    /// <summary>
    /// Every task of the day, in the order of Resources/DailyTasks.
    /// </summary>
    public Dictionary<ConstData.eDailyTaskType, DailyTaskData> GetAllDailyTask()
    {
        CheckInit();
        CheckNewDay();
        return m_dicDailyTasks;
    }

    public DailyTaskData GetDailyTaskDataByType(ConstData.eDailyTaskType eType)
    {
        CheckInit();
        DailyTaskData data;
        m_dicDailyTasks.TryGetValue(eType, out data);
        return data;
    }

    /// <summary>
    /// How many times the task has been done today, up to its condition value.
    /// </summary>
    public int GetTaskFinishCountByType(ConstData.eDailyTaskType eType)
    {
        CheckInit();
        CheckNewDay();
        int nCount;
        m_dicDailyTaskProgress.TryGetValue(eType, out nCount);
        return nCount;
    }

    /// <summary>
    /// How many tasks are done today; each one opens a chest.
    /// </summary>
    public int GetFinishedDailyTaskCount()
    {
        CheckInit();
        CheckNewDay();
        int nFinished = 0;
        foreach (KeyValuePair<ConstData.eDailyTaskType, DailyTaskData> kvp in m_dicDailyTasks)
        {
            if (m_dicDailyTaskProgress[kvp.Key] >= kvp.Value.conditionValue)
            {
                nFinished++;
            }
        }
        return nFinished;
    }

    /// <summary>
    /// Counts the task done once more today. When that completes it, the daily task dialog opens
    /// to show it and its chest; the dialog sends ProcessDailyTaskOver with the task's type once
    /// the chest is taken. Returns whether the dialog opened.
    /// </summary>
    public bool ProcessDailyTask(ConstData.eDailyTaskType eType)
    {
        CheckInit();
        CheckNewDay();
        DailyTaskData data;
        if (!m_dicDailyTasks.TryGetValue(eType, out data))
        {
            return false;
        }

        int nCount = m_dicDailyTaskProgress[eType];
        if (nCount >= data.conditionValue)
        {
            return false;
        }

        nCount++;
        m_dicDailyTaskProgress[eType] = nCount;
        SaveDailyTaskProgress();
        TSingleton<EventSystem>.S.Send(eUICommonMessage.RefreshDailyProcess);

        if (nCount < data.conditionValue || UIMgr.Current == null)
        {
            return false;
        }

        GameObject dialog = UIMgr.Current.OpenUIDialog(eUIClassName.DailyTaskDialog, (GameObject dailyTaskDialog) =>
        {
            dailyTaskDialog.GetComponent<DailyTaskDialog>().SetFinishTaskAutoOpen((int)eType);
        });
        return dialog != null;
    }

    /// <summary>
    /// The last step after a won game: a won daily challenge is recorded (its crown and the
    /// month's medal count), then the Play or Challenge task is counted. Unless that opens the
    /// daily task dialog, which sends it later, ProcessDailyTaskOver is sent at once with -1, and
    /// GameManager shows the result.
    /// </summary>
    public void ProcessGameDailyTask(DealType eDealType)
    {
        ConstData.eDailyTaskType eTaskType = ConstData.eDailyTaskType.Play;
        if (eDealType == DealType.Challenge)
        {
            eTaskType = ConstData.eDailyTaskType.Challenge;
            string[] date = challengeDateStr.Split('-');
            if (date.Length == 3)
            {
                AddDailyChallengeData(int.Parse(date[0]), date[1] + "-" + date[2]);
            }
        }

        if (!ProcessDailyTask(eTaskType))
        {
            TSingleton<EventSystem>.S.Send(eGameMessage.ProcessDailyTaskOver, -1);
        }
    }

    private void SaveDailyTaskProgress()
    {
        JsonData saved = new JsonData();
        saved.SetJsonType(JsonType.Object);
        foreach (KeyValuePair<ConstData.eDailyTaskType, int> kvp in m_dicDailyTaskProgress)
        {
            saved[kvp.Key.ToString()] = kvp.Value;
        }
        PlayerPrefs.SetString(PlayerStorageMgr.DAILY_TASK_LIST, saved.ToJson());
        PlayerPrefs.Save();
    }

    #endregion

    #region Daily challenge

    /// <summary>
    /// Records the challenge of year and "month-day" as won, once, with the flag 1 when it is won
    /// on that very day, and adds one crown to that month's medal count.
    /// </summary>
    public void AddDailyChallengeData(int nYear, string strMonthDay)
    {
        CheckInit();
        string[] monthDay = strMonthDay.Split('-');
        if (monthDay.Length != 2)
        {
            return;
        }
        int nMonth = int.Parse(monthDay[0]);
        int nDay = int.Parse(monthDay[1]);
        if (HaveDailyChallengeRecord(nYear, nMonth, nDay))
        {
            return;
        }

        DateTime now = DateTime.Now;
        bool bToday = nYear == now.Year && nMonth == now.Month && nDay == now.Day;
        m_listDailyChallenge.Add(nYear + "-" + nMonth + "-" + nDay + "-" + (bToday ? "1" : "0"));
        SaveStringList(PlayerStorageMgr.DAILY_CHALLENGE_LIST, m_listDailyChallenge);

        int nMedalIndex = FindMedalIndex(nYear, nMonth);
        if (nMedalIndex == -1)
        {
            m_listMedal.Add(nYear + "-" + nMonth + "-1");
        }
        else
        {
            int nCount = int.Parse(m_listMedal[nMedalIndex].Split('-')[2]);
            m_listMedal[nMedalIndex] = nYear + "-" + nMonth + "-" + (nCount + 1);
        }
        SaveStringList(PlayerStorageMgr.MEDAL_LIST, m_listMedal);
    }

    private int FindMedalIndex(int nYear, int nMonth)
    {
        for (int i = 0; i < m_listMedal.Count; i++)
        {
            string[] record = m_listMedal[i].Split('-');
            if (int.Parse(record[0]) == nYear && int.Parse(record[1]) == nMonth)
            {
                return i;
            }
        }
        return -1;
    }

    public bool HaveDailyChallengeRecord(string strYear, string strMonth, string strDay)
    {
        return HaveDailyChallengeRecord(int.Parse(strYear), int.Parse(strMonth), int.Parse(strDay));
    }

    private bool HaveDailyChallengeRecord(int nYear, int nMonth, int nDay)
    {
        CheckInit();
        foreach (string strRecord in m_listDailyChallenge)
        {
            string[] record = strRecord.Split('-');
            if (int.Parse(record[0]) == nYear && int.Parse(record[1]) == nMonth && int.Parse(record[2]) == nDay)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The challenges won in this month and the previous one (the two the calendar shows), as
    /// "month-day-flag".
    /// </summary>
    public List<string> GetDailyChallengeDataList()
    {
        CheckInit();
        DateTime now = DateTime.Now;
        DateTime lastMonth = now.AddDays(1 - now.Day).AddMonths(-1);
        List<string> list = new List<string>();
        foreach (string strRecord in m_listDailyChallenge)
        {
            string[] record = strRecord.Split('-');
            int nYear = int.Parse(record[0]);
            int nMonth = int.Parse(record[1]);
            if ((nYear == now.Year && nMonth == now.Month) || (nYear == lastMonth.Year && nMonth == lastMonth.Month))
            {
                list.Add(record[1] + "-" + record[2] + "-" + record[3]);
            }
        }
        return list;
    }

    /// <summary>
    /// Crowns won per month, as "year-month-count".
    /// </summary>
    public List<string> GetMedalList()
    {
        CheckInit();
        return m_listMedal;
    }

    /// <summary>
    /// The latest day not won yet, as "year-month-day": this month counting back from today and
    /// then the previous month (the panel shows that month when this one is all won), or the
    /// previous month alone, counting back from its last day. Null when every day is won.
    /// </summary>
    public string GetNextDailyChallengeDay(bool bThisMonth)
    {
        DateTime now = DateTime.Now;
        DateTime lastMonth = now.AddDays(1 - now.Day).AddMonths(-1);
        foreach (DateTime month in bThisMonth ? new DateTime[] { now, lastMonth } : new DateTime[] { lastMonth })
        {
            int nLastDay = month == now ? now.Day : DateTime.DaysInMonth(month.Year, month.Month);
            for (int nDay = nLastDay; nDay >= 1; nDay--)
            {
                if (!HaveDailyChallengeRecord(month.Year, month.Month, nDay))
                {
                    return month.Year + "-" + month.Month + "-" + nDay;
                }
            }
        }
        return null;
    }

    #endregion
}
