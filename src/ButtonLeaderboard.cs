/*
 * Leaderboard button. A click shows a toast when there is no network, opens the platform
 * leaderboard UI when the local user is authenticated, and otherwise calls SignIn(1) on the
 * DataScript of the object tagged DataObject. Hover scales the button from 0.6 to 0.67, tints the
 * image and fades in the background.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class ButtonLeaderboard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{		
	public GameObject buttonBackground;
	public GameObject buttonImage;
		
	public void OnClick()
	{
		// The reachability check comes first, so neither the leaderboard nor sign-in is attempted
		// while the network reports NotReachable.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.", 0, -1);
			return;
		}

		if (Social.localUser.authenticated)
			Social.ShowLeaderboardUI();
		else
			GameObject.FindGameObjectWithTag("DataObject").GetComponent<DataScript>().SignIn(1);
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		// The Image is enabled before fading in because OnPointerExit disables it once the
		// fade-out completes.
		buttonBackground.GetComponent<Image>().enabled = true;

		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonBackground);
		LeanTween.cancel(gameObject);

		LeanTween.scale(gameObject, Vector3.one * 0.67F, 0.15F);
		LeanTween.color(buttonImage.GetComponent<RectTransform>(),ColorScript.instance.GetCurrentColor(), 0.15F);
		LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1F, 0.15F);
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonBackground);
		LeanTween.cancel(gameObject);

		LeanTween.scale(gameObject, Vector3.one * 0.6F, 0.2F);
		LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2F);
		LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0F, 0.2F).setOnComplete(() => buttonBackground.GetComponent<Image>().enabled = false);
	}
}
