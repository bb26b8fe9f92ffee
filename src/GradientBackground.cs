using UnityEngine;

/// <summary>
/// The gradient over the sky. MainCamera reads it through myGradient, so it hands itself on; the
/// camera sets alpha and then tweens the colour in or out with SetGradientColor.
/// </summary>
public class GradientBackground : MonoBehaviour {
	public float alpha;
	SpriteRenderer mySpriteRenderer;

	void Awake() {
		mySpriteRenderer = GetComponent<SpriteRenderer>();
		Camera.main.GetComponent<MainCamera>().myGradient = gameObject;
	}

	public void SetGradientColor(Color color, float time) {
		LeanTween.cancel(gameObject);
		// A gradient faded out to alpha 0 is switched off; MainCamera enables it again.
		LeanTween.color(gameObject, new Color(color.r, color.g, color.b, alpha), time).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() => {
			if(alpha == 0)
				mySpriteRenderer.enabled = false;
		});
	}
}
