/*
 * Test dialog with buttons that close it, add 10 coins, or start the star fly dialog. It also has
 * an input that edits the "TestExp" PlayerPrefs value read by kTestExp, which defaults to 10.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;

public class TestDialog : MonoBehaviour
{
    #region 需要在Inspector窗口设置的对象
    [SerializeField]
    Button m_buttonClose;
    [SerializeField]
    Button m_buttonClearDailyDate;
    [SerializeField]
    Button m_buttonAddStar;
    [SerializeField]
    Button m_buttonAddCoin;
    [SerializeField]
    Text m_textExp;
    [SerializeField]
    Button m_buttonExpConfirm;
    #endregion

    #region 公有方法
    /// <summary>
    /// Reads PlayerPrefs on every access, so a value saved by the confirm button shows up on the
    /// next read.
    /// </summary>
    public static int kTestExp
    {
        get
        {
            return PlayerPrefs.GetInt("TestExp", 10);
        }
    }
    #endregion

    #region 私有方法
    private void onClickClearDailyDate()
    {
        this.onClickClose();
    }

    private void onClickAddStar()
    {
        // The star fly dialog opens only while the stored star count is below the box's open
        // threshold, and the block panel is turned on first. This dialog closes either way.
        if (TSingleton<PlayerStorageMgr>.S.starCount < TMonoSingleton<DataManager>.S.GetStarBoxOpenStar())
        {
            UIMgr.Current.TriggerBlockPanel(true);
            UIMgr.Current.OpenUIDialog(eUIClassName.StarFlyToBoxDialog, null);
        }
        this.onClickClose();
    }

    private void onClickAddCoin()
    {
        TMonoSingleton<DataManager>.S.AddCoin(10, true);
        this.onClickClose();
    }

    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(eUIClassName.TestDialog);
    }

    private void onClickExpConfirm()
    {
        UIMgr.Current.PlayButtonSound();
        int expTime;
        // The text comes from the InputField on m_textExp's parent. Non-numeric input fails
        // TryParse and leaves the stored value unchanged, and the dialog still closes.
        if (int.TryParse(m_textExp.transform.parent.GetComponent<InputField>().text, out expTime))
        {
            PlayerPrefs.SetInt("TestExp", expTime);
        }
        UIMgr.Current.CloseUIDialog(eUIClassName.TestDialog);
    }
    #endregion

    #region 事件
    void Start()
    {
        this.m_buttonClose.onClick.AddListener(this.onClickClose);
        this.m_buttonClearDailyDate.onClick.AddListener(this.onClickClearDailyDate);
        this.m_buttonAddStar.onClick.AddListener(this.onClickAddStar);
        this.m_buttonAddCoin.onClick.AddListener(this.onClickAddCoin);
        // Prefills the input with the saved value, or 10 if none is stored.
        string expTime = PlayerPrefs.GetInt("TestExp", 10).ToString();
        m_textExp.transform.parent.GetComponent<InputField>().text = expTime;   
        this.m_buttonExpConfirm.onClick.AddListener(this.onClickExpConfirm);     
    }
    #endregion
}
