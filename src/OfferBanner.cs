using UnityEngine;

/// <summary>
/// Parent of a ButtonBonus offer (0 to 6, and the shop's prize button 9): once the offer is used
/// it slides away and hides, back in its place for the next time it is shown.
/// </summary>
public class OfferBanner : MonoBehaviour {
	public void DismissBanner() {
		RectTransform myRT = GetComponent<RectTransform>();
		Vector2 orgPos = myRT.anchoredPosition;
		LeanTween.cancel(gameObject);
		LeanTween.move(myRT, orgPos + Vector2.right * 600, 0.5f).setEase(LeanTweenType.easeInCubic).setIgnoreTimeScale(true).setOnComplete(() => {
			gameObject.SetActive(false);
			myRT.anchoredPosition = orgPos;
		});
	}
}
