/*
 * Shows and hides the pause dialog: scaling it between 0.7 and full size, fading it, and blurring
 * the camera behind it. The dialog text asks about going back, with progress lost, or quitting,
 * with progress saved, depending on PanelInGame.tapped. Every tween ignores the time scale, so the
 * panel animates while the game clock is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelPauseGame: MonoBehaviour {
	
	Canvas myCanvas;
	CanvasGroup myGroup;
	public bool paused, UIStatus;
	public GameObject dialog,
		quitText;
	sbyte lastDialogIndex;

	void Awake ()
	{
		myGroup = GetComponent<CanvasGroup>();
		myCanvas = GetComponent<Canvas>();
	}

	public void SetAlpha (float val)
	{
		myGroup.alpha = val;
	}

	public void OnAnimationFinish()
	{
		myCanvas.enabled = false;
		GetComponent<GraphicRaycaster>().enabled = false;
	}

	/// <summary>
	/// paused and UIStatus always take the same value. Hiding also returns the in-game panel to Y 0
	/// when a round is still running.
	/// </summary>
	public void SetStatus (bool status)
	{
		UIStatus = status;
		paused = status;

		LeanTween.cancel(gameObject);

		if (status)
		{
			Camera.main.GetComponent<MainCamera>().ClearToast();

			Camera.main.GetComponent<MainCamera>().SetTargetY(0);

			if (PanelInGame.tapped)
			{
				quitText.GetComponent<TextMeshProUGUI>().text = "Sure you want to <b>go back?</b>\n<size=25><color=#FFF9ebB0>You will lose your progress for this round.</color></size>";
			}
			else
			{
				// Only for the quit text: the dialog is re-centred at full scale in case an
				// earlier use moved or scaled it.
				dialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
				dialog.transform.localScale = Vector3.one;
				quitText.GetComponent<TextMeshProUGUI>().text = "Sure you want to <b>quit?</b>\n<size=25><color=#FFF9ebB0>Your progress will be saved.</color></size>";
			}

			ColorScript.instance.SetColors();

			transform.localScale = 0.70f * Vector3.one;
			myCanvas.enabled = true;
			GetComponent<GraphicRaycaster>().enabled = true;

			LeanTween.scale(gameObject, Vector3.one, 0.65f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.65f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
			Camera.main.GetComponent<MainCamera>().Blur(true);

			DataScript.panelCurrent = gameObject;
		}
		else
		{
			Camera.main.GetComponent<MainCamera>().Blur(false);
			GetComponent<GraphicRaycaster>().enabled = false;

			LeanTween.scale(gameObject, 0.70f * Vector3.one, 0.65f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
			// The canvas and raycaster are switched off only after the fade completes; the
			// raycaster is disabled at once above.
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.65f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish).setIgnoreTimeScale(true);

			if (PanelInGame.instance.UIStatus && PanelInGame.gameOver == false)
				PanelInGame.instance.TweenToPosY(0);

			DataScript.panelLast = gameObject;
		}
	}
}
