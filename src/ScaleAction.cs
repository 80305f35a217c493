/*
 * Pulses an object's scale on X, Y or both between its starting size and scaleTo, at a constant
 * rate chosen so one sweep takes scaleTime seconds. Each reversal at either end counts one off
 * times, where -1 means endless. When the count ends, with restore set, X and Y are both set back
 * to the start size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleAction : MonoBehaviour {

	public float scaleTime = 1;
	public float scaleTo = 1.5f;
	public int times = 0;
	public bool restore = true;
	public bool isScaleX = true;
	public bool isScaleY = true;

	float initScale;
	float scaleSpeed;

	void Start () {
		// With the default times of 0, the object stays at rest until SetScaleInfo is called with
		// a count.
		SetScaleInfo (scaleTime, scaleTo, times, restore, isScaleX, isScaleY);
	}

	public void SetScaleInfo(float _scaleTime, float _scaleTo, int _times = -1, bool _restore = true, bool _isScaleX = true, bool _isScaleY = true){

		scaleTime = _scaleTime;
		scaleTo = _scaleTo;
		times = _times;
		restore = _restore;

		isScaleX = _isScaleX;
		isScaleY = _isScaleY;
		
		// The start size is read from X, or from Y when X is not scaled. The rate's sign points
		// toward scaleTo; for example, going from 1 to 1.5 over 1 s gives 0.5 per second.
		initScale = isScaleX ? transform.localScale.x : transform.localScale.y;
		scaleSpeed = (scaleTo - initScale) / scaleTime;
	}

	void Update () {

		float currScale = isScaleX ? transform.localScale.x : transform.localScale.y;

		if (times > 0 || times == -1) {
	        float min = Mathf.Min(initScale, scaleTo);
	        float max = Mathf.Max(initScale, scaleTo);
			float currOpacity = Mathf.Clamp(currScale + Time.deltaTime * scaleSpeed, min, max);
			// Hitting either clamped end flips the direction and uses up one turn.
			if (currOpacity >= max || currOpacity <= min){
				scaleSpeed = -scaleSpeed;
				if(times > 0) times--;
			}
        
			float x = isScaleX ? currOpacity : transform.localScale.x;
			float y = isScaleY ? currOpacity : transform.localScale.y;
			// The Z scale is written as 1.
			transform.localScale = new Vector3(x, y, 1);
	
		} else if (restore && !Mathf.Approximately(currScale, initScale)){
			transform.localScale = new Vector3(initScale, initScale, 1);
		}
	}
}
