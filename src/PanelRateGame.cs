using UnityEngine;

/// <summary>
/// Buttons: "yes" calls Answer(true), "no" calls Answer(false); MainCamera.Start opens it once after
/// four rounds and the back key closes it as a "no". Closing returns to the main menu.
/// </summary>
public class PanelRateGame : SlidePanel {
	public bool reset, userLikesTheGame;

	public void Answer(bool likes) {
		userLikesTheGame = likes;
		reset = true;
		SetStatus(false);
	}

	public override void SetStatus(bool status) {
		base.SetStatus(status);
		Camera.main.GetComponent<MainCamera>().Blur(status);
		if(!status) {
			// A player who likes the game is sent to its store page through the earn-bonus panel's
			// review tile (5); reset (an answer or the back key) clears the answer and goes back to
			// the main menu.
			if(userLikesTheGame)
				Camera.main.GetComponent<MainCamera>().scriptPanelEarnBonus.bonuses[5].GetComponent<ButtonEarnCoin>().OnClick("review");
			if(reset) {
				reset = false;
				userLikesTheGame = false;
				PanelMainMenu.instance.SetStatus(true);
			}
		}
	}
}
