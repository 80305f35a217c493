/*
 * A single manager turns each eUIClassName into a prefab registered in Awake and instantiates it
 * under the scene's Canvas. Panels come in two kinds, persistent ones that are opened once and
 * kept, and stacked ones that slide in from the right edge, are tracked in open order, and slide
 * out before being destroyed. Dialogs open in place, and those on the popup sorting layer get
 * contiguous sorting orders so the newest draws on top. A counted block panel covers the screen
 * while slide tweens run, so BlockPanel must already be open before any stacked panel moves. The
 * same component also plays UI sounds, spawns coin and token fly effects, and reacts to purchase
 * and Tapjoy currency events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Ixberex;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class UIMgr : MonoBehaviour 
{
	public GameObject prefabTestInterstitial;
	public GameObject precoinsAnimation;
	public GameObject prefabTokenFlyAnimation;
	public GameObject prefabgrayPanel;
	public GameObject prefabTrophxBar;

	#region Inspector Settings

	/// <summary>
	/// Number of coins created so far in the current fly-coin burst. It is reset to 0 per burst and
	/// drives each coin's fading.
	/// </summary>
	int flyIconIndex;

	[SerializeField] private GameObject m_prefabBlockPanel;
	[SerializeField] private GameObject m_prefabGiftMenuItem;
	[SerializeField] private GameObject m_prefabGiftPanel;
	[SerializeField] private GameObject m_prefabSettingPanel;
	[SerializeField] private GameObject m_prefabBestScoreDialog;
	[SerializeField] private GameObject m_prefabLevelUpDialog;
	[SerializeField] private GameObject m_prefabAddExpDialog;
	[SerializeField] private GameObject m_prefabDailyChallengePanel;
	[SerializeField] private GameObject m_prefabDailyChallengeDialog;
	[SerializeField] private GameObject m_prefabDailyChallengeSuccessDialog;
	[SerializeField] private GameObject m_prefabDailyChallengeDateDialog;
	[SerializeField] private GameObject m_prefabDailyTaskDialog;
	[SerializeField] private GameObject m_prefabDailyTaskRewardDialog;
	[SerializeField] private GameObject m_prefabRatePanel;
	[SerializeField] private GameObject m_prefabPausePanel;
	[SerializeField] private GameObject m_prefabMedalRoomDialog;
	[SerializeField] private GameObject m_prefabBottomPanel;
	[SerializeField] private GameObject m_prefabTopPanel;
	[SerializeField] private GameObject m_prefabNameDialog;
	[SerializeField] private GameObject m_prefabBackDialog;
	[SerializeField] private GameObject m_prefabDailySignDialog;
	[SerializeField] private GameObject m_prefabDailySignDialogL;
	[SerializeField] private GameObject m_prefabCommonDialog;
	[SerializeField] private GameObject m_prefabNotifySetDialog;
	[SerializeField] private GameObject m_prefabTrophyPanel;
	[SerializeField] private GameObject m_prefabBagPanel;
	[SerializeField] private GameObject m_prefabShopPanel;
	[SerializeField] private GameObject m_prefabStarFlyToBoxDialog;
	[SerializeField] private GameObject m_prefabStarNotEnoughDialog;
	[SerializeField] private GameObject m_prefabStarBoxRewardPanel;
	[SerializeField] private GameObject m_prefabResultDialog;
	[SerializeField] private GameObject m_prefabResultRewardDialog;
	[SerializeField] private GameObject m_prefabGuideDialog;
	[SerializeField] private GameObject m_prefabCoinShopDialog;
	[SerializeField] private GameObject m_prefabStatisticsDialog;
	[SerializeField] private GameObject m_prefabGameRuleDialog;
	[SerializeField] private GameObject m_prefabScoreRuleDialog;
	[SerializeField] private GameObject m_prefabLuckySpinPanel;
	[SerializeField] private GameObject m_prefabFlyBoxRewardDialog;
	[SerializeField] private GameObject m_prefabFBMessengerInviteDialog;
	[SerializeField] private GameObject m_prefabInGameSettingDialog;
	[SerializeField] private GameObject m_prefabInGameBagDialog;
	[SerializeField] private GameObject m_prefabMagicWandDialog;
	[SerializeField] private GameObject m_cardFaceNewCommingPrefab;

    [SerializeField] private GameObject m_prefabTestDialog;

    #endregion

    /// <summary>
    /// Slide time in seconds. Both panel tweens and the top-menu move use this value directly.
    /// </summary>
    private const float MOVE_PANEL_DURATION = 0.3f;
	/// <summary>
	/// Start and end points are kept in fields because the coins created through Invoke cannot take
	/// arguments and read them here when they fire.
	/// </summary>
	private Vector3 startPos = new Vector3(0,0,0);
	private Vector3 endPos = new Vector3(0,0,0);
	/// <summary>
	/// Number of block requests still pending. The block panel is hidden only when this returns to
	/// zero.
	/// </summary>
	private int m_nBlockTime = 0;

	#region public members

	[HideInInspector]
	public bool isEditor = false;


	#endregion

	#region private members

	/// <summary>
	/// Prefab for each UI name, filled once in RegisterUIClass. A name with no entry, or one whose
	/// inspector field is unassigned, makes the open methods return null.
	/// </summary>
	private Dictionary<eUIClassName, GameObject> m_dicRegisteredUI;
	/// <summary>
	/// Persistent panels. No method here removes entries, so each stays for the manager's lifetime.
	/// </summary>
	private Dictionary<eUIClassName, GameObject> m_dicDontDestroyPanel;
	/// <summary>
	/// Stacked panels now open, keyed by name so each name has at most one instance.
	/// </summary>
	private Dictionary<eUIClassName, GameObject> m_dicOpendPanel;
	/// <summary>
	/// Open order of the stacked panels. The last entry is the top, which CloseLastOpenPanel and
	/// GetLastPanel rely on.
	/// </summary>
	private List<eUIClassName> m_listOpenPanels;
	// Panels sliding out: a second close of one of them is ignored.
	private List<GameObject> m_listClosingPanels = new List<GameObject>();
	/// <summary>
	/// Open dialogs, at most one instance per name.
	/// </summary>
	private Dictionary<eUIClassName, GameObject> m_dicOpendDiglog;

	private static UIMgr current = null;
	/// <summary>
	/// Highest sortingOrder given to a popup-layer dialog. Because of the reordering in
	/// CloseUIDialog, it equals the number of open popup-layer dialogs.
	/// </summary>
	private int m_popupCount = 0;

	/// <summary>
	/// Counts only stacked panels, not persistent panels or dialogs.
	/// </summary>
	public int openPanelCount {
		get {
			return m_listOpenPanels.Count;
		}
	}

	#endregion


	public static UIMgr Current
	{
		get {
			return current;
		}
	}

	/// <summary>
	/// The Canvas is found by name once, and every panel and dialog is parented to it, so a scene
	/// without an object called Canvas cannot open UI.
	/// </summary>
	void Awake()
	{
		current = this;

		m_goCanvas = GameObject.Find("Canvas");
		RegisterUIClass();
	}

	void OnEnable () 
	{
		UnityMessenger.eventIabRestoreFinished += new OnIabRestoreFinished(OnIabRestoreFinished);
		UnityMessenger.eventIabPurchaseFinished += new OnIabPurchaseFinished(OnIabPurchaseFinished);
		Platform.UnityMessenger.eventTapjoyAddCurrency += new onFreeCurrency (OnTapjoyFreeCurrency);
	}

	void OnDisable ()
	{
		// Removing a freshly built delegate works because delegates compare equal when target and
		// method match.
		UnityMessenger.eventIabRestoreFinished -= new OnIabRestoreFinished(OnIabRestoreFinished);
		UnityMessenger.eventIabPurchaseFinished -= new OnIabPurchaseFinished(OnIabPurchaseFinished);
		Platform.UnityMessenger.eventTapjoyAddCurrency -= new onFreeCurrency (OnTapjoyFreeCurrency);
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each UI name may be registered only once.
	/// </summary>
	private void RegisterUIClass()
	{
		m_dicOpendPanel = new Dictionary<eUIClassName, GameObject>();
		m_listOpenPanels = new List<eUIClassName>();
		m_dicDontDestroyPanel = new Dictionary<eUIClassName, GameObject>();
		m_dicOpendDiglog = new Dictionary<eUIClassName, GameObject>();
		m_dicRegisteredUI = new Dictionary<eUIClassName, GameObject>();
		m_dicRegisteredUI.Add(eUIClassName.BlockPanel, m_prefabBlockPanel);
		m_dicRegisteredUI.Add(eUIClassName.BottomPanel, m_prefabBottomPanel);
		m_dicRegisteredUI.Add(eUIClassName.TopPanel, m_prefabTopPanel);

		m_dicRegisteredUI.Add(eUIClassName.NameDialog, m_prefabNameDialog);
		m_dicRegisteredUI.Add(eUIClassName.DailySignDialog, m_prefabDailySignDialog);
		m_dicRegisteredUI.Add(eUIClassName.DailySignDialogL, m_prefabDailySignDialogL);
		m_dicRegisteredUI.Add(eUIClassName.DailyTaskDialog, m_prefabDailyTaskDialog);
		m_dicRegisteredUI.Add(eUIClassName.DailyTaskRewardDialog, m_prefabDailyTaskRewardDialog);
		m_dicRegisteredUI.Add(eUIClassName.SettingPanel, m_prefabSettingPanel);
		m_dicRegisteredUI.Add(eUIClassName.DailyChallengeDateDialog, m_prefabDailyChallengeDateDialog);
		m_dicRegisteredUI.Add(eUIClassName.RateDialog, m_prefabRatePanel);
		m_dicRegisteredUI.Add(eUIClassName.PausePanel, m_prefabPausePanel);
		m_dicRegisteredUI.Add(eUIClassName.GiftMenuItem, m_prefabGiftMenuItem);
		m_dicRegisteredUI.Add(eUIClassName.GiftPanel, m_prefabGiftPanel);
		m_dicRegisteredUI.Add(eUIClassName.MedalRoomDailog, m_prefabMedalRoomDialog);
		m_dicRegisteredUI.Add(eUIClassName.BackDialog, m_prefabBackDialog);
		m_dicRegisteredUI.Add(eUIClassName.BestScoreDialog, m_prefabBestScoreDialog);
		m_dicRegisteredUI.Add(eUIClassName.LevelUpDialog, m_prefabLevelUpDialog);
		m_dicRegisteredUI.Add(eUIClassName.AddExpDialog, m_prefabAddExpDialog);
		m_dicRegisteredUI.Add(eUIClassName.CommonDialog, m_prefabCommonDialog);
		m_dicRegisteredUI.Add(eUIClassName.NotifySetDialog, m_prefabNotifySetDialog);
		m_dicRegisteredUI.Add(eUIClassName.DailyChallengePanel, m_prefabDailyChallengePanel);
		m_dicRegisteredUI.Add(eUIClassName.DailyChallengeSuccessDialog, m_prefabDailyChallengeSuccessDialog);
		m_dicRegisteredUI.Add(eUIClassName.DailyChallengeDialog, m_prefabDailyChallengeDialog);
		m_dicRegisteredUI.Add(eUIClassName.TrophyPanel, m_prefabTrophyPanel);
		m_dicRegisteredUI.Add(eUIClassName.BagPanel, m_prefabBagPanel);
		m_dicRegisteredUI.Add(eUIClassName.ShopPanel, m_prefabShopPanel);
		m_dicRegisteredUI.Add(eUIClassName.StarFlyToBoxDialog, m_prefabStarFlyToBoxDialog);
		m_dicRegisteredUI.Add(eUIClassName.StarNotEnoughDialog, m_prefabStarNotEnoughDialog);
		m_dicRegisteredUI.Add(eUIClassName.StarBoxRewardPanel, m_prefabStarBoxRewardPanel);
		m_dicRegisteredUI.Add(eUIClassName.ResultDialog, m_prefabResultDialog);
		m_dicRegisteredUI.Add(eUIClassName.ResultRewardDialog, m_prefabResultRewardDialog);
		m_dicRegisteredUI.Add(eUIClassName.GuideDialog, m_prefabGuideDialog);
		m_dicRegisteredUI.Add(eUIClassName.CoinShopDialog, m_prefabCoinShopDialog);
		m_dicRegisteredUI.Add(eUIClassName.StatisticsDialog, m_prefabStatisticsDialog);
		m_dicRegisteredUI.Add(eUIClassName.GameRuleDialog, m_prefabGameRuleDialog);
		m_dicRegisteredUI.Add(eUIClassName.ScoreRuleDialog, m_prefabScoreRuleDialog);
		m_dicRegisteredUI.Add(eUIClassName.LuckySpinPanel, m_prefabLuckySpinPanel);
		m_dicRegisteredUI.Add(eUIClassName.FlyBoxRewardDialog, m_prefabFlyBoxRewardDialog);
		m_dicRegisteredUI.Add(eUIClassName.FBMessengerInviteDialog, m_prefabFBMessengerInviteDialog);
		m_dicRegisteredUI.Add(eUIClassName.InGameSettingDialog, m_prefabInGameSettingDialog);
		m_dicRegisteredUI.Add(eUIClassName.InGameBagDialog, m_prefabInGameBagDialog);
		m_dicRegisteredUI.Add(eUIClassName.MagicWandDialog, m_prefabMagicWandDialog);
		m_dicRegisteredUI.Add(eUIClassName.CardFaceNewCardCommingDialog, m_cardFaceNewCommingPrefab);
        m_dicRegisteredUI.Add(eUIClassName.TestDialog, m_prefabTestDialog);
	}

	private void OnTapjoyFreeCurrency (int value)
	{
		TMonoSingleton<DataManager>.S.AddCoin (value, true);
	}

	void OnIabRestoreFinished(DGPurchase purchase)
	{
	}

	/// <summary>
	/// A null error means success. The thank-you dialog always shows, but the payment is only
	/// recorded when productId is found in SaConst.skus, whose index picks the matching
	/// SaConst.money amount.
	/// </summary>
	void OnIabPurchaseFinished(DGPurchase purchase, string error)
	{
		if (error == null)
		{
			int i = Utils.ArrayIndexOf(SaConst.skus, purchase.productId);
			OpenUIDialog(eUIClassName.CommonDialog, (GameObject commonDialog) => { 
				commonDialog.GetComponent<CommonDialog>().SetData("Thanks for your purchase" ,null, 0, true, false);
			});
			if (i != -1) {
				SaStaRecord.OnPay(SaConst.money[i]);
			}
		}
	}

	private void OnShowEditorTestInterstitial(string token)
	{
		GameObject go = Instantiate<GameObject>(prefabTestInterstitial);
		go.GetComponent<TestInterstitial>().token = token;
		go.transform.SetParent(m_goCanvas.transform, false);
	}

	public void PlaySound(AudioClip clip)
	{
		PlaySound(clip, null);
	}

	/// <summary>
	/// These overloads fill in the defaults in a chain: the Canvas found by name, volume 1 and no
	/// delay.
	/// </summary>
	public void PlaySound(AudioClip clip, GameObject canvasGO)
	{
		PlaySound (clip, canvasGO, 1);
	}

	public void PlaySound(AudioClip clip, GameObject canvasGO, float volumeScale)
	{
		PlaySound (clip, canvasGO, volumeScale, 0);
	}

	public void PlaySound(AudioClip clip, GameObject canvasGO, float volumeScale, float delay)
	{
		StartCoroutine(_PlaySound (clip, canvasGO, volumeScale, delay));
	}

	/// <summary>
	/// The sound setting is checked after the delay, so turning sound off during the wait prevents
	/// playback. Nothing plays if the canvas has no AudioSource.
	/// </summary>
	IEnumerator _PlaySound(AudioClip clip, GameObject canvasGO, float volumeScale, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (TSingleton<PlayerStorageMgr>.S.isOpenSound)
		{
			if (canvasGO == null)
			{
				canvasGO = GameObject.Find("Canvas");
			}

			if (canvasGO != null && canvasGO.GetComponent<AudioSource>() != null)
				canvasGO.GetComponent<AudioSource>().PlayOneShot(clip, volumeScale);
		}
	}

	public void PlayButtonSound()
	{
		PlaySound(TMonoSingleton<ResMgr>.S.GetSoundClickButton(), null, 0.5f);
	}

	private GameObject m_goCanvas;
	private Sprite m_spr;
	/// <summary>
	/// Creates five coins, the first immediately and the rest through Invoke at 0.05, 0.10, 0.15
	/// and 0.20 s. Since the positions and sprite are shared fields, delayed coins from an earlier
	/// call use the values of the latest call.
	/// </summary>
	public float ShowGetCoinsFlyCoinsIconToTop(Vector3 startPt, Vector3 endPt, Sprite spr = null)
	{
		startPos = startPt;
		endPos = endPt;
		flyIconIndex = 0;
		m_spr = spr;

		int initNum = 5;
		for (int i=0; i<initNum; i ++)
		{
			if (i > 0) {
				Invoke("createFlyCoin", 0.05f * i);
			}
			else {
				createFlyCoin();
			}
		}
		// Fixed value, returned no matter the path length.
		return 0.25f;

	}

	void createFlyCoin () 
	{
		flyIconIndex ++;
		GameObject uiRoot = GameObject.Find("Canvas");
		GameObject go = (GameObject) Instantiate(precoinsAnimation);
		go.transform.SetParent(uiRoot.transform, false);
		if (m_spr != null) {
			go.transform.GetComponent<Image>().sprite = m_spr;
		}
		Color tColor = go.transform.GetComponent<Image>().color;
		// Alpha is 1 − index × 0.1, so coins 1 to 5 get 0.9, 0.8, 0.7, 0.6 and 0.5 and the
		// trailing coins look fainter.
		go.transform.GetComponent<Image>().color = new Color (tColor.r, tColor.g, tColor.b, 1.0f - flyIconIndex * 0.1f);
		go.transform.position = startPos;
		go.GetComponent<IconFlyLinerAni>().SetCoinsFly(startPos, endPos);
	}
	
	/// <summary>
	/// Only copies the settings into the spawned TokensFlyBehaviour, which runs the animation and
	/// invokes the callbacks (either may be null).
	/// </summary>
	public void ShowTokensFlyAnimation( int tokensNum, Sprite tokenSprite, Vector3 startPt, Vector3 endPt
	                                   , Vector2 targetSizeOfRectTransform
	                                   , TokensFlyBehaviour.FinishedCallback finishedCallback = null
	                                   , TokensFlyBehaviour.TokenArrivedCallback tokenArrivedCallback = null) {

		GameObject go = (GameObject) Instantiate(prefabTokenFlyAnimation);
		
		go.transform.SetParent(m_goCanvas.transform,false);
		
		TokensFlyBehaviour tokenFlyAnimation = go.GetComponent<TokensFlyBehaviour>();
		
		tokenFlyAnimation.tokensNum = tokensNum;
		tokenFlyAnimation.tokenSprite = tokenSprite;
		tokenFlyAnimation.startPosition = startPt;
		tokenFlyAnimation.endPosition = endPt;
		tokenFlyAnimation.endRectTransformSize = targetSizeOfRectTransform;
		tokenFlyAnimation.finishedCallback = finishedCallback;
		tokenFlyAnimation.tokenArrivedCallback = tokenArrivedCallback;
		
	}
	
	public void ShowNotEnoughCoin()
	{
		OpenUIDialog(eUIClassName.CommonDialog, (GameObject commonDialog) => { 
			commonDialog.GetComponent<CommonDialog>().SetData("Gold coin is insufficient" ,null, 0, true, false); 
		});
		// Raises the flag in DataManager alongside the dialog.
		TMonoSingleton<DataManager>.S.showFreeCoin=true;
	}

	/// <summary>
	/// Placed as the Canvas's first child, so it is drawn behind every other UI element, and
	/// destroyed after lifeTime seconds.
	/// </summary>
	public void ShowGrayPanel(float lifeTime)
	{
		GameObject go = Instantiate(prefabgrayPanel);
		go.transform.SetParent(m_goCanvas.transform,false);
		go.name = "GrayPanel";

		go.transform.SetAsFirstSibling();
		
		Destroy(go, lifeTime);
	}

	public GameObject CreateMedalBar(GameObject parent)
	{
		GameObject go = Instantiate<GameObject>(prefabTrophxBar);
		go.transform.SetParent(parent.transform,false);
		return go;
	}
	
	#region Panel

	private GameObject GetUIPrefabByName(eUIClassName uiName)
	{
		if (m_dicRegisteredUI.ContainsKey(uiName))
		{
			return m_dicRegisteredUI[uiName];
		}
		return null;
	}

	/// <summary>
	/// Persistent panels are searched before stacked ones. Dialogs are not searched here.
	/// </summary>
	public GameObject GetOpenedUIPanelByName(eUIClassName uiName)
	{
		if (m_dicDontDestroyPanel.ContainsKey(uiName))
		{
			return m_dicDontDestroyPanel[uiName];
		}
		
		if (m_dicOpendPanel.ContainsKey(uiName))
		{
			return m_dicOpendPanel[uiName];
		}
		return null;
	}

	private GameObject OpenUIPanel(GameObject prefab)
	{
		GameObject go = Instantiate<GameObject>(prefab);
		// SetParent with worldPositionStays false keeps the prefab's local layout relative to the
		// Canvas.
		go.transform.SetParent(m_goCanvas.transform,false);
		return go;
	}
	
	/// <summary>
	/// 打开界面不会被销毁
	/// </summary>
	/// <param name="uiName"></param>
	/// <param name="openActionCallBack"></param>
	/// <returns></returns>
	public GameObject OpenDontDestroyPanel(eUIClassName uiName, Action<GameObject> openActionCallBack = null, params object[] param)
	{
		if (m_dicDontDestroyPanel.ContainsKey(uiName))
		{
			return m_dicDontDestroyPanel[uiName];
		}
		
		GameObject prefab = GetUIPrefabByName(uiName);
		if (prefab)
		{
			GameObject go = OpenUIPanel(prefab);
			
			
			m_dicDontDestroyPanel.Add(uiName, go);
			
			if(openActionCallBack != null)
			{
				openActionCallBack(go);
			}
			
			return go;
		}
		
		return null;
	}

	/// <summary>
	/// 为了节省内存，只会打开一次，再次打开会返回已经打开的界面
	/// </summary>
	/// <param name="uiName"></param>
	/// <param name="openActionCallBack"></param>
	/// <returns></returns>
	public GameObject OpenUIPanel(eUIClassName uiName, Action<GameObject> openActionCallBack = null, params object[] param)
	{
		// Reopening an open panel reruns the callback on the existing instance but does not
		// animate or send an event.
		if (m_dicOpendPanel.ContainsKey(uiName))
		{
			if(openActionCallBack != null)
			{
				openActionCallBack(m_dicOpendPanel[uiName]);
			}
			return m_dicOpendPanel[uiName];
		}

		GameObject prefab = GetUIPrefabByName(uiName);
		if (prefab)
		{
			GameObject go = OpenUIPanel(prefab);

			// PausePanel appears in place with no slide and no blocking.
			if(uiName != eUIClassName.PausePanel)
			{
				// This runs before the new name is added to the list, so GetLastPanel(1) inside it
				// still sees the previous top. With no earlier panel, the top menu moves away.
				DoEnterPanelAction(go, uiName, MOVE_PANEL_DURATION);
			}

			m_dicOpendPanel.Add(uiName, go);
			
			m_listOpenPanels.Add(uiName);
			
			if (openActionCallBack != null)
			{
				openActionCallBack(go);
			}

			// The event is sent after the callback, so listeners see the panel already set up.
			TSingleton<EventSystem>.S.Send<eUICommonMessage>(eUICommonMessage.OpenPanel);

			return go;
		}
		
		return null;
	}
	

	/// <summary>
	/// Unknown or already closed names are ignored. bForceRemove removes the panel at once instead
	/// of after the slide-out tween.
	/// </summary>
	public void CloseUIPanel(eUIClassName uiName, bool bForceRemove = false)
	{
		if (m_dicOpendPanel.ContainsKey(uiName))
		{
			if(uiName != eUIClassName.PausePanel)
			{
				DoRemovePanelAction(uiName, MOVE_PANEL_DURATION, bForceRemove);
			}
			else
			{
				Destroy(m_dicOpendPanel[uiName]);
				m_dicOpendPanel.Remove(uiName);
				m_listOpenPanels.Remove(uiName);

				// After the removal, this is the panel now on top, which is made active again.
				GameObject lastPanel = GetLastPanel(1);
				if(lastPanel)
				{
					lastPanel.SetActive(true);
				}

				TSingleton<EventSystem>.S.Send<eUICommonMessage>(eUICommonMessage.ClosePanel,uiName);
				
			}
		}
	}

	/// <summary>
	/// Returns true whenever a panel was on the stack, even if that panel was already sliding out
	/// and the call was ignored.
	/// </summary>
	public bool CloseLastOpenPanel()
	{
		if (m_listOpenPanels.Count > 0)
		{
			// Closes from the top of the stack. Without force, the entry stays in the list until
			// the tween ends, so a second call within 0.3 s targets the same panel and is ignored.
			CloseUIPanel(m_listOpenPanels[m_listOpenPanels.Count - 1],false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 获取最新打开的lastCount个panel里面的任意一个panel
	/// </summary>
	/// <param name="lastCount">Last count.</param>
	private GameObject GetLastPanel(int lastCount = 1)
	{
		if (m_listOpenPanels.Count >= lastCount)
		{
			eUIClassName uiName= m_listOpenPanels[m_listOpenPanels.Count - lastCount];
			if(m_dicOpendPanel.ContainsKey(uiName))
			{
				return m_dicOpendPanel[uiName];
			}
		}
		return null;
	}

	/// <summary>
	/// Each call adds one block request and the tween's completion removes it, so input stays
	/// blocked for the 0.3 s slide.
	/// </summary>
	private void DoEnterPanelAction(GameObject go, eUIClassName uiName,float duration)
	{
		TriggerBlockPanel(true);

		GameObject lastPanel = GetLastPanel(1);
		if(!lastPanel)
		{
			GameObject topPanelGO = GetOpenedUIPanelByName(eUIClassName.TopPanel);
			if(topPanelGO)
			{
				topPanelGO.GetComponent<TopPanel>().MoveTopMenu(false,MOVE_PANEL_DURATION,uiName.ToString());
			}
		}
		
		// The panel starts one canvas width to the right, off screen, and tweens its local x to 0.
		go.transform.localPosition = new Vector2(Utils.GetCanvasSize().x, go.transform.localPosition.y);
		go.transform.DOLocalMoveX(0, MOVE_PANEL_DURATION,false).OnComplete(()=>{
			TSingleton<EventSystem>.S.Send<eUICommonMessage>(eUICommonMessage.EnterPanelOver,uiName);
			TriggerBlockPanel(false);
		});
		
	}

	private void DoRemovePanelAction(eUIClassName uiName,float duration, bool bForceRemove = false)
	{
		// This is checked before TriggerBlockPanel, so an ignored repeat close does not leave the
		// block count raised.
		if (m_listClosingPanels.Contains(m_dicOpendPanel[uiName]))
		{
			return;
		}

		TriggerBlockPanel(true);
		
		// The closing panel is still on top, so index 2 is the one beneath. If none exists, the
		// top menu is moved back in.
		GameObject lastPanel = GetLastPanel(2);
		if(!lastPanel)
		{
			GameObject topPanelGO = GetOpenedUIPanelByName(eUIClassName.TopPanel);
			if(topPanelGO)
			{
				topPanelGO.GetComponent<TopPanel>().MoveTopMenu(true,MOVE_PANEL_DURATION,string.Empty);
			}
		}

		// The forced path releases the block request right away and removes the panel in the same
		// call.
		if (bForceRemove)
		{
			TSingleton<EventSystem>.S.Send<eUICommonMessage>(eUICommonMessage.ExitPanelOver);
			TriggerBlockPanel(false);
			Destroy(m_dicOpendPanel[uiName]);
			m_dicOpendPanel.Remove(uiName);
			m_listOpenPanels.Remove(uiName);
			TSingleton<EventSystem>.S.Send<eUICommonMessage>(eUICommonMessage.ClosePanel,uiName);
		}
		else
		{
			m_listClosingPanels.Add(m_dicOpendPanel[uiName]);
			// Removal waits for the tween's completion, so the panel stays in the stack and
			// dictionary during the slide.
			m_dicOpendPanel[uiName].transform.DOLocalMoveX(Utils.GetCanvasSize().x, MOVE_PANEL_DURATION, false).OnComplete(() => {
				TSingleton<EventSystem>.S.Send<eUICommonMessage>(eUICommonMessage.ExitPanelOver);
				TriggerBlockPanel(false);
				// This must come before the dictionary removal, because the lookup uses
				// m_dicOpendPanel[uiName].
				m_listClosingPanels.Remove(m_dicOpendPanel[uiName]);
				Destroy(m_dicOpendPanel[uiName]);
				m_dicOpendPanel.Remove(uiName);
				m_listOpenPanels.Remove(uiName);
				TSingleton<EventSystem>.S.Send<eUICommonMessage>(eUICommonMessage.ClosePanel,uiName);
			});
		}
	}
	
	/// <summary>
	/// Every true call must be matched by one false. For two overlapping slides the count goes 1,
	/// 2, then 1 (still shown) and 0 (hidden). The BlockPanel must be open, or SetActive is called
	/// on null.
	/// </summary>
	public void TriggerBlockPanel(bool bOpen)
	{
		GameObject blockGO = GetOpenedUIPanelByName(eUIClassName.BlockPanel);
		
		if (bOpen)
		{
			++m_nBlockTime;
			blockGO.SetActive(true);
		}
		else
		{
			--m_nBlockTime;
			if (m_nBlockTime == 0)
			{
				blockGO.SetActive(false);
			}
		}
	}
	#endregion
	
	
	#region Dialog
	
	/// <summary>
	/// Only dialogs are searched, not panels.
	/// </summary>
	public GameObject GetOpenedDialogByName(eUIClassName uiName)
	{
		if (m_dicOpendDiglog.ContainsKey(uiName))
		{
			return m_dicOpendDiglog[uiName];
		}
		return null;
	}
	
	/// <summary>
	/// 基础框架会自动调整Diglog的深度,使得深度最高的Diglog会显示到最前面.
	/// </summary>
	/// <param name="uiName"></param>
	/// <returns></returns>
	public GameObject OpenUIDialog(eUIClassName uiName, Action<GameObject> openActionCallBack = null, params object[] param)
	{
		if (m_dicOpendDiglog.ContainsKey(uiName))
		{
			if(openActionCallBack != null)
			{
				openActionCallBack(m_dicOpendDiglog[uiName]);
			}
			return m_dicOpendDiglog[uiName];
		}
		
		GameObject prefab = GetUIPrefabByName(uiName);
		if (prefab)
		{
			GameObject go = Instantiate<GameObject>(prefab);
			go.transform.SetParent(m_goCanvas.transform,false);
			m_dicOpendDiglog.Add(uiName, go);
			
			Canvas canvas = go.GetComponent<Canvas>();
			if (canvas != null && canvas.overrideSorting == true
			    && canvas.sortingLayerName == "PopupLayer")
			{
				// Three popup-layer dialogs opened in turn get orders 1, 2 and 3. Canvases without
				// override sorting on PopupLayer keep their order.
				canvas.sortingOrder = ++m_popupCount;
			}
			
			if (openActionCallBack != null)
			{
				openActionCallBack(go);
			}
			
			return go;
		}
		
		return null;
	}
	
	/// <summary>
	/// Unknown names are ignored. The closed dialog's order is read before it is destroyed so the
	/// others can shift down.
	/// </summary>
	public void CloseUIDialog(eUIClassName uiName)
	{
		if (m_dicOpendDiglog.ContainsKey(uiName))
		{
			Canvas canvas = m_dicOpendDiglog[uiName].GetComponent<Canvas>();
			bool resetSortingOrder = false;
			int nClosedOrder = 0;
			
			if (canvas != null && canvas.overrideSorting == true
			    && canvas.sortingLayerName == "PopupLayer")
			{
				resetSortingOrder = true;
				nClosedOrder = canvas.sortingOrder;
			}
			
			// Destroy is deferred until the end of the frame, but the dictionary entry is removed
			// at once, which keeps the closed dialog out of the reordering loop below.
			Destroy(m_dicOpendDiglog[uiName]);
			m_dicOpendDiglog.Remove(uiName);
			
			if (resetSortingOrder == true)
			{
				// Closing order 2 of 1, 2 and 3 lowers the count to 2, and orders above the closed
				// one shift down by one, giving 1 and 2, so the orders stay contiguous.
				--m_popupCount;
				
				//update current opened Popup
				foreach (GameObject go in m_dicOpendDiglog.Values)
				{
					canvas = go.GetComponent<Canvas>();
					if (canvas != null && canvas.overrideSorting == true
					    && canvas.sortingLayerName == "PopupLayer")
					{
						if (canvas.sortingOrder > nClosedOrder)
						{
							canvas.sortingOrder--;
							
						}
					}
					
				}
			}
		}
	}
	#endregion

}
