using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// The bird's speech bubble (child 0 is its text, child 1 the arrow Leaf places): after a delay it
/// pops up with text1, then text2 if there is one, then shrinks away.
/// </summary>
public class SpeechBubble : MonoBehaviour {
	TextMeshPro text;
	Vector3 orgScale;
	IEnumerator tweet;

	void Awake() {
		text = transform.GetChild(0).GetComponent<TextMeshPro>();
		orgScale = transform.localScale;
		transform.localScale = Vector3.zero;
		text.text = string.Empty;
	}

	public void Tweet(float delay, string text1, string text2) {
		gameObject.SetActive(true);
		if(tweet != null)
			StopCoroutine(tweet);
		tweet = TweetAsync(delay, text1, text2);
		StartCoroutine(tweet);
	}

	IEnumerator TweetAsync(float delay, string text1, string text2) {
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));
		Pop(text1);
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.5f));
		if(text2 != string.Empty) {
			Pop(text2);
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2f));
		}
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, Vector3.zero, 0.2f).setIgnoreTimeScale(true).setOnComplete(() => {
			text.text = string.Empty;
		});
	}

	void Pop(string line) {
		text.text = line;
		LeanTween.cancel(gameObject);
		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, orgScale, 0.25f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
	}
}
