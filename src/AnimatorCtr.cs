/*
 * Runs an Animator in timed bursts. After delay seconds it is switched on for duration seconds,
 * then off for interval seconds, and this repeats while the component stays enabled. Execute and
 * StopExe schedule each other through Invoke, and disabling cancels both pending calls.
 */
using UnityEngine;

public class AnimatorCtr : MonoBehaviour {

	public float delay;
	public float duration = 0.3f;
	public float interval = 3;
	public Animator animator;

	public bool resetScaleWhenStop;
	public bool resetRotationWhenStop;
	Vector3 localScale;
	Vector3 localEulerAngles;

	void Awake () {
		if (null == animator) {
			animator = GetComponent<Animator>();	
		}
	}

	void OnEnable(){
		if(null != animator){
			animator.enabled = false;
			Invoke("Execute", delay);
		}
	}

    void OnDisable(){
        if (null != animator)
        {
			animator.enabled = false;
		}

		CancelInvoke("Execute");
		CancelInvoke("StopExe");
	}

	void Execute(){
        if (enabled)
        {
            // Captures the pose just before each burst, so StopExe can put scale or rotation back
            // when the matching reset flag is set.
            localScale = transform.localScale;
            localEulerAngles = transform.localEulerAngles;
            animator.enabled = true;
            Invoke("StopExe", duration);
        }
    }

	void StopExe(){
		animator.enabled = false;

		if(resetScaleWhenStop){
			transform.localScale = localScale;
		}

		if(resetRotationWhenStop){
			transform.localEulerAngles = localEulerAngles;
		}

		Invoke("Execute", interval);
	}
}
