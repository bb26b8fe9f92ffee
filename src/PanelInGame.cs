using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The in-game panel: shown with the leaf active and the camera at play height. tapped: a round
/// runs; gameOver: it has ended and the game-over view (results, restart, home) shows.
/// </summary>
public class PanelInGame : MonoBehaviour {
	// Scene buttons: the main menu's play button calls PanelMainMenu.SetStatus(false), then PanelInGame.SetStatus(true) and Tapped(); the game-over view's restart button calls PanelInGame.Tapped() and its home button MainCamera.BackToMainMenu().

	public static PanelInGame instance;
	public static bool gameOver, tapped;
	public bool UIStatus;
	public GameObject leaf;
	public GameObject gameOverView, resultsText;
	public GameObject coinIndicator;
	// The game-over view's OfferBanners, in ButtonBonus order (2 follow, 3 like, 4 review).
	public GameObject[] offerBanners;

	Canvas myCanvas;
	CanvasGroup myGroup;
	RectTransform myRT;

	void Awake() {
		instance = this;
		gameOver = false;
		tapped = false;
		myCanvas = GetComponent<Canvas>();
		myGroup = GetComponent<CanvasGroup>();
		myRT = GetComponent<RectTransform>();
		gameOverView.SetActive(false);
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
		if (status) {
			leaf.SetActive(true);
			Camera.main.GetComponent<MainCamera>().SetTargetY(0);
			gameOverView.SetActive(gameOver);
			myCanvas.enabled = true;
			GetComponent<GraphicRaycaster>().enabled = true;
			TweenToPosY(0);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.5f).setEase(LeanTweenType.easeOutCubic);
			DataScript.panelCurrent = gameObject;
			DataScript.panelCurrentRoot = gameObject;
			if (coinIndicator)
				DataScript.currentCoinIndicator = coinIndicator;
		} else {
			GetComponent<GraphicRaycaster>().enabled = false;
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
			DataScript.panelLast = gameObject;
		}
	}

	/// <summary>
	/// Slides the panel to y (0 in play, -200 out of the way); it also runs while paused.
	/// </summary>
	public void TweenToPosY(float y) {
		LeanTween.moveY(myRT, y, 0.5f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
	}

	/// <summary>
	/// Starts a round, or after a game over starts the next one; shows the panel if it is hidden
	/// (a restart from the shop).
	/// </summary>
	public void Tapped() {
		if (gameOver) {
			leaf.GetComponent<Leaf>().Reset();
			gameOverView.SetActive(false);
			gameOver = false;
		}
		tapped = true;
		leaf.SetActive(true);
		if (!UIStatus)
			SetStatus(true);
		DataScript.gameStatus = DataScript.GameStatus.PlayingSinglePlayerGame;
		DataScript.patternUnderway = -1;
		DataScript.patternExecuteScore = 0;
		DataScript.additivePatternInterval = 0;
	}

	/// <summary>
	/// The game-over view with this round's score and the best one.
	/// </summary>
	public void ShowResults(int score, GameObject killer) {
		Circle circle = killer.GetComponent<Circle>();
		bool missed = circle && (circle.type == 0 || circle.type == 3);
		resultsText.GetComponent<TextMeshProUGUI>().text = "Score <b>" + score + "</b>\nBest <b>" + DataScript.highScore + "</b>" + (missed ? "\nYou missed one!" : string.Empty);
		// Offers already taken are left out, as the earn-bonus panel leaves out its tiles.
		if (DataScript.followedOnTwitter)
			offerBanners[2].SetActive(false);
		if (DataScript.likedOnFacebook)
			offerBanners[3].SetActive(false);
		if (DataScript.reviewed)
			offerBanners[4].SetActive(false);
		gameOverView.SetActive(true);
	}
}
