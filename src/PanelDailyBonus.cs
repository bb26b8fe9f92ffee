/*
 * Shows the daily bonus panel. The reward depends on DataScript.consecutiveDays, capped at 5, and
 * the day tiles are tinted as past, current or future. SetStatus recomputes coinAmount on both
 * show and hide. Collect pays the amount once, zeroes it, hides this panel and opens the main
 * menu. Showing slides the panel up from -250 while fading it in and blurs the camera. Hiding
 * slides it to -350 and fades it out, with OnAnimationFinish disabling the canvas and raycaster at
 * the end.
 */
using UnityEngine;
using System;
using System.Collections;

public class PanelDailyBonus : MonoBehaviour
{
    CanvasGroup myGroup;
    Canvas myCanvas;
    RectTransform myRT;
    public GameObject dailyBonusText;
    public GameObject[] day;
    public GameObject coinIndicator;
    public int coinAmount;
    GameObject currentDayObject;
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
        GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
    }

    /// <summary>
    /// ScaleDown and ScaleUp start each other on completion, pulsing the current day between 0.44
    /// and 0.48 every 0.8 seconds. The loop stops only when that tile's tweens are cancelled, as
    /// SetStatus does.
    /// </summary>
    public void ScaleDown()
    {
        LeanTween.scale(currentDayObject, Vector3.one * 0.48f, 0.8f).setEase(LeanTweenType.easeInOutSine).setOnComplete(ScaleUp);
    }

    public void ScaleUp()
    {
        LeanTween.scale(currentDayObject, Vector3.one * 0.44f, 0.8f).setEase(LeanTweenType.easeInOutSine).setOnComplete(ScaleDown);
    }

    public void Collect()
    {
        StartCoroutine(CollectAsync());
    }

    IEnumerator CollectAsync()
    {
        // A zero amount means nothing to collect: the streak was 0 or the bonus was already taken.
        if (coinAmount == 0)
            yield break;

        if (Analytics.gua != null) {
            // The stored total seconds become two-digit fields, e.g. 3725 seconds gives
            // "01:02:05".
            TimeSpan t = TimeSpan.FromSeconds(PlayerPrefs.GetInt("TotalTime"));
            string answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            Analytics.gua.sendEventHit("Bonus Ver: " + Analytics.gua.appVersion, "Collected Daily Bonus", "Game Time: " + answer + " | Day: " + DataScript.consecutiveDays + " | Reward: " + coinAmount, 1);
        }

        DataScript.instance.EarnCoin(coinAmount);
        // Zeroing before the 0.1-second wait makes a second tap during the wait hit the zero check
        // and pay nothing.
        coinAmount = 0;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
        SetStatus(false);
        PanelMainMenu.instance.SetStatus(true);
    }

    public void SetStatus(bool status)
    {
        UIStatus = status;
        LeanTween.cancel(gameObject);
        // The streak is capped, so the reward stops growing after day 5.
        int tempCount = DataScript.consecutiveDays > 5 ? 5 : DataScript.consecutiveDays;

        // Rewards by streak: 1 day pays 10, and 2 to 5 days pay 25, 50, 75 and 100. For example, 9
        // days caps to 5 and gives (5-1)*25 = 100. A streak of 0 or less pays 0.
        switch (tempCount) {
        case 1:
            coinAmount = 10;
            break;
        case 2:
        case 3:
        case 4:
        case 5:
            coinAmount = (tempCount - 1) * 25;
            break;
        default:
            coinAmount = 0;
            break;
        }

        if (status) {
            Sound.instance.PlayPopSound(-1);
            Color originalFill = ColorScript.instance.GetCurrentColor();
            DataScript.pendingDailyBonus = false;
            for (int i = 0; i < day.Length; i++) {
                LeanTween.cancel(day[i]);
                RectTransform dayRT = day[i].GetComponent<RectTransform>();
                // Each tile starts 10 units lower per index and takes 0.05 seconds longer, so the
                // row rises in a staggered wave.
                dayRT.anchoredPosition = new Vector2(dayRT.anchoredPosition.x, -131-i*10);
                LeanTween.move(dayRT, new Vector2(dayRT.anchoredPosition.x, -4), 0.5f + i*0.05f).setEase(LeanTweenType.easeOutCubic);

                // Days before the current one fade in blue, the current day fades in green and
                // starts pulsing, and later days take a darkened palette color. With a streak of 0
                // every tile falls into the later group.
                if (i < tempCount - 1) {
                    day[i].GetComponent<UnityEngine.UI.Image>().color = new Color32(43, 137, 183, 0);
                    LeanTween.color(dayRT, new Color32(43, 137, 183, 100), 1).setDelay(i*0.1f).setEase(LeanTweenType.easeOutCubic);
                }

                else if (i == tempCount - 1) {
                    currentDayObject = day[i];
                    day[i].GetComponent<UnityEngine.UI.Image>().color = new Color32(0, 255, 97, 0);
                    LeanTween.color(dayRT, new Color32(0, 255, 97, 100), 1).setDelay(i*0.1f).setEase(LeanTweenType.easeOutCubic);
                    ScaleUp();
                }

                else {
                    day[i].GetComponent<UnityEngine.UI.Image>().color = Color.clear;
                    LeanTween.color(dayRT, new Color(originalFill.r-0.1f, originalFill.g-0.1f, originalFill.b-0.1f, 0.5f), 1).setDelay(i*0.1f).setEase(LeanTweenType.easeOutCubic);
                }
            }
            ColorScript.instance.SetColors();
            Camera.main.GetComponent<MainCamera>().SetTargetY(0);
            myRT.anchoredPosition = Vector2.up * -250;
            myGroup.alpha = 0;
            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, 0.5f).setEase(LeanTweenType.easeOutCubic);
            dailyBonusText.GetComponent<UnityEngine.UI.Image>().color = new Color(originalFill.r-0.225f,originalFill.g-0.225f,originalFill.b-0.225f, 0.5f);

            // Open toasts are cleared so none stays over the panel.
            GameObject toastRankUp = GameObject.FindGameObjectWithTag("ToastRankUp");
            GameObject toast = GameObject.FindGameObjectWithTag("Toast");
            if (toast!=null) toast.GetComponent<Toast>().ClearToast();
            if (toastRankUp!=null) toastRankUp.GetComponent<ToastRankUp>().ClearToast();
            DataScript.panelCurrent = gameObject;
            DataScript.currentCoinIndicator = coinIndicator;
            Camera.main.GetComponent<MainCamera>().Blur(true);
        }
        else {
            // Only tile tweens are cancelled here. The gameObject cancel above has already stopped
            // panel tweens before the slide-out.
            Camera.main.GetComponent<MainCamera>().Blur(false);
            for (int i = 0; i < day.Length; i++)
                LeanTween.cancel(day[i]);
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            LeanTween.move(GetComponent<RectTransform>(), -350 * Vector3.up, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            DataScript.panelLast = gameObject;
        }
    }
}
