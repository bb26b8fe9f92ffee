/*
 * Hover feedback for an info button inside a skin scroll panel. Entering tints the image and three
 * text labels with ColorScript's current colour, enlarges the background to 0.55 and turns it
 * vanilla. Exiting returns them to vanilla, scale 0.5 and a dark, mostly transparent backing.
 * Every tween ignores time scale, so the feedback still plays when the game's time scale is zero,
 * and each object's tweens are cancelled before new ones start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

	public GameObject buttonBackground;
	public GameObject buttonImage;
	public GameObject buttonText1;
	public GameObject buttonText2;
	public GameObject buttonText3;
	public float scaleFrom;
	public float scaleTo;

	public void OnPointerEnter (PointerEventData eventData)
	{
		LeanTween.cancel(buttonImage);
		LeanTween.color(buttonImage.GetComponent<RectTransform>(),ColorScript.instance.GetCurrentColor(), 0.15F).setIgnoreTimeScale(true);

		LeanTween.cancel(buttonBackground);
		LeanTween.scale(buttonBackground.GetComponent<RectTransform>(), Vector3.one * 0.55F, 0.15F).setIgnoreTimeScale(true);
		LeanTween.color(buttonBackground.GetComponent<RectTransform>(), ColorScript.vanilla, 0.15F).setIgnoreTimeScale(true);
		
		LeanTween.cancel(buttonText1);
		LeanTween.cancel(buttonText2);
		LeanTween.cancel(buttonText3);

		// The labels are TextMeshProUGUI, so their colour changes through LeanTween.value with an
		// update callback instead of LeanTween.color.
		LeanTween.value(buttonText1, buttonText1.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15F).setIgnoreTimeScale(true).setOnUpdate( (Color val) => buttonText1.GetComponent<TextMeshProUGUI>().color = val );
		LeanTween.value(buttonText2, buttonText2.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15F).setIgnoreTimeScale(true).setOnUpdate( (Color val) => buttonText2.GetComponent<TextMeshProUGUI>().color = val );
		LeanTween.value(buttonText3, buttonText3.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15F).setIgnoreTimeScale(true).setOnUpdate( (Color val) => buttonText3.GetComponent<TextMeshProUGUI>().color = val );
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		LeanTween.cancel(buttonImage);
		LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2F).setIgnoreTimeScale(true);

		LeanTween.cancel(buttonBackground);
		LeanTween.scale(buttonBackground.GetComponent<RectTransform>(), Vector3.one * 0.5F, 0.2F).setIgnoreTimeScale(true);
		// The resting background is black with alpha 30 of 255, about 12% opacity.
		LeanTween.color(buttonBackground.GetComponent<RectTransform>(), new Color32(0, 0, 0, 30), 0.2F).setIgnoreTimeScale(true);

		LeanTween.cancel(buttonText1);
		LeanTween.cancel(buttonText2);
		LeanTween.cancel(buttonText3);
		
		// On exit, all three texts go back to vanilla.
		LeanTween.value(buttonText1, buttonText1.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.15F).setIgnoreTimeScale(true).setOnUpdate( (Color val) => buttonText1.GetComponent<TextMeshProUGUI>().color = val );
		LeanTween.value(buttonText2, buttonText2.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.15F).setIgnoreTimeScale(true).setOnUpdate( (Color val) => buttonText2.GetComponent<TextMeshProUGUI>().color = val );
		LeanTween.value(buttonText3, buttonText3.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.15F).setIgnoreTimeScale(true).setOnUpdate( (Color val) => buttonText3.GetComponent<TextMeshProUGUI>().color = val );

		// Exit ends by calling CheckSkinInfo on the SkinScrollPanel two levels up, so the button
		// must stay a grandchild of that panel, or GetComponent finds no component there.
		transform.parent.parent.gameObject.GetComponent<SkinScrollPanel>().CheckSkinInfo();
	}
}
