/*
 * Runs the coin counter panel. It fades the panel's canvas in and out, refreshes every coin label
 * and icon in the scene with a short pulse, and plays the earning effects: rays, particles, a
 * scale bump and a floating change label. SetStatus owns the canvas fade through
 * canvasAlphaTweenID, so each call replaces the fade before it. ShowForSeconds shows the panel and
 * hides it later only if no newer call has arrived, which showForSecondsID tracks. EarnCoins
 * branches on sign: a negative amount only shows the change label, zero does nothing, and a
 * positive amount runs every effect. Colors come from the current palette through SetColor.
 */
using UnityEngine;
using System.Collections;

public class PanelCoin : MonoBehaviour
{
    RectTransform myRT;
    CanvasGroup myGroup;
    Canvas myCanvas;
    bool cancelBriefShowing;

    public GameObject coinParticles;
    public GameObject rays;
    public GameObject coinButton, coinBackground, coinText, coinImage, bubble;
    /// <summary>
    /// The two tween ids let a later call cancel just that tween. showForSecondsID is a counter
    /// that rises by one on each ShowForSeconds call.
    /// </summary>
    int scaleTweenID, canvasAlphaTweenID, showForSecondsID;
    CanvasGroup raysGroup;

    void Awake()
    {
        myRT = GetComponent<RectTransform>();
        myGroup = GetComponent<CanvasGroup>();
        myCanvas = GetComponent<Canvas>();
        raysGroup = rays.GetComponent<CanvasGroup>();
        // SetStatus(true) returns early while roundCount is 0, so before the first round the panel
        // keeps its scene state.
        SetStatus(true);
        StartCoroutine(SetColor());
        SetCoins(DataScript.coins);
    }

    public void ShowForSeconds(int time)
    {
        // The counter is raised before the coroutine starts so earlier coroutines, which captured
        // smaller values, skip their hide. Example: ShowForSeconds(3) at 0 s captures 1, and a
        // second call at 1 s captures 2. At 3 s the first sees 2 and does nothing, so the hide
        // happens at 4 s.
        showForSecondsID++;
        StartCoroutine(ShowForSecondsAsync(time));
    }

