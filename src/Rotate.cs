/*
 * Spins this object about Z at rotateSpeed degrees per second, scaled by direction and
 * speedFactor. It runs for rotateTime seconds, or without end when forever is set. Once time runs
 * out, the start rotation is put back every frame.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	public int rotateSpeed = 60;
	public int direction = 1;

	public bool forever;
	public float rotateTime;
	public float speedFactor = 1;

	Transform m_transform;
	Vector3 oriLocalEulerAngles;

	void Start(){
		m_transform = transform;
		oriLocalEulerAngles = transform.localEulerAngles;
	}

	void Update () {

		if (rotateTime > 0 || forever) {		
			
			rotateTime -= Time.deltaTime;

			UpdateRotate (Time.deltaTime);

		}else{
			transform.localEulerAngles = oriLocalEulerAngles;
		}
	}

	public float GetRotateDegrees(float dt){
		// Returns the Z-angle change that UpdateRotate applies for dt. The value is negative for a
		// positive speed because the axis is Vector3.back.
		return -(rotateSpeed * direction * speedFactor * dt);
	}

	public void UpdateRotate(float dt){
		m_transform.Rotate (Vector3.back * rotateSpeed * direction * speedFactor * dt);
	}
}
