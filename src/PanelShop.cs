using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Buttons: the main menu's (and game over's) shop button calls PanelMainMenu.SetStatus(false) (or
/// PanelInGame's hide) and SetStatus(true); inside, ButtonBonus 7 (trial), 8 (buy or select) and
/// 9 (prize, under an OfferBanner) call ButtonBonus.OnClick; the back key closes it.
/// </summary>
public class PanelShop : SlidePanel {
	public GameObject buttonTrial, buttonBuy, buttonPrize, trialBird, skinScrollPanel, coinIndicator;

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

	public override void SetStatus(bool status) {
		if(status) {
			trialBird.GetComponent<BirdTrial>().Pick();
			// A prize banner dismissed after collecting comes back for the next objective.
			buttonPrize.transform.parent.gameObject.SetActive(true);
			SetButtons();
			skinScrollPanel.GetComponent<SkinScrollPanel>().CheckSkinInfo();
		}
		base.SetStatus(status);
		if(status)
			DataScript.currentCoinIndicator = coinIndicator;
	}
}
