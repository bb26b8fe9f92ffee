using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel that slides up from 250 below and fades in, and slides down and fades out when hidden,
/// the way PanelGift does; PanelAbout, PanelRateGame and PanelShop are such panels.
/// </summary>
public class SlidePanel : MonoBehaviour {
	CanvasGroup myGroup;
	Canvas myCanvas;
	RectTransform myRT;
	public bool UIStatus;

	void Awake() {
		myRT = GetComponent<RectTransform>();
		myGroup = GetComponent<CanvasGroup>();
		myCanvas = GetComponent<Canvas>();
	}

	public void SetAlpha(float val) {
		myGroup.alpha = val;
	}

	public void OnAnimationFinish() {
		myCanvas.enabled = false;
	}

	public virtual void SetStatus(bool status) {
		UIStatus = status;
		LeanTween.cancel(gameObject);
		GetComponent<GraphicRaycaster>().enabled = status;
		if(status) {
			ColorScript.instance.SetColors();
			Camera.main.GetComponent<MainCamera>().SetTargetY(0);
			myRT.anchoredPosition = Vector2.up * -250;
			myGroup.alpha = 0;
			myCanvas.enabled = true;
			LeanTween.move(myRT, Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.5f).setEase(LeanTweenType.easeOutCubic);
			DataScript.panelCurrent = gameObject;
		}
		else {
			LeanTween.move(myRT, Vector3.down * 350, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
			DataScript.panelLast = gameObject;
		}
	}
}
