/*
 * Shows and hides the gift panel with the same upward slide and fade as the other panels. The gift
 * box is activated on show but deactivated only in OnAnimationFinish, so it stays visible while
 * the panel fades out. Unlike the bonus panels, it does not blur the camera or set the current
 * coin indicator.
 */
using UnityEngine;

public class PanelGift : MonoBehaviour
{
    CanvasGroup myGroup;
    Canvas myCanvas;
    RectTransform myRT;
    public GameObject giftBox;
    public bool UIStatus;

	void Awake()
    {
        myRT = GetComponent<RectTransform>();
        myGroup = GetComponent<CanvasGroup>();
        myCanvas = GetComponent<Canvas>();
    }

    public void MoveGuiElement(Vector2 position)
    {
        myRT.anchoredPosition = position;
    }

    public void SetAlpha(float val)
    {
        myGroup.alpha = val;
    }

    public void OnAnimationFinish()
    {
        myCanvas.enabled = false;
        giftBox.SetActive(false);
        GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
    }

    public void SetStatus(bool status)
    {
        UIStatus = status;
        // Cancelling this object's tweens keeps a pending fade-out from running OnAnimationFinish,
        // and hiding the gift box, after the panel is reopened.
        LeanTween.cancel(gameObject);
        if (status) {
            giftBox.SetActive(true);
            ColorScript.instance.SetColors();
            Camera.main.GetComponent<MainCamera>().SetTargetY(0);
            myRT.anchoredPosition = Vector2.up * -250;
            myGroup.alpha = 0;
            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.5f).setEase(LeanTweenType.easeOutCubic);
            DataScript.panelCurrent = gameObject;
        }
        else {
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.down * 350, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            DataScript.panelLast = gameObject;
        }
    }
}
