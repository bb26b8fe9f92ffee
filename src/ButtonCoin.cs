/*
 * Drives a coin counter button: it shows the coin total, resizes its parent to fit the text,
 * animates gains and losses, plays hover tweens and opens the earn-bonus panel on click. EarnCoins
 * handles a change in coins. A positive amount pulses the button scale, spins and fades the rays,
 * plays particles and floats a signed label through ShowCoinChange, while a negative amount only
 * shows the label. The int fields hold LeanTween ids so that each hover or pulse can cancel the
 * tween still running on the same property instead of stacking. SetFittedSize waits until the end
 * of the frame so the new text has been laid out before its width is read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonCoin : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// When true, both pointer handlers and OnClick return at once, so the button neither reacts to
	/// hover nor opens the panel.
	/// </summary>
	public bool earnCoinMenu = false;
	public GameObject panelEarnBonus;
	public GameObject buttonBackground;
	public GameObject buttonImage;
	public GameObject buttonExtraImage;
	public GameObject buttonExtraImage2;
	public GameObject buttonExtraImage3;
	public GameObject bubble;
	public GameObject rays;
	/// <summary>
	/// Cached in Start from rays, and EarnCoins reads and writes its alpha, so EarnCoins must not
	/// run before Start.
	/// </summary>
	private CanvasGroup raysGroup;
	public GameObject coinParticles;
	public GameObject coinText;
	public GameObject coinImage;
	public GameObject coinEarnedText;
	public float scaleFrom;
	public float scaleTo;
	public bool textButton;
	public bool animatedButton;
	public bool tweenScale = true;
	public bool tweenBackgroundColor = true;
	public bool tweenImageColor = true;
	public bool panelInGameCoinButton = false;
	public bool tweenExtraImageColor = false;
	/// <summary>
	/// Each id is stored only so that the next tween on the same property can cancel the one still
	/// running.
	/// </summary>
	private int scaleTweenID;
	private int imageColorTweenID;
	private int backgroundColorTweenID;
	private int extraImageColorTweenID;
	private int extraImage2ColorTweenID;
	private int extraImage3ColorTweenID;

	void Start ()
	{
		raysGroup = rays.GetComponent<CanvasGroup>();
		// "N0" gives digit grouping with the current culture's separator and no decimals; for
		// example, 12345 becomes "12,345" in an English culture.
		coinText.GetComponent<TextMeshProUGUI>().text = DataScript.coins.ToString("N0");
		StartCoroutine(SetFittedSize(coinText));
	}
	
	/// <summary>
	/// Writes the given amount, not DataScript.coins, to this button's text and to every active
	/// object tagged CoinText. Only the tagged texts get their parents refitted, so coinText is
	/// refitted here only if it carries that tag.
	/// </summary>
	public void SetCoins(int coinAmount)
	{
		// Cancelling first stops any running tween on the text and icon, so the reset scales below
		// are not overwritten mid-animation.
		LeanTween.cancel(coinText);
		LeanTween.cancel(coinImage);

		coinText.transform.localScale = Vector3.one * 0.65F;
		coinImage.transform.localScale = Vector3.one * 0.45F;

		coinText.GetComponent<TextMeshProUGUI>().text = coinAmount.ToString("N0");

		GameObject[] texts = GameObject.FindGameObjectsWithTag("CoinText");

		foreach(GameObject t in texts)
		{
			t.GetComponent<TextMeshProUGUI>().text = coinAmount.ToString("N0");

			StartCoroutine(SetFittedSize(t));

		}
	}
	
	public void EarnCoins(int earningAmount)
	{
		
		// A negative amount skips the sound, pulse, rays and particles and only shows the label;
		// zero does nothing at all.
		if (earningAmount < 0)
		{
			ShowCoinChange(earningAmount);
			return;
		}
		else if (earningAmount == 0)
		{
			return;
		}
				
		Sound.instance.PlaySound(7);
		
		// Cancelling every tween on rays stops an earlier spin and fade, including the pending
		// fade-out whose callback would disable the canvas during this display.
		LeanTween.cancel(rays);
		LeanTween.cancel(scaleTweenID);

		// Pulse: the scale rises to 0.65 × 1.2 = 0.78 over 0.2 s, then ScaleDown returns it to
		// 0.65, so rapid earnings restart the pulse instead of competing with it.
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.65F * 1.2F, 0.2F).setEase(LeanTweenType.easeOutCubic).setOnComplete(ScaleDown).id;
		
		// The canvas is re-enabled and the rotation reset so each reward starts from zero. The
		// rays then turn 720 degrees over 5 s, fade to alpha 0.5 in 0.5 s, wait 1.5 s, fade to 0
		// over 1 s and disable the canvas.
		rays.GetComponent<Canvas>().enabled = true;
		rays.transform.eulerAngles = Vector3.zero;
		
		LeanTween.rotateZ(rays, 720F, 5F);
		LeanTween.value(rays, raysGroup.alpha, 0.5F, 0.5F).setOnUpdate( (float val) => raysGroup.alpha = val ).setOnComplete(() => 
		{
			LeanTween.value(rays, raysGroup.alpha, 0F, 1F).setDelay(1.5F).setOnComplete(() => {
				rays.GetComponent<Canvas>().enabled = false;
			}).setOnUpdate( (float val) => raysGroup.alpha = val );
		});

		StartCoroutine(PlayCoinParticles());
		ShowCoinChange(earningAmount);
		
	}

	/// <summary>
	/// Resets the label to y = -10, colours it by sign, then moves it to y = 30 while fading it to
	/// transparent over 2.5 s and disables the text. For example, -50 shows "-50" in red with its
	/// sign from formatting, and 1200 shows "+1,200" in the fixed Color32.
	/// </summary>
	public void ShowCoinChange(int earningAmount)
	{
		LeanTween.cancel(coinEarnedText);

		coinEarnedText.GetComponent<TextMeshProUGUI>().enabled = true;
		coinEarnedText.GetComponent<RectTransform>().anchoredPosition = new Vector2(coinEarnedText.GetComponent<RectTransform>().anchoredPosition.x, -10F);

		Color textColor = earningAmount < 0 ? new Color(1F, 0.35F, 0.35F, 1F) : (Color)new Color32(255, 235, 111, 255);
		string addSign = earningAmount > 0 ? "+" : string.Empty;

		coinEarnedText.GetComponent<TextMeshProUGUI>().color = textColor;
		coinEarnedText.GetComponent<TextMeshProUGUI>().text = addSign + earningAmount.ToString("N0");

		LeanTween.moveY(coinEarnedText.GetComponent<RectTransform>(), 30F, 2.5F);
		LeanTween.value(coinEarnedText, coinEarnedText.GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(coinEarnedText.GetComponent<TextMeshProUGUI>().color, 0F), 2.5F).setOnUpdate((Color val) => coinEarnedText.GetComponent<TextMeshProUGUI>().color = val).setOnComplete(() => coinEarnedText.GetComponent<TextMeshProUGUI>().enabled = false);
	}

	/// <summary>
	/// Sets the parent's width to (text width × 0.65 + 106) × 2 and keeps its height; for example,
	/// a text 200 units wide gives (130 + 106) × 2 = 472.
	/// </summary>
	IEnumerator SetFittedSize(GameObject cT)
	{
		yield return new WaitForEndOfFrame();
		RectTransform btRT = cT.transform.parent.gameObject.GetComponent<RectTransform>();
		RectTransform cRT = cT.GetComponent<RectTransform>();
		btRT.sizeDelta = new Vector2((cRT.rect.width * 0.65F + 106F) * 2F, btRT.sizeDelta.y);
	}

	/// <summary>
	/// Activates the particle object and plays it. It checks once per second through
	/// CoroutineUtil.WaitForRealSeconds whether the system has stopped, then deactivates the
	/// object.
	/// </summary>
	IEnumerator PlayCoinParticles()
	{
		ParticleSystem coinsPS = coinParticles.GetComponent<ParticleSystem>();

		coinParticles.SetActive(true);
		coinsPS.Play();
		
		while(coinsPS.isPlaying)
		{
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));
		}
		
		coinParticles.SetActive(false);
	}

	/// <summary>
	/// Completion callback of the pulse in EarnCoins: it returns to 0.65 over 0.4 s and stores its
	/// own id so a new pulse or hover can cancel it.
	/// </summary>
	public void ScaleDown()
	{
		LeanTween.cancel(scaleTweenID);
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.65F, 0.4F).setEase(LeanTweenType.easeInOutCubic).id;
	}
	
	/// <summary>
	/// Each enabled flag moves one part toward its hover state in 0.15 s: scale to scaleTo, image
	/// colour to ColorScript's current colour, background alpha to 1. With animatedButton set, the
	/// previous scale and image-colour tweens are not cancelled and keep running alongside the new
	/// ones.
	/// </summary>
	public void OnPointerEnter (PointerEventData eventData)
	{
		if (earnCoinMenu) return;

		if (tweenScale)
		{
			if (!animatedButton) LeanTween.cancel(scaleTweenID);
			scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleTo, 0.15F).id;
		}

		if (tweenImageColor)
		{
			if (!animatedButton) LeanTween.cancel(imageColorTweenID);
			// For a text button, buttonImage holds a TextMeshProUGUI whose colour changes through
			// LeanTween.value and an update callback rather than LeanTween.color on the
			// RectTransform.
			if (textButton) imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15F).setOnUpdate( (Color val) => buttonImage.GetComponent<TextMeshProUGUI>().color = val ).id;
			else imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15F).id;
		}

		if (tweenBackgroundColor)
		{
			// The Image is enabled before fading in because OnPointerExit disables it once its
			// fade-out completes.
			buttonBackground.GetComponent<Image>().enabled = true;
			
			LeanTween.cancel(backgroundColorTweenID);
			backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1F, 0.15F).id;
		}
		
		if (tweenExtraImageColor && buttonExtraImage != null)
		{
			LeanTween.cancel(extraImageColorTweenID);
			extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15F).id;
		}
		
		// Extra images 2 and 3 are tweened with no flag or null check, so both fields must be
		// assigned.
		LeanTween.cancel(extraImage2ColorTweenID);
		LeanTween.cancel(extraImage3ColorTweenID);
		
		extraImage2ColorTweenID = LeanTween.color(buttonExtraImage2.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15F).id;
		extraImage3ColorTweenID = LeanTween.color(buttonExtraImage3.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15F).id;
	}
	
	/// <summary>
	/// Mirrors OnPointerEnter with 0.2 s tweens back to scaleFrom, the resting colours and alpha 0;
	/// the extra images still use 0.15 s.
	/// </summary>
	public void OnPointerExit (PointerEventData eventData)
	{
		if (earnCoinMenu) return;
		
		if (tweenScale)
		{
			if (!animatedButton) LeanTween.cancel(scaleTweenID);
			scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleFrom, 0.2F).id;
		}

		if (tweenImageColor)
		{
			if (!animatedButton) LeanTween.cancel(imageColorTweenID);
			if (textButton) imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, new Color32(255, 235, 111, 255), 0.2F).setOnUpdate( (Color val) => buttonImage.GetComponent<TextMeshProUGUI>().color = val ).id;
			else imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2F).id;
		}

		if (tweenBackgroundColor)
		{
			LeanTween.cancel(backgroundColorTweenID);
			backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0F, 0.2F).setOnComplete(() => buttonBackground.GetComponent<Image>().enabled = false).id;
		}
		
		if (tweenExtraImageColor && buttonExtraImage != null)
		{
			LeanTween.cancel(extraImageColorTweenID);
			extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), new Color32(255, 235, 111, 255), 0.15F).id;
		}
		
		LeanTween.cancel(extraImage2ColorTweenID);
		LeanTween.cancel(extraImage3ColorTweenID);
		
		extraImage2ColorTweenID = LeanTween.color(buttonExtraImage2.GetComponent<RectTransform>(), new Color32(255, 235, 111, 255), 0.15F).id;
		extraImage3ColorTweenID = LeanTween.color(buttonExtraImage3.GetComponent<RectTransform>(), new Color32(255, 235, 111, 255), 0.15F).id;
	}

	/// <summary>
	/// Opens the earn-bonus panel only when earnCoinMenu is false and that panel is not already
	/// DataScript.panelCurrent.
	/// </summary>
	public void OnClick ()
	{
		if (earnCoinMenu) return;
		
		if (DataScript.panelCurrent != panelEarnBonus) 		
			StartCoroutine(OnClickCoroutine());
	}
	
	/// <summary>
	/// Hides the current panel first. The in-game panel is hidden through its instance and recorded
	/// in DataScript.panelLast; otherwise SetStatus(false) is sent by SendMessage to whatever
	/// object DataScript.panelCurrent holds.
	/// </summary>
	IEnumerator OnClickCoroutine()
	{
		if (panelInGameCoinButton)
		{
			PanelInGame.instance.SetStatus(false);
			DataScript.panelLast = PanelInGame.instance.gameObject;
		}
		else
		{
			DataScript.panelCurrent.SendMessage("SetStatus", false);
		}

		// yield return 0 resumes on the next frame, so the earn-bonus panel is shown one frame
		// after the hide.
		yield return 0;

		panelEarnBonus.GetComponent<PanelEarnBonus>().SetStatus(true);
	}

	/// <summary>
	/// Does nothing without a bubble. It waits 1 s if PanelInGame.instance.UIStatus is true and 0.6
	/// s otherwise, pops the bubble from scale 0 to 0.75 with an elastic ease, holds it 3 s, then
	/// shrinks and deactivates it; callers must start it with StartCoroutine.
	/// </summary>
	public IEnumerator Promote()
	{
		if (bubble == null) yield break;

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(PanelInGame.instance.UIStatus ? 1F : 0.6F));
		Sound.instance.PlaySound(21);

		LeanTween.cancel(bubble);

		bubble.SetActive(true);
		bubble.transform.localScale = Vector3.zero;
		LeanTween.scale(bubble, new Vector3(0.75F, 0.75F, 0.75F), 0.25F).setEase(LeanTweenType.easeOutElastic);

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3F));

		LeanTween.scale(bubble, Vector3.zero, 0.2F).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
			bubble.SetActive(false);
		});
	}
}
