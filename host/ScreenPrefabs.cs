using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// UIMgr's prefabs: one for each screen it registers, a blank UI object carrying the screen's
/// component, plus the few things the scripts need set by hand: the arrays they index, the
/// children they look up by name, the groups they show and hide, and the prefabs they clone.
/// SerializedFields fills every other reference afterwards.
/// </summary>
public static class ScreenPrefabs
{
    public static void Build(UIMgr ui)
    {
        Register<Image>(ui, "m_prefabBlockPanel");
        Register<GiftMenuItem>(ui, "m_prefabGiftMenuItem");
        GiftPanel(Register<GiftPanel>(ui, "m_prefabGiftPanel"));
        Settings(Register<SettingPanel>(ui, "m_prefabSettingPanel"), "m_buttonSound", "m_buttonDraw", "m_buttonHand");
        Register<BestScoreDialog>(ui, "m_prefabBestScoreDialog");
        LevelUpDialog(Register<LevelUpDialog>(ui, "m_prefabLevelUpDialog"));
        Register<AddExpDialog>(ui, "m_prefabAddExpDialog");
        DailyChallengePanel(Register<DailyChallengePanel>(ui, "m_prefabDailyChallengePanel"));
        DailyChallengeDialog(Register<DailyChallengeDialog>(ui, "m_prefabDailyChallengeDialog"));
        DailyChallengeSucceedDialog(Register<DailyChallengeSucceedDialog>(ui, "m_prefabDailyChallengeSuccessDialog", typeof(Image)));
        Register<DailyChallengeDateDialog>(ui, "m_prefabDailyChallengeDateDialog");
        DailyTaskDialog(Register<DailyTaskDialog>(ui, "m_prefabDailyTaskDialog"));
        Register<DailyTaskRewardDialog>(ui, "m_prefabDailyTaskRewardDialog");
        EngineLoop.SetResource(SaConst.kAssetBundleBonusBox + "/DailyBonusChest", DailyBonusChest());
        RateDialog(Register<RateDialog>(ui, "m_prefabRatePanel"));
        PausePanel(Register<PausePanel>(ui, "m_prefabPausePanel"));
        MedalRoomDialog(Register<MedalRoomDialog>(ui, "m_prefabMedalRoomDialog"));
        BottomPanel(Register<BottomPanel>(ui, "m_prefabBottomPanel"));
        TopPanel(Register<TopPanel>(ui, "m_prefabTopPanel"));
        NameDialog(Register<NameDialog>(ui, "m_prefabNameDialog"));
        BackDialog(Register<BackDialog>(ui, "m_prefabBackDialog"));
        DailySignDialog(Register<DailySignDialog>(ui, "m_prefabDailySignDialog"));
        DailySignDialog(Register<DailySignDialog>(ui, "m_prefabDailySignDialogL"));
        CommonDialog(Register<CommonDialog>(ui, "m_prefabCommonDialog"));
        NotifyDialog(Register<NotifyDialog>(ui, "m_prefabNotifySetDialog"));
        SerializedFields.Set(Register<TrophyPanel>(ui, "m_prefabTrophyPanel"), "m_goTrophyCell", CellPrefab("TrophyCell", typeof(TrophyCell)));
        BagPanel(Register<BagPanel>(ui, "m_prefabBagPanel"));
        ShopPanel(Register<ShopPanel>(ui, "m_prefabShopPanel"));
        Register<StarFlyToBoxDialog>(ui, "m_prefabStarFlyToBoxDialog");
        // The hint is the prefab's text with the stars needed put in.
        Own(Register<StarNotEnoughDialog>(ui, "m_prefabStarNotEnoughDialog"), "m_textHint").GetComponent<Text>().text = "Collect {0} stars to open the star box!";
        StarBoxRewardPanel(Register<StarBoxRewardPanel>(ui, "m_prefabStarBoxRewardPanel"));
        ResultDialog(Register<ResultDialog>(ui, "m_prefabResultDialog"));
        ResultRewardDialog(Register<ResultRewardDialog>(ui, "m_prefabResultRewardDialog"));
        Register<GuideDialog>(ui, "m_prefabGuideDialog", typeof(Image));
        Register<CoinShopDialog>(ui, "m_prefabCoinShopDialog");
        StatisticsDialog(Register<StatisticsDialog>(ui, "m_prefabStatisticsDialog"));
        Register<GameRuleDialog>(ui, "m_prefabGameRuleDialog");
        Register<ScoreRuleDialog>(ui, "m_prefabScoreRuleDialog");
        LuckySpinPanel(Register<LuckySpinPanel>(ui, "m_prefabLuckySpinPanel"));
        Register<UIFlyBoxRewardDialog>(ui, "m_prefabFlyBoxRewardDialog");
        Register<UIFBMessengerInviteDialog>(ui, "m_prefabFBMessengerInviteDialog");
        InGameSettingDialog inGameSettings = Register<InGameSettingDialog>(ui, "m_prefabInGameSettingDialog");
        Settings(inGameSettings, "m_buttonSound", "m_buttonHand");
        // The Bag button sits in the theme row, which shows after the first win.
        Own(inGameSettings, "m_buttonBag", Own(inGameSettings, "m_goThemeSetting"));
        BagPanel(Register<BagPanel>(ui, "m_prefabInGameBagDialog"));
        Register<MagicWandDialog>(ui, "m_prefabMagicWandDialog");
        NewCardDialog(Register<ShopCardFaceAnimation>(ui, "m_cardFaceNewCommingPrefab"));
        // The exp label sits in its input field.
        TestDialog test = Register<TestDialog>(ui, "m_prefabTestDialog");
        Own(test, "m_textExp", Add<InputField>(test.transform, "InputExp").transform);

        ui.prefabTestInterstitial = CellPrefab("TestInterstitial", typeof(TestInterstitial));
        ui.precoinsAnimation = CellPrefab("FlyCoin", typeof(Image), typeof(IconFlyLinerAni));
        ui.prefabTokenFlyAnimation = CellPrefab("TokensFly", typeof(TokensFlyBehaviour));
        TokensFlyBehaviour tokens = ui.prefabTokenFlyAnimation.GetComponent<TokensFlyBehaviour>();
        foreach (Transform token in Elements(tokens, "m_tokenObjs", 5, Repeat(Own(tokens, "m_contentObj"), 5)))
        {
            SceneBuilder.Add<Image>(token.gameObject);
        }
        ui.prefabgrayPanel = CellPrefab("GrayPanel", typeof(Image));
        ui.prefabTrophxBar = CellPrefab("MedalBar", typeof(MedalBar));
        Elements(ui.prefabTrophxBar.GetComponent<MedalBar>(), "m_SpriteTrophx", 3);
        Own(ui.prefabTrophxBar.GetComponent<MedalBar>(), "m_SpriteFillObj").gameObject.AddComponent<Slider>();
    }

