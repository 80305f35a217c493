/*
 * Shows the in-game bag as four pages picked by tab toggles (backgrounds, card backs, card-face
 * purchase, win animations), each rebuilt from DataManager's shop item lists. Start registers
 * click, buy and coin-refresh handlers on EventSystem.S, and OnDestroy removes the same set. Each
 * handler changes ShopItem statuses, broadcasts a property message and calls ReloadData, which
 * destroys and re-creates every cell on the current page. ReloadNewTags sets the per-tab new
 * markers separately. The buy handlers unregister OnRefreshCoins while they spend coins and
 * register it again once their own rebuild is done.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Ixberex;
using Ixberex.Extension;
using Ixberex.Util;


/// <summary>
/// Whether this panel acts as a dialog depends on m_closeButton: when it is assigned, opening
/// pauses the game through GameManager and every created cell gets bInDialog set to true.
/// </summary>
public class BagPanel : SaDialog
{
    [SerializeField]
    private Button m_closeButton;

    /// <summary>
    /// One toggle per page, in the same order as m_currentPageIndex (0 to 3). ReloadData indexes
    /// this list by the current page.
    /// </summary>
    [SerializeField]
    private List<Toggle> m_topToggles;
    /// <summary>
    /// ReloadNewTags writes indices 0 to 3, so this list needs at least four entries in tab order.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_topNewTagObjs;

    [SerializeField]
    private Transform m_contentTransform;

    /// <summary>
    /// Size of the content area, read once in Start before any cell exists. The horizontal spacing
    /// of every grid is derived from its width.
    /// </summary>
    private Vector2 m_contentSize;


    /// <summary>
    /// Index into the background list of the item whose status is Selected, or -1 if none is.
    /// Page-0 rebuilds recompute it, and OnBackgroundClicked uses it to reset the previous choice
    /// to Normal.
    /// </summary>
    private int m_currentBackgroundSelectedIndex = -1;
    /// <summary>
    /// Same role as the background index, for the card-back list on page 1.
    /// </summary>
    private int m_currentCardBackSelectedIndex = -1;
    private int m_currentCardFaceSelectedIndex = -1;
    /// <summary>
    /// Page that ReloadData builds: 0 backgrounds, 1 card backs, 2 card-face purchase, 3 win
    /// animations. The panel starts on page 0.
    /// </summary>
    private int m_currentPageIndex = 0;

    [SerializeField]
    private GameObject m_backgroundCellPrefab;
    [SerializeField]
    private GameObject m_cardBackCellPrefab;
    [SerializeField]
    private GameObject m_cardFaceCellPrefab;
    [SerializeField]
    private GameObject m_winAnimationCellPrefab;

    [SerializeField]
    private Button m_buttonTest;

    protected void Start()
    {
        base.Start();

        if (m_closeButton != null)
        {
            m_closeButton.onClick.AddListener(OnClose);
            // Only the dialog variant pauses the game, and OnDestroy clears the flag under the
            // same condition.
            GameManager.Instance.IsPausingByDialog = true;
        }

        // OnDestroy unregisters each of these same message and handler pairs.
        EventSystem.S.Register(eUICommonMessage.ClickShopCardFaceItem, OnCardFaceClicked);
        EventSystem.S.Register(eUICommonMessage.ClickShopBackgroundItem, OnBackgroundClicked);
        EventSystem.S.Register(eUICommonMessage.ClickShopCardBackItem, OnCardBackClicked);
        EventSystem.S.Register(eUICommonMessage.BuyShopCardFaceItem, OnCardFaceBought);

        EventSystem.S.Register(eUICommonMessage.ClickShopWinAnimationItem, OnWinAnimationClicked);
        EventSystem.S.Register(eUICommonMessage.BuyShopWinAnimationItem, OnWinAnimationBought);

        EventSystem.S.Register(eUICommonMessage.RefreshCoins, OnRefreshCoins);


        // Read before the first ReloadData because GetCellPosition spacing depends on this width.
        // It is not read again if the layout later resizes.
        m_contentSize = m_contentTransform.gameObject.GetComponent<RectTransform>().rect.size;
        // Besides building page 0, this first call is what attaches the tab toggle listeners,
        // since they are only added inside ReloadData.
        ReloadData();
        ReloadNewTags();

        // The cheat button is visible only when DDJni.IsTestOn returns true for this flag name.
        m_buttonTest.gameObject.SetActive(DDJni.IsTestOn("CheatBag"));
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        if (m_closeButton != null)
        {
            GameManager.Instance.IsPausingByDialog = false;
        }

        EventSystem.S.UnRegister(eUICommonMessage.ClickShopCardFaceItem, OnCardFaceClicked);
        EventSystem.S.UnRegister(eUICommonMessage.ClickShopBackgroundItem, OnBackgroundClicked);
        EventSystem.S.UnRegister(eUICommonMessage.ClickShopCardBackItem, OnCardBackClicked);
        EventSystem.S.UnRegister(eUICommonMessage.BuyShopCardFaceItem, OnCardFaceBought);

        EventSystem.S.UnRegister(eUICommonMessage.ClickShopWinAnimationItem, OnWinAnimationClicked);
        EventSystem.S.UnRegister(eUICommonMessage.BuyShopWinAnimationItem, OnWinAnimationBought);

        EventSystem.S.UnRegister(eUICommonMessage.RefreshCoins, OnRefreshCoins);

        // The toggle listeners were added in ReloadData, so they are removed here along with the
        // message handlers.
        for (int i = 0; i != m_topToggles.Count; ++i)
        {
            Toggle t = m_topToggles[i];
            t.onValueChanged.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Shared listener for every tab toggle. The toggle that fired is not passed in, so the method
    /// scans for the one now on, and the last one found wins. Calls with false, from the toggle
    /// being switched off, are ignored so that a tab switch rebuilds only once.
    /// </summary>
    private void OnTopToggleValueChanged(bool b)
    {
        if (b == false) return;

        UIMgr.Current.PlayButtonSound();

        int selectedIndex = -1;

        for (int i = 0; i != m_topToggles.Count; ++i)
        {
            Toggle t = m_topToggles[i];
            if (t.isOn)
            {
                selectedIndex = i;
            }
        }

        // Skips the rebuild when no tab is on or when the current tab was picked again.
        if (selectedIndex == -1 || selectedIndex == m_currentPageIndex) return;

        m_currentPageIndex = selectedIndex;
        ReloadData();
    }

    /// <summary>
    /// Rebuilds the current page from scratch: destroys all child cells, sizes the content rect to
    /// fit the grid, creates one cell per shop item, and then re-checks the matching tab. Unity's
    /// Destroy takes effect at the end of the frame, but each new cell is positioned absolutely, so
    /// the old cells do not affect the layout.
    /// </summary>
    private void ReloadData()
    {
        foreach (Transform t in m_contentTransform)
        {
            Destroy(t.gameObject);
        }

        if (m_currentPageIndex == 0)
        {
            List<ShopItem> allItems = DataManager.S.GetAllShopBackgrounds();

            // Reset before the scan so that a stale index from an earlier build is not kept when
            // no item is Selected.
            m_currentBackgroundSelectedIndex = -1;

            // background
            RectTransform eltRect = m_backgroundCellPrefab.GetComponent<RectTransform>();
            Vector2 eltSize = eltRect.rect.size;
            // Three columns with four equal gaps, one at each edge and one between each pair of
            // columns. For example, content width 900 and cell width 240 give (900 - 720) / 4 =
            // 45.
            float hInterval = (m_contentSize.x - eltSize.x * 3) / 4;
            // Row count rounded up, times cell height; 7 items give ceil(7 / 3) = 3 rows. The Max
            // keeps the content at least as tall as its parent.
            float newHeight = Mathf.Ceil(allItems.Count / 3f) * eltSize.y;
            newHeight = Mathf.Max(newHeight, m_contentTransform.parent.GetComponent<RectTransform>().rect.height);

            // Only the height is set here. An x of 0 leaves the width to the anchors.
            m_contentTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, newHeight);

            for (int i = 0; i != allItems.Count; ++i)
            {
                ShopItem item = allItems[i];
                // If several items are Selected, the last one's index is kept.
                if (item.status == ShopItem.ItemStatus.Selected)
                {
                    m_currentBackgroundSelectedIndex = i;
                }

                GameObject cellObj = Instantiate(m_backgroundCellPrefab);
                // Passing false keeps the prefab's local layout under the content rather than its
                // world position.
                cellObj.transform.SetParent(m_contentTransform, false);
                cellObj.GetComponent<RectTransform>().anchoredPosition = GetCellPosition(i, 3, eltSize.x, eltSize.y, hInterval);
                cellObj.GetComponent<ShopItemBackgroundCell>().shopItem = item;
                // Each cell learns from the close button's presence whether it sits in the dialog
                // variant.
                cellObj.GetComponent<ShopItemBackgroundCell>().bInDialog = m_closeButton != null;
            }
        }
        else if (m_currentPageIndex == 1)
        {
            List<ShopItem> allItems = DataManager.S.GetAllShopCardBacks();

            m_currentCardBackSelectedIndex = -1;

            // cardback
            RectTransform eltRect = m_cardBackCellPrefab.GetComponent<RectTransform>();
            Vector2 eltSize = eltRect.rect.size;
            // Four columns with five gaps, using the same formula as the background page.
            float hInterval = (m_contentSize.x - eltSize.x * 4) / 5;
            float newHeight = Mathf.Ceil(allItems.Count / 4f) * eltSize.y;
            newHeight = Mathf.Max(newHeight, m_contentTransform.parent.GetComponent<RectTransform>().rect.height);

            m_contentTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, newHeight);

            for (int i = 0; i != allItems.Count; ++i)
            {
                ShopItem item = allItems[i];
                if (item.status == ShopItem.ItemStatus.Selected)
                {
                    m_currentCardBackSelectedIndex = i;
                }

                GameObject cellObj = Instantiate(m_cardBackCellPrefab);
                cellObj.transform.SetParent(m_contentTransform, false);
                cellObj.GetComponent<RectTransform>().anchoredPosition = GetCellPosition(i, 4, eltSize.x, eltSize.y, hInterval);
                cellObj.GetComponent<ShopItemCardBackCell>().shopItem = item;
                cellObj.GetComponent<ShopItemCardBackCell>().bInDialog = m_closeButton != null;
            }
        }
        else if (m_currentPageIndex == 2)
        {

            // cardface
            RectTransform eltRect = m_cardFaceCellPrefab.GetComponent<RectTransform>();
            Vector2 eltSize = eltRect.rect.size;
            // The card-face page holds a single cell, so the content is one cell tall or as tall
            // as its parent, whichever is larger.
            float newHeight = eltSize.y;
            newHeight = Mathf.Max(newHeight, m_contentTransform.parent.GetComponent<RectTransform>().rect.height);

            m_contentTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, newHeight);
            GameObject cellObj = Instantiate(m_cardFaceCellPrefab);
            cellObj.transform.SetParent(m_contentTransform, false);
            cellObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            cellObj.GetComponent<ShopItemCardFaceCell>().bInDialog = m_closeButton != null;
        }
        else if (m_currentPageIndex == 3)
        {
            // No selected index is tracked on this page, because several win animations can be
            // Selected at once (see OnWinAnimationClicked).
            List<ShopItem> allItems = DataManager.S.GetAllShopWinAnimations();

            // win animation
            RectTransform eltRect = m_winAnimationCellPrefab.GetComponent<RectTransform>();
            Vector2 eltSize = eltRect.rect.size;
            float hInterval = (m_contentSize.x - eltSize.x * 3) / 4;
            float newHeight = Mathf.Ceil(allItems.Count / 3f) * eltSize.y;
            newHeight = Mathf.Max(newHeight, m_contentTransform.parent.GetComponent<RectTransform>().rect.height);

            m_contentTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, newHeight);

            for (int i = 0; i != allItems.Count; ++i)
            {
                ShopItem item = allItems[i];

                GameObject cellObj = Instantiate(m_winAnimationCellPrefab);
                cellObj.transform.SetParent(m_contentTransform, false);
                cellObj.GetComponent<RectTransform>().anchoredPosition = GetCellPosition(i, 3, eltSize.x, eltSize.y, hInterval);
                cellObj.GetComponent<ShopItemWinAnimationCell>().shopItem = item;
                cellObj.GetComponent<ShopItemWinAnimationCell>().bInDialog = m_closeButton != null;
            }
        }

        // Listeners are removed before isOn is set from code, so the change does not call
        // OnTopToggleValueChanged and start a nested ReloadData. They are added back afterwards.
        for (int i = 0; i != m_topToggles.Count; ++i)
        {
            Toggle t = m_topToggles[i];
            t.onValueChanged.RemoveAllListeners();
        }
        m_topToggles[m_currentPageIndex].isOn = true;
        for (int i = 0; i != m_topToggles.Count; ++i)
        {
            Toggle t = m_topToggles[i];
            t.onValueChanged.AddListener(OnTopToggleValueChanged);
        }
    }

    /// <summary>
    /// Tag order must match page order: backgrounds, card backs, card faces, win animations.
    /// </summary>
    private void ReloadNewTags()
    {
        m_topNewTagObjs[0].SetActive(DataManager.S.GetShopBackgroundsHasNew());
        m_topNewTagObjs[1].SetActive(DataManager.S.GetShopCardBacksHasNew());
        m_topNewTagObjs[2].SetActive(DataManager.S.GetShopCardFacesHasNew());
        m_topNewTagObjs[3].SetActive(DataManager.S.GetShopWinAnimationsHasNew());
    }


    /// <summary>
    /// Places cells row by row from the top left: column = index % cellsPerRow, row = index /
    /// cellsPerRow. X adds one gap per column up to and including this one, plus the widths of the
    /// columns to its left. Y drops one cell height per row, with no vertical gap. For example,
    /// index 5 with 3 columns, width 240 and gap 45 is column 2, row 1, so x = 45 * 3 + 240 * 2 =
    /// 615 and y = -height.
    /// </summary>
    private Vector2 GetCellPosition(int cellIndex, int cellsPerRow, float cellWitdh, float cellHeight, float hInterval)
    {
        int xCount = cellIndex % cellsPerRow;
        int yCount = cellIndex / cellsPerRow;

        float cellX = hInterval * (xCount + 1) + cellWitdh * xCount;
        float cellY = -cellHeight * yCount;
        return new Vector2(cellX, cellY);
    }

    private void OnBackgroundClicked(int key, params object[] param)
    {
        // param[0] is the clicked cell's index into the same list that ReloadData reads.
        int index = (int)param[0];

        List<ShopItem> allBackgroundItems = DataManager.S.GetAllShopBackgrounds();
        ShopItem item = allBackgroundItems[index];

        // Unavailable items cannot be chosen; NewAvailable and Normal items can.
        if (item.status == ShopItem.ItemStatus.Unavailable) return;

        // Keeps a single background Selected by first resetting the previous one to Normal.
        // Clicking the item that is already Selected resets it and then selects it again.
        if (m_currentBackgroundSelectedIndex != -1)
        {
            allBackgroundItems[m_currentBackgroundSelectedIndex].status = ShopItem.ItemStatus.Normal;
        }

        // Read before the status is overwritten, because selecting a new item is what removes its
        // new state.
        bool bNew = item.status == ShopItem.ItemStatus.NewAvailable;
        item.status = ShopItem.ItemStatus.Selected;

        EventSystem.S.Send(ePropertyMessage.ChangeTheme);

        if (bNew)
        {
            EventSystem.S.Send(eUICommonMessage.RefreshBagNew);
            ReloadNewTags();
        }

        // The rebuild also recomputes m_currentBackgroundSelectedIndex from the updated statuses.
        ReloadData();

        // Tip: forced click close button

        GameObject topPanel = UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel);
        if (topPanel)
        {
            // If the top panel is open, asks it for the close-bag guide step with a 0.8 argument.
            topPanel.GetComponent<TopPanel>().GuideForceClickClose(ConstData.eGuideStep.CloseBag, 0.8f);
        }
    }

    /// <summary>
    /// Follows the same steps as OnBackgroundClicked, for card backs, without the guide step.
    /// </summary>
    private void OnCardBackClicked(int key, params object[] param)
    {
        int index = (int)param[0];

        List<ShopItem> allCardBackItems = DataManager.S.GetAllShopCardBacks();
        ShopItem item = allCardBackItems[index];

        if (item.status == ShopItem.ItemStatus.Unavailable) return;

        if (m_currentCardBackSelectedIndex != -1)
        {
            allCardBackItems[m_currentCardBackSelectedIndex].status = ShopItem.ItemStatus.Normal;
        }

        bool bNew = item.status == ShopItem.ItemStatus.NewAvailable;
        item.status = ShopItem.ItemStatus.Selected;

        EventSystem.S.Send(ePropertyMessage.ChangeCardBack);

        if (bNew)
        {
            EventSystem.S.Send(eUICommonMessage.RefreshBagNew);
            ReloadNewTags();
        }

        ReloadData();
    }

    /// <summary>
    /// Card faces are ignored while Unavailable or NewAvailable. Clicking a Normal one makes it the
    /// only Selected face. Clicking the Selected one leaves none Selected, because every selectable
    /// face is reset to Normal and none is set again.
    /// </summary>
    private void OnCardFaceClicked(int key, params object[] param)
    {
        int index = (int)param[0];

        List<ShopItem> allCardFaceItems = DataManager.S.GetAllShopCardFaces();
        ShopItem item = allCardFaceItems[index];

        if (item.status == ShopItem.ItemStatus.Unavailable || item.status == ShopItem.ItemStatus.NewAvailable) return;

        if (item.status == ShopItem.ItemStatus.Normal)
        {
            // 'high' grades is new normal
            for (int i = 0; i != allCardFaceItems.Count; ++i)
            {
                ShopItem each = allCardFaceItems[i];
                if (each.status != ShopItem.ItemStatus.Unavailable && each.status != ShopItem.ItemStatus.NewAvailable)
                {
                    each.status = ShopItem.ItemStatus.Normal;
                }
            }

            item.status = ShopItem.ItemStatus.Selected;
            EventSystem.S.Send(ePropertyMessage.ChangeCardFace);
            ReloadData();
        }
        else if (item.status == ShopItem.ItemStatus.Selected)
        {
            // 'high' grades is new normal
            for (int i = 0; i != allCardFaceItems.Count; ++i)
            {
                ShopItem each = allCardFaceItems[i];
                if (each.status != ShopItem.ItemStatus.Unavailable && each.status != ShopItem.ItemStatus.NewAvailable)
                {
                    each.status = ShopItem.ItemStatus.Normal;
                }
            }

            EventSystem.S.Send(ePropertyMessage.ChangeCardFace);
            ReloadData();
        }
    }

    /// <summary>
    /// A cost of 0 shows the all-supreme message instead of buying. With enough coins, the method
    /// unregisters OnRefreshCoins, spends the coins, upgrades a random card and plays the reveal on
    /// the cell passed in param[0]. The statuses, rebuild and re-registration all happen in the
    /// animation callback. Without enough coins, it opens the coin shop.
    /// </summary>
    private void OnCardFaceBought(int key, params object[] param)
    {
        // 卡牌页面是随机购买卡牌，不需要传入下标

        int cost = DataManager.S.GetBuyCardFrontNeedCoin();
        if (cost != 0)
        {
            int coinBefore = DataManager.S.CoinNum;
            if (coinBefore >= cost)
            {

                // Keeps a RefreshCoins message during the purchase from calling ReloadData, which
                // would destroy every cell, including the one about to run the animation.
                EventSystem.S.UnRegister(eUICommonMessage.RefreshCoins, OnRefreshCoins);

                DataManager.S.AddCoin(-cost, true);
                int selectedCardNo = DataManager.S.UpgradeARandomCard();


                (param[0] as ShopItemCardFaceCell).DoNewCardAnimation(selectedCardNo, () => {
                    
                    // When GetCardsOfMaxCardGroupGrade returns 1, the face at index
                    // GetMaxCardGroupGrade() - 1 becomes the only Selected one. For example, grade
                    // 3 selects item 2.
                    if (DataManager.S.GetCardsOfMaxCardGroupGrade() == 1)
                    {
                        int maxGroupGrade = DataManager.S.GetMaxCardGroupGrade();

                        List<ShopItem> allCardFaceItems = DataManager.S.GetAllShopCardFaces();
                        ShopItem item = allCardFaceItems[maxGroupGrade - 1];
                        // 'high' grades is new normal
                        for (int i = 0; i != allCardFaceItems.Count; ++i)
                        {
                            ShopItem each = allCardFaceItems[i];
                            if (each.status != ShopItem.ItemStatus.Unavailable && each.status != ShopItem.ItemStatus.NewAvailable)
                            {
                                each.status = ShopItem.ItemStatus.Normal;
                            }
                        }
                        item.status = ShopItem.ItemStatus.Selected;
                    }

                    EventSystem.S.Send(ePropertyMessage.ChangeCardFace);
                    ReloadData();
                    ReloadNewTags();

                    // Restores the coin listener removed before the purchase, only after the
                    // rebuild and the tag refresh.
                    EventSystem.S.Register(eUICommonMessage.RefreshCoins, OnRefreshCoins);

                    GameObject topPanel = UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel);
                    if (topPanel)
                    {
                        topPanel.GetComponent<TopPanel>().GuideForceClickClose(ConstData.eGuideStep.CloseShop, 0.8f);
                    }
                });
            }
            else
            {
                // Not enough coins: opens the coin shop instead.
                UIMgr.Current.OpenUIDialog(eUIClassName.CoinShopDialog);
            }
            return;
        }
        else
        {
            UIMgr.Current.OpenUIDialog(eUIClassName.CommonDialog, (dialogObj) =>
            {
                // Reached only when the upgrade cost is 0.
                dialogObj.GetComponent<CommonDialog>().SetData("All cards are supreme grade!", null, 0, true, false);
            });
        }
    }

    /// <summary>
    /// Several win animations can be Selected at once. Clicking a Normal one adds it, and clicking
    /// a Selected one removes it unless DataManager reports one or fewer selected. Each change is
    /// saved in PlayerPrefs under keyAnimSelect_ plus the list index, with 1 for selected and 0 for
    /// not.
    /// </summary>
    private void OnWinAnimationClicked(int key, params object[] param)
    {
        int index = (int)param[0];

        List<ShopItem> allWinAnimItems = DataManager.S.GetAllShopWinAnimations();
        ShopItem item = allWinAnimItems[index];

        if (item.status == ShopItem.ItemStatus.Unavailable || item.status == ShopItem.ItemStatus.NewAvailable) return;

        if (item.status == ShopItem.ItemStatus.Normal)
        {
            item.status = ShopItem.ItemStatus.Selected;
            PlayerPrefs.SetInt("keyAnimSelect_" + index.ToString(), 1);
            PlayerPrefs.Save();
            // Clears forcedWinAnimation when it holds this item's index.
            if (PlayerStorageMgr.S.forcedWinAnimation == item.index)
            {
                PlayerStorageMgr.S.forcedWinAnimation = -1;
            }
            EventSystem.S.Send(ePropertyMessage.ChangeWinAnimation);
            ReloadData();
        }
        else if (item.status == ShopItem.ItemStatus.Selected)
        {
            List<ShopItem> selectedItems = DataManager.S.GetSelectedShopWinAnimations();
            // Refuses to deselect the last remaining selected animation.
            if (selectedItems.Count <= 1) return;
            item.status = ShopItem.ItemStatus.Normal;
            PlayerPrefs.SetInt("keyAnimSelect_" + index.ToString(), 0);
            PlayerPrefs.Save();
            // A deselected animation is no longer forced to play.
            if (PlayerStorageMgr.S.forcedWinAnimation == item.index)
            {
                PlayerStorageMgr.S.forcedWinAnimation = -1;
            }
            EventSystem.S.Send(ePropertyMessage.ChangeWinAnimation);
            ReloadData();
        }
    }

    private void OnWinAnimationBought(int key, params object[] param)
    {
        // param[0] indexes GetAllShopWinAnimations, and the same index forms the PlayerPrefs keys
        // below.
        int index = (int)param[0];

        List<ShopItem> items = DataManager.S.GetAllShopWinAnimations();

        ShopItem item = items[index];

        // Only a NewAvailable item whose price is no more than the coin count can be bought. Any
        // other status, or too few coins, opens the coin shop.
        if (item.status != ShopItem.ItemStatus.NewAvailable || DataManager.S.CoinNum < item.price)
        {
            UIMgr.Current.OpenUIDialog(eUIClassName.CoinShopDialog);
            return;
        }

        // 扣钻石之前把这个事件unregister，因为是买新商品
        // 所以要remove掉new tag再reload data，但是消费钻石会触发
        // 重写reload，而且第2次reload没有remove new tag
        // 补反之，如果不是刚买的，消费钻石不该remove new tag，并且reload
        EventSystem.S.UnRegister(eUICommonMessage.RefreshCoins, OnRefreshCoins);

        DataManager.S.AddCoin(-item.price, true);
        item.status = ShopItem.ItemStatus.Selected;
        // Stores the bought item's own index, not the list index, matching the checks in
        // OnWinAnimationClicked.
        PlayerStorageMgr.S.forcedWinAnimation = item.index;

        // Marks the animation as both owned and selected, then saves both flags together.
        PlayerPrefs.SetInt("keyAnimOpen_" + index.ToString(), 1);
        PlayerPrefs.SetInt("keyAnimSelect_" + index.ToString(), 1);
        PlayerPrefs.Save();

        EventSystem.S.Send(ePropertyMessage.ChangeWinAnimation);
        ReloadData();
        ReloadNewTags();

        // Registered again only after the rebuild and new-tag refresh, matching the unregister
        // before the coins were spent.
        EventSystem.S.Register(eUICommonMessage.RefreshCoins, OnRefreshCoins);

        // Tip: forced click close button

        GameObject topPanel = UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel);
        if (topPanel)
        {
            // If the top panel is open, asks it for the close-shop-again guide step.
            topPanel.GetComponent<TopPanel>().GuideForceClickClose(ConstData.eGuideStep.CloseShopAgain, 0.8f);
        }
    }

    /// <summary>
    /// Rebuilds the current page and the tab markers when coins change. The buy handlers suspend
    /// this while they spend coins.
    /// </summary>
    private void OnRefreshCoins(int key, params object[] param)
    {
        ReloadData();
        ReloadNewTags();
    }

    private void OnClose()
    {
        UIMgr.Current.PlayButtonSound();
        // Closes the panel through UIMgr by its InGameBagDialog name.
        UIMgr.Current.CloseUIDialog(eUIClassName.InGameBagDialog);
    }




    // CHEAT CODE

    public void Test()
    {
        // Cheat: asks DataManager for up to two new bag bonus items, stops at the first null, and
        // rebuilds only if at least one was produced.
        bool changed = false;
        for (int i = 0; i != 2; ++i)
        {
            ShopItem item = DataManager.S.GeneratorNewBagItemBonus();
            if (item == null)
            {
                break;
            }
            changed = true;
        }

        if (changed)
        {
            ReloadData();
            ReloadNewTags();
        }
    }
}
