/*
 * Turns an object about Y at constant speed, from its starting angle to targetAngleY over flipTime
 * seconds, in local or world space. SetFlipInfo records the start angle and speed and can be
 * called again to begin a new flip. Update steps the angle and clamps it at the target. Once the
 * target is reached, with restore set, it snaps back to the start angle and stops.
 */
using UnityEngine;

public class FlipAction : MonoBehaviour {

	public float flipTime = 1;
	public float targetAngleY;
	public bool restore = true;
	public bool isLocal = true;

	float initAngleY;
	float flipSpeed;
	bool canFlip = true;
	
	void Start () {
		SetFlipInfo(flipTime, targetAngleY, restore, isLocal);
	}
		
	public void SetFlipInfo(float _flipTime, float _targetAngleY, bool _restore = true, bool _isLocal = true){
		flipTime = _flipTime;
		targetAngleY = _targetAngleY;
		restore = _restore;
		isLocal = _isLocal;

		initAngleY = isLocal ? transform.localEulerAngles.y : transform.eulerAngles.y;
		flipSpeed = (targetAngleY - initAngleY) / flipTime;
		canFlip = true;
	}

	void Update () {

		float y = isLocal ? transform.localEulerAngles.y : transform.eulerAngles.y;

		// The product is positive only while the target still lies ahead in the direction of
		// travel. For example, start 0, target 180 and time 1 give a speed of 180; at y 170, a 0.1
		// s frame would reach 188, which is clamped to 180.
		if (canFlip && flipSpeed * (targetAngleY - y) > 0) {
			float temp = y + Time.deltaTime * flipSpeed;
			if((temp - targetAngleY) * (targetAngleY - initAngleY) > 0){
				temp = targetAngleY;
			}

			if(isLocal){
				// Writing a fresh vector sets the X and Z rotation to zero.
				transform.localEulerAngles = new Vector3(0, temp, 0);
			}else{
				transform.eulerAngles = new Vector3(0, temp, 0);
			}

		} else if(restore && !Mathf.Approximately(y, initAngleY)){
			if(isLocal){
				transform.localEulerAngles = new Vector3(0, initAngleY, 0);
			}else{
				transform.eulerAngles = new Vector3(0, initAngleY, 0);
			}
			canFlip = false;
		}

	}
}
