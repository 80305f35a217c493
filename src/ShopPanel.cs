/*
 * Runs a two-page shop panel. Page 0 shows a single card-face cell, and page 1 lays out one cell
 * per win animation in a three-column grid. The top toggles pick the page. ReloadData rebuilds the
 * content after any change of page, selection, purchase or coin count, and ReloadNewTags refreshes
 * the per-page new markers. Cells report clicks and purchases through EventSystem messages, which
 * are registered in Start and removed in OnDestroy. The handlers change ShopItem status objects
 * returned by DataManager, save win-animation choices to PlayerPrefs, then rebuild.
 */
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ShopPanel : MonoBehaviour
{

    [SerializeField]
    private List<Toggle> m_topToggles;    //top三个切页开关
    [SerializeField]
    private List<GameObject> m_topNewTagObjs;   //top三个切页是否有new的标签

    [SerializeField]
    private Transform m_contentTransform;   //ScrollView的Viewport的Content

    /// <summary>
    /// Size of the content rect, captured once in Start. Only its width is used, as the row width
    /// for the animation grid, so later resizes of the content do not change the column spacing.
    /// </summary>
    private Vector2 m_contentSize;

    /// <summary>
    /// Also used as an index into m_topToggles, since ReloadData turns on
    /// m_topToggles[m_currentPageIndex], so it must stay within the toggle list.
    /// </summary>
    private int m_currentPageIndex;    //当前选中的top切页id

    [SerializeField]
    private GameObject m_cardFaceCellPrefab;    //牌面的cell预设

    [SerializeField]
    private GameObject m_winAnimationCellPrefab;    //胜利动画的cell预设

    private int m_currentCardFaceSelectedIndex = -1;

    #region MonoBehaviour

    void Start()
    {
        TSingleton<EventSystem>.S.Register(eUICommonMessage.ClickShopCardFaceItem, OnCardFaceClicked);
        TSingleton<EventSystem>.S.Register(eUICommonMessage.BuyShopCardFaceItem, OnCardFaceBought);
        TSingleton<EventSystem>.S.Register(eUICommonMessage.ClickShopWinAnimationItem, OnWinAnimationClicked);
        TSingleton<EventSystem>.S.Register(eUICommonMessage.BuyShopWinAnimationItem, OnWinAnimationBought);
        TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshCoins, OnRefreshCoins);

        // Taken before the first ReloadData sets the content's sizeDelta.
        m_contentSize = m_contentTransform.gameObject.GetComponent<RectTransform>().rect.size;
        ReloadData();
        ReloadNewTags();
    }

    void OnDestroy()
    {
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.ClickShopCardFaceItem, OnCardFaceClicked);
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.BuyShopCardFaceItem, OnCardFaceBought);
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.ClickShopWinAnimationItem, OnWinAnimationClicked);
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.BuyShopWinAnimationItem, OnWinAnimationBought);
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshCoins, OnRefreshCoins);

        // ReloadData adds these listeners, so they are cleared here on teardown as well.
        for (int i = 0; i != m_topToggles.Count; ++i)
        {
            Toggle toggle = m_topToggles[i];
            toggle.onValueChanged.RemoveAllListeners();
        }
    }
    #endregion

    #region ExtenrnalCallFunctions

    /// <summary>
    /// 设置面板打开后默认选中的页面，需要在OpenPanel之前调用
    /// </summary>
    /// <param name="pageIndex"></param>
    public void SetDefaultSelectedPage(int pageIndex)
    {
        // Start performs the first ReloadData with this value, so calling this after Start changes
        // nothing until another reload runs.
        m_currentPageIndex = pageIndex;
    }
    #endregion

    #region InternalAction

    /// <summary>
    /// ReloadData wires this to every top toggle. It acts only when a toggle turns on, scans all
    /// toggles and takes the last one that is on as the new page. It returns without reloading if
    /// none is on or the page is unchanged.
    /// </summary>
    private void OnTopToggleValueChanged(bool b)
    {
        //只处理显示事件
        if (!b)
            return;

        UIMgr.Current.PlayButtonSound();
        int currentPageIndex = -1;
        for (int i = 0; i != m_topToggles.Count; ++i)
        {
            Toggle toggle = m_topToggles[i];
            if (toggle.isOn)
            {
                currentPageIndex = i;
            }
        }

        if (currentPageIndex == -1 || currentPageIndex == m_currentPageIndex)
            return;

        m_currentPageIndex = currentPageIndex;
        ReloadData();
    }

    /// <summary>
    /// 重新加载数据
    /// </summary>
    private void ReloadData()
    {
        //清空上一次内容
        foreach (Transform child in m_contentTransform)
        {
            // Destroy is deferred to the end of the frame, so the old cells still exist alongside
            // the new ones during this frame.
            GameObject.Destroy(child.gameObject);
        }

        if (m_currentPageIndex == 0)
        {
            //cardface页面
            RectTransform cellRT = m_cardFaceCellPrefab.GetComponent<RectTransform>();
            Vector2 cellSize = cellRT.rect.size;

            // The content is never shorter than its parent viewport, so one small cell still fills
            // the visible area.
            float contentViewHeight = Mathf.Max(cellSize.y, m_contentTransform.parent.GetComponent<RectTransform>().rect.height);
            m_contentTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, contentViewHeight);
            GameObject go = GameObject.Instantiate(m_cardFaceCellPrefab);
            go.transform.SetParent(m_contentTransform, false);
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        else if (m_currentPageIndex == 1)
        {
            //动画页面
            var animations = TMonoSingleton<DataManager>.S.GetAllShopWinAnimations();
            RectTransform cellRT = m_winAnimationCellPrefab.GetComponent<RectTransform>();
            Vector2 cellSize = cellRT.rect.size;

            // Declared as float so that animations.Count / hlineCellsCount below is a float
            // division. Ceil then rounds partial rows up, so 7 animations give Ceil(2.33) = 3
            // rows.
            const float hlineCellsCount = 3;
            // Splits the leftover width into four equal gaps: one before each of the three columns
            // and one after the last. A width of 720 with a cell width of 200 gives (720 - 600) /
            // 4 = 30.
            float hInterval = (m_contentSize.x - cellSize.x * hlineCellsCount) / (hlineCellsCount + 1);
            float height = Mathf.Ceil(animations.Count / hlineCellsCount) * cellSize.y;
            height = Mathf.Max(height, m_contentTransform.parent.GetComponent<RectTransform>().rect.height);

            m_contentTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);

            for (int i = 0; i != animations.Count; ++i)
            {
                ShopItem animation = animations[i];
                GameObject go = GameObject.Instantiate(m_winAnimationCellPrefab);
                go.transform.SetParent(m_contentTransform, false);
                go.GetComponent<RectTransform>().anchoredPosition = GetCellPosition(i, (int)hlineCellsCount, cellSize.x, cellSize.y, hInterval);
                go.GetComponent<ShopItemWinAnimationCell>().shopItem = animation;
            }
        }

        //切页Toggle自带逻辑移除掉，统一由ShopPanel自己控制逻辑
        for (int i = 0; i != m_topToggles.Count; ++i)
        {
            Toggle toggle = m_topToggles[i];
            toggle.onValueChanged.RemoveAllListeners();
        }
        // The listeners were removed first so that setting isOn here does not call
        // OnTopToggleValueChanged and start a nested ReloadData. They are re-added afterwards for
        // user clicks.
        m_topToggles[m_currentPageIndex].isOn = true;
        for (int i = 0; i != m_topToggles.Count; ++i)
        {
            Toggle toggle = m_topToggles[i];
            toggle.onValueChanged.AddListener(OnTopToggleValueChanged);
        }

    }

    /// <summary>
    /// 重新加载New的标签
    /// </summary>
    private void ReloadNewTags()
    {
        // Index 0 marks the card-face page and index 1 the win-animation page, matching the page
        // numbers used in ReloadData.
        m_topNewTagObjs[0].SetActive(TMonoSingleton<DataManager>.S.GetShopCardFacesHasNew());
        m_topNewTagObjs[1].SetActive(TMonoSingleton<DataManager>.S.GetShopWinAnimationsHasNew());
    }

    /// <summary>
    /// Gives a position relative to the content's anchor. The column is cellIndex % cellsPerRow and
    /// the row is cellIndex / cellsPerRow, with rows going down as negative y. With 3 per row,
    /// width 200, height 150 and interval 30, cell 4 is column 1, row 1: x = 30*2 + 200 = 260, y =
    /// -150.
    /// </summary>
    private Vector2 GetCellPosition(int cellIndex, int cellsPerRow, float cellWitdh, float cellHeight, float hInterval)
    {
        int hIndex = cellIndex % cellsPerRow;
        int lIndex = cellIndex / cellsPerRow;

        return new Vector2(hInterval * (1 + hIndex) + cellWitdh * hIndex, -cellHeight * lIndex);
    }
    #endregion

    #region HandleEventCallback

    /// <summary>
    /// 牌面被选中
    /// </summary>
    /// <param name="key"></param>
    /// <param name="param"></param>
    private void OnCardFaceClicked(int key, params object[] param)
    {
        // param[0] is the cell's index into the card-face list. Status changes below are made on
        // the objects in the list that DataManager returns.
        int cardFaceSelectedIndex = (int)param[0];
        List<ShopItem> cardFaces = TMonoSingleton<DataManager>.S.GetAllShopCardFaces();
        ShopItem thisCard = cardFaces[cardFaceSelectedIndex];

        //未解锁的点击无按钮效果，进行购买的
        if (thisCard.status == ShopItem.ItemStatus.Locked || thisCard.status == ShopItem.ItemStatus.NewAvailable)
        {
            return;
        }

        //未被选中的牌面被点击
        if (thisCard.status == ShopItem.ItemStatus.Normal)
        {
            // Every unlocked face is reset to Normal before this one is marked, so at most one
            // card face is Selected after the click.
            foreach (var card in cardFaces)
            {
                if (card.status != ShopItem.ItemStatus.Locked && card.status != ShopItem.ItemStatus.NewAvailable)
                    card.status = ShopItem.ItemStatus.Normal;
            }
            thisCard.status = ShopItem.ItemStatus.Selected;
            TSingleton<EventSystem>.S.Send(ePropertyMessage.ChangeCardFace);
            ReloadData();
        }
        //已经被选中的牌面被点击
        else if (thisCard.status == ShopItem.ItemStatus.Selected)
        {
            // Clicking the face that is already selected clears all selection, leaving no card
            // face Selected.
            foreach (var card in cardFaces)
            {
                if (card.status != ShopItem.ItemStatus.Locked && card.status != ShopItem.ItemStatus.NewAvailable)
                    card.status = ShopItem.ItemStatus.Normal;
            }

            TSingleton<EventSystem>.S.Send(ePropertyMessage.ChangeCardFace);
            ReloadData();
        }
    }

    private void OnCardFaceBought(int key, params object[] param)
    {
        // A required cost of 0 is treated as all cards being at top grade, which opens the message
        // dialog and buys nothing.
        int need = TMonoSingleton<DataManager>.S.GetBuyCardFrontNeedCoin();
        if (need != 0)
        {
            int coincount = TMonoSingleton<DataManager>.S.CoinNum;
            if (coincount >= need)
            {
                // RefreshCoins stays unregistered until the animation callback re-registers it.
                // This keeps a coin refresh during the animation from running ReloadData, which
                // destroys every content cell.
                TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshCoins, OnRefreshCoins);
                TMonoSingleton<DataManager>.S.AddCoin(-need);

                // The returned card index drives the cell's animation. Selection, reload and tag
                // updates run only when that animation calls back.
                int cardindex = TMonoSingleton<DataManager>.S.UpgradeARandomCard();
                ShopItemCardFaceCell cardFaceCell = param[0] as ShopItemCardFaceCell;
                cardFaceCell.DoNewCardAnimation(cardindex, () =>
               {
                   //之前的等级为1，相当于之前没有一张满的牌
                   if (TMonoSingleton<DataManager>.S.GetCardsOfMaxCardGroupGrade() == 1)
                   {
                       //自动选中当前满级牌面
                       int newMaxgrade = TMonoSingleton<DataManager>.S.GetMaxCardGroupGrade();
                       List<ShopItem> cardFaces = TMonoSingleton<DataManager>.S.GetAllShopCardFaces();
                       // Grades are counted from 1 while the list starts at 0, so a max grade of 3
                       // selects cardFaces[2].
                       ShopItem selectedItem = cardFaces[newMaxgrade - 1];

                       foreach (var card in cardFaces)
                       {
                           if (card.status != ShopItem.ItemStatus.Locked && card.status != ShopItem.ItemStatus.NewAvailable)
                               card.status = ShopItem.ItemStatus.Normal;
                       }

                       selectedItem.status = ShopItem.ItemStatus.Selected;
                   }

                   TSingleton<EventSystem>.S.Send(ePropertyMessage.ChangeCardFace);
                   ReloadData();
                   ReloadNewTags();

                   TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshCoins, OnRefreshCoins);

                   //如果商店是引导界面打开的，手动去触发商店关闭
                   GameObject topPanelGo = UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel);
                   // Looks up the top panel's open instance and, when one is found, has it close
                   // the shop for the CloseShop guide step with a 0.8 argument.
                   if (topPanelGo)
                   {
                       topPanelGo.GetComponent<TopPanel>().GuideForceClickClose(ConstData.eGuideStep.CloseShop, 0.8f);
                   }

               });
            }
            else
            {
                // With too few coins, the coin shop dialog opens and nothing is spent.
                UIMgr.Current.OpenUIDialog(eUIClassName.CoinShopDialog);
            }
        }
        else
        {
            UIMgr.Current.OpenUIDialog(eUIClassName.CommonDialog, (commonDialog) =>
            {
                commonDialog.GetComponent<CommonDialog>().SetData("All cards are supreme grade!");
            });
        }
    }

    /// <summary>
    /// 动画被选中
    /// </summary>
    /// <param name="key"></param>
    /// <param name="param"></param>
    private void OnWinAnimationClicked(int key, params object[] param)
    {
        // param[0] is a position in the win-animation list, and it is also the number used in the
        // PlayerPrefs keys below.
        int index = (int)param[0];
        List<ShopItem> animations = TMonoSingleton<DataManager>.S.GetAllShopWinAnimations();
        ShopItem animation = animations[index];

        //未解锁的点击无按钮效果，进行购买的
        if (animation.status == ShopItem.ItemStatus.Locked || animation.status == ShopItem.ItemStatus.NewAvailable)
        {
            return;
        }

        //未被选中的牌面被点击
        if (animation.status == ShopItem.ItemStatus.Normal)
        {
            // The selection is stored under a key built from the list position, and
            // PlayerPrefs.Save writes it out immediately.
            animation.status = ShopItem.ItemStatus.Selected;
            PlayerPrefs.SetInt("keyAnimSelect_" + index, 1);
            PlayerPrefs.Save();
            //点击了被选中的动画，就不强制播放商店通过后购买的动画（通过点击单独选择的除外）
            if (TSingleton<PlayerStorageMgr>.S.forcedWinAnimation == animation.index)
            {
                TSingleton<PlayerStorageMgr>.S.forcedWinAnimation = -1;
            }
            ReloadData();
        }
        //被选中的牌面被点击
        else if (animation.status == ShopItem.ItemStatus.Selected)
        {
            //第一个最亮的不会立即变暗
            var selectanimations = TMonoSingleton<DataManager>.S.GetSelectedShopWinAnimations();
            // Deselection is refused while one or fewer animations are selected, so this handler
            // never leaves zero win animations selected.
            if (selectanimations.Count <= 1)
            {
                return;
            }

            animation.status = ShopItem.ItemStatus.Normal;
            PlayerPrefs.SetInt("keyAnimSelect_" + index, 0);
            PlayerPrefs.Save();
            // A deselected animation is no longer forced to play.
            if (TSingleton<PlayerStorageMgr>.S.forcedWinAnimation == animation.index)
            {
                TSingleton<PlayerStorageMgr>.S.forcedWinAnimation = -1;
            }
            ReloadData();
        }
    }

    private void OnWinAnimationBought(int key, params object[] param)
    {
        int index = (int)param[0];
        List<ShopItem> animations = TMonoSingleton<DataManager>.S.GetAllShopWinAnimations();
        ShopItem animation = animations[index];
        // The coin shop dialog opens both when coins fall short and when the item is not in the
        // NewAvailable state.
        if (animation.status != ShopItem.ItemStatus.NewAvailable || TMonoSingleton<DataManager>.S.CoinNum < animation.price)
        {
            UIMgr.Current.OpenUIDialog(eUIClassName.CoinShopDialog);
            return;
        }

        // Unregistered while coins, status and PlayerPrefs change. It is registered again only
        // after the explicit reload below.
        TSingleton<EventSystem>.S.UnRegister(eUICommonMessage.RefreshCoins, OnRefreshCoins);
        //扣钱
        TMonoSingleton<DataManager>.S.AddCoin(-animation.price);

        //金币数量足够，则解锁这个动画，并选中它
        animation.status = ShopItem.ItemStatus.Selected;
        // Compares with animation.index, not the list position used in the keys. The click handler
        // clears this value when the same animation is selected or deselected again.
        TSingleton<PlayerStorageMgr>.S.forcedWinAnimation = animation.index;
        PlayerPrefs.SetInt("keyAnimOpen_" + index, 1);
        PlayerPrefs.SetInt("keyAnimSelect_" + index, 1);
        PlayerPrefs.Save();
        ReloadData();
        ReloadNewTags();

        TSingleton<EventSystem>.S.Register(eUICommonMessage.RefreshCoins, OnRefreshCoins);


        //如果商店是引导界面打开的，手动去触发商店关闭
        GameObject topPanelGo = UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel);
        if (topPanelGo)
        {
            // Same guide close as the card purchase, but for the CloseShopAgain step.
            topPanelGo.GetComponent<TopPanel>().GuideForceClickClose(ConstData.eGuideStep.CloseShopAgain, 0.8f);
        }
    }

    /// <summary>
    /// A coin change can change what the page shows, so both the content and the new tags are
    /// rebuilt.
    /// </summary>
    private void OnRefreshCoins(int key, params object[] param)
    {
        ReloadData();
        ReloadNewTags();
    }
    #endregion
}
