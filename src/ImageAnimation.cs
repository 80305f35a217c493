/*
 * Cycles a UI Image through sprites, one frame per interval, running backward when revert is set.
 * Reaching the last frame in the playing direction counts one play off times, where -1 means
 * endless. When delays is positive, the image holds on that frame for that many seconds before
 * going on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour {

	public Sprite[] sprites;
	public float interval = 0.1f;
	public int times = -1;
	public float delays = 0;
	public bool revert = false;

	float timer;
	float dt;
	int frameNO;

	Image img;

	void Awake(){
		img = gameObject.GetComponent<Image>();
	}

	void Start () {
		img.sprite = sprites [frameNO];
	}

	void Update () {

		if (dt > 0) {
			dt -= Time.deltaTime;
			return;
		}

		if (times > 0 || times == -1) {
			
			timer += Time.deltaTime;
			
			if (timer >= interval) {
				timer = 0;
				// Adding sprites.Length keeps the index from going negative when running backward.
				// With 4 sprites, frame 0 becomes (0 + 4 - 1) % 4 = 3.
				frameNO = (frameNO + sprites.Length + (revert ? -1 : 1)) % sprites.Length;
				img.sprite = sprites [frameNO];

				if (delays > 0){
					if((revert && frameNO == 0) || (!revert && frameNO == sprites.Length - 1)){
						dt = delays;
					}
				}
				
				if (times > 0){
					if((revert && frameNO == 0) || (!revert && frameNO == sprites.Length - 1)){
						times--;
					}
				}
			}
		}
	}
}
