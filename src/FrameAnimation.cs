/*
 * Cycles a SpriteRenderer through sprites, one frame every interval seconds. times counts whole
 * loops and drops by one each time the index wraps to 0. A value of -1 loops forever, and at 0 the
 * first sprite is shown.
 */
using UnityEngine;

public class FrameAnimation : MonoBehaviour {

	public Sprite[] sprites;
	public float interval = 0.1f;
	public int times = 0;

	float timer;
	int frameNO;

	SpriteRenderer sr;

	void Awake(){
		sr = gameObject.GetComponent<SpriteRenderer>();
	}

	void Start () {
		sr.sprite = sprites [frameNO];
	}

	void Update () {
		
		if (times > 0 || times == -1) {
			
			timer += Time.deltaTime;
			
			if (timer >= interval) {
				timer = 0;
				frameNO = (frameNO + 1) % sprites.Length;
				sr.sprite = sprites [frameNO];

				if(times > 0 && frameNO == 0){
					times--;
				}
			}
			
		}else{
			frameNO = 0;
			sr.sprite = sprites [0];
		}
	}
}
