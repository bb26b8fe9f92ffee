using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

/// <summary>
/// Short message (tag "Toast", built hidden) shown through MainCamera.ShowToast and hidden after a
/// few real seconds; an unlocked bird is shown beside it.
/// </summary>
public class Toast : MonoBehaviour {
	public GameObject text, bird;
	Canvas myCanvas;
	CanvasGroup myGroup;
	IEnumerator hide;

	void Awake() {
		myCanvas = GetComponent<Canvas>();
		myGroup = GetComponent<CanvasGroup>();
	}

	public void SetAlpha(float val) {
		myGroup.alpha = val;
	}

	/// <summary>
	/// intent 0 is a plain notice; any other intent (unlocks, objectives) stays up longer.
	/// </summary>
	public void SetText(string message, int intent, sbyte unlockedBirdIndex) {
		text.GetComponent<TextMeshProUGUI>().text = message;
		bird.SetActive(unlockedBirdIndex != -1);
		if(unlockedBirdIndex != -1) {
			bird.GetComponent<Image>().sprite = DataScript.instance.birds[unlockedBirdIndex].bodySprite;
			bird.GetComponent<Image>().color = DataScript.instance.birds[unlockedBirdIndex].bodyColor;
		}

		LeanTween.cancel(gameObject);
		myCanvas.enabled = true;
		LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.25f).setIgnoreTimeScale(true);

		// A new message restarts the wait, so it always gets its full time.
		if(hide != null)
			StopCoroutine(hide);
		hide = Hide(intent == 0 ? 3 : 5);
		StartCoroutine(hide);
	}

	IEnumerator Hide(float secs) {
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(secs));
		ClearToast();
	}

	public void ClearToast() {
		if(hide != null)
			StopCoroutine(hide);
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.25f).setIgnoreTimeScale(true).setOnComplete(() => {
			myCanvas.enabled = false;
		});
	}
}