    public IEnumerator Promote()
    {
        // The delay is 1 second when the in-game UI is shown and 0.6 seconds otherwise.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(PanelInGame.instance.UIStatus ? 1f : 0.6f));
        Sound.instance.PlaySound(21);
        // Cancelling first stops an earlier shrink whose completion would deactivate the bubble in
        // the middle of this showing.
        LeanTween.cancel(bubble);
        bubble.SetActive(true);
        bubble.transform.localScale = Vector3.zero;
        LeanTween.scale(bubble, new Vector3(0.75f, 0.75f, 0.75f), 0.25f).setEase(LeanTweenType.easeOutElastic);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3f));
        LeanTween.scale(bubble, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(()=> bubble.SetActive(false));
    }

    IEnumerator ShowForSecondsAsync(int time)
    {
        // An enabled raycaster means the panel is already shown, so the fade-in is not restarted.
        if (!GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled)
            SetStatus(true);

        int crtnID = showForSecondsID;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(time));
        // The hide happens only for the latest call, and only while the game is not over and the
        // in-game UI is up.
        if (crtnID == showForSecondsID && !PanelInGame.gameOver && PanelInGame.instance.UIStatus)
            SetStatus(false);

        yield return null;
    }

    public void SetStatus(bool status)
    {
        // Cancelling here runs before the roundCount check. A show during round 0 therefore still
        // stops a running fade-out, though the canvas itself is not re-enabled.
        LeanTween.cancel(canvasAlphaTweenID);
        if (status) {
            if (DataScript.roundCount == 0) return;
            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            // The fade starts from the current alpha, so an interrupted fade-out turns around
            // smoothly, reaching 1 over 2 seconds.
            canvasAlphaTweenID = LeanTween.value(gameObject, myGroup.alpha, 1, 2).setOnUpdate((val) => {myGroup.alpha = val;}).setEase(LeanTweenType.easeOutCubic).id;
        }
        else {
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            // The raycaster goes off at once so the fading panel takes no input. The canvas is
            // disabled only when the 0.75-second fade completes.
            canvasAlphaTweenID = LeanTween.value(gameObject, myGroup.alpha, 0, 0.75f).setOnUpdate((val) => {myGroup.alpha = val;})
                .setOnComplete(() => { myCanvas.enabled = false; }).setEase(LeanTweenType.easeOutCubic).id;
        }
    }

    public void SetCoins(int coinAmount)
    {
        // The tag search covers the whole scene, so coin displays on every panel get the new
        // amount, not only this one.
        GameObject[] coinText = GameObject.FindGameObjectsWithTag("CoinText");
        GameObject[] coinImage = GameObject.FindGameObjectsWithTag("CoinImage");
        if (coinText.Length>0) {
            foreach (GameObject ct in coinText) {
                LeanTween.cancel(ct);
                ct.transform.localScale = Vector3.one * 0.65f;
                // Each label jumps to 0.65, then tweens to 0.77 and back once for a brief pulse.
                // Cancelling first keeps rapid updates from stacking scales.
                LeanTween.scale(ct, Vector3.one * 0.77f, 0.2f).setLoopPingPong(1).setEase(LeanTweenType.easeOutCubic);
                // "N0" adds group separators and no decimals, e.g. 12345 becomes "12,345" under a
                // comma-grouping culture.
                ct.GetComponent<TMPro.TextMeshProUGUI>().text = coinAmount.ToString("N0");
                // The fitting waits for the end of the frame so the label's rect reflects the new
                // text.
                StartCoroutine(SetFittedSize(ct));
            }
        }
        if (coinImage.Length>0) {
            foreach (GameObject ci in coinImage) {
                LeanTween.cancel(ci);
                ci.transform.localScale = Vector3.one * 0.45f;
                LeanTween.scale(ci, Vector3.one * 0.57f, 0.2f).setLoopPingPong(1).setEase(LeanTweenType.easeOutCubic);
            }
        }
        StartCoroutine(SetColor());
    }

    public void ScaleDown()
    {
        // Completion calls ScaleDown again, so the tween keeps re-issuing and scaleTweenID always
        // holds the live one for EarnCoins to cancel.
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one, 0.4f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(ScaleDown).id;
    }

    public void EarnCoins(int earningAmount)
    {
        // Losses only show the red change label, without sound, rays or particles.
        if (earningAmount < 0) {
            ShowCoinChange(earningAmount);
            return;
        }

        if (earningAmount == 0) return;

        Sound.instance.PlaySound(7);
        LeanTween.cancel(rays);
        // Cancelling and resetting to 1 before the 1.2 bump keeps repeated earnings from
        // compounding the scale.
        LeanTween.cancel(scaleTweenID);
        transform.localScale = Vector3.one;
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.15f).setEase(LeanTweenType.easeOutCubic).setOnComplete(ScaleDown).id;
        rays.GetComponent<Canvas>().enabled = true;
        rays.transform.eulerAngles = Vector3.zero;
        LeanTween.rotateZ(rays, 720, 5);
        // Rays fade to 0.5 over 0.5 seconds, wait 1.5 seconds, then fade to 0 over 1 second and
        // disable their canvas, about 3 seconds in all. The 5-second spin runs separately.
        LeanTween.value(rays, raysGroup.alpha, 0.5f, 0.5f).setOnUpdate((val) => {raysGroup.alpha = val;}).setOnComplete(()=> {
            LeanTween.value(rays, raysGroup.alpha, 0, 1f).setDelay(1.5f).setOnComplete(()=> {rays.GetComponent<Canvas>().enabled = false;})
                .setOnUpdate((val) => {raysGroup.alpha = val;});
        });
        StartCoroutine(PlayCoinParticles());
        ShowCoinChange(earningAmount);
        StartCoroutine(SetColor());
    }

    public void ShowCoinChange(int earningAmount)
    {
        GameObject[] coinEarnedTexts = GameObject.FindGameObjectsWithTag("CoinEarnedText");
        // All old label tweens are cancelled before any restart. Otherwise an earlier fade's
        // completion could disable a label that was just re-shown.
        foreach (GameObject cT in coinEarnedTexts) LeanTween.cancel(cT);
        foreach (GameObject coinEarnedText in coinEarnedTexts) {
            coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().enabled = true;
            // Each label restarts at y = -10, rises to 30 and fades to transparent over 2.5
            // seconds, and is disabled at the end.
            coinEarnedText.GetComponent<RectTransform>().anchoredPosition = new Vector2(coinEarnedText.GetComponent<RectTransform>().anchoredPosition.x, -10);
            // Losses are light red and gains yellow. Only positive amounts get a "+", because
            // negatives already carry their minus sign from ToString.
            Color tempColor = earningAmount < 0 ? new Color(1f, 0.35f, 0.35f, 1f) : (Color)new Color32(255, 235, 111, 255) ;
            string tempText = earningAmount > 0 ? "+" : string.Empty;
            coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().color = tempColor;
            coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().text = tempText + earningAmount.ToString("N0");
            LeanTween.moveY(coinEarnedText.GetComponent<RectTransform>(),30, 2.5f);
            LeanTween.value(coinEarnedText, coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().color, DataScript.SetAlpha(coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().color,0), 2.5f)
                .setOnUpdate((Color val) => {
                    coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().color = val;}).setOnComplete(()=> {coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().enabled = false;});
        }
    }

    IEnumerator SetFittedSize(GameObject cT)
    {
        yield return new WaitForEndOfFrame();
        RectTransform btRT = cT.transform.parent.gameObject.GetComponent<RectTransform>();
        RectTransform cRT = cT.GetComponent<RectTransform>();
        // The parent's width follows the text. Example: a 100-wide label gives (100*0.65+106)*2 =
        // 342.
        btRT.sizeDelta = new Vector2((cRT.rect.width*0.65f+106)*2,btRT.sizeDelta.y);
    }

    IEnumerator PlayCoinParticles()
    {
        ParticleSystem coinsPS = coinParticles.GetComponent<ParticleSystem>();
        coinParticles.SetActive(true);
        coinsPS.Play();
        while (coinsPS.isPlaying) yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));
        coinParticles.SetActive(false);
    }

    public IEnumerator SetColor()
    {
        // The body has no wait before yield break, so the colors are applied as soon as
        // StartCoroutine is called.
        ColorScript.Palette palette = ColorScript.instance.palettes[ColorScript.instance.index];
        coinBackground.GetComponent<UnityEngine.UI.Image>().color = palette.background;
        coinButton.GetComponent<UnityEngine.UI.Image>().color = palette.foreground;
        yield break;
    }
}
