/*
 * Shows a banner ad over a given UI rectangle and pauses it while other SaDialogs are open.
 * Through the static eventMessage it counts dialogs started after the banner appears, pausing at
 * the first and resuming when the count falls back to zero.
 */
using UnityEngine;
using Ixberex;

public class SaBbannerDlg : SaDialog
{
    private Rect rect;

    private int count;
    private bool shouldHideBbannerAd = false;
    
    protected void Start()
    {
        base.Start();
        // Subscribing after base.Start means this dialog's own "Start" broadcast is never counted.
        eventMessage += OnDialogMessage;
    }

    protected void OnDestroy()
    {
        eventMessage -= OnDialogMessage;
        HideBbannerAd();
        base.OnDestroy();
    }

    public void HideBbannerAd()
    {
        if (shouldHideBbannerAd)
        {
            shouldHideBbannerAd = false;
            TSingleton<ADMgr>.S.HideBbanner();
        }
    }

    private void OnDialogMessage(SaDialog dialog, string message)
    {
        if (dialog == this)
        {
            return;
        }
        if (shouldHideBbannerAd)
        {
            if ("Start" == message)
            {
                // For example, two dialogs opening give count 2 but only one pause; the resume
                // waits until both are destroyed.
                count++;
                if (count == 1)
                {
                    TSingleton<ADMgr>.S.PauseBbanner();
                }
            }
            else if ("OnDestroy" == message)
            {
                // Skips dialogs that started before the banner was shown, so count cannot go
                // negative.
                if (count > 0)
                {
                    count--;
                    if (count == 0)
                    {
                        TSingleton<ADMgr>.S.ResumeBbanner();
                    }
                }
            }
        }
    }
    
    public void ShowBbannerAd(Transform trans, int nADID)
    {
        if (null != trans)
        {
            base.ForceHideAD();
            shouldHideBbannerAd = true;

            RectTransform rectTrans = trans as RectTransform;
            rect = SaUI.ToScreenRect(rectTrans);
            TSingleton<ADMgr>.S.ShowBbanner(nADID, rect.x, rect.y, rect.width, rect.height);
        }
    }
}
