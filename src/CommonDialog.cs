/*
 * A general message dialog. SetData supplies the content, an optional Done callback, an optional
 * coin reward, and flags that Start and OnDestroy read. Because those flags are set in SetData, it
 * has to run before Start. When m_bHideBbanner is set, the banner is paused while the dialog
 * exists and resumed when it is destroyed.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class CommonDialog : SaDialog
{
    [SerializeField]
    private Text m_textTitle;
    [SerializeField]
    private Text m_textContent;
    [SerializeField]
    private Button m_buttonDone;
    [SerializeField]
    private Button m_buttonClose;
    [SerializeField]
    private Text m_textButtonTitle;
    [SerializeField]
    private TextPic m_textPicCoins;
    [SerializeField]
    private Text m_textCoins;

    private System.Action m_clickDoneCallBack;

    private bool m_bHideBbanner;
    private bool m_bHideCloseButton;

    protected void Start()
    {
        base.Start();
        if (m_bHideBbanner)
        {
            TSingleton<ADMgr>.S.PauseBbanner();
        }

        m_buttonClose.gameObject.SetActive(!m_bHideCloseButton);
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        if (m_bHideBbanner)
        {
            TSingleton<ADMgr>.S.ResumeBbanner();
        }
    }

    public void SetData(string contentText, System.Action doneCallBack = null, int nRewardCoinCount = 0, bool bHideBbanner = true, bool bHideClose = false)
    {
        m_clickDoneCallBack = doneCallBack;
        m_bHideBbanner = bHideBbanner;

        // Listeners are added here rather than in Start.
        m_buttonClose.onClick.AddListener(onClickClose);
        m_buttonDone.onClick.AddListener(onClickDone);

        if (string.IsNullOrEmpty(contentText))
        {
            m_textContent.text = string.Empty;
        }
        else
        {
            // The text is first treated as a localization key; a null or empty lookup falls back
            // to showing the raw text.
            string strMsg = I2.Loc.ScriptLocalization.Get(contentText);
            if (null == strMsg || strMsg == string.Empty)
            {
                strMsg = contentText;
            }
            m_textContent.text = strMsg;
        }

        // A nonzero reward, negative included, switches to the Congratulations and Claim layout
        // and always hides Close, ignoring bHideClose.
        if (nRewardCoinCount != 0)
        {
            m_textTitle.text = I2.Loc.ScriptLocalization.Get("Congratulations");
            m_textPicCoins.gameObject.SetActive(true);
            m_textCoins.gameObject.SetActive(true);
            m_textPicCoins.text = "#coin# " + "+" + nRewardCoinCount.ToString();
            m_textButtonTitle.text = I2.Loc.ScriptLocalization.Get("Claim");
            m_bHideCloseButton = true;
        }
        else
        {
            m_textTitle.text = I2.Loc.ScriptLocalization.Get("Message");
            m_bHideCloseButton = bHideClose;
        }
    }

    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(eUIClassName.CommonDialog);
    }

    private void onClickDone()
    {
        UIMgr.Current.PlayButtonSound();

        // The dialog closes before the callback runs, so the callback can open other UI.
        UIMgr.Current.CloseUIDialog(eUIClassName.CommonDialog);
        if (null != m_clickDoneCallBack)
        {
            m_clickDoneCallBack.Invoke();
        }
    }
}
