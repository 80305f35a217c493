/*
 * Animates an Image's fillAmount from a start value up to 1, adding 0.04 each frame while enabled,
 * then calls an optional finish callback once and stops. setVisble sets the start value, the
 * enable flag and the callback, and it needs Awake to have cached the Image first. Starting from
 * 0, the fill takes about 25 frames.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailySignCheckerCtrl : MonoBehaviour
{
    private bool bUpdate;
    private float fillAmout;
    private Image progressImage;
    public delegate void NoArgsCallback();
    public NoArgsCallback animationFinishCall;
    void Start()
    {

    }
    void Awake()
    {
        progressImage = GetComponent<Image>();
    }
    // Update is called once per frame
    void Update()
    {
        if (bUpdate)
        {
            if (fillAmout < 1)
            {
                fillAmout += 0.04f;
                progressImage.fillAmount = fillAmout;
            }
            else
            {
                fillAmout = 1;
                progressImage.fillAmount = fillAmout;
                bUpdate = false;
                ScaleAniStart();
            }
        }

    }
    public void setVisble(bool update, float fillA = 0, NoArgsCallback finishCall = null)
    {
        fillAmout = fillA;
        progressImage.fillAmount = fillA;
        bUpdate = update;
        animationFinishCall = finishCall;
    }
    public void ScaleAniStart()
    {
        ThisCallBack();
    }
    void ThisCallBack()
    {
        if (animationFinishCall != null)
        {
            animationFinishCall.Invoke();
        }
    }
}
