using UnityEngine;

/// <summary>
/// Pop-out menu (extras, tag "PanelExtras"; Play Games, tag "PanelGPGS"), built closed (scale 0,
/// alpha 0). Its menu button calls SetPanel(true); MainCamera.CloseAllPanels calls SetPanel(false).
/// </summary>
public class PanelToggle : MonoBehaviour {
	public void SetPanel(bool status) {
		CanvasGroup myGroup = GetComponent<CanvasGroup>();
		LeanTween.cancel(gameObject);
		myGroup.interactable = status;
		LeanTween.scale(gameObject, status ? Vector3.one : Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
		LeanTween.value(gameObject, myGroup.alpha, status ? 1 : 0, 0.2f).setIgnoreTimeScale(true).setOnUpdate((float val) => {
			myGroup.alpha = val;
		});
	}
}
