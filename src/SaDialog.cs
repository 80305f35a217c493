/*
 * Base dialog that broadcasts its Start and OnDestroy to every listener of one static event and,
 * when hideAD is set, pauses the banner ad while enabled and resumes it when disabled.
 */
using UnityEngine.UI;
using Ixberex;
using UnityEngine;
using DG.Tweening;
using SydaTia.Game;

public delegate void OnSaDialogMessage(SaDialog dialog, string message);

public class SaDialog : UIDialog {
    public bool hideAD = false;

    public static event OnSaDialogMessage eventMessage;

    protected void Awake() {
        base.Awake();
    }

    protected void Start() {
        base.Start();

        if (eventMessage != null) {
            eventMessage(this, "Start");
        }
    }

    protected void OnEnable() {
        base.OnEnable();

        _HideAD();
    }

    protected void OnDisable() {
        base.OnDisable();

        if (hideAD) {
            TSingleton<ADMgr>.S.ResumeBanner();
        }
    }

    protected void OnDestroy() {
        base.OnDestroy();

        if (eventMessage != null) {
            eventMessage(this, "OnDestroy");
        }
    }

    private void _HideAD() {
        if (hideAD) {
            TSingleton<ADMgr>.S.PauseBanner();
        }
    }

    /// <summary>
    /// Sets hideAD at most once and pauses immediately, because OnEnable has already run; the later
    /// OnDisable then resumes the banner.
    /// </summary>
    protected void ForceHideAD() {
        if (!hideAD) {
            hideAD = true;
            _HideAD();
        }
    }
}
