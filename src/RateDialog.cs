/*
 * Runs the star-rating prompt. Start counts the showing and binds one click handler per star, each
 * passing its 1-based star number. The first star click locks the rating, lights the stars up to
 * it, reveals the Done button, and rolls against a config percentage to decide whether Done should
 * send the player to the app store. The store page opens only when that roll succeeded; both Done
 * and Close then close the dialog through the same path.
 */
using DG.Tweening;
using I2.Loc;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

public class RateDialog : MonoBehaviour
{
    [SerializeField]
    private Button m_buttonDone;

    [SerializeField]
    private Button[] m_buttonStars;

    [SerializeField]
    private Button m_buttonClose;

    [SerializeField]
    private Text m_textHint;

    private int m_nRateValue = 0;

    private bool m_bShowGotoApp = false;

    private bool m_bClickOnce = false;

    private void Start()
    {
        // Incremented on every showing, before any choice is made, so closing without rating still
        // counts.
        ++TSingleton<PlayerStorageMgr>.S.showRatePanelCount;

        // 设置回调
        m_buttonClose.onClick.AddListener(onClickButtonClose);

        m_buttonDone.onClick.AddListener(onClickButtonDone);

        for (int i = 0; i < m_buttonStars.Length; ++i)
        {
            // Copies the loop variable so each lambda keeps its own index. The star at array
            // position 2 calls onClickButtonStar(3).
            int temp = i;

            m_buttonStars[i].onClick.AddListener(() => { onClickButtonStar(temp + 1); });
        }
    }

    /// <summary>
    /// m_bClickOnce makes the first star click final; later clicks return before any change. For 3
    /// stars out of 5, positions 0–2 get their "Image" child shown and 3–4 hidden.
    /// </summary>
    private void onClickButtonStar(int cellIndex)
    {
        if (m_bClickOnce)
        {
            return;
        }

        UIMgr.Current.PlayButtonSound();

        m_bClickOnce = true;

        for (int i = 0; i < cellIndex; ++i)
        {
            m_buttonStars[i].transform.Find("Image").gameObject.SetActive(true);
        }

        if (cellIndex < m_buttonStars.Length)
        {
            for (int i = cellIndex; i < m_buttonStars.Length; ++i)
            {
                m_buttonStars[i].transform.Find("Image").gameObject.SetActive(false);
            }
        }

        m_nRateValue = cellIndex;

        m_buttonDone.gameObject.SetActive(true);

        // 判断是否跳转去做评价
        if (m_nRateValue == 5)
        {
            // Random.Range with int bounds returns 0–99, so the config value works as a
            // percentage. For example, a probability of 30 succeeds on 30 of the 100 outcomes.
            // Five-star ratings use their own probability.
            if (Random.Range(0, 100) < SaGameConfig.Current.GetRate5StarInStoreProb())
            {
                m_bShowGotoApp = true;
            }
        }
        else
        {
            if (Random.Range(0, 100) < SaGameConfig.Current.GetRateInStoreProb())
            {
                m_bShowGotoApp = true;
            }
        }

        if (m_bShowGotoApp)
        {
            m_textHint.text = ScriptLocalization.Get("Please Rate Us in Store");

            m_buttonDone.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("Go to Store");
        }
        else
        {
            m_textHint.text = ScriptLocalization.Get("Thanks for your rate");

            m_buttonDone.transform.Find("Text").GetComponent<Text>().text = ScriptLocalization.Get("Done");
        }
    }


    private void onClickButtonDone()
    {
        if (m_bShowGotoApp)
        {
            // The store is opened only when the roll in onClickButtonStar succeeded. Otherwise
            // Done just closes the dialog.
            DDJni.GotoRateApp();
        }

        onClickButtonClose();
    }
    
    private void onClickButtonClose()
    {
        UIMgr.Current.PlayButtonSound();
		UIMgr.Current.CloseUIDialog(eUIClassName.RateDialog);
    }

}
