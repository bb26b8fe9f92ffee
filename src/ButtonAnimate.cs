/*
 * Animates a UI button on pointer hover: entering scales it to scaleTo and tints its image,
 * background and optional extra image, and leaving reverses each effect toward scaleFrom and fixed
 * colors. Each effect is gated by its own bool, and every tween's id is kept in a field so the
 * opposite event can cancel it before starting its own. Enter tweens last 0.15 s and exit tweens
 * 0.2 s (the extra image uses 0.15 s both ways), all on unscaled time so they still play when the
 * game's time scale is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnimate : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject buttonBackground;
    public GameObject buttonImage;
    public GameObject buttonExtraImage;

    public float scaleFrom;
    public float scaleTo;

    public bool textButton;
    public bool tweenScale = true;
    public bool tweenBackgroundColor = true;
    public bool tweenImageColor = true;
    public bool animatedButton;
    public bool tweenExtraImageColor;

    /// <summary>
    /// Ids of the running tweens, one per effect; a new hover event cancels the previous tween by
    /// id so enter and exit animations don't fight over the same property.
    /// </summary>
    private int scaleTweenID;
    private int imageColorTweenID;
    private int backgroundColorTweenID;
    private int extraImageColorTweenID;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (tweenScale)
        {
            // When animatedButton is set the earlier scale tween is not cancelled and is left
            // running alongside the new one.
            if (!animatedButton)
            {
                LeanTween.cancel(scaleTweenID);
            }
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * scaleTo), 0.15f)
                .setIgnoreTimeScale(true)
                .id;
        }
        if (tweenImageColor)
        {
            if (!animatedButton)
            {
                LeanTween.cancel(imageColorTweenID);
            }
            // Text buttons tween a Color value and write each step into the TextMeshProUGUI color,
            // starting from whatever color the text has now, so an interrupted exit tween
            // continues smoothly.
            if (textButton)
            {
                imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f)
                    .setIgnoreTimeScale(true)
                    .setOnUpdate((Color val) =>
                    {
                        buttonImage.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                    })
                    .id;
            }
            else
            {
                imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f)
                    .setIgnoreTimeScale(true)
                    .id;
            }
        }
        if (tweenBackgroundColor)
        {
            // The background Image is switched on before fading in because the exit path disables
            // it once its fade to zero alpha finishes.
            buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = true;
            // Cancelling here also drops a pending exit onComplete, so a quick re-enter doesn't
            // leave the background disabled after it fades back in.
            LeanTween.cancel(backgroundColorTweenID);
            backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1f, 0.15f)
                .setIgnoreTimeScale(true)
                .id;
        }
        if (tweenExtraImageColor && buttonExtraImage != null)
        {
            LeanTween.cancel(extraImageColorTweenID);
            extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f)
                .setIgnoreTimeScale(true)
                .id;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (tweenScale)
        {
            if (!animatedButton)
            {
                LeanTween.cancel(scaleTweenID);
            }
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * scaleFrom), 0.2f)
                .setIgnoreTimeScale(true)
                .id;
        }
        if (tweenImageColor)
        {
            if (!animatedButton)
            {
                LeanTween.cancel(imageColorTweenID);
            }
            if (textButton)
            {
                imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 0.2f)
                    .setIgnoreTimeScale(true)
                    .setOnUpdate((Color val) =>
                    {
                        buttonImage.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                    })
                    .id;
            }
            else
            {
                imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f)
                    .setIgnoreTimeScale(true)
                    .id;
            }
        }
        if (tweenBackgroundColor)
        {
            LeanTween.cancel(backgroundColorTweenID);
            backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0f, 0.2f)
                .setOnComplete(() =>
                {
                    buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = false;
                })
                .setIgnoreTimeScale(true)
                .id;
        }
        if (tweenExtraImageColor && buttonExtraImage != null)
        {
            LeanTween.cancel(extraImageColorTweenID);
            // The extra image returns to a fixed Color32 rather than to ColorScript.vanilla.
            extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), new Color32(255, 235, 111, 255), 0.15f)
                .setIgnoreTimeScale(true)
                .id;
        }
    }
}