    #region Helpers
    /// <summary>
    /// The screen prefab for one UIMgr field, named after the screen, carrying the screen's
    /// component T (after any others it needs first).
    /// </summary>
    private static T Register<T>(UIMgr ui, string field, params Type[] before) where T : Component
    {
        string name = field.Replace("m_prefab", string.Empty).Replace("m_", string.Empty);
        GameObject go = CellPrefab(name, before);
        SerializedFields.Set(ui, field, go);
        return SceneBuilder.Add<T>(go);
    }

    private static GameObject CellPrefab(string name, params Type[] components)
    {
        return SceneBuilder.Prefab(name, true, components);
    }

    private static T Add<T>(Transform parent, string name) where T : Component
    {
        return SceneBuilder.Add<T>(SceneBuilder.Child(parent, name));
    }

    /// <summary>
    /// Makes now the blank child that SerializedFields would make for this field, so that the
    /// children the code looks up can be put under it.
    /// </summary>
    private static Transform Own(Component owner, string field, Transform parent = null, params string[] children)
    {
        Type type = SerializedFields.FieldType(owner, field);
        GameObject go = SceneBuilder.Child(parent ?? owner.transform, field);
        object value = go;
        if (type != typeof(GameObject))
        {
            value = type == typeof(Transform) ? (object)go.transform : SceneBuilder.Add(go, type);
        }
        SerializedFields.Set(owner, field, value);
        Kids(go.transform, children);
        return go.transform;
    }

