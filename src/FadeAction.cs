/*
 * Pulses the opacity of sprites, text meshes, UI texts and images on this object, and on its
 * children when fadeChild is set, between minOpacity and maxOpacity. Awake gathers the targets and
 * Start computes the fade rate and arms a delayed start. Update then reads the alpha of the first
 * gathered target, steps it, and writes the result to every target. The pulse runs while fading is
 * set, for a counted number of turns, or without end when times is -1. After that, with restore
 * set, each target is put back to the alpha seen at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeAction : MonoBehaviour {
	
	/// <summary>
	/// Number of turns left at either end of the range; -1 means no limit, and 0 stops the pulse
	/// unless fading is set.
	/// </summary>
	public int times;
	public bool fading;

	public float minOpacity;
	public float startDelay;
	public bool  fadeChild = true;
	public float fadeTime = 1;
	public float maxOpacity = 1;
	public bool  restore = true;
	
	List<SpriteRenderer> srList = new List<SpriteRenderer>();
	List<TextMesh> tmList = new List<TextMesh>();
	List<Text> txList = new List<Text>();
	List<Image> imgList = new List<Image>();

	bool isStart;
	/// <summary>
	/// Alpha read at Start from the first target, used as the restore value once the pulse ends.
	/// </summary>
	float oldAlpha = 1;
	float fadeSpeed;

	void Awake(){
		var sr = gameObject.GetComponent<SpriteRenderer>();
		if(sr != null) srList.Add(sr);
		if(fadeChild){
			// The true argument makes inactive children count as well.
			var srs = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
			for(int i = 0; i < srs.Length; i++)	srList.Add(srs[i]);
		}
		
		var tm = gameObject.GetComponent<TextMesh>();
		if(tm != null) tmList.Add(tm);
		if(fadeChild){
			var tms = gameObject.GetComponentsInChildren<TextMesh>(true);
			for(int i = 0; i < tms.Length; i++) tmList.Add(tms[i]);
		}

		var tx = gameObject.GetComponent<Text>();
		if(tx != null) txList.Add(tx);
		if(fadeChild){
			var txs = gameObject.GetComponentsInChildren<Text>(true);
			for(int i = 0; i < txs.Length; i++)	txList.Add(txs[i]);
		}

		var img = gameObject.GetComponent<Image>();
		if(img != null) imgList.Add(img);
		if(fadeChild){
			var imgs = gameObject.GetComponentsInChildren<Image>(true);
			for(int i = 0; i < imgs.Length; i++) imgList.Add(imgs[i]);
		}
	}
	
	void Start () {
		SetFadeSpeed();

		StartCoroutine (_SetStart ());

		if (srList.Count > 0) {
			// Targets are checked in the order sprites, text meshes, texts, images, and the same
			// order is used in Update.
			oldAlpha = srList[0].color.a;
		}else if(tmList.Count > 0)	{
			oldAlpha = tmList[0].color.a;	
		}else if(txList.Count > 0){
			oldAlpha = txList[0].color.a;		
		}else if(imgList.Count > 0){
			oldAlpha = imgList[0].color.a;		
		}

	}

	public void SetFadeSpeed(){
		// Rate in alpha per second. With min 0, max 1 and fadeTime 1 it is 1, so one sweep takes a
		// second. Calling this again resets the sign to rising and picks up changed fields.
		fadeSpeed = (maxOpacity - minOpacity) / fadeTime;
	}
	
	IEnumerator _SetStart(){
		yield return new WaitForSeconds (startDelay);
		isStart = true;
	}
	
	void Update () {
		
		if(!isStart) return;

		if (fading || times > 0 || times == -1) {
			
			// Only the first target's alpha drives the step; every other target just takes the
			// same value.
			float currAlpha = 1;
			if (srList.Count > 0) {
				currAlpha = srList[0].color.a;
			} else if(tmList.Count > 0){
				currAlpha = tmList[0].color.a;
			}else if(txList.Count > 0){
				currAlpha = txList[0].color.a;
			}else if(imgList.Count > 0){
				currAlpha = imgList[0].color.a;
			}

			// Clamping and then testing both bounds reverses direction on the frame an end is
			// reached. For example, alpha 0.98 with rate 1 over a 0.05 s frame gives 1.03, clamped
			// to 1, so the rate turns negative and times drops by one.
			float currOpacity = Mathf.Clamp(currAlpha + Time.deltaTime * fadeSpeed, minOpacity, maxOpacity);
			if (currOpacity >= maxOpacity || currOpacity <= minOpacity){
				fadeSpeed = -fadeSpeed;
				if(times > 0) times--;
			}

			for (int i = 0; i < srList.Count; i++) {
				SpriteRenderer sr = srList[i];
				sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, currOpacity);
			}
			
			for (int i = 0; i < tmList.Count; i++) {
				TextMesh tm = tmList[i];
				tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, currOpacity);
			}

			for (int i = 0; i < txList.Count; i++) {
				Text tx = txList[i];
				tx.color = new Color(tx.color.r, tx.color.g, tx.color.b, currOpacity);
			}

			for (int i = 0; i < imgList.Count; i++) {
				Image img = imgList[i];
				img.color = new Color(img.color.r, img.color.g, img.color.b, currOpacity);
			}
		}else if (restore){
			
			for (int i = 0; i < srList.Count; i++) {
				SpriteRenderer sr = srList[i];
				// Compares against the Start alpha so a color is reassigned only when it differs.
				if (sr.color.a != oldAlpha) {
					sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, oldAlpha);
				}
			}
			
			for (int i = 0; i < tmList.Count; i++) {
				TextMesh tm = tmList[i];
				if (tm.color.a != oldAlpha) {
					tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, oldAlpha);
				}
			}

			for (int i = 0; i < txList.Count; i++) {
				Text tx = txList[i];
				if (tx.color.a != oldAlpha) {
					tx.color = new Color(tx.color.r, tx.color.g, tx.color.b, oldAlpha);
				}
			}
			
			for (int i = 0; i < imgList.Count; i++) {
				Image img = imgList[i];
				if (img.color.a != oldAlpha) {
					img.color = new Color(img.color.r, img.color.g, img.color.b, oldAlpha);
				}
			}
		}
	}
}
