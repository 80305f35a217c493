/*
 * Bounces an object in local position between minX and maxX and between minY and maxY while timer
 * counts down, reversing each axis at its bounds. When timer runs out, and when the component is
 * destroyed, the object is put back at its position from Start.
 */
using UnityEngine;

public class MoveLoop : MonoBehaviour {

	public float velocityX;
	public float minX;
	public float maxX;

	public float velocityY;
	public float minY;
	public float maxY;

	public float timer;
	Vector3 oriPos;

	void Start () {
		oriPos= transform.localPosition;

		if(transform.parent != null){
			// Translate moves in world-sized steps, so scaling by the parent's scale makes
			// localPosition change at the configured velocity. With a parent scale of 2, a world
			// step of 2v is a local step of v.
			velocityX *= transform.parent.localScale.x;
			velocityY *= transform.parent.localScale.y;
		}
	}

	void Update () {
		if (timer > 0) {
			timer -= Time.deltaTime;

			if(Mathf.Abs (velocityX) > 0){
				// The bound is checked before the move, so a frame can carry the object one step
				// past a bound before it is snapped back and reversed.
				if (transform.localPosition.x >= maxX) {
					transform.localPosition = new Vector3(maxX, transform.localPosition.y, transform.localPosition.z);
					velocityX = -velocityX;
				} else if (transform.localPosition.x <= minX) {
					transform.localPosition = new Vector3(minX, transform.localPosition.y, transform.localPosition.z);
					velocityX = -velocityX;
				}

				transform.Translate (velocityX * Time.deltaTime, 0, 0);
			}

			if(Mathf.Abs (velocityY) > 0){
				if (transform.localPosition.y >= maxY) {
					transform.localPosition = new Vector3(transform.localPosition.x, maxY, transform.localPosition.z);
					velocityY = -velocityY;
				} else if (transform.localPosition.y <= minY) {
					transform.localPosition = new Vector3(transform.localPosition.x, minY, transform.localPosition.z);
					velocityY = -velocityY;
				}
				
				transform.Translate(0, velocityY * Time.deltaTime, 0);
			}
		} else {
			// A timer of zero or less holds the start position every frame.
			transform.localPosition = oriPos;
		}
	}

	void OnDestroy(){
		transform.localPosition = oriPos;
	}
}
