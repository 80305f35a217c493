/*
 * Resizes the main camera's orthographic view once for the screen shape, then moves this object
 * every LateUpdate to the player's x and y while keeping its own z.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public Transform player;
	[HideInInspector]public bool follow = true;

	Transform m_transform;

	void Awake () {

		m_transform = transform;

		float initSize = Camera.main.orthographicSize;

		if (Screen.height > Screen.width) {
			// In portrait the initial size comes to mean half the visible width. For example, size
			// 5 at aspect 0.5 becomes 10, so the width is 2 × 10 × 0.5 = 10.
			Camera.main.orthographicSize = initSize / Camera.main.aspect;
		} else {
			Camera.main.orthographicSize = initSize;
		}
	}

	void LateUpdate () {

		if (follow) {
			m_transform.position = new Vector3 (player.position.x, player.position.y, m_transform.position.z);
		}
	}
}
