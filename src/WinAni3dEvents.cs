using System;
using UnityEngine;

/// <summary>
/// Sits on a 3D win-animation prefab; its clip calls OnAniFinished when the animation ends,
/// which runs the finished callback.
/// </summary>
public class WinAni3dEvents : MonoBehaviour
{
    private Action<WinAni3dEvents> m_actFinished;

    /// <summary>
    /// The root of the instantiated animation, removed by the receiver of the callback.
    /// </summary>
    public Transform AniRoot { get; set; }

    public void SetAniFinishedCallback(Action<WinAni3dEvents> callback)
    {
        m_actFinished = callback;
    }

    /// <summary>
    /// Animation event at the end of the clip. The callback runs once.
    /// </summary>
    public void OnAniFinished()
    {
        Action<WinAni3dEvents> callback = m_actFinished;
        m_actFinished = null;
        if (callback != null)
        {
            callback(this);
        }
    }
}
