/*
 * Bounces a RectTransform's anchored position back and forth around its starting point, up to
 * offsetX and offsetY either side, reversing each axis at a limit. It runs every frame with no
 * end, and an axis with zero velocity stays still.
 */
using UnityEngine;

public class MoveLoopRect : MonoBehaviour {

	public RectTransform rectTrans;
	public float velocityX;
	public float offsetX;
	public float velocityY;
	public float offsetY;
	
	Vector2 oriPos;
	
	void Start () {
		oriPos = rectTrans.anchoredPosition;
	}
	
	void Update () {
		if(Mathf.Abs (velocityX) > 0){
			// Limits are relative to the position at Start. For example, start x 100 with offset
			// 20 gives a range of 80 to 120. Because the check comes before the move, a frame can
			// pass a limit by one step before the position is snapped back.
			if (rectTrans.anchoredPosition.x >= oriPos.x + offsetX) {
				rectTrans.anchoredPosition = new Vector2(oriPos.x + offsetX, rectTrans.anchoredPosition.y);
				velocityX = -velocityX;
			} else if (rectTrans.anchoredPosition.x <= oriPos.x - offsetX) {
				rectTrans.anchoredPosition = new Vector2(oriPos.x - offsetX, rectTrans.anchoredPosition.y);
				velocityX = -velocityX;
			}
			
			rectTrans.anchoredPosition += new Vector2(velocityX * Time.deltaTime, 0);
		}
		
		if(Mathf.Abs (velocityY) > 0){
			if (rectTrans.anchoredPosition.y >= oriPos.y + offsetY) {
				rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, oriPos.y + offsetY);
				velocityY = -velocityY;
			} else if (rectTrans.anchoredPosition.y <= oriPos.y - offsetY) {
				rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, oriPos.y - offsetY);
				velocityY = -velocityY;
			}
			
			rectTrans.anchoredPosition += new Vector2(0, velocityY * Time.deltaTime);
		}
	}
}
