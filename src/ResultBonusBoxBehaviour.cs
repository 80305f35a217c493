using System;
using UnityEngine;
using UnityEngine.UI;

/**
* This is the class for dealing the looping bonus box on the result UI
* 
*/

public class ResultBonusBoxBehaviour : MonoBehaviour {

    //reference for the text and count for gaining coin 
    [SerializeField]
    Text m_textBaseCount;
    [SerializeField]
    Image[] m_imageRewardIcons;
    [SerializeField]
    Text m_textRewardCount;

    //the call back function on animation over
    private Action m_callBackkOnAnimatorOver;

    //the initial number of multiple
    private int m_nMultiples = 4;

    // Use this for initialization
    void Start () {
		
	}

    /*
    * int nMultiple : multiple screen 
    * Action onAniamtorOver : call back funciton on animator over
    * 
    */
    public void SetData(int nMultiples, Action onAnimatorOver)
    {
        // Call this before the appear animation ends, or the turn choice uses the default and no
        // over callback fires.
        m_nMultiples = nMultiples;
        m_callBackkOnAnimatorOver = onAnimatorOver;

        foreach (Image tImageReward in m_imageRewardIcons)
        {
            tImageReward.sprite = ResMgr.S.GetCoinIcon();
            tImageReward.SetNativeSize();
        }        

        // Both texts start at the base of 25, which matches one knock of the count-up below.
        m_textBaseCount.text = 25.ToString();
        m_textRewardCount.text = "+" + 25.ToString();
    }
    /*raised from animator appera over
    * to decide wich animation to play : 4Turn,6Turn...
    */
    public void AppearOverCallBack()
    {
        // Only 4 picks the 4-turn clip. Any other multiple plays the 6-turn clip.
        if (m_nMultiples == 4)
        {
            this.GetComponent<Animator>().Play("ResultBonusBox1Turn4");
        }
        else
        {
            this.GetComponent<Animator>().Play("ResultBonusBox1Turn6");
        }
    }

    /* raised from animator to trigger scale of the number text
    * show the number increase and the each knock
    * call the on callback() function for the script control this behaviour script
    */
    public void ScaleNumberCallBack(int nScaleTime)
    {
        // -1 is the animator's signal that the count-up is done. It switches to the waiting clip
        // matching the turn count, then reports back.
        if (nScaleTime == -1)
        {
            //this plat when scale have playing 4,5 times
            if (m_nMultiples == 4)
            {
                this.GetComponent<Animator>().Play("ResultBonusBoxWaiting1");
            }
            else
            {
                this.GetComponent<Animator>().Play("ResultBonusBoxWaiting2");
            }

            if (m_callBackkOnAnimatorOver != null)
            {
                m_callBackkOnAnimatorOver();
            }
        }
        else
        {
            UIMgr.Current.PlaySound(ResMgr.S.GetSoundKnock());
            // Shows 25 per knock, e.g. knock 4 shows +100.
            m_textRewardCount.text = "+" + 25 * nScaleTime;            
        }
    }
}
