using UnityEngine;

/// <summary>
/// A fish in the lake: scared by the bird, it darts away from it and then swims slowly home.
/// </summary>
public class Fish : MonoBehaviour {
	float homeX;

	void Awake() {
		homeX = transform.position.x;
	}

	public void Escape(float x) {
		float away = transform.position.x < x ? -1 : 1;
		LeanTween.cancel(gameObject);
		LeanTween.moveX(gameObject, transform.position.x + away * 3, 0.6f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
			LeanTween.moveX(gameObject, homeX, 4f).setEase(LeanTweenType.easeInOutSine);
		});
	}
}
