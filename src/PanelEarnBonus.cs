/*
 * Builds the panel of ways to earn coins. On show it pays 250 coins once for each of two detected
 * apps, deactivates bonus tiles whose offer is used up or unavailable, and packs the remaining
 * tiles into a row at 200-unit steps. SetStatus ignores calls that repeat the current state.
 * Showing and hiding use the same slide, fade and blur as the other panels.
 */
using UnityEngine;

public class PanelEarnBonus : MonoBehaviour
{
    CanvasGroup myGroup;
    Canvas myCanvas;
    RectTransform myRT;
    public GameObject scrollRectObj, header;
    public GameObject[] bonuses;
    public GameObject buttonsRectObj, coinIndicator;
    public bool UIStatus;
    int gameCount = 1;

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
        GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
    }

    public void SetButtons()
    {
        int visibleActivity = 0;
        for (int i = 0; i < bonuses.Length; i++) {
            if (bonuses[i].activeSelf) visibleActivity++;
            // Each tile gets the number of visible tiles up to and including itself. An inactive
            // tile therefore shares the number of the visible tile before it.
            bonuses[i].GetComponent<ButtonEarnCoin>().ChangeOrder(visibleActivity);
        }
        // The container width is 200 per visible tile minus 12, e.g. 4 visible tiles give 788.
        buttonsRectObj.GetComponent<RectTransform>().sizeDelta = new Vector2(-12 + visibleActivity*200, buttonsRectObj.GetComponent<RectTransform>().sizeDelta.y);
    }

    public void SetButtonsImmediate()
    {
        int visibleActivity = 0;
        Color originalFill = ColorScript.instance.GetCurrentColor();
        header.GetComponent<UnityEngine.UI.Image>().color = new Color(originalFill.r-0.225f,originalFill.g-0.225f,originalFill.b-0.225f, 0.5f);
        for (int i = 0; i < bonuses.Length; i++) {
            if (bonuses[i].activeSelf) visibleActivity++;
            // The k-th visible tile sits at x = 93+200*(k-1), so 93, 293, 493 and so on. It rises
            // from y -200 to -35, delayed 0.075 seconds per position.
            bonuses[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(93 + 200 * (visibleActivity-1), -200);
            bonuses[i].GetComponent<UnityEngine.UI.Image>().color = new Color(originalFill.r-0.1f,originalFill.g-0.1f,originalFill.b-0.1f, 0.5f);
            LeanTween.move(bonuses[i].GetComponent<RectTransform>(), new Vector3(93 + 200 * (visibleActivity-1),-35,0), 0.50f).setDelay(0.075f * (visibleActivity-1)).setEase(LeanTweenType.easeOutCubic);
        }
        buttonsRectObj.GetComponent<RectTransform>().sizeDelta = new Vector2(-12 + visibleActivity*200, buttonsRectObj.GetComponent<RectTransform>().sizeDelta.y);
    }

    /// <summary>
    /// Tiles are only ever deactivated here, never reactivated, and index 0 is never touched. Tile
    /// 1 hides only when both app flags are set.
    /// </summary>
    public void CheckForAvailableBonuses()
    {
        if (DataScript.blackjackInstalled && DataScript.baccaratInstalled)
            bonuses[1].SetActive(false);

        if (!TapjoyScript.isConnected)
            bonuses[2].SetActive(false);
        
        if (DataScript.likedOnFacebook)
            bonuses[3].SetActive(false);

        if (DataScript.followedOnTwitter)
            bonuses[4].SetActive(false);

        if (DataScript.reviewed)
            bonuses[5].SetActive(false);

        SetButtonsImmediate();
    }

    public void SetStatus(bool status)
    {
        // The early return keeps a repeated show from replaying the animation or rerunning the
        // install checks.
        if (status == UIStatus) return;
        UIStatus = status;
        LeanTween.cancel(gameObject);
        scrollRectObj.GetComponent<UnityEngine.UI.ScrollRect>().enabled = status;

        if (status) {
            gameCount = 1;
            // The flag is set as the coins are paid, so later shows skip this reward.
            if (!DataScript.blackjackInstalled && DataScript.AppInstalled("com.braverix.yirmibir")) {
                DataScript.blackjackInstalled = true;
                DataScript.instance.EarnCoin(250);
            }
            if (!DataScript.baccaratInstalled && DataScript.AppInstalled("com.braverix.baccarat")) {
                DataScript.baccaratInstalled = true;
                DataScript.instance.EarnCoin(250);
            }
            Debug.Log(gameCount + " Northwind Studio apps are installed.");
            CheckForAvailableBonuses();
            ColorScript.instance.SetColors();
            Camera.main.GetComponent<MainCamera>().SetTargetY(0);
            myRT.anchoredPosition = -250 * Vector2.up;
            myGroup.alpha = 0;
            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.5f).setEase(LeanTweenType.easeOutCubic);
            DataScript.panelCurrent = gameObject;
            DataScript.currentCoinIndicator = coinIndicator;
            Camera.main.GetComponent<MainCamera>().Blur(true);
        }
        else {
            Camera.main.GetComponent<MainCamera>().Blur(false);
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.down * 350, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            DataScript.panelLast = gameObject;
        }
    }
}
