/*
 * Runs a tutorial step. This object's Image dims the screen, and one button is lifted above the
 * dim by reparenting it under this overlay. A finger marker is placed next to the button, with an
 * optional looping pulse. SetGuideTarget can delay all this through the shared Timer, and
 * showGuide does the lifting. When the button is clicked, onClickGuideButton puts the target back
 * if asked, closes the overlay and advances the stored guide step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;

public class GuideDialog : MonoBehaviour {

    int m_nTimerID = -1;
    [SerializeField]
    GameObject m_spineFinger;

    GameObject m_goTarget;
    Transform m_targetParent;
    Vector3 m_vecOrgScale;
    int m_nTargetSiblingIndex;
    bool m_bRevertTarget;
    Sequence m_actions;


    void OnDestroy()
    {
        if(-1 != m_nTimerID && null != TMonoSingleton<Timer>.S)
        {
            TMonoSingleton<Timer>.S.Cancel(m_nTimerID);
            m_nTimerID = -1;
        }
        // A target left under the overlay keeps no pulse.
        if (null != m_actions)
        {
            m_actions.Kill();
        }
    }

    public void SetGuideTarget(GameObject target, bool bRevertTarget, int maskAlpha, float fDelayShowMask, bool bScaleAnimation, float fHandOffsetX, float fHandOffsetY)
    {
        m_bRevertTarget = bRevertTarget;
        m_vecOrgScale = target.transform.localScale;
        GetComponent<Image>().color = new Color (GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, (float)maskAlpha / 255.0f);

        if (fDelayShowMask > 0f)
        {
            // While waiting, the mask is black with alpha 1 of 255, so it is practically
            // invisible. showGuide later applies the real alpha; for example, maskAlpha 178 gives
            // about 0.7.
            GetComponent<Image>().color = new Color32(0, 0, 0, 1);

            m_nTimerID = TMonoSingleton<Timer>.S.Post2Scale(delegate(int repectCount) {
                GetComponent<Image>().enabled = true;

                showGuide(target, bRevertTarget, maskAlpha, fDelayShowMask, bScaleAnimation, fHandOffsetX, fHandOffsetY);
            }, fDelayShowMask);

            return;
        }

        showGuide(target, bRevertTarget, maskAlpha, fDelayShowMask, bScaleAnimation, fHandOffsetX, fHandOffsetY);
    }

    void showGuide(GameObject target, bool bRevertTarget, int maskAlpha, float fDelayShowMask, bool bScaleAnimation, float fHandOffsetX, float fHandOffsetY)
    {
        GetComponent<Image>().color = new Color (GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, (float)maskAlpha / 255.0f);

        m_goTarget = target;
        m_nTargetSiblingIndex = m_goTarget.transform.GetSiblingIndex();
        m_targetParent = m_goTarget.transform.parent;
        // SetParent keeps the world position, so the target stays in place on screen. As a child
        // at index 0 it renders above this overlay's own dim Image. The parent and index saved
        // above are what onClickGuideButton restores.
        m_goTarget.transform.SetParent(transform);
        m_goTarget.transform.SetSiblingIndex(0);

        // The target's local position is now in the overlay's space, so the finger's prefab offset
        // plus the given hand offsets are measured from the target.
        m_spineFinger.transform.localPosition = new Vector2(m_goTarget.transform.localPosition.x + m_spineFinger.transform.localPosition.x + fHandOffsetX, m_goTarget.transform.localPosition.y + m_spineFinger.transform.localPosition.y + fHandOffsetY);

        m_spineFinger.SetActive(true);

        m_goTarget.GetComponent<Button>().onClick.AddListener(onClickGuideButton);

        if (bScaleAnimation)
        {
            // One cycle grows to 1.1 times the saved scale in 0.5 s and shrinks back in 0.5 s; -1
            // loops it until it is killed.
            m_actions = DOTween.Sequence()
                .Append(m_goTarget.transform.DOScale(m_vecOrgScale * 1.1f, 0.5f).SetEase(Ease.InSine))
                .Append(m_goTarget.transform.DOScale(m_vecOrgScale, 0.5f).SetEase(Ease.OutSine))
                .SetLoops(-1);
        }
    }

    void onClickGuideButton()
    {
        if (m_goTarget && m_bRevertTarget)
        {
            // The pulse is killed before the scale is reset so it cannot overwrite the restored
            // scale. The parent is restored before the sibling index, because the index only has
            // meaning within that parent.
            if (null != m_actions)
            {
                m_actions.Kill();
            }
            m_goTarget.transform.localScale = m_vecOrgScale;
            m_goTarget.transform.SetParent(m_targetParent);
            m_goTarget.transform.SetSiblingIndex(m_nTargetSiblingIndex);
            m_goTarget.GetComponent<Button>().onClick.RemoveListener(onClickGuideButton);
        }

        UIMgr.Current.CloseUIDialog(eUIClassName.GuideDialog);
        TSingleton<PlayerStorageMgr>.S.guideStep++;

        // Reaching step 11 opens the rate dialog, but only while showRatePanelCount is still 0.
        if (11 == TSingleton<PlayerStorageMgr>.S.guideStep && 0 == TSingleton<PlayerStorageMgr>.S.showRatePanelCount)
        {
            UIMgr.Current.OpenUIDialog(eUIClassName.RateDialog);
        }
    }
}
