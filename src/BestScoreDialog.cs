/*
 * Celebrates a new best score. SetNewScoreType sets the sprite and score text, plays a sound, then
 * scales the hint and then the score up from zero. When the score animation ends, the dialog waits
 * 2.5, shrinks to nothing, sends ProcessBestScoreOver and closes itself. A Timer callback reveals
 * the light image, and OnDestroy cancels that timer if it is still pending.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BestScoreDialog : MonoBehaviour
{
    [SerializeField]
    private Image m_imageHint;
    [SerializeField]
    private Text m_textScore;
    [SerializeField]
    private Image m_imageLight;
    [SerializeField]
    private AudioClip m_audioNewScore;

    [SerializeField]
    private Sprite m_spriteNewScore1;
    [SerializeField]
    private Sprite m_spriteNewScore2;

    /// <summary>
    /// -1 means no timer is pending.
    /// </summary>
    private int m_nTimerID = -1;

    void Start()
    {
    }

    void OnDestroy()
    {
        if (m_nTimerID != -1 && TMonoSingleton<Timer>.S != null)
        {
            TMonoSingleton<Timer>.S.Cancel(m_nTimerID);
            m_nTimerID = -1;
        }
    }

    void DelayShowLight(int repeatCount)
    {
        m_imageLight.gameObject.SetActive(true);
    }

    public void SetNewScoreType(int nNewScoreType, int nScore)
    {
        // Type values other than 1 or 2 keep whatever sprite the prefab already has.
        if (1 == nNewScoreType)
        {
            m_imageHint.sprite = m_spriteNewScore1;
        }
        else if (2 == nNewScoreType)
        {
            m_imageHint.sprite = m_spriteNewScore2;
        }

        m_textScore.text = nScore.ToString();

        // Resizes the image to the new sprite, because the two sprites can differ in size.
        m_imageHint.SetNativeSize();

        UIMgr.Current.PlaySound(m_audioNewScore, null, 0.5f);

        m_imageHint.transform.localScale = Vector3.zero;
        m_imageHint.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        
        m_textScore.transform.localScale = Vector3.zero;
        m_textScore.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f).OnComplete(() => 
        {
            transform.DOScale(Vector3.zero, 0.2f).SetDelay(2.5f).OnComplete(()=>{
                TSingleton<EventSystem>.S.Send(eGameMessage.ProcessBestScoreOver);
                UIMgr.Current.CloseUIDialog(eUIClassName.BestScoreDialog);
            });
        });
        // The returned ID is kept so OnDestroy can cancel the callback.
        m_nTimerID = TMonoSingleton<Timer>.S.Post2Scale(DelayShowLight, 0.25f, 1);
    }
}
