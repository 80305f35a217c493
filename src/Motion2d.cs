using UnityEngine;

/// <summary>
/// A body falling under a shared gravity in the world's x-y plane, bouncing on a floor.
/// </summary>
public class Motion2d : MonoBehaviour
{
    /// <summary>
    /// Vertical acceleration, in units per second squared (negative falls).
    /// </summary>
    public static float Gravity { get; set; }

    private Vector2 m_v2Velocity;
    private float m_fFloorY;
    private float m_fBounce;

    /// <summary>
    /// Starts moving with the given velocity; on reaching floorY it bounces back up with the
    /// vertical speed times bounce.
    /// </summary>
    public void Launch(Vector2 velocity, float floorY, float bounce)
    {
        m_v2Velocity = velocity;
        m_fFloorY = floorY;
        m_fBounce = bounce;
    }

    void Update()
    {
        float fDelta = Time.deltaTime;
        m_v2Velocity.y += Gravity * fDelta;
        Vector3 v3Pos = transform.position;
        v3Pos.x += m_v2Velocity.x * fDelta;
        v3Pos.y += m_v2Velocity.y * fDelta;
        if (v3Pos.y < m_fFloorY && m_v2Velocity.y < 0f)
        {
            v3Pos.y = m_fFloorY;
            m_v2Velocity.y = -m_v2Velocity.y * m_fBounce;
        }
        transform.position = v3Pos;
    }
}
