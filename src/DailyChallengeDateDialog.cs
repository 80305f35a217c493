/*
 * A toast that starts 400 units below its resting position, slides up in 0.3, holds for 3, slides
 * back down and closes itself. It shows DataManager's challenge date with its dash-separated parts
 * reversed. ForceClose cuts the hold short and slides out at most once.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.UI.Extensions;

public class DailyChallengeDateDialog : MonoBehaviour
{
    [SerializeField]
    private GameObject m_bgObj;
    [SerializeField]
    private TextPic m_textPic;

    private Vector3 m_targetPos;

    /// <summary>
    /// Guards ForceClose so repeated calls start only one exit animation.
    /// </summary>
    private bool m_bPlayerRemoveAction;
    private float m_moveY = 400;

    void Start()
    {
        m_targetPos = transform.localPosition;
        transform.localPosition = new Vector3(m_targetPos.x, m_targetPos.y - m_moveY, m_targetPos.z);

        string[] parts = TMonoSingleton<DataManager>.S.challengeDateStr.Split('-');
        // Needs at least three dash-separated parts; "A-B-C" becomes " C/B/A".
        string challengeDate = " " + parts[2] + "/" + parts[1] + "/" + parts[0];
        m_textPic.text = "#icon#     " + ScriptLocalization.Get("Playing Daily Challenge") + challengeDate;

        Show();
    }


    void Show()
    {
        transform.DOLocalMoveY(m_targetPos.y, 0.3f).OnComplete(() => {
            transform.DOLocalMoveY(m_targetPos.y - m_moveY, 0.3f).SetDelay(3).OnComplete(() => 
            {
                UIMgr.Current.CloseUIDialog(eUIClassName.DailyChallengeDateDialog);
            });
        });
    }

    /// <summary>
    /// 强制关闭界面
    /// </summary>
    public void ForceClose()
    {
        if (!m_bPlayerRemoveAction)
        {
            m_bPlayerRemoveAction = true;

            // Killing the Show chain stops its own delayed close from also firing.
            transform.DOKill();
            transform.DOLocalMoveY(m_targetPos.y - m_moveY, 0.3f).OnComplete(() => {
                UIMgr.Current.CloseUIDialog(eUIClassName.DailyChallengeDateDialog);
            });
        }
    }
}
