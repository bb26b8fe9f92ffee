/*
 * Plays an intro where a ring is traced around a logo with a LineRenderer while its radius and
 * drawn share are tweened, fires a one-time burst once the ring closes, and loads the "Game" scene
 * in the background. Start launches the tweens and the async load, and Update redraws the ring
 * each frame and fades the logo in. Once timeLeft runs out, Update fades the logo and glow out and
 * lets the loaded scene activate as soon as alpha falls below zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Leaf360 : MonoBehaviour {
	public float radius = 3;
	public GameObject bribeLixLogo;
	public GameObject explosion;
	public GameObject glow;
	CanvasGroup bribeLixLogoGroup;
	CanvasGroup glowGroup;
	public Color lineColor;
	bool exploded;

	void Start() {
		bribeLixLogoGroup = bribeLixLogo.GetComponent<CanvasGroup>();
		glowGroup = glow.GetComponent<CanvasGroup>();
		
		LeanTween.scale(bribeLixLogo, Vector3.one * 0.8f, 1.75f).setEase(LeanTweenType.easeInOutQuad);
		bribeLixLogo.GetComponent<OpenUpScript>().OpenUp();

		LineDrawer = GetComponent<LineRenderer>();

		// thetaLimit runs 0 to 1.05, the share of the circle drawn; easeInBack overshoots so it
		// passes 0.99 and fires the burst. Its early dip below 0 draws nothing.
		LeanTween.value(gameObject, thetaLimit, 1.05f, 1.75f).setOnUpdate((float val) => {
			thetaLimit = val;
		}).setEase(LeanTweenType.easeInBack);

		LeanTween.value(gameObject, radius, 4, 1.75f).setOnUpdate((float val) => {
			radius = val;
		}).setEase(LeanTweenType.easeInOutQuad);

		StartCoroutine(MyAsyncRoutine());
	}

	float alpha;
	AsyncOperation async;

	void Update() {
		if(timeLeft < 0) {
			// Lerping toward -0.1 rather than 0 lets alpha actually cross below zero, which is the
			// only condition that releases scene activation.
			alpha = Mathf.Lerp(alpha, -0.1f, Time.deltaTime * 3f);
			if(alpha < 0) {
				async.allowSceneActivation = true;
			}
			glowGroup.alpha = Mathf.Lerp(glowGroup.alpha, -0.1f, Time.deltaTime * 3f);
		}
		else {
			alpha = Mathf.Lerp(alpha, 1.1f, Time.deltaTime * 2f);
			if(exploded) {
				glowGroup.alpha = Mathf.Lerp(glowGroup.alpha, 1, Time.deltaTime * 5f);
			}
		}
		
		timeLeft -= Time.deltaTime;

		bribeLixLogoGroup.alpha = alpha;

		// Theta restarts every frame so the ring is rebuilt from its start angle; after time runs
		// out thetaLimit is pinned to 1 so the full ring stays during the fade.
		Theta = 0f;
		if(timeLeft < 0f)
			thetaLimit = 1f;
		// Each 1.0 of thetaLimit is 480 segments, and 480 × 0.01308997 ≈ 6.283 rad, one full turn,
		// so thetaLimit 0.5 draws 240 segments, a half ring, and 1.05 draws about 504, slightly
		// overlapping the start.
		int size = Mathf.Max(0, Mathf.RoundToInt(thetaLimit * 480f));
		LineDrawer.SetVertexCount(size + 1);
		for(int i = 0; i < (size + 1); i++) {
			Theta += 0.01308997f;
			float x = radius * Mathf.Cos(Theta);
			float y = radius * Mathf.Sin(Theta);
			LineDrawer.SetPosition(i, new Vector3(x, y + 12f, 0) );

			LineDrawer.SetColors(new Color(1f, 0.976f, 0.921f, alpha), new Color(1f, 0.976f, 0.921f, alpha));

			// The explosion Image's enabled flag is the once-only guard: after the first pass it
			// is true, so later loop iterations and frames skip the burst.
			if(thetaLimit > 0.99f && !explosion.GetComponent<Image>().enabled) {
				explosion.GetComponent<Image>().enabled = true;
				LeanTween.scale(explosion, Vector3.one * 10f, 0.5f).setEase(LeanTweenType.easeInOutQuad);
				LeanTween.alpha(explosion.GetComponent<RectTransform>(), 0, 0.5f).setEase(LeanTweenType.easeInOutQuad);
				GetComponent<AudioSource>().Play();
				exploded = true;

				LeanTween.scale(bribeLixLogo, Vector3.one * 0.9f, 2.5f).setEase(LeanTweenType.easeOutQuad);

				LeanTween.value(gameObject, radius, 4.5f, 2.5f).setOnUpdate((float val) => {
					radius = val;
				}).setEase(LeanTweenType.easeOutQuad);

				
				LeanTween.scale(glow, 1.1f * glow.transform.localScale, 2.5f).setEase(LeanTweenType.easeOutQuad);
			}
			
		}
	}
	
	float Theta;
	LineRenderer LineDrawer;
	float thetaLimit;
	float timeLeft = 2.5f;
	
	/// <summary>
	/// Runs to completion within Start, so async is set before the first Update reads it;
	/// activation is released later by Update's fade-out.
	/// </summary>
	IEnumerator MyAsyncRoutine() {
		async = Application.LoadLevelAsync("Game");
        // Don't let the Scene activate until you allow it to
        async.allowSceneActivation = false;

		yield break;
	}
}