    /// <summary>
    /// A field's child under parent, with the fields that sit on it as its children.
    /// </summary>
    private static Transform Group(Component owner, Transform parent, string field, params string[] children)
    {
        Transform tf = Own(owner, field, parent);
        foreach (string child in children)
        {
            Own(owner, child, tf);
        }
        return tf;
    }

    /// <summary>
    /// Children looked up by name; "Name:Text" or "Name:Image" gives the child that component.
    /// </summary>
    private static void Kids(Transform parent, params string[] children)
    {
        foreach (string child in children)
        {
            string[] parts = child.Split(':');
            GameObject go = SceneBuilder.Child(parent, parts[0]);
            if (parts.Length > 1)
            {
                SceneBuilder.Add(go, parts[1] == "Text" ? typeof(Text) : typeof(Image));
            }
        }
    }

    /// <summary>
    /// An array or list field with count entries: children "field0", "field1"... carrying the
    /// element type (under parents[i] when given), or placeholder sprites.
    /// </summary>
    private static Transform[] Elements(Component owner, string field, int count, params Transform[] parents)
    {
        Type type = SerializedFields.FieldType(owner, field);
        Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        IList list = type.IsArray ? (IList)Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(type);
        Transform[] made = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            object value;
            if (element == typeof(Sprite))
            {
                value = Placeholders.Sprite(field.Replace("m_", string.Empty) + i);
            }
            else
            {
                GameObject go = SceneBuilder.Child(parents.Length > i ? parents[i] : owner.transform, field + i);
                made[i] = go.transform;
                value = element == typeof(GameObject) ? (object)go : SceneBuilder.Add(go, element);
            }
            if (type.IsArray)
            {
                list[i] = value;
            }
            else
            {
                list.Add(value);
            }
        }
        SerializedFields.Set(owner, field, list);
        return made;
    }

    /// <summary>
    /// A list of option toggles in one group, as the settings screens have them.
    /// </summary>
    private static void ToggleGroup(Component owner, string field, int count)
    {
        ToggleGroup group = Add<ToggleGroup>(owner.transform, field + "Group");
        foreach (Transform tf in Elements(owner, field, count, Repeat(group.transform, count)))
        {
            tf.GetComponent<Toggle>().group = group;
        }
    }

    private static Transform[] Repeat(Transform tf, int count)
    {
        Transform[] all = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            all[i] = tf;
        }
        return all;
    }

    /// <summary>
    /// Fields kept in pairs, index 0 in the layout without a banner and 1 in the one with it.
    /// </summary>
    private static void Pairs(Component owner, Transform noBanner, Transform hasBanner, params string[] fields)
    {
        foreach (string field in fields)
        {
            Elements(owner, field, 2, noBanner, hasBanner);
        }
    }
    #endregion

    #region Screens
    private static void TopPanel(TopPanel top)
    {
        // The main bar, the sub bar shown over a panel, the side menu and the in-game bar; labels
        // and red dots sit on their buttons.
        Transform main = Own(top, "m_goMainMenu");
        Transform sub = Own(top, "m_goSubMenu");
        Transform other = Own(top, "m_goOtherMenu");
        Transform inGame = Own(top, "m_goInGame");
        Own(top, "m_buttonTrophy", main, "ImageBase:Image");
        Own(top, "m_textLevel", main);
        Group(top, main, "m_buttonName", "m_textName");
        Own(top, "m_sliderExpBar", main);
        Own(top, "m_imageCoin", main);
        Own(top, "m_buttonSetting", main);
        Elements(top, "m_textCoins", 2, main, sub);
        Elements(top, "m_buttonCoinShop", 2, main, sub);
        Own(top, "m_buttonClose", sub);
        Own(top, "m_textOpenPanelTitle", sub);
        Group(top, other, "m_buttonStarBox", "m_textStarBoxTitle", "m_textStarBoxOpen", "m_goStarBox", "m_sliderStarBar", "m_textStarCount");
        Group(top, other, "m_buttonDailyTask", "m_imageDailyTaskRedHint");
        Group(top, other, "m_buttonBag", "m_imageBagRedHint");
        Group(top, other, "m_buttonTest", "m_textTest");
        Group(top, other, "m_buttonLuckySpin", "m_textLuckySpin", "m_textLuckySpinRemainTimes");
        Own(top, "m_buttonFBMessenger", other);
        // The remaining-times label sits in a badge on the video button; the code hides the badge.
        Transform video = Group(top, other, "m_buttonWatchVideo", "m_textWatchVideoCD");
        Own(top, "m_textWatchVideoRemainTimes", SceneBuilder.Child(video, "RemainTimes").transform);
        foreach (string field in new string[] { "m_imageRewardIcon", "m_textScore", "m_textTime", "m_textMove" })
        {
            Own(top, field, inGame);
        }
        Transform bag = Own(top, "m_goInGameBagContainer", inGame);
        Group(top, bag, "m_buttonInGameBag", "m_imageInGameBagRedHint");
    }

    private static void BottomPanel(BottomPanel bottom)
    {
        Transform menu = Own(bottom, "m_goShowInMenu");
        Group(bottom, menu, "m_buttonShop", "m_imageShopRedHint");
        Group(bottom, menu, "m_buttonPlay", "m_textPicPlay");
        Group(bottom, menu, "m_buttonDailyChallenge", "m_imageDailyChallengeRedHint");
        Transform inGame = Own(bottom, "m_goShowInGame");
        foreach (string field in new string[] { "m_buttonSettings", "m_buttonHint", "m_buttonUndo", "m_buttonPause" })
        {
            Own(bottom, field, inGame);
        }
    }

    private static void GiftPanel(GiftPanel panel)
    {
        SceneBuilder.Add<Spine.Unity.SkeletonAnimation>(Own(panel, "box").gameObject);
        SceneBuilder.Add<Spine.Unity.SkeletonAnimation>(Own(panel, "gift").gameObject);
        Button done = SceneBuilder.Add<Button>(Own(panel, "doneButtonGO").gameObject);
        EngineLoop.AddPersistentListener(done.onClick, panel, "OnDone");
        // The gift and the Done button show when the box has opened.
        panel.gift.SetActive(false);
        done.gameObject.SetActive(false);
    }

    /// <summary>
    /// The settings screens: switch buttons with their on and off looks, and the option toggles.
    /// </summary>
    private static void Settings(Component owner, params string[] switches)
    {
        foreach (string field in switches)
        {
            Own(owner, field, null, "buttonBg:Image", "buttonOn", "buttonOff");
        }
        ToggleGroup(owner, "m_togglesCardSize", 2);
        ToggleGroup(owner, "m_togglesAnimationSpeed", 3);
    }

    private static void PausePanel(PausePanel panel)
    {
        Own(panel, "m_buttonSound", null, "ImageSwitchBG:Image", "ImageOn", "ImageOff");
        Group(panel, panel.transform, "m_buttonWatchVideo", "m_textWatchReward");
        // The video's result pops up over the panel when it ends.
        Group(panel, panel.transform, "m_goWatchResultDialog", "m_imageRewardIcon", "m_textRewardCount", "m_textContent", "m_buttonDone").gameObject.SetActive(false);
    }

    private static void RateDialog(RateDialog dialog)
    {
        // The stars start empty and Done shows once one is tapped.
        foreach (Transform star in Elements(dialog, "m_buttonStars", 5))
        {
            Kids(star, "Image:Image");
            star.Find("Image").gameObject.SetActive(false);
        }
        Own(dialog, "m_buttonDone", null, "Text:Text").gameObject.SetActive(false);
    }

    private static void ResultDialog(ResultDialog dialog)
    {
        Transform noBanner = Own(dialog, "m_goNoBbanner");
        Transform hasBanner = Own(dialog, "m_goHasBbanner");
        Pairs(dialog, noBanner, hasBanner, "m_textRewards", "m_textScores", "m_textTimes", "m_textMoves", "m_buttonDones");
        // A best that this game equals pulses.
        foreach (string field in new string[] { "m_textBestScores", "m_textBestTimes", "m_textBestMoves" })
        {
            foreach (Transform text in Elements(dialog, field, 2, noBanner, hasBanner))
            {
                SceneBuilder.Add<ScaleAction>(text.gameObject).enabled = false;
            }
        }
        // The video button pulses while the offer is better than double.
        foreach (Transform button in Elements(dialog, "m_buttonFreeCoins", 2, noBanner, hasBanner))
        {
            Kids(button, "ImageMultiples:Image");
            SceneBuilder.Add<ScaleAction>(button.gameObject).enabled = false;
        }
    }

    /// <summary>
    /// The coin reward lines show only with a reward.
    /// </summary>
    private static void CommonDialog(CommonDialog dialog)
    {
        Own(dialog, "m_textPicCoins").gameObject.SetActive(false);
        Own(dialog, "m_textCoins").gameObject.SetActive(false);
    }

    /// <summary>
    /// The month cell is a template: the room shows the months it fills.
    /// </summary>
    private static void MedalRoomDialog(MedalRoomDialog dialog)
    {
        GameObject cell = CellPrefab("MedalCell", typeof(MedalCell));
        cell.SetActive(false);
        SerializedFields.Set(dialog, "m_goMedalCell", cell);
    }

    /// <summary>
    /// Claim shows once the video is watched. The reward box lives in the bonus-box bundle: it
    /// appears, knocks once a multiple (its clip's events count the knocks, -1 ends them), then
    /// waits.
    /// </summary>
    private static void ResultRewardDialog(ResultRewardDialog dialog)
    {
        Own(dialog, "m_buttonClaim").gameObject.SetActive(false);
        ResultBonusBoxBehaviour box = CellPrefab("ResultBonusBox").AddComponent<ResultBonusBoxBehaviour>();
        Elements(box, "m_imageRewardIcons", 2);
        Animator animator = box.gameObject.AddComponent<Animator>();
        EngineLoop.SetAnimatorClip(animator, "ResultBonusBoxAppear", 1f, "AppearOverCallBack", true);
        foreach (int turns in new int[] { 4, 6 })
        {
            string state = "ResultBonusBox1Turn" + turns;
            EngineLoop.SetAnimatorClip(animator, state, 0.3f * (turns + 1));
            for (int i = 1; i <= turns + 1; i++)
            {
                EngineLoop.AddAnimationEvent(animator, state, 0.3f * i, "ScaleNumberCallBack", i > turns ? -1 : i);
            }
        }
        EngineLoop.SetAnimatorClip(animator, "ResultBonusBoxWaiting1", 1f);
        EngineLoop.SetAnimatorClip(animator, "ResultBonusBoxWaiting2", 1f);
        EngineLoop.SetResource(SaConst.kAssetBundleBonusBox + "/ResultBonusBox", box.gameObject);
    }

    private static void BackDialog(BackDialog dialog)
    {
        Transform noAd = Own(dialog, "m_goNoAD");
        Transform hasAd = Own(dialog, "m_goHasAD");
        Pairs(dialog, noAd, hasAd, "m_buttonReplays", "m_buttonHomes");
        // "New Deal" or "Back" is the label of its button.
        Elements(dialog, "m_textBack", 2, Elements(dialog, "m_buttonBacks", 2, noAd, hasAd));
        SceneBuilder.Button(dialog.transform, "ButtonClose", dialog, "onClickClose");
    }

    private static void StatisticsDialog(StatisticsDialog dialog)
    {
        List<string> texts = new List<string>();
        foreach (string stat in new string[] { "win", "play", "score", "move", "time", "totalTime" })
        {
            texts.Add(stat + "1:Text");
            texts.Add(stat + "3:Text");
        }
        Own(dialog, "m_goInfoArea", null, texts.ToArray());
    }

    private static void LevelUpDialog(LevelUpDialog dialog)
    {
        Own(dialog, "m_imageLastTrophy", null, "ImageBase:Image");
        Own(dialog, "m_imageCurrentTrophy", null, "ImageBase:Image");
    }

    private static void LuckySpinPanel(LuckySpinPanel panel)
    {
        Elements(panel, "m_allBonusTexts", 5);
        Elements(panel, "m_allLampImages", 12);
        // Unlit twice, then lit twice.
        SerializedFields.Set(panel, "m_allLampSprites", Placeholders.Sprites("lampOff0", "lampOff1", "lampOn0", "lampOn1"));
        Elements(panel, "m_allBonusIcon", 5);
        // The prize labels are the texts that pulse or grey out when the wheel stops.
        SerializedFields.Set(panel, "m_allBonusText", SerializedFields.Get(panel, "m_allBonusTexts"));
    }

    /// <summary>
    /// A calendar day: a button with its number and a crown.
    /// </summary>
    private static GameObject DayItem()
    {
        GameObject go = CellPrefab("DayItem", typeof(Button));
        Kids(go.transform, "TextDay:Text", "ImageCrown:Image", "ImageSelected:Image");
        // Only the chosen day shows its highlight.
        go.transform.Find("ImageSelected").gameObject.SetActive(false);
        return go;
    }

    private static void DailyChallengePanel(DailyChallengePanel panel)
    {
        SerializedFields.Set(panel, "m_goDayItem", DayItem());
        Own(panel, "m_buttonNotify", null, "ImageOn", "ImageOff");
        Own(panel, "m_buttonPlay", null, "Text:Text");
        Elements(panel, "m_buttonPlayerBG", 2);
        Elements(panel, "m_spriteCalendarCrowns", 3);
        Elements(panel, "m_spriteCrowns", 2);
    }

    private static void DailyChallengeDialog(DailyChallengeDialog dialog)
    {
        SerializedFields.Set(dialog, "m_goDayItem", DayItem());
        Elements(dialog, "m_spriteCrowns", 2);
    }

    private static void DailyChallengeSucceedDialog(DailyChallengeSucceedDialog dialog)
    {
        Own(dialog, "m_SpriteCrown").gameObject.AddComponent<Image>();
        Own(dialog, "m_SprtieTrophxText").gameObject.AddComponent<Text>();
        Elements(dialog, "m_ImageCrown", 2);
        // The medal objects are named after the terms the dialog shows.
        Transform[] medals = Elements(dialog, "m_SpriteShowTrophx", 3);
        string[] terms = { "Bronze", "Sliver", "Gold" };
        for (int i = 0; i < medals.Length; i++)
        {
            medals[i].name = terms[i];
        }
        // The calendar shows once the crown has appeared.
        DailyChallengeDialog calendar = Own(dialog, "m_scriptChallengeDialog").GetComponent<DailyChallengeDialog>();
        DailyChallengeDialog(calendar);
        calendar.gameObject.SetActive(false);
    }

    /// <summary>
    /// The chest that the daily task reward shows, from the bonus-box asset bundle; its text
    /// has one icon, the coin.
    /// </summary>
    private static GameObject DailyBonusChest()
    {
        GameObject go = CellPrefab("DailyBonusChest", typeof(DailyBonusChestBehaviour));
        Own(go.GetComponent<DailyBonusChestBehaviour>(), "m_textPicReward").GetComponent<TextPic>().inspectorIconList = new TextPic.IconName[1];
        return go;
    }

    private static void DailyTaskDialog(DailyTaskDialog dialog)
    {
        GameObject cell = Own(dialog, "m_goTaskCell").gameObject;
        SceneBuilder.Add(cell, typeof(DailyTaskCell));
        cell.SetActive(false);
        foreach (Transform box in Elements(dialog, "m_goRewardBoxs", 3))
        {
            Kids(box, "ImageBox:Image", "ImageBoxClose:Image", "ImageBoxOpen:Image", "ImageBoxCanOpen:Image");
        }
    }

    private static void BagPanel(BagPanel panel)
    {
        ToggleGroup(panel, "m_topToggles", 4);
        Elements(panel, "m_topNewTagObjs", 4);
        SerializedFields.Set(panel, "m_backgroundCellPrefab", CellPrefab("BackgroundCell", typeof(ShopItemBackgroundCell)));
        SerializedFields.Set(panel, "m_cardBackCellPrefab", CellPrefab("CardBackCell", typeof(ShopItemCardBackCell)));
        SerializedFields.Set(panel, "m_cardFaceCellPrefab", CardFaceCell());
        SerializedFields.Set(panel, "m_winAnimationCellPrefab", CellPrefab("WinAnimationCell", typeof(ShopItemWinAnimationCell)));
        EngineLoop.AddPersistentListener(Own(panel, "m_buttonTest").GetComponent<Button>().onClick, panel, "Test");
    }

    /// <summary>
    /// After SerializedFields: the menu's bag is a panel; only the in-game bag dialog has a
    /// close button.
    /// </summary>
    public static void AfterFill(UIMgr ui)
    {
        BagPanel bag = ((GameObject)SerializedFields.Get(ui, "m_prefabBagPanel")).GetComponent<BagPanel>();
        UnityEngine.Object.DestroyImmediate(((Button)SerializedFields.Get(bag, "m_closeButton")).gameObject);
        SerializedFields.Set(bag, "m_closeButton", null);
    }

    private static void ShopPanel(ShopPanel panel)
    {
        ToggleGroup(panel, "m_topToggles", 2);
        Elements(panel, "m_topNewTagObjs", 2);
        SerializedFields.Set(panel, "m_cardFaceCellPrefab", CardFaceCell());
        SerializedFields.Set(panel, "m_winAnimationCellPrefab", CellPrefab("WinAnimationCell", typeof(ShopItemWinAnimationCell)));
    }

    /// <summary>
    /// The card-face cell clones one group of four sample cards for each grade.
    /// </summary>
    private static GameObject CardFaceCell()
    {
        GameObject go = CellPrefab("CardFaceCell", typeof(ShopItemCardFaceCell));
        ShopCardFaceGroup group = CellPrefab("CardFaceGroup").AddComponent<ShopCardFaceGroup>();
        Elements(group, "m_shopCardFaces", 4);
        Own(group, "m_checkerBgObj").gameObject.AddComponent<Image>();
        SerializedFields.Set(go.GetComponent<ShopItemCardFaceCell>(), "m_cardFaceGroupPrefab", group.gameObject);
        return go;
    }

    /// <summary>
    /// The new card turns over the card back; its clip's event tells the shop it appeared.
    /// </summary>
    private static void NewCardDialog(ShopCardFaceAnimation dialog)
    {
        SerializedFields.Set(dialog, "m_realShopCardPrefab", CellPrefab("ShopCardFace", typeof(ShopCardFace)));
        Own(dialog, "m_cardFaceContainerObj").gameObject.AddComponent<Image>();
        Own(dialog, "m_cardBackObj").gameObject.AddComponent<Image>();
        EngineLoop.SetAnimatorClip(dialog.gameObject.AddComponent<Animator>(), "appear", 1f, "OnCardAppear", true);
    }

    /// <summary>
    /// The chest that the star box opens lives in the bonus-box bundle: three reward slots, and
    /// its opening clip tells the panel when the rewards are shown.
    /// </summary>
    private static void StarBoxRewardPanel(StarBoxRewardPanel panel)
    {
        BonusChestBehaviour chest = CellPrefab("BonusChest").AddComponent<BonusChestBehaviour>();
        Elements(chest, "m_textRewardName", 3);
        Elements(chest, "m_imageRewardIcon", 3);
        Elements(chest, "m_textRewardValue", 3);
        Animator animator = chest.gameObject.AddComponent<Animator>();
        EngineLoop.SetAnimatorClip(animator, "BonusChestGameStart", 2f, "onShowRewardOver");
        EngineLoop.SetAnimatorClip(animator, "BonusChestWaiting", 1f);
        EngineLoop.SetResource(SaConst.kAssetBundleBonusBox + "/BonusChest", chest.gameObject);
    }

    private static void NameDialog(NameDialog dialog)
    {
        // A name is at most 12 narrow or 6 wide characters.
        InputField input = Own(dialog, "m_inputFieldName").GetComponent<InputField>();
        input.characterLimit = 12;
        EngineLoop.AddPersistentListener(input.onValueChanged, dialog, "OnValueChanged");
    }

    private static void NotifyDialog(NotifyDialog dialog)
    {
        // The three wheels of the reminder time, side by side; each wheel's content fits its items
        // (12 hours, 60 minutes, AM and PM, each as tall as the template text).
        int[] items = { 12, 60, 2 };
        for (int i = 0; i < 3; i++)
        {
            TimePicker picker = Add<TimePicker>(dialog.transform, "TimePicker" + i);
            picker.itemType = (TimePicker.ItemType)i;
            ((RectTransform)picker.transform).anchoredPosition = new Vector2(150f * (i - 1), 0f);
            ((RectTransform)Add<VerticalLayoutGroup>(picker.transform, "Content").transform).sizeDelta = new Vector2(100f, 100f * items[i]);
            Kids(picker.transform.Find("Content"), "Text:Text");
        }
    }

    /// <summary>
    /// The seven days: each a paper with its day title and a tool row with a check mark.
    /// </summary>
    private static void DailySignDialog(DailySignDialog dialog)
    {
        SceneBuilder.Add<Button>(Own(dialog, "doneButton").gameObject);
        SceneBuilder.Add<Button>(Own(dialog, "videoButton").gameObject);
        Transform panel = Own(dialog, "transToolsImagePanel");
        for (int day = 1; day <= 7; day++)
        {
            Transform tool = SceneBuilder.Child(panel, "ToolPanel" + day).transform;
            // child(0).child(2).child(0) is the amount's Text, on the tool row that shows once
            // the day is claimed.
            Transform bottom = SceneBuilder.Child(tool, "BottomPanel").transform;
            SceneBuilder.Child(bottom, "duiGou", typeof(Image), typeof(DailySignCheckerCtrl));
            Kids(bottom, "LightImage:Image");
            Add<Text>(SceneBuilder.Child(bottom, "Amount").transform, "Text");
            Kids(bottom, "Image" + day + ":Image");
            Transform title = SceneBuilder.Child(tool, "DayTitlePanel").transform;
            Add<DailySignPaperAnimation>(title, "DayImage" + day);
            SceneBuilder.Child(title, "DayTitle");
        }
        Kids(SceneBuilder.Child(dialog.transform, "popBoxBg").transform, "nativead");
    }
    #endregion
}
