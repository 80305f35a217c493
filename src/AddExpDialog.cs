/*
 * Shows a "+N" experience popup that pops from 0.2 to full scale in 0.1 s. It then sends an icon
 * flying to the given position and closes itself half a second later.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class AddExpDialog : MonoBehaviour
{
    [SerializeField]
    Text m_textExp;

    int m_nTimerID = -1;

	void Start () {

	}
    void OnDestroy()
    {
        if(-1 != m_nTimerID && null != TMonoSingleton<Timer>.S)
        {
            TMonoSingleton<Timer>.S.Cancel(m_nTimerID);
            m_nTimerID = -1;
        }
    }
    public void PlayAddExpAnimation(int nAddExp, Vector3 targetPosition)
    {
        m_textExp.text = "+ " + nAddExp;
        transform.localScale = Vector3.one * 0.2f;
        transform.DOScale(Vector3.one, 0.1f).OnComplete(()=>{
            //play coins fly animation
            UIMgr.Current.ShowGetCoinsFlyCoinsIconToTop(Vector3.zero, targetPosition, TMonoSingleton<ResMgr>.S.GetExpIcon());

            // The timer id is kept so that OnDestroy can cancel the pending close if the popup
            // goes away first. The callback resets it to -1 so that check is skipped once the
            // close has run.
            m_nTimerID = TMonoSingleton<Timer>.S.Post2Scale(delegate(int repect) {
                TMonoSingleton<Timer>.S.Cancel(m_nTimerID);
                m_nTimerID = -1;

                UIMgr.Current.CloseUIDialog(eUIClassName.AddExpDialog);
            }, 0.5f, 1);
        });
    }

}
