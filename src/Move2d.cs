/*
 * Moves an object in local space, at constant speed, from where it is at Start to the point to
 * over duration seconds. It then places the object exactly at to and removes this component.
 */
using UnityEngine;

public class Move2d : MonoBehaviour {

	public Vector2 to;
	public float duration;
	private Vector2 units;
	
	private bool stopped;
	
	float delta;
	
	private Transform m_transform;
	
	void Start () {
		m_transform = transform;
		// Step per second on each axis. For example, moving from (0,0) to (4,2) over 2 s gives
		// (2,1).
		units.x = (to.x - m_transform.localPosition.x) / duration;
		units.y = (to.y - m_transform.localPosition.y) / duration;
	}
	
	void Stop () {
		delta = 0;
		stopped = true;
		m_transform.localPosition = new Vector3(to.x, to.y, m_transform.localPosition.z);
		Destroy(this);
	}
	
	void Update () {
		
		if(!stopped){
			delta += Time.deltaTime;
			// Approximately catches a total time that matches duration only within float error.
			if(delta > duration || Mathf.Approximately(delta, duration)){
				Stop();
			}else{

				float x = m_transform.localPosition.x + units.x * Time.deltaTime;
				float y = m_transform.localPosition.y + units.y * Time.deltaTime;

				m_transform.localPosition = new Vector3(x, y, m_transform.localPosition.z);
			}
		}
	}
}
