using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buttons: the main menu's about button calls PanelMainMenu.SetStatus(false) and SetStatus(true);
/// the back key (MainCamera) closes it and shows the main menu; inside sit the ButtonCredits.
/// </summary>
public class PanelAbout : MonoBehaviour {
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

	public void SetStatus(bool status) {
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
