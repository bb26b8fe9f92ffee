using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Buttons: the main menu's (and game over's) shop button calls PanelMainMenu.SetStatus(false) (or
/// PanelInGame's hide) and SetStatus(true); inside, ButtonBonus 7 (trial), 8 (buy or select) and
/// 9 (prize, under an OfferBanner) call ButtonBonus.OnClick; the back key closes it.
/// </summary>
public class PanelShop : MonoBehaviour {
	CanvasGroup myGroup;
	Canvas myCanvas;
	RectTransform myRT;
	public GameObject buttonTrial, buttonBuy, buttonPrize, trialBird, skinScrollPanel, coinIndicator;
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

	/// <summary>
	/// Trial only for a locked bird; the buy button shows the price, or SELECT once the bird is
	/// owned; the prize only while the completed objective's prize is uncollected.
	/// </summary>
	public void SetButtons() {
		sbyte id = trialBird.GetComponent<BirdTrial>().currentID;
		DataScript.Bird bird = DataScript.instance.birds[0];
		foreach(DataScript.Bird b in DataScript.instance.birds) {
			if(b.id == id)
				bird = b;
		}

		buttonTrial.GetComponent<Button>().interactable = !bird.unlocked;
		buttonTrial.GetComponent<ButtonBonus>().SetState(!bird.unlocked);

		ButtonBonus buy = buttonBuy.GetComponent<ButtonBonus>();
		buy.coinImage.SetActive(bird.price > 0);
		buy.text.GetComponent<TextMeshProUGUI>().text = bird.price > 0 ? bird.price.ToString("N0") : "FREE";
		if(bird.unlocked)
			buy.SetButton(id);

		bool prize = DataScript.instance.currentObjective.completed && !DataScript.instance.currentObjective.prizeCollected;
		buttonPrize.GetComponent<Button>().interactable = prize;
		buttonPrize.GetComponent<ButtonBonus>().SetState(prize);
	}

	public void SetStatus(bool status) {
		UIStatus = status;
		LeanTween.cancel(gameObject);
		GetComponent<GraphicRaycaster>().enabled = status;
		if(status) {
			trialBird.GetComponent<BirdTrial>().Pick();
			// A prize banner dismissed after collecting comes back for the next objective.
			buttonPrize.transform.parent.gameObject.SetActive(true);
			SetButtons();
			skinScrollPanel.GetComponent<SkinScrollPanel>().CheckSkinInfo();
			ColorScript.instance.SetColors();
			Camera.main.GetComponent<MainCamera>().SetTargetY(0);
			myRT.anchoredPosition = Vector2.up * -250;
			myGroup.alpha = 0;
			myCanvas.enabled = true;
			LeanTween.move(myRT, Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.5f).setEase(LeanTweenType.easeOutCubic);
			DataScript.panelCurrent = gameObject;
			DataScript.currentCoinIndicator = coinIndicator;
		}
		else {
			LeanTween.move(myRT, Vector3.down * 350, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
			DataScript.panelLast = gameObject;
		}
	}
}
