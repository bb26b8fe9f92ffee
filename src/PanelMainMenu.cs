/*
 * Drives the main menu panel: sliding and fading it in or out, dressing the title bird in the
 * selected bird's sprites and colours, switching to a multiplayer look with a random opponent
 * bird, and showing occasional promotion bubbles. SetStatus is the entry point. Showing the menu
 * resets multiplayer mode, redraws the bird and starts a move tween whose completion calls
 * OnCompleteTween. OnCompleteTween picks one promotion coroutine and keeps it in promoRoutine, so
 * KillBubbles or the next pick can stop it. Hiding tweens the panel up and fades it out, then
 * OnAnimationFinish turns off the canvas and raycaster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelMainMenu: MonoBehaviour
{
    CanvasGroup myGroup;
    Canvas myCanvas;
    Transform myTransform;
    RectTransform myRectTransform;
    MainCamera mainCameraScript;
    /// <summary>
    /// coinIndicator is published to DataScript.currentCoinIndicator when the menu shows;
    /// OnCompleteTween later starts that indicator's promotion.
    /// </summary>
    public GameObject logoText, coinIndicator, menu, info, birdBubble, gpgsBubble;
    public GameObject mainMenuBird, opponentBird;
    /// <summary>
    /// Spots where dropped poops land; MainMenuBirdPoop fills the first hidden one, and CleanPoops
    /// hides them all each time the menu is shown.
    /// </summary>
    public GameObject[] poops;
    /// <summary>
    /// UIStatus mirrors the last SetStatus argument; isSetForMultiplayer mirrors the last
    /// SetForMultiplayer argument.
    /// </summary>
    public bool UIStatus, isSetForMultiplayer;

    [Header("Main Menu Bird Parts")]
    public GameObject newPoop;
    public GameObject mainMenuBirdBody,
        mainMenuBirdHead,
        mainMenuBirdWing,
        mainMenuBirdTail,
        mainMenuBirdLegs,
        mainMenuBirdEye,
        mainMenuBirdBeakUpper,
        mainMenuBirdBeakLower;

    public GameObject mainMenuBirdBodyOpponent,
        mainMenuBirdHeadOpponent,
        mainMenuBirdWingOpponent,
        mainMenuBirdTailOpponent,
        mainMenuBirdLegsOpponent,
        mainMenuBirdEyeOpponent,
        mainMenuBirdBeakUpperOpponent,
        mainMenuBirdBeakLowerOpponent;

    /// <summary>
    /// The promotion coroutine currently running, kept so it can be stopped before a new one starts
    /// or when the menu hides.
    /// </summary>
    IEnumerator promoRoutine;

    public GameObject multiplayerButton, questsButton, achievementsButton, leaderboardsButton;

    public static PanelMainMenu instance;

    /// <summary>
    /// False until the first SetStatus call, which makes the first slide-in take 2 seconds and
    /// later ones 0.75.
    /// </summary>
    bool firstTweenDone;

    /// <summary>
    /// Caches components and the static instance, and places the panel 30 units low at 0.88 scale,
    /// so Start and the first SetStatus animate it into place.
    /// </summary>
    void Awake()
    {
        instance = this;
        myRectTransform = GetComponent<RectTransform>();
        myTransform = transform;
        myCanvas = GetComponent<Canvas>();
        myGroup = GetComponent<CanvasGroup>();
        mainCameraScript = Camera.main.GetComponent<MainCamera>();

        // The show branch of SetStatus moves anchoredPosition back to zero, so this offset is
        // where the first slide starts.
        myRectTransform.anchoredPosition = new Vector2(0, -30);
        myTransform.localScale = Vector3.one * 0.88f;
    }

    void Start()
    {
        // A later SetStatus cancels tweens on this object; it restarts this scale-up only if the
        // scale has not reached one.
        LeanTween.scale(gameObject, Vector3.one, 3).setEase(LeanTweenType.easeOutCubic);
    }

    /// <summary>
    /// Acts only while the bird's animator is in the IdleOnTitle state, so taps during a flap or
    /// landing are ignored rather than restarting the animation.
    /// </summary>
    public void MainMenuBirdFlap()
    {
        if (mainMenuBird.transform.GetChild(0).gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IdleOnTitle"))
        {
            mainMenuBird.transform.GetChild(0).GetComponent<BirdSound>().PlayCall();
            // Cross-fades over 0.05 normalized time on the default layer, starting the flap from
            // its beginning.
            mainMenuBird.transform.GetChild(0).gameObject.GetComponent<Animator>().CrossFade("FlapOnTitle", 0.05f, -1, 0);
            mainMenuBird.transform.GetChild(0).gameObject.GetComponent<MainMenuBird>().ShootHair();
        }
    }

    void CleanPoops()
    {
        foreach (GameObject p in poops)
        {
            if (p.activeSelf)
            {
                p.SetActive(false);
            }
        }
    }

    /// <summary>
    /// When every spot is already active, the loop finds nothing and no poop drops.
    /// </summary>
    public void MainMenuBirdPoop()
    {
        // The bird's newPoop drops onto the next hidden poop spot, which then shows; CleanPoops
        // hides them again.
        foreach (GameObject p in poops)
        {
            if (!p.activeSelf)
            {
                // The start position is captured so the completion callback can return newPoop to
                // the bird for the next drop.
                Vector3 start = newPoop.transform.position;
                newPoop.SetActive(true);
                LeanTween.move(newPoop, p.transform.position, 0.4f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
                {
                    newPoop.SetActive(false);
                    newPoop.transform.position = start;
                    p.SetActive(true);
                });
                // Returns after the first free spot, so each call drops at most one poop.
                return;
            }
        }
    }

    /// <summary>
    /// Copies each body part's sprite and colour from the bird at DataScript.selectedBirdIndex;
    /// both beak halves take the single beakColor.
    /// </summary>
    void SetMainMenuBird()
    {
        DataScript.Bird currentBird = DataScript.instance.birds[DataScript.selectedBirdIndex];
        mainMenuBirdBody.GetComponent<Image>().sprite = currentBird.bodySprite;
        mainMenuBirdBody.GetComponent<Image>().color = currentBird.bodyColor;

        mainMenuBirdHead.GetComponent<Image>().sprite = currentBird.headSprite;
        mainMenuBirdHead.GetComponent<Image>().color = currentBird.headColor;

        mainMenuBirdWing.GetComponent<Image>().sprite = currentBird.wingSprite;
        mainMenuBirdWing.GetComponent<Image>().color = currentBird.wingColor;

        mainMenuBirdTail.GetComponent<Image>().sprite = currentBird.tailSprite;
        mainMenuBirdTail.GetComponent<Image>().color = currentBird.tailColor;

        mainMenuBirdBeakUpper.GetComponent<Image>().sprite = currentBird.beakUpperSprite;
        mainMenuBirdBeakUpper.GetComponent<Image>().color = currentBird.beakColor;

        mainMenuBirdBeakLower.GetComponent<Image>().sprite = currentBird.beakLowerSprite;
        mainMenuBirdBeakLower.GetComponent<Image>().color = currentBird.beakColor;

        mainMenuBirdLegs.GetComponent<Image>().sprite = currentBird.legSprite;
        mainMenuBirdLegs.GetComponent<Image>().color = currentBird.legColor;

        mainMenuBirdEye.GetComponent<Image>().sprite = currentBird.eyeSprite;
        mainMenuBirdEye.GetComponent<Image>().color = currentBird.eyeColor;
    }

    /// <summary>
    /// Same mapping as SetMainMenuBird, but onto the opponent's parts and from a random bird.
    /// </summary>
    void SetMainMenuBirdOpponent()
    {
        // Integer Random.Range excludes its upper bound, so the index is 0 to 14.
        int randomBird = Random.Range(0, 15);
        DataScript.Bird currentBird = DataScript.instance.birds[randomBird];
        mainMenuBirdBodyOpponent.GetComponent<Image>().sprite = currentBird.bodySprite;
        mainMenuBirdBodyOpponent.GetComponent<Image>().color = currentBird.bodyColor;

        mainMenuBirdHeadOpponent.GetComponent<Image>().sprite = currentBird.headSprite;
        mainMenuBirdHeadOpponent.GetComponent<Image>().color = currentBird.headColor;

        mainMenuBirdWingOpponent.GetComponent<Image>().sprite = currentBird.wingSprite;
        mainMenuBirdWingOpponent.GetComponent<Image>().color = currentBird.wingColor;

        mainMenuBirdTailOpponent.GetComponent<Image>().sprite = currentBird.tailSprite;
        mainMenuBirdTailOpponent.GetComponent<Image>().color = currentBird.tailColor;

        mainMenuBirdBeakUpperOpponent.GetComponent<Image>().sprite = currentBird.beakUpperSprite;
        mainMenuBirdBeakUpperOpponent.GetComponent<Image>().color = currentBird.beakColor;

        mainMenuBirdBeakLowerOpponent.GetComponent<Image>().sprite = currentBird.beakLowerSprite;
        mainMenuBirdBeakLowerOpponent.GetComponent<Image>().color = currentBird.beakColor;

        mainMenuBirdLegsOpponent.GetComponent<Image>().sprite = currentBird.legSprite;
        mainMenuBirdLegsOpponent.GetComponent<Image>().color = currentBird.legColor;

        mainMenuBirdEyeOpponent.GetComponent<Image>().sprite = currentBird.eyeSprite;
        mainMenuBirdEyeOpponent.GetComponent<Image>().color = currentBird.eyeColor;
    }

    public void MoveGuiElement (Vector2 position)
    {
        myRectTransform.anchoredPosition = position;
    }

    public void SetAlpha (float val)
    {
        myGroup.alpha = val;
    }

    /// <summary>
    /// Completion callback of the hide fade; it disables the canvas and raycaster so the hidden
    /// panel neither draws nor takes clicks.
    /// </summary>
    public void OnAnimationFinish()
    {
        myCanvas.enabled = false;
        GetComponent<GraphicRaycaster>().enabled = false;
    }

    /// <summary>
    /// Half the time it ends at once. Otherwise it points a bubble at the leaderboards,
    /// achievements or quests button (a third each), holds it for 5 real seconds, then shrinks and
    /// deactivates it.
    /// </summary>
    IEnumerator GPGSPromote()
    {
        if (Random.Range(0, 2) < 1)
            yield break;

        gpgsBubble.SetActive(true);
        // Waits on real seconds through CoroutineUtil rather than scaled game time.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.15f));
        Sound.instance.PlaySound(21);
        // Cancels any tween still running on the bubble, such as a KillBubbles shrink, so it
        // cannot hide the bubble after it reappears.
        LeanTween.cancel(gpgsBubble);

        switch (Random.Range(0, 3))
        {
            case 0:
                gpgsBubble.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "Check <b>Leaderboards!</b>";
                gpgsBubble.GetComponent<RectTransform>().anchoredPosition = leaderboardsButton.GetComponent<RectTransform>().anchoredPosition;
                break;

            case 1:
                gpgsBubble.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "Unlock <b>Achievements!</b>";
                gpgsBubble.GetComponent<RectTransform>().anchoredPosition = achievementsButton.GetComponent<RectTransform>().anchoredPosition;
                break;

            case 2:
                gpgsBubble.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "Take <b>Quests!</b>";
                gpgsBubble.GetComponent<RectTransform>().anchoredPosition = questsButton.GetComponent<RectTransform>().anchoredPosition;
                break;
        }

        // Waits a frame so the new text has been laid out before its width is read below.
        yield return new WaitForEndOfFrame();
        // Bubble width is the text's rect width × 0.6 + 40, so a 300-wide text gives 220; the
        // height is kept.
        gpgsBubble.GetComponent<RectTransform>().sizeDelta = new Vector2(gpgsBubble.transform.GetChild(0).gameObject.GetComponent<RectTransform>().rect.width * 0.6f + 40, gpgsBubble.GetComponent<RectTransform>().sizeDelta.y);
        // Starts from zero scale so the elastic tween grows the bubble to 0.55 of full size.
        gpgsBubble.transform.localScale = Vector3.zero;

        const float aUGH = 0.55f;
        LeanTween.scale(gpgsBubble, new Vector3(aUGH, aUGH, aUGH), 0.25f).setEase(LeanTweenType.easeOutElastic);

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(5));

        LeanTween.scale(gpgsBubble, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => { gpgsBubble.SetActive(false); });
    }

    /// <summary>
    /// Promotes bird skins when fewer than two birds are unlocked, or when some locked bird costs
    /// strictly less than the coins held. Even then it shows the bubble only half the time.
    /// </summary>
    IEnumerator BirdSkinPromote()
    {
        bool promote = false;

        if (DataScript.unlockedBirds.Count < 2)
            promote = true;
        else
        {
            foreach (var b in DataScript.instance.birds)
            {
                // Strict comparison: with 100 coins, a bird priced 100 does not trigger the
                // promotion.
                if (!b.unlocked && DataScript.coins > b.price)
                {
                    promote = true;
                    break;
                }
            }
        }

        if (!promote || Random.Range(0, 2) < 1)
            yield break;

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.15f));

        Sound.instance.PlaySound(19);
        LeanTween.cancel(birdBubble);
        birdBubble.SetActive(true);
        // Zero scale first so the elastic grow to 0.6 starts from nothing, even if the bubble was
        // left mid-tween.
        birdBubble.transform.localScale = Vector3.zero;

        const float aUGH = 0.6f;
        LeanTween.scale(birdBubble, new Vector3(aUGH, aUGH, aUGH), 0.25f).setEase(LeanTweenType.easeOutElastic);

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(5));

        LeanTween.scale(birdBubble, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => { birdBubble.SetActive(false); });
    }

    /// <summary>
    /// Runs when the show slide finishes. After the first round it replaces any running promotion
    /// with a weighted random pick: bird skins 1 in 5, coins 1 in 5, and Play Games bubbles 3 in 5.
    /// </summary>
    void OnCompleteTween()
    {
        // No promotions are shown before a round has been played.
        if (DataScript.roundCount == 0)
            return;

        if (promoRoutine != null)
            StopCoroutine(promoRoutine);

        switch (Random.Range(0, 5))
        {
            case 0:
                promoRoutine = BirdSkinPromote();
                break;

            case 1:
                promoRoutine = DataScript.currentCoinIndicator.GetComponent<ButtonCoin>().Promote();
                break;

            case 2:
            case 3:
            case 4:
                promoRoutine = GPGSPromote();
                break;
        }

        StartCoroutine(promoRoutine);
    }

    /// <summary>
    /// Stops the promotion coroutine and shrinks every active object tagged PromotionBubble over
    /// 0.15 seconds before deactivating it.
    /// </summary>
    public void KillBubbles()
    {
        if (promoRoutine != null)
            StopCoroutine(promoRoutine);

        // FindGameObjectsWithTag returns only active objects, so bubbles already hidden are left
        // alone.
        GameObject[] bubbles = GameObject.FindGameObjectsWithTag("PromotionBubble");
        foreach (GameObject bub in bubbles)
        {
            LeanTween.cancel(bub);
            LeanTween.scale(bub, Vector3.zero, 0.15f).setOnComplete(() => { bub.SetActive(false); });
        }
    }

    /// <summary>
    /// Shows or hides the main menu. Showing may redirect to the daily bonus panel instead;
    /// otherwise it restores the single-player layout and slides and fades the panel in.
    /// </summary>
    public void SetStatus(bool enable)
    {
        float timeTake = firstTweenDone ? 0.75f : 2;

        UIStatus = enable;
        // Cancels tweens on this object, including a half-finished show or hide, so the two
        // directions never run at once.
        LeanTween.cancel(gameObject);
        ColorScript.instance.SetColors();

        if (enable)
        {
            // Removes a tagged tutorial overlay if one is present, so it cannot cover the menu.
            if (GameObject.FindGameObjectWithTag("Tutorial Black"))
                Destroy(GameObject.FindGameObjectWithTag("Tutorial Black"));

            if (myTransform.localScale != Vector3.one)
                LeanTween.scale(gameObject, Vector3.one, 3).setEase(LeanTweenType.easeOutCubic);

            DataScript.CheckForDailyBonus();
            multiplayerButton.GetComponent<ButtonMultiplayer>().CheckAvailability();

            // A pending bonus hides the menu through the else branch and opens the daily bonus
            // panel; the rest of the show steps are skipped.
            if (DataScript.pendingDailyBonus)
            {
                SetStatus(false);
                Camera.main.GetComponent<MainCamera>().scriptPanelDailyBonus.SetStatus(true);
                return;
            }

            SetForMultiplayer(false);

            SetMainMenuBird();
            mainMenuBird.transform.GetChild(0).gameObject.GetComponent<Animator>().Play("LandOnTitle", 0, 0);
            logoText.GetComponent<OpenUpScript>().OpenUp();

            Camera.main.GetComponent<MainCamera>().SetTargetY(8);

            // Alpha is reset to 0 so the fade below always runs from invisible to 1 over timeTake.
            myGroup.alpha = 0;
            myCanvas.enabled = true;
            GetComponent<GraphicRaycaster>().enabled = true;

            // The slide runs from wherever the panel is (30 units low at start, 400 up after a
            // hide) back to zero, and its completion triggers OnCompleteTween.
            LeanTween.move(myRectTransform, Vector3.zero, timeTake).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnCompleteTween);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, timeTake).setEase(LeanTweenType.easeInOutCubic);

            // Any poops left from the last visit are cleared.
            CleanPoops();

            firstTweenDone = true;
            DataScript.panelCurrent = gameObject;
            DataScript.panelCurrentRoot = gameObject;
            DataScript.currentCoinIndicator = coinIndicator;
        }
        else
        {
            // Set here too, so a show that follows a hide uses the short 0.75-second slide.
            firstTweenDone = true;
            // The raycaster is disabled at once so the fading panel takes no clicks; the canvas
            // stays on until the fade completes.
            GetComponent<GraphicRaycaster>().enabled = false;
            Camera.main.GetComponent<MainCamera>().CloseAllPanels();

            LeanTween.move(myRectTransform, Vector3.up * 400, 0.75f).setEase(LeanTweenType.easeOutCubic);
            // Fades out in 0.5 seconds, shorter than the 0.75-second move, so OnAnimationFinish
            // disables the canvas while the slide is still running.
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);

            DataScript.panelLast = gameObject;
            KillBubbles();
        }
    }

    /// <summary>
    /// Switches between the multiplayer look (opponent bird, menu faded out and non-interactive,
    /// pulsing info text, coin panel hidden) and the normal look.
    /// </summary>
    public void SetForMultiplayer (bool status)
    {
        // Cancelling the menu and info tweens first keeps a previous switch's fades from fighting
        // the new ones.
        LeanTween.cancel(menu);
        LeanTween.cancel(info);

        if (status)
        {
            isSetForMultiplayer = true;
            
            opponentBird.SetActive(true);
            // Starts the landing animation on all layers at 35% through.
            opponentBird.transform.GetChild(0).gameObject.GetComponent<Animator>().Play("LandOnTitle", -1, 0.35f);

            // Fades the menu out over 0.35 seconds while the info text is enabled and faded up
            // with ping-pong looping.
            LeanTween.value(menu, menu.GetComponent<CanvasGroup>().alpha, 0, 0.35f).setOnUpdate((float val) =>
            {
                menu.GetComponent<CanvasGroup>().alpha = val;
            });

            LeanTween.value(info, info.GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(info.GetComponent<TextMeshProUGUI>().color, 1), 0.35f).setOnUpdate((Color val) =>
            {
                info.GetComponent<TextMeshProUGUI>().color = val;
            }).setOnStart(() =>
            {
                info.GetComponent<TextMeshProUGUI>().enabled = true;
            })
            .setOnComplete(() =>
            {
                LeanTween.value(info, info.GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(info.GetComponent<TextMeshProUGUI>().color, 0.2f), 0.7f).setOnUpdate((Color val) =>
                {
                    info.GetComponent<TextMeshProUGUI>().color = val;
                });
            })
            .setLoopPingPong(-1);

            menu.GetComponent<CanvasGroup>().interactable = false;

            // The coin panel is found by tag and hidden only if it exists.
            GameObject coin = GameObject.FindGameObjectWithTag("PanelCoin");
            if (coin)
                coin.GetComponent<PanelCoin>().SetStatus(false);

            // Each switch into multiplayer picks a fresh random opponent.
            SetMainMenuBirdOpponent();
        }
        else // disable
        {
            isSetForMultiplayer = false;

            // The fly-off plays only if the opponent was shown; this branch does not deactivate
            // the opponent object.
            if (opponentBird.activeSelf)
                opponentBird.transform.GetChild(0).gameObject.GetComponent<Animator>().Play("FlyOffOnTitle");

            // The 0.35-second delay lets the info text finish fading out before the menu fades
            // back in.
            LeanTween.value(menu, menu.GetComponent<CanvasGroup>().alpha, 1, 0.35f).setDelay(0.35f).setOnUpdate((float val) =>
            {
                menu.GetComponent<CanvasGroup>().alpha = val;
            });

            LeanTween.value(info, info.GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(info.GetComponent<TextMeshProUGUI>().color, 0), 0.35f).setOnUpdate((Color val) =>
            {
                info.GetComponent<TextMeshProUGUI>().color = val;
            }).setOnComplete(() =>
            {
                // The text component is disabled only once it has faded to zero alpha.
                info.GetComponent<TextMeshProUGUI>().enabled = false;
            });

            menu.GetComponent<CanvasGroup>().interactable = true;

            GameObject coin = GameObject.FindGameObjectWithTag("PanelCoin");
            if (coin)
                coin.GetComponent<PanelCoin>().SetStatus(true);
        }
    }
}
