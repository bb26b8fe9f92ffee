/*
 * Credits-screen button that, according to its integer type, opens one of three fixed external
 * pages or a prefilled support email, and plays hover scale, fade and colour tweens. Types 1 and 2
 * tint an image through its RectTransform, and any other type treats buttonImage as TextMeshPro
 * text.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonCredits : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// Values 0 to 3 select the action in OnClickAsync; any other value makes a click do nothing.
	/// </summary>
	public int type;
	public GameObject buttonBackground;
	public GameObject buttonImage;

	/// <summary>
	/// Runs straight through in one step; the yield break only makes it usable with StartCoroutine.
	/// </summary>
	IEnumerator OnClickAsync()
	{
		if (type == 0)
		{
			Application.OpenURL("https://www.facebook.com/pages/Example-Studio/0000000000000000");
		}
		else if (type == 1)
		{
			Application.OpenURL("https://twitter.com/intent/follow?original_referer=https%3A%2F%2Fabout.twitter.com%2Ftr%2Fresources%2Fbuttons&screen_name=ExampleStudio&tw_p=followbutton");
		}
		else if (type == 2)
		{
			Application.OpenURL("market://search?q=pub:Example%20Studio");
		}
		else if (type == 3)
		{
			string email = "support@studio.example";
			string subject = "'Soar' Support Request";
			string body = WWW.EscapeURL("The information below is anonymous. Please don't delete it.\n\n" + "Game Version: " + GameObject.FindGameObjectWithTag("Analytics").GetComponent<Analytics>().appVersion + "\nSupport ID: "  +	PlayerPrefs.GetString("GoogleUniversalAnalytics_clientID") + "\nDevice Model: " + SystemInfo.deviceModel + "\nDevice OS: " + SystemInfo.operatingSystem +  "\n\n").Replace("+", "%20");

			Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
		}

		yield break;
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		buttonBackground.GetComponent<Image>().enabled = true;

		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonBackground);
		LeanTween.cancel(gameObject);

		// Hover scale is 0.87 and exit returns it to 0.75; cancelling all three objects first
		// stops any half-finished opposite tween.
		LeanTween.scale(gameObject, 0.87F * Vector3.one, 0.15F);
		LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1F, 0.15F);
		if (type == 1 || type == 2) LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15F);
		else LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15F).setOnUpdate( (Color val) => buttonImage.GetComponent<TextMeshProUGUI>().color = val );
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonBackground);
		LeanTween.cancel(gameObject);

		LeanTween.scale(gameObject, 0.75F * Vector3.one, 0.2F);
		LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0F, 0.2F).setOnComplete(() => buttonBackground.GetComponent<Image>().enabled = false);
		if (type == 1 || type == 2) LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2F);
		else LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.2F).setOnUpdate( (Color val) => buttonImage.GetComponent<TextMeshProUGUI>().color = val );
	}

	public void OnClick()
	{
		StartCoroutine(OnClickAsync());
	}
}
