using UnityEngine;

/// <summary>
/// Flies one icon (a coin or the exp icon) in a straight line from start to end, then removes
/// it.
/// </summary>
public class IconFlyLinerAni : MonoBehaviour
{
    private const float FLY_TIME = 0.5f;

    private Vector3 m_v3Start;
    private Vector3 m_v3End;
    private float m_fTime;
    private bool m_bFlying = false;

    public void SetCoinsFly(Vector3 startPosition, Vector3 endPosition)
    {
        m_v3Start = startPosition;
        m_v3End = endPosition;
        m_fTime = 0f;
        m_bFlying = true;
        transform.position = startPosition;
    }

    void Update()
    {
        if (!m_bFlying)
        {
            return;
        }

        m_fTime += Time.deltaTime;
        float fRate = Mathf.Clamp01(m_fTime / FLY_TIME);
        transform.position = Vector3.Lerp(m_v3Start, m_v3End, fRate);
        if (fRate >= 1f)
        {
            m_bFlying = false;
            Destroy(gameObject);
        }
    }
}
