/*
 * Fades in up to tokensNum token images, taken from the end of m_tokenObjs, pops in the "+count"
 * text, then flies the tokens one after another toward endPosition. Callers must set the public
 * fields before Start runs, because Start reads them right away. tokenArrivedCallback fires when
 * the first token reaches the target. finishedCallback fires at most once, after the final token
 * lands, and then the object destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/**
 * 这个组件用在获取金币弹出界面时，控制显示在界面上的图标，图标以淡入的方式显示，
 * 并且会携带显示钱数的文本。在金币图标显示完毕后，会有一个飞行动作，飞到指定的目标位置
 */

public class TokensFlyBehaviour : MonoBehaviour {
	[SerializeField]
	GameObject[] m_tokenObjs;
	[SerializeField]
	Text m_tokensNumText;
	[SerializeField]
	GameObject m_contentObj;

	public FinishedCallback finishedCallback;
	public TokenArrivedCallback tokenArrivedCallback;
	[HideInInspector]
	public Vector3 startPosition = Vector3.zero;
	[HideInInspector]
	public Sprite tokenSprite;
	[HideInInspector]
	public int tokensNum;
	[HideInInspector]
	public Vector3 endPosition;
	[HideInInspector]
	public Vector2 endRectTransformSize;

	void Start () {
        this.m_contentObj.transform.position = startPosition;
        this.m_tokensNumText.text = "+" + this.tokensNum;
        this.m_tokensNumText.gameObject.SetActive(false);
		for (int i = 0; i != this.m_tokenObjs.Length; ++i) {
			GameObject tMe = this.m_tokenObjs [i];
			tMe.SetActive (false);
		}
		this.ShowTokensAnimated ();
	}

	void ShowTokensAnimated() {
		// With zero tokens there is nothing to animate, so the caller is notified and the object
		// is removed at once.
		if (this.tokensNum == 0) {
			if(finishedCallback!=null) {
				finishedCallback();
				finishedCallback = null;
			}
			Destroy(this.gameObject);
			return;
		}
		int tokenObjsNum = this.m_tokenObjs.Length;
		// Example: with 10 token objects and tokensNum 3, usedTokens is 3 and startTokenIndex is
		// 7, so indices 7 to 9 are used.
		int usedTokens = Mathf.Min (tokenObjsNum, this.tokensNum);
		int startTokenIndex = tokenObjsNum - usedTokens;
		for (int i = 0; i != usedTokens; ++i) {
			GameObject tMe = this.m_tokenObjs [i + startTokenIndex];
			tMe.SetActive (true);
			UnityEngine.UI.Image tokenImage = tMe.GetComponent<UnityEngine.UI.Image>();
			if (this.tokenSprite != null) {
				tokenImage.sprite = this.tokenSprite;
			}
			tokenImage.color = new Color (1f, 1f, 1f, 0f);
			Tweener tCurValTweener = DOTween.To ((float val) => {
				tokenImage.color = new Color (1f, 1f, 1f, val);
			}, 0f, 1f, 0.3f).SetDelay (i * 0.02f);
			// The final token has the longest fade delay, so its completion starts the flight.
			// Invoke works by method name, so renaming FlyTokensAnimated would silently break the
			// flight.
			if (i == usedTokens - 1) {
				tCurValTweener.OnComplete (() => {
					Invoke("FlyTokensAnimated", 0.01f);
				});
			}
		}
		this.m_tokensNumText.gameObject.SetActive (true);
		// Vector3.forward is (0,0,1), which collapses x and y so the text is invisible before it
		// scales up to one.
		this.m_tokensNumText.transform.localScale = Vector3.forward;
		this.m_tokensNumText.transform.DOScale (Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.05f);
	}

	void FlyTokensAnimated() {
		UIMgr.Current.PlaySound(ResMgr.S.GetSoundCoinin());
		int tokenObjsNum = this.m_tokenObjs.Length;
		int usedTokens = Mathf.Min (tokenObjsNum, this.tokensNum);
		int startTokenIndex = tokenObjsNum - usedTokens;
		// The delay grows as i decreases, so index Length-1 leaves first and startTokenIndex
		// leaves last.
		for (int i = this.m_tokenObjs.Length - 1; i >= startTokenIndex; i--) {
			GameObject tokenObj = this.m_tokenObjs[i];
			Vector3 originalPosition = tokenObj.transform.position;
			Vector2 originalSize = tokenObj.GetComponent<RectTransform>().rect.size;
			// These locals are copied per iteration so each closure keeps its own values.
			int currentIndex = i;
			int startTokenIndexCopy = startTokenIndex;
			float tokenFlyInterval = 0.035f;
			DOTween.To ((float val) => {
				tokenObj.transform.position = Vector3.LerpUnclamped(originalPosition, this.endPosition, val);
				if (this.endRectTransformSize != Vector2.zero) {
					tokenObj.GetComponent<RectTransform>().sizeDelta = Vector2.LerpUnclamped (originalSize, this.endRectTransformSize, val);
				}
				// remainDuration is the gap until the final token arrives. For example, 3 tokens
				// give 0.035 × 2 = 0.07 seconds.
				if (val == 1 && currentIndex == this.m_tokenObjs.Length - 1) {
					if(tokenArrivedCallback != null) {
						tokenArrivedCallback(tokenFlyInterval * (usedTokens - 1));
					}
				}
			}, 0f, 1f, 0.4f).SetEase(Ease.InBack).SetDelay((this.m_tokenObjs.Length - 1 - i) * tokenFlyInterval).OnComplete (() => {
				tokenObj.SetActive(false);
				// startTokenIndex has the largest delay, so its completion means every token has
				// landed.
				if (currentIndex == startTokenIndexCopy) {
                    //animation finished
                    if (finishedCallback != null)
                    {
                        finishedCallback();
                        finishedCallback = null;
                    }
					Destroy(this.gameObject);
				}
			});
		}
		this.m_tokensNumText.transform.DOScale (Vector3.forward, 0.3f).SetEase(Ease.InBack).SetDelay(0.1f);
	}

	public delegate void FinishedCallback();
	public delegate void TokenArrivedCallback(float remainDuration);
}
