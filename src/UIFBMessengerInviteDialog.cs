/*
 * Runs a Messenger invite dialog that pays 50 coins after a share completes without an error.
 * Start counts how many times the dialog was shown and wires both buttons. OnShare subscribes to
 * the platform share event and starts the share. OnShareDidFinished unsubscribes, checks the JSON
 * result, and on success closes the dialog, pays the coins, records the day and refreshes the
 * icon.
 */
#define UNITY
#undef UNITY_EDITOR

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Ixberex;
using System;
using LitJson;

public class UIFBMessengerInviteDialog : SaDialog
{
    [SerializeField]
    private Button m_shareButton;
    [SerializeField]
    private Button m_closeButton;

    [SerializeField]
    protected new void Start()
    {
        base.Start();

        // The show counter goes up every time the dialog starts, whether or not the player shares.
        TSingleton<PlayerStorageMgr>.S.showMessengerSharePanelCount++;
        m_shareButton.onClick.AddListener(OnShare);
        m_closeButton.onClick.AddListener(OnClose);
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        UnityMessenger.eventPlatformShare -= OnShareDidFinished;
    }


    private void OnShare()
    {
        // Removing the handler before adding it means repeated taps leave only one subscription.
        UnityMessenger.eventPlatformShare -= OnShareDidFinished;
        UnityMessenger.eventPlatformShare += OnShareDidFinished;

        SaShare.Share2Messenger();
        DDJni.isPausedByApp = true;
    }


    private void OnClose()
    {
        // Both buttons are disabled before closing, so no further clicks register while the dialog
        // closes.
        m_closeButton.interactable = false;
        m_shareButton.interactable = false;

        UIMgr.Current.CloseUIDialog(eUIClassName.FBMessengerInviteDialog);
    }

    private void OnShareDidFinished(string result)
    {

        // The handler unsubscribes as soon as a result arrives, so each share pays out at most
        // once.
        UnityMessenger.eventPlatformShare -= OnShareDidFinished;

        var jsonData = JsonMapper.ToObject(result);
        // A result containing an "err" key is ignored, and the dialog stays open so the player can
        // retry.
        if (JsonHelper.ContainsKey(jsonData, "err"))
        {
            // FB share failed.
        }
        else
        {
            OnClose();

            TMonoSingleton<DataManager>.S.AddCoin(50, true);
            // The share day is stored as a "yyyy-MM-dd" string from local time.
            var now = DateTime.Now.ToString("yyyy-MM-dd");
            TSingleton<PlayerStorageMgr>.S.lastMessengerShareDay = now;
            TSingleton<EventSystem>.S.Send(eUICommonMessage.RefreshFBMessengerIcon);
        }
    }
}
