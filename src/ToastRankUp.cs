using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// Rank-up message (tag "ToastRankUp", built hidden) shown through MainCamera.ShowRankToast and
/// hidden after a few real seconds.
/// </summary>
public class ToastRankUp : MonoBehaviour {
	public GameObject text;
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
	/// intent is the new rank.
	/// </summary>
	public void SetText(string intent) {
		text.GetComponent<TextMeshProUGUI>().text = "<b>Rank up!</b>\n" + intent;

		LeanTween.cancel(gameObject);
		myCanvas.enabled = true;
		LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.25f).setIgnoreTimeScale(true);

		if(hide != null)
			StopCoroutine(hide);
		hide = Hide();
		StartCoroutine(hide);
	}

	IEnumerator Hide() {
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(4));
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
