/*
 * Drives the main camera and the menu flow around it: it pans and zooms between menu and play
 * heights, drifts or hue-shifts the background colour, answers the back key by closing whichever
 * panel is open or pausing, and slows time to a near stop while paused. Awake caches the panel
 * scripts, and Start chooses the opening screen from the round count. Public calls such as
 * SetTargetY, TweenSize, Blur and the toast helpers are the entry points. Stored tween ids let
 * each new move, zoom or blur cancel the previous one first. limitPosX, the world x of the
 * screen's right edge, is recomputed after size changes and pushed to the leaf.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class MainCamera : MonoBehaviour {
	[HideInInspector]
	public GameObject myGradient;
	public GameObject myCanvas;
	public GameObject myEventSystem;
	public GameObject sunRays;

	public int target = 8;

	Blur myBlur;
	BlurEffect myBlurEffect;

	public GameObject particleCam;

	WaitForSeconds shortWait = new WaitForSeconds(0.2f);

	bool firstTweenDone;
	public bool paused;

	Camera myCamera;
	Transform myTransform;
	public GameObject cloudScreen;
	Transform cloudTransform;

	public Color targetColor;
	public float limitPosX;
	float shiftAmount;

	int moveTweenID, blurTweenID, volumeTweenID, waterTweenID, waterStaticTweenID, cameraSizeTweenID;
	sbyte randomPitchOffset;

	public GameObject panelPause;
	public GameObject panelRate;
	public GameObject panelShop;
	public GameObject panelAbout;
	public GameObject panelGift;
	public GameObject panelDailyBonus;
	public GameObject panelEarnBonus;
	public GameObject panelMainMenu;
	public GameObject panelInGame;
	public GameObject panelTutorial;
	
	public GameObject redCircle;
	public GameObject leaf;
	public GameObject water, waterStatic, ground;

	public PanelMainMenu scriptPanelMainMenu;
	public PanelRateGame scriptPanelRate;
	public PanelPauseGame scriptPanelPause;
	public PanelShop scriptPanelShop;
	public PanelAbout scriptPanelAbout;
	public PanelGift scriptPanelGift;
	public PanelDailyBonus scriptPanelDailyBonus;
	public PanelEarnBonus scriptPanelEarnBonus;
	public PanelInGame scriptPanelInGame;
	public PanelPhone scriptPanelTutorial;
	
	AudioSource aSource;
	
	public GameObject toast, rankToast, leaf360;
	
	void Awake() {
		// Without the shared data instance the Start scene is loaded, but the rest of Awake still
		// runs this frame.
		if(DataScript.instance == null) {
			Application.LoadLevel("Start");
		}
		
		scriptPanelPause = panelPause.GetComponent<PanelPauseGame>();
		scriptPanelRate = panelRate.GetComponent<PanelRateGame>();
		scriptPanelShop = panelShop.GetComponent<PanelShop>();
		scriptPanelAbout = panelAbout.GetComponent<PanelAbout>();
		scriptPanelGift = panelGift.GetComponent<PanelGift>();
		scriptPanelDailyBonus = panelDailyBonus.GetComponent<PanelDailyBonus>();
		scriptPanelEarnBonus = panelEarnBonus.GetComponent<PanelEarnBonus>();
		scriptPanelMainMenu = panelMainMenu.GetComponent<PanelMainMenu>();
		scriptPanelInGame = panelInGame.GetComponent<PanelInGame>();
		scriptPanelTutorial = panelTutorial.GetComponent<PanelPhone>();
		
		aSource = GetComponent<AudioSource>();

		cloudTransform = cloudScreen.transform;
		// Scaling by the canvas scale factor keeps the drag threshold at 15 canvas units; a factor
		// of 2 gives 30 pixels.
		myEventSystem.GetComponent<EventSystem>().pixelDragThreshold = Mathf.RoundToInt(15f * myCanvas.GetComponent<Canvas>().scaleFactor);
		sunRays.transform.localScale = Vector3.one * 2f;
	}

	void Start() {
		myTransform = transform;
		myTransform.position = new Vector3(0, 12, -10);
		myCamera = GetComponent<Camera>();

		leaf360 = GameObject.FindGameObjectWithTag("Leaf360");
		
		if(DataScript.supportsMobileBlur) {
			myBlur = GetComponent<Blur>();
		}
		else {
			myBlurEffect = GetComponent<BlurEffect>();
		}
		
		// After more than four rounds with no prior request the rate panel replaces the menu; on
		// round zero play starts at once at size 5 with firstTweenDone set, so the next SetTargetY
		// uses the 0.75 s transition with clouds and wind.
		if(DataScript.roundCount > 4 && DataScript.askedForRating == false) { //show review panel
			DataScript.askedForRating = true;

			// The save is skipped while a save or load is running, though askedForRating is
			// already set in memory.
			if(DataScript.saving == false && DataScript.loading == false) {
				GameObject.FindGameObjectWithTag("DataObject").GetComponent<DataScript>().Save();
			}

			scriptPanelMainMenu.SetStatus(false);
			panelRate.GetComponent<PanelRateGame>().SetStatus(true);
		}
		else if(DataScript.roundCount == 0) { //first time player starts
			firstTweenDone = true;
			scriptPanelInGame.Tapped();
			DataScript.gameStatus = DataScript.GameStatus.PlayingSinglePlayerGame;
			leaf.SetActive(true);
			Camera.main.GetComponent<MainCamera>().SetSizeImmediate(5f);
			scriptPanelInGame.SetStatus(true);
		}
		else {
			scriptPanelMainMenu.SetStatus(true);
		}

		limitPosX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, Camera.main.nearClipPlane)).x;

		waterTweenID = LeanTween.moveY(water, -5.05f, 1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1).id;
		waterStaticTweenID = LeanTween.moveY(waterStatic, -5.15f, 1.5f).setDelay(0.25f).setEase(LeanTweenType.easeInOutBack).setLoopPingPong(-1).id;
	}

	void Update() {
		// Only the amount used up this frame is added to hue, so over the whole decay the hue
		// turns by the starting value less the 0.05 left; from FastHueShift's 1.0, about 0.95 of a
		// full cycle. At 60 fps one step takes 1.0 to 0.975 and adds 0.025.
		if(shiftAmount > 0.05) {
			float lastShiftValue = shiftAmount;

			shiftAmount = Mathf.Lerp(shiftAmount, 0f, Time.deltaTime * 1.5f);

			lastShiftValue -= shiftAmount;

			HSBColor hsbOriginal = HSBColor.FromColor(myCamera.backgroundColor);
			hsbOriginal.h = (hsbOriginal.h + lastShiftValue) % 1f; //get a hue shifted copy of the color
			myCamera.backgroundColor = hsbOriginal.ToColor();
		}
		else if(Time.timeScale != 0) {
			myCamera.backgroundColor = Color.Lerp(myCamera.backgroundColor, targetColor, Time.deltaTime * 1.5f);
		}

		// Back is ignored during a camera move, and its pop sound plays only when not paused.
		// Branch order sets priority: shop, rate, about, gift, daily bonus, earn bonus,
		// multiplayer menu, rtmpState 1, game over, then pause; CloseAllPanels runs after any of
		// them.
		if(Input.GetKeyDown(KeyCode.Escape) && !LeanTween.isTweening(moveTweenID)) {
			if(paused == false) {
				GameObject.FindGameObjectWithTag("AudioSource").GetComponent<Sound>().PlayPopSound(-1);
			}

			if(scriptPanelShop.UIStatus) {
				panelShop.GetComponent<PanelShop>().SetStatus(false);
				DataScript.panelCurrentRoot.SendMessage("SetStatus", true);
			}
			else if(scriptPanelRate.UIStatus) {
				panelRate.GetComponent<PanelRateGame>().reset = true;
				panelRate.GetComponent<PanelRateGame>().userLikesTheGame = false;
				panelRate.GetComponent<PanelRateGame>().SetStatus(false);
			}
			else if(scriptPanelAbout.UIStatus) {
				panelAbout.GetComponent<PanelAbout>().SetStatus(false);
				panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
			}
			else if(scriptPanelGift.UIStatus) {
				panelGift.GetComponent<PanelGift>().SetStatus(false);
				panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
			}
			else if(scriptPanelDailyBonus.UIStatus) {
				panelDailyBonus.GetComponent<PanelDailyBonus>().SetStatus(false);
				panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
			}
			else if(scriptPanelEarnBonus.UIStatus) {
				// The last panel is captured before the earn-bonus panel closes, and that panel is
				// reopened afterwards.
				GameObject hold = DataScript.panelLast;
				panelEarnBonus.GetComponent<PanelEarnBonus>().SetStatus(false);
				hold.SendMessage("SetStatus", true);
			}
			else if(scriptPanelMainMenu.UIStatus && scriptPanelMainMenu.isSetForMultiplayer) {
				DataScript.instance.DisposeMatch();
			}
			else if(RTMPListener.rtmpState == 1) {
				DataScript.instance.DisposeMatch();
				ShowToast("You cancelled the process.");
			}
			else if(PanelInGame.gameOver) {
				BackToMainMenu();
			}
			else if(paused == false) {
				GameObject scoreText = GameObject.FindGameObjectWithTag("ScoreText");
				if(scoreText) {
					scoreText.GetComponent<TextMeshProUGUI>().enabled = false;
				}

				if(scriptPanelTutorial.showing) {
					panelTutorial.GetComponent<Canvas>().enabled = false;
				}

				panelPause.GetComponent<PanelPauseGame>().SetStatus(true);
				panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(false);
				PanelInGame.instance.TweenToPosY(-200);

				paused = true;
			}
			
			CloseAllPanels();
		}

		// Time.deltaTime shrinks with timeScale, so aiming below zero keeps the slowdown reaching
		// 0.05; from then on each frame sets the scale back to 0.00001 and keeps audio paused.
		if(paused && PanelInGame.tapped) {
			Time.timeScale = Mathf.Lerp(Time.timeScale, -0.5f, 5f * Time.deltaTime);
			
			if(Time.timeScale < 0.05) {
				AudioListener.pause = true;
				Time.timeScale = 0.00001f;
			}
		}
		else if(leaf == null) {
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Tween callback: volume is 1.25 times the tweened value and pitch rises with it, offset by
	/// randomPitchOffset × 0.02. With 0.5 and offset 0, volume is 0.625 and pitch 1.25; offsets
	/// from -5 to 11 shift pitch by -0.10 to +0.22.
	/// </summary>
	public void PlayWindSound(float targetVol) {
		aSource.volume = targetVol * 1.25f;
		aSource.pitch = randomPitchOffset * 0.02f + 0.75f + targetVol;
	}

	public void ReverseWindSound() {
		// Fades wind volume to zero over twice the transition speed: 1.5 s normally, 4 s before
		// the first transition.
		float speed = (firstTweenDone) ? 0.75f : 2f;

		volumeTweenID = LeanTween.value(gameObject, PlayWindSound, aSource.volume, 0f, speed * 2f).setEase(LeanTweenType.easeInOutQuad).id;
	}

	/// <summary>
	/// Zooms to size 5 and moves the camera to y = val. Speed is 2 s before the first call, 1.25 s
	/// on round zero with no previous panel, otherwise 0.75 s. Gradient, clouds and wind change
	/// only after the first transition and only when y differs.
	/// </summary>
	public void SetTargetY(int val) {
		LeanTween.cancel(cameraSizeTweenID);
		LeanTween.cancel(moveTweenID);

		// Nature sounds are on only when the target height is 0.
		Sound.instance.SetNatureSounds(val == 0);

		float speed = (firstTweenDone) ? 0.75f : 2f;
		if(DataScript.roundCount == 0 && DataScript.panelLast == null) {
			speed = 1.25f;
		}
		
		cameraSizeTweenID = LeanTween.value(gameObject, UpdateSize, myCamera.orthographicSize, 5f, speed).setEase(LeanTweenType.easeInOutQuad).id;
		
		moveTweenID = LeanTween.moveY(gameObject, (float)val, speed).setEase(LeanTweenType.easeInOutQuad).id;

		if(firstTweenDone) {
			// The moveY tween has not stepped yet, so this compares against the height before the
			// move; moving down counts as returning to the menu.
			if(myTransform.position.y != val) {
				int cloudTarget = -19; //zoom in camera
				Color targetGradientColor = ColorScript.instance.palettes[ColorScript.instance.index].gradientDifference;

				if(val < myTransform.position.y) { //zoom out for returning to menu
					myGradient.GetComponent<GradientBackground>().alpha = 0;
					myGradient.GetComponent<GradientBackground>().SetGradientColor(targetGradientColor, speed);
					
					sunRays.transform.localScale = Vector3.one;

					cloudTarget = 19; //zoom out camera
				}
				else {
					myGradient.GetComponent<SpriteRenderer>().enabled = true;
					myGradient.GetComponent<GradientBackground>().alpha = targetGradientColor.a;
					myGradient.GetComponent<GradientBackground>().SetGradientColor(targetGradientColor, speed);

					sunRays.transform.localScale = Vector3.one * 2;
				}
				
				LeanTween.moveLocal(cloudScreen, new Vector3(0, cloudTarget, 2), speed).setEase(LeanTweenType.easeInOutQuad);
				
				randomPitchOffset = (sbyte)Random.Range(-5, 12);
				// Wind swells to 0.5 over a fifth of the move time, then ReverseWindSound fades it
				// out.
				volumeTweenID = LeanTween.value(gameObject, PlayWindSound, aSource.volume, 0.5f, speed * 0.2f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(ReverseWindSound).id;
			}
		}
		
		firstTweenDone = true;
	}
	
	/// <summary>
	/// Per-step zoom callback: mist scales with size / 5, so size 5 gives scale 1 and size 6 gives
	/// 1.2.
	/// </summary>
	public void UpdateSize(float val) {
		myCamera.orthographicSize = val;

		limitPosX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, Camera.main.nearClipPlane)).x;
		if(leaf)
			leaf.GetComponent<Leaf>().limitPosX = limitPosX;

		GameObject[] mist = GameObject.FindGameObjectsWithTag("Mist");
		foreach(GameObject m in mist) {
			m.transform.localScale = Vector3.one * myCamera.orthographicSize / 5f;
		}
	}
	
	/// <summary>
	/// The ground and its collider jump to where they belong at the final size before the 1 s zoom
	/// starts; on completion limitPosX and mist are refreshed, and type 1 PlusTexts get a new
	/// anchor at 3% of screen width and 77.5% of height with z flattened to 0.
	/// </summary>
	public void TweenSize(float val) {
		LeanTween.cancel(cameraSizeTweenID);

		// For val 5.3 the child sits at local y 3 and the collider centre at y -(0.475 + 0.12) =
		// -0.595.
		ground.transform.position = Vector3.zero + Vector3.down * (ground.transform.localScale.y * 0.5f * 0.05f + val);
		ground.transform.GetChild(0).localPosition = Vector3.zero + Vector3.up * (val - 5) * 10;
		ground.transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>().center = -Vector2.up * (0.475f + (val - 5) / 2.5f);

		cameraSizeTweenID = LeanTween.value(gameObject, UpdateSize, myCamera.orthographicSize, val, 1f).setEase(LeanTweenType.easeOutQuart).setOnComplete(() => {
			limitPosX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, Camera.main.nearClipPlane)).x;
			if(leaf)
				leaf.GetComponent<Leaf>().limitPosX = limitPosX;
			
			GameObject[] miss = GameObject.FindGameObjectsWithTag("Mist");
			foreach(GameObject m in miss) {
				m.transform.localScale = Vector3.one * myCamera.orthographicSize / 5f;
			}
			
			GameObject[] plusTexts = GameObject.FindGameObjectsWithTag("PlusText");
			foreach(GameObject go in plusTexts) {
				if(go.GetComponent<TextMovement>().type == 1) {
					go.GetComponent<TextMovement>().orgPos = Camera.main.ScreenToWorldPoint((Vector2)new Vector2(Screen.width * 0.03f, Screen.height * 0.775f));
					go.GetComponent<TextMovement>().orgPos.z = 0;
				}
			}
		}).id;
	}

	/// <summary>
	/// Same ground placement as TweenSize, but without the collider offset, limitPosX or mist
	/// updates.
	/// </summary>
	public void SetSizeImmediate(float val) {
		LeanTween.cancel(cameraSizeTweenID);

		myCamera.orthographicSize = val;
		
		ground.transform.position = Vector3.zero + Vector3.down * (ground.transform.localScale.y * 0.5f * 0.05f + val);
		ground.transform.GetChild(0).localPosition = Vector3.zero + Vector3.up * (val - 5) * 10;
	}

	/// <summary>
	/// During a game it resumes first, then either stays with a toast while DataScript.dontQuit is
	/// set or returns to the menu; outside a game it exits the application.
	/// </summary>
	public void Quit() {
		if(PanelInGame.tapped) {
			UnPause();
			if(DataScript.dontQuit) { //we are syncing with PushServer, dont allow to quit the match to prevent any corruption
				ShowToast("Your game is syncing. Please wait...");
			}
			else {
				BackToMainMenu();
			}
		}
		else {
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Rank is calculated only if the game was not already over. The leaf found by tag is wiped and
	/// deactivated, and target is reset to 8.
	/// </summary>
	public void BackToMainMenu() {
		ColorScript.instance.ChangeColor(true, ColorScript.instance.index);

		if(PanelInGame.gameOver == false) {
			DataScript.CalculateRank();
		}
		
		PanelInGame.tapped = false;
		PanelInGame.gameOver = false;
		
		PanelInGame.instance.SetStatus(false);
		PanelInGame.instance.TweenToPosY(-200);
		
		panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
		
		GameObject temp = GameObject.FindGameObjectWithTag("TutorialText");
		if(temp != null) {
			Destroy(temp);
		}
		
		temp = GameObject.FindGameObjectWithTag("Touch");
		if(temp != null) {
			Destroy(temp);
		}
		
		GameObject tutorialPanel = GameObject.FindGameObjectWithTag("PanelTutorial");
		if(tutorialPanel) {
			tutorialPanel.GetComponent<PanelPhone>().Dismiss();
		}
		
		GameObject thisLeaf = GameObject.FindGameObjectWithTag("Leaf");
		thisLeaf.GetComponent<Leaf>().Wipe();
		thisLeaf.SetActive(false);
		thisLeaf.GetComponent<Leaf>().speechBubble.SetActive(false);
		
		// Clearing this reference is what lets Update restore the normal time scale.
		leaf = null;
		
		target = 8;
		
		GameObject.FindGameObjectWithTag("ScoreText").GetComponent<TextMeshProUGUI>().text = string.Empty;
		
		//remove confetti
		if(DataScript.particlesEnabled) {
			GameObject[] effects = GameObject.FindGameObjectsWithTag("ConfettiSnow");
			foreach(GameObject go in effects) {
				go.GetComponent<ParticleSystem>().enableEmission = false;
				Camera.main.GetComponent<MainCamera>().particleCam.SetActive(false);
			}
		}
		
		DataScript.instance.RefreshProgress();
		DataScript.instance.DisposeMatch();
	}
	
	public void CloseAllPanels() {
		GameObject extraPanel = GameObject.FindGameObjectWithTag("PanelExtras");
		if(extraPanel != null) {
			extraPanel.GetComponent<PanelToggle>().SetPanel(false);
		}
		
		GameObject[] gpgsPanels = GameObject.FindGameObjectsWithTag("PanelGPGS");
		foreach(GameObject single in gpgsPanels) {
			single.GetComponent<PanelToggle>().SetPanel(false);
		}
	}
	
	/// <summary>
	/// Sets shiftAmount to 1, which Update spends as nearly a full hue cycle.
	/// </summary>
	public void FastHueShift() {
		shiftAmount = 1f;
	}
	
	/// <summary>
	/// The branch must match Start, which fetched only Blur or BlurEffect according to
	/// supportsMobileBlur. Enabling turns the component on before tweening; disabling turns it off
	/// only when the fade ends, and cancelling first stops an opposite tween from fighting.
	/// </summary>
	public void Blur(bool status) {
		if(DataScript.supportsMobileBlur) {
			if(status) {
				myBlur.enabled = true;

				LeanTween.cancel(blurTweenID);
				blurTweenID = LeanTween.value(gameObject, myBlur.blurSize, 9.5f, 0.75f).setOnUpdate((float val) => {
					myBlur.blurSize = val;
				}).setEase(LeanTweenType.easeInOutQuad).id;
			}
			else {
				LeanTween.cancel(blurTweenID);
				blurTweenID = LeanTween.value(gameObject, myBlur.blurSize, 0, 0.5f).setOnUpdate((float val) => {
						myBlur.blurSize = val;
					}).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => {
						myBlur.enabled = false;
					}).id;
			}
		}
		else {
			if(status) {
				myBlurEffect.enabled = true;

				LeanTween.cancel(blurTweenID);
				blurTweenID = LeanTween.value(gameObject, myBlurEffect.blurSpread, 0.85f, 0.75f).setOnUpdate((float val) => {
					myBlurEffect.blurSpread = val;
				}).setEase(LeanTweenType.easeInOutQuad).id;
			}
			else {
				LeanTween.cancel(blurTweenID);
				blurTweenID = LeanTween.value(gameObject, myBlurEffect.blurSpread, 0, 0.5f).setOnUpdate((float val) => {
						myBlurEffect.blurSpread = val;
					}).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => {
						myBlurEffect.enabled = false;
					}).id;
			}
		}
	}
	
	public void ShowRankToast(string intent) {
		rankToast.GetComponent<ToastRankUp>().SetText(intent);
	}
		
	public void ShowToast(string message, int intent = 0, sbyte unlockedBirdIndex = -1) {
		toast.GetComponent<Toast>().SetText(message, intent, unlockedBirdIndex);
	}
	
	public void ClearToast() {
		toast.GetComponent<Toast>().ClearToast();
	}
	
	public void UnPause() {
		if(scriptPanelTutorial.showing) {
			panelTutorial.GetComponent<Canvas>().enabled = true;
		}
		
		GameObject scoreText = GameObject.FindGameObjectWithTag("ScoreText");
		if(scoreText) {
			scoreText.GetComponent<TextMeshProUGUI>().enabled = true;
		}
		
		// The main menu is restored only when no other panel is open.
		if(!scriptPanelRate.UIStatus && !scriptPanelShop.UIStatus && !scriptPanelAbout.UIStatus && !scriptPanelGift.UIStatus && !scriptPanelDailyBonus.UIStatus && !scriptPanelEarnBonus.UIStatus && !scriptPanelInGame.UIStatus) {
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
		}
		
		panelPause.GetComponent<PanelPauseGame>().SetStatus(false);
		
		// Zoom returns to 5 plus 0.15 per leaf level; level 4 gives 5.6.
		if(leaf)
			TweenSize(5f + 0.15f * leaf.GetComponent<Leaf>().level);
		
		paused = false;
		AudioListener.pause = false;
		Time.timeScale = 1;
	}
}
