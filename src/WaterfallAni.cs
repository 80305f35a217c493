using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Win animation for one foundation: its cards leave one after another, king first, each
/// thrown sideways and bouncing along the bottom of the screen until it has left the screen.
/// The real cards are hidden and copies from Motion2dCacheMgr fly in their place.
/// </summary>
public class WaterfallAni : MonoBehaviour
{
    // Half a card, in world units, so a card lands on its edge and leaves the screen fully.
    private const float CARD_HALF_WIDTH = 0.3f;
    private const float CARD_HALF_HEIGHT = 0.4f;
    private const float BOUNCE = 0.7f;
    private const float MAX_UP_SPEED = 3.0f;

    private float m_fTime;
    private int m_nEmitted;
    private bool m_bPlaying = false;
    private float m_fLeft;
    private float m_fRight;
    private float m_fFloor;
    private List<Motion2d> m_listFlying = new List<Motion2d>();
    private Action<WaterfallAni> m_actFinished;

    /// <summary>
    /// Sorting order of the next card that leaves; each card draws above the ones before it.
    /// </summary>
    public static int ZOrder { get; set; }

    /// <summary>
    /// One suit, ace first.
    /// </summary>
    public Card[] Cards { get; set; }
    /// <summary>
    /// How many times the whole suit is thrown.
    /// </summary>
    public int Repeats { get; set; }
    /// <summary>
    /// Seconds before the first card leaves.
    /// </summary>
    public float EmitDelay { get; set; }
    /// <summary>
    /// Seconds between two cards.
    /// </summary>
    public float EmitInterval { get; set; }
    /// <summary>
    /// Horizontal speed of a thrown card.
    /// </summary>
    public float SpeedH { get; set; }
    /// <summary>
    /// 1 throws to the right, -1 to the left.
    /// </summary>
    public int SpeedDir { get; set; }

    public void SetAniFinishedCallback(Action<WaterfallAni> callback)
    {
        m_actFinished = callback;
    }

    public void Play()
    {
        m_fTime = 0f;
        m_nEmitted = 0;
        m_bPlaying = true;

        // The screen's edges in the world.
        Vector3 v3Min = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
        Vector3 v3Max = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
        m_fLeft = v3Min.x - CARD_HALF_WIDTH;
        m_fRight = v3Max.x + CARD_HALF_WIDTH;
        m_fFloor = v3Min.y + CARD_HALF_HEIGHT;
    }

    /// <summary>
    /// Ends the animation at once, without the finished callback.
    /// </summary>
    public void Stop()
    {
        m_bPlaying = false;
        m_actFinished = null;
        for (int i = 0; i < m_listFlying.Count; i++)
        {
            Motion2dCacheMgr.Instance.Release(m_listFlying[i]);
        }
        m_listFlying.Clear();
        Destroy(this);
    }

    void Update()
    {
        if (!m_bPlaying)
        {
            return;
        }

        m_fTime += Time.deltaTime;
        int nTotal = Cards.Length * Mathf.Max(Repeats, 1);
        while (m_nEmitted < nTotal && m_fTime >= EmitDelay + m_nEmitted * EmitInterval)
        {
            Emit(Cards[Cards.Length - 1 - m_nEmitted % Cards.Length]);
            m_nEmitted++;
        }

        for (int i = m_listFlying.Count - 1; i >= 0; i--)
        {
            Motion2d motion = m_listFlying[i];
            float fX = motion.transform.position.x;
            if (fX < m_fLeft || fX > m_fRight)
            {
                Motion2dCacheMgr.Instance.Release(motion);
                m_listFlying.RemoveAt(i);
            }
        }

        if (m_nEmitted >= nTotal && m_listFlying.Count == 0)
        {
            m_bPlaying = false;
            Action<WaterfallAni> callback = m_actFinished;
            m_actFinished = null;
            if (callback != null)
            {
                callback(this);
            }
            Destroy(this);
        }
    }

    private void Emit(Card card)
    {
        if (card == null)
        {
            return;
        }

        Motion2d motion = Motion2dCacheMgr.Instance.Get();
        CardLimit cardLimit = motion.GetComponent<CardLimit>();
        cardLimit.CardInfo = card.cardInfo;
        cardLimit.SortingOrder = ZOrder;
        ZOrder += 2;
        motion.transform.position = card.transform.position;
        card.gameObject.SetActive(false);

        float fUp = UnityEngine.Random.Range(0f, MAX_UP_SPEED);
        motion.Launch(new Vector2(SpeedH * SpeedDir, fUp), m_fFloor, BOUNCE);
        m_listFlying.Add(motion);
    }
}
