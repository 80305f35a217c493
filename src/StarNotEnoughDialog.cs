/*
 * Dialog whose hint text is filled with the star count from GetStarBoxOpenStar and whose box
 * images come from ResMgr. Its buttons either close it and start a game, or just close it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;

public class StarNotEnoughDialog : MonoBehaviour
{
    #region 需要在Inspector窗口设置的对象
    [SerializeField]
    Text m_textHint;
    [SerializeField]
    Button m_buttonPlay;
    [SerializeField]
    Button m_buttonClose;
    [SerializeField]
    Image m_imageBoxBottom;
    [SerializeField]
    Image m_imageBoxTop;
    #endregion

    #region 私有方法

    private void onClickPlay()
    {
        UIMgr.Current.PlayButtonSound();

        // Closes this dialog before starting the game.
        UIMgr.Current.CloseUIDialog(eUIClassName.StarNotEnoughDialog);
        GameManager.Instance.StartGame(DealType.Play, false);
    }


    private void onClickClose()
    {
        UIMgr.Current.PlayButtonSound();

        UIMgr.Current.CloseUIDialog(eUIClassName.StarNotEnoughDialog);
    }
    #endregion

    #region 事件
    void Start()
    {
        // The serialized text acts as a format string: a {0} placeholder receives the star count,
        // and text without a placeholder stays unchanged.
        this.m_textHint.text = string.Format(this.m_textHint.text, TMonoSingleton<DataManager>.S.GetStarBoxOpenStar());
        this.m_buttonPlay.onClick.AddListener(this.onClickPlay);
        this.m_buttonClose.onClick.AddListener(this.onClickClose);
        m_imageBoxBottom.sprite = TMonoSingleton<ResMgr>.S.GetBonusBoxSprite("starbox_box_2");
        m_imageBoxTop.sprite = TMonoSingleton<ResMgr>.S.GetBonusBoxSprite("starbox_box_3");
    }
    #endregion
}
