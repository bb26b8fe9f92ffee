using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buttons: "yes" calls Answer(true), "no" calls Answer(false); MainCamera.Start opens it once after
/// four rounds and the back key closes it as a "no". Closing returns to the main menu.
/// </summary>
public class PanelRateGame : MonoBehaviour {
	CanvasGroup myGroup;
	Canvas myCanvas;
	RectTransform myRT;
	public bool UIStatus, reset, userLikesTheGame;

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

	public void Answer(bool likes) {
		userLikesTheGame = likes;
		reset = true;
		SetStatus(false);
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
			Camera.main.GetComponent<MainCamera>().Blur(true);
		}
		else {
			Camera.main.GetComponent<MainCamera>().Blur(false);
			LeanTween.move(myRT, Vector3.down * 350, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
			DataScript.panelLast = gameObject;
			// A player who likes the game is sent to its store page; reset (an answer or the back
			// key) clears the answer and goes back to the main menu.
			if(userLikesTheGame) {
				Application.OpenURL("market://details?id=com.examplestudio.soar");
				DataScript.reviewed = true;
				DataScript.instance.Save();
			}
			if(reset) {
				reset = false;
				userLikesTheGame = false;
				PanelMainMenu.instance.SetStatus(true);
			}
		}
	}
}
