/*
 * Animates one star in stages. First it pops out below its start point, then it flies into the top
 * panel's star box, then the dialog closes itself. m_nMoveStep selects the stage in starMove, and
 * each stage's tween ends by calling onStarMoveOver, which advances the step once
 * m_nMoveOverStarCount reaches m_nStarCount.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;
using System;

public class StarFlyToBoxDialog : MonoBehaviour
{
    #region 需要在Inspector窗口设置的对象
    [SerializeField]
    Image m_imageStar;
    #endregion

    #region 私有字段
    /// <summary>
    /// m_nStarCount is how many finished tweens a stage waits for, and m_nMoveStep is 0 for the
    /// pop-out, 1 for the flight and 2 for the close.
    /// </summary>
    private int m_nStarCount = 0;
    private int m_nMoveOverStarCount = 0;
    private int m_nMoveStep = 0;
    #endregion

    #region 私有方法
    /// <summary>
    /// With m_nStarCount at 1, the first call raises the count from 0 to 1, which matches. It then
    /// resets the count to 0, increments the step and runs the next stage.
    /// </summary>
    private void onStarMoveOver()
    {
        this.m_nMoveOverStarCount++;        
        if (this.m_nMoveOverStarCount == this.m_nStarCount)
        {
            this.m_nMoveStep++;
            this.m_nMoveOverStarCount = 0;
            this.starMove();
        }
    }

    private void starMove()
    {
        switch (m_nMoveStep)
        {
            case 0:
                {
                    this.m_imageStar.transform.localScale = Vector3.zero;
                    this.m_imageStar.transform.localPosition = Vector3.zero;
                    Sequence seq = DOTween.Sequence();
                    // In 0.3 s the star moves down 50 to 70 local units (100 times 0.5 to 0.7),
                    // scales from zero to 0.56 to 0.63 (0.7 times 0.8 to 0.9) and rotates to 8 to
                    // 9 degrees.
                    Tweener tweener1 = this.m_imageStar.transform.DOLocalMove(new Vector2(0, -100f * UnityEngine.Random.Range(0.5f, 0.7f)), 0.3f).SetEase(Ease.OutBack);
                    Tweener tweener2 = this.m_imageStar.transform.DOScale(Vector3.one * 0.7f * UnityEngine.Random.Range(0.8f, 0.9f), 0.3f);
                    Tweener tweener3 = this.m_imageStar.transform.DORotate(new Vector3(0, 0, 10f * UnityEngine.Random.Range(0.8f, 0.9f)), 0.3f).SetEase(Ease.OutQuad);
                    seq.Append(tweener1).Join(tweener2).Join(tweener3).AppendCallback(delegate ()
                    {
                        // A 0.02 s punch scale ends the pop-out. Its completion reports the stage
                        // done and then kills the sequence.
                        this.m_imageStar.transform.DOPunchScale(Vector3.one * UnityEngine.Random.Range(0.1f, 0.2f), 0.02f, 10, 1).OnComplete(delegate ()
                        {
                            this.onStarMoveOver();
                            seq.Kill(false);
                        });
                    });
                    seq.PlayForward();
                }
                break;
            case 1:
                {
                    GameObject topPanel = UIMgr.Current.GetOpenedUIPanelByName(eUIClassName.TopPanel);
                    // If the top panel is not open, or the star box object is null, no tween
                    // starts and onStarMoveOver is not called. The dialog then stays at step 1 and
                    // does not close itself.
                    if (topPanel)
                    {
                        TopPanel topPanelScript = topPanel.GetComponent<TopPanel>();
                        GameObject goStarBox = topPanelScript.starBoxButton.gameObject;
                        if (goStarBox)
                        {
                            Sequence seq = DOTween.Sequence();
                            // DOMove targets the star box's world position, since the box belongs
                            // to another panel.
                            Tweener tweener1 = this.m_imageStar.transform.DOMove(goStarBox.transform.position, 0.5f).SetEase(Ease.InBack);
                            Tweener tweener2 = this.m_imageStar.transform.DOScale(Vector3.one * 0.2f, 0.5f);
                            Tweener tweener3 = this.m_imageStar.transform.DORotate(new Vector3(0, 0, 60f), 0.5f);
                            seq.Append(tweener1).Join(tweener2).Join(tweener3).AppendCallback(delegate ()
                            {
                                // Hides the star and adds it to the top panel before advancing to
                                // step 2, which closes the dialog. SetDelay applies to the whole
                                // sequence, so the flight starts 0.1 s late.
                                this.m_imageStar.gameObject.SetActive(false);
                                topPanelScript.AddOneStar();
                                this.onStarMoveOver();
                                seq.Kill(false);
                            }).SetDelay(0.1f);
                            seq.PlayForward();
                        }
                    }
                }
                break;
            case 2:
                {
                    UIMgr.Current.CloseUIDialog(eUIClassName.StarFlyToBoxDialog);
                }
                break;
        }
    }
    #endregion

    #region 事件
    void Start()
    {
        this.m_nStarCount = 1;
        this.m_nMoveOverStarCount = 0;
        this.m_nMoveStep = 0;
        this.starMove();
    }
    #endregion
}
