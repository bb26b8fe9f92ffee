/*
 * Drives one offer button whose bonusIndex selects both what a click does and how hovering
 * animates it. OnClick runs the chosen action, from showing an ad or sharing a screenshot to
 * buying or selecting a bird or collecting an objective prize, then saves data; paying actions go
 * through Reward, which clears available, waits, adds coins and dismisses the parent OfferBanner.
 * OnEnable re-arms available, so a banner shown again accepts another reward tap. SetState dims or
 * restores the button and, for index 9, starts a rocking rotation, while SetButton turns the
 * bird-buy button into a SELECT button for an owned bird.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonBonus : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Chooses the OnClick case and the hover group: indices below 7 and 9 share one style, 7 and 8
    /// each have their own, and any other value falls to the last branch.
    /// </summary>
    public int bonusIndex;
    public GameObject background;
    public GameObject arrow;
    public GameObject text;
    public GameObject image;
    public GameObject coinImage;
    public GameObject trialBird;
    public GameObject shareButton;
    public GameObject bird;
    public GameObject buttonRestart;

    /// <summary>
    /// Set true in OnEnable and cleared by case 0 or when Reward starts; cases 5 to 8 leave it set,
    /// so they can be tapped repeatedly.
    /// </summary>
    private bool available;
    /// <summary>
    /// Tween ids kept so the next pointer event can cancel the tween it is about to replace.
    /// </summary>
    private int scaleTweenID;
    private int backgroundColorTweenID;
    private int arrowColorTweenID;
    private int imageColorTweenID;
    private int coinImageColorTweenID;
    private int textColorTweenID;
    private int rotationTweenID;

    public void OnClick()
    {
        // A used offer ignores further taps until its banner is shown again.
        if (!available)
        {
            return;
        }
        switch (bonusIndex)
        {
            // Case 0 grants no coins here and dismisses its banner immediately instead of going
            // through Reward.
            case 0:
                DataScript.instance.ShowAd();
                available = false;
                transform.parent.gameObject.GetComponent<OfferBanner>().DismissBanner();
                break;
            case 1:
                shareButton.GetComponent<ButtonShare>().ShareScreenshot();
                // Reward clears available at once and pays 25 coins after its default one-second
                // delay.
                StartCoroutine(Reward(25));
                break;
            // Cases 2 to 4 open an external page, set a persistent flag in DataScript and pay 50
            // coins through Reward.
            case 2:
                Application.OpenURL("https://twitter.com/intent/follow?original_referer=https%3A%2F%2Fabout.twitter.com%2Ftr%2Fresources%2Fbuttons&screen_name=ExampleStudio&tw_p=followbutton");
                DataScript.followedOnTwitter = true;
                StartCoroutine(Reward(50));
                break;
            case 3:
                Application.OpenURL("https://www.facebook.com/pages/Example-Studio/1000000000000000");
                DataScript.likedOnFacebook = true;
                StartCoroutine(Reward(50));
                break;
            case 4:
                Application.OpenURL("market://details?id=com.examplestudio.soar");
                DataScript.reviewed = true;
                StartCoroutine(Reward(50));
                break;
            case 5:
                Application.OpenURL("market://search?q=pub:Example%20Studio");
                break;
            case 6:
                TapjoyPlugin.ShowOffers();
                break;
            case 7:
                trialBird.GetComponent<BirdTrial>().SetBirdForTrial();
                break;
            case 8:
                // Looks up the array index of the bird whose id matches the trial bird; if none
                // matches, birdIndex stays 0.
                int birdIndex = 0;
                for (int i = 0; i < DataScript.instance.birds.Length; i++)
                {
                    if (DataScript.instance.birds[i].id == trialBird.GetComponent<BirdTrial>().currentID)
                    {
                        birdIndex = i;
                        break;
                    }
                }
                // Example: with 120 coins and a price of 100 the purchase goes ahead and
                // EarnCoin(-100) leaves 20; with 80 coins the else branch switches the shop panel
                // off and the earn-bonus panel on instead.
                if (DataScript.coins >= DataScript.instance.birds[birdIndex].price)
                {
                    // A SELECT label, set by SetButton, marks a bird the player already owns, so
                    // no coins are taken and only the selection runs.
                    if (text.GetComponent<TMPro.TextMeshProUGUI>().text != "SELECT")
                    {
                        // A price of -1 hands the unlock to SkinScrollPanel and returns early,
                        // which also skips both Save calls in this method.
                        if (DataScript.instance.birds[birdIndex].price == -1)
                        {
                            GameObject.FindGameObjectWithTag("SkinScrollPanel").GetComponent<SkinScrollPanel>().UnlockSkin(birdIndex, false, false);
                            return;
                        }
                        else
                        {
                            DataScript.instance.EarnCoin(-DataScript.instance.birds[birdIndex].price);
                            // The unlocked list may not exist yet, so it is created before the id
                            // is appended.
                            if (DataScript.unlockedBirds == null)
                            {
                                DataScript.unlockedBirds = new List<sbyte>();
                            }
                            DataScript.unlockedBirds.Add(DataScript.instance.birds[birdIndex].id);
                            DataScript.instance.birds[birdIndex].unlocked = true;
                        }
                    }
                    bird.GetComponent<Leaf>().SetBird(birdIndex);
                    // Analytics fire only when the selection actually changes; this check has to
                    // run before selectedBirdIndex is overwritten below.
                    if (DataScript.selectedBirdIndex != birdIndex)
                    {
                        if (Analytics.gua != null)
                        {
                            TimeSpan t = TimeSpan.FromSeconds(PlayerPrefs.GetInt("TotalTime"));
                            // TotalTime is read as seconds; for example 3725 formats as 01:02:05.
                            string totalTime = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
                            Analytics.gua.sendEventHit("Select Bird Ver: " + Analytics.gua.appVersion, "Time: " + totalTime + " | Bird: " + DataScript.instance.birds[birdIndex].name + " | Rounds: " + DataScript.roundCount);
                        }
                    }
                    DataScript.selectedBirdIndex = birdIndex;
                    DataScript.selectedBirdID = DataScript.instance.birds[birdIndex].id;
                    Sound.instance.PlayBuySound();
                    // Restart is triggered for paid birds and when reselecting an owned one, but
                    // not for a newly taken free bird; an unassigned buttonRestart skips it.
                    if (buttonRestart && (DataScript.instance.birds[birdIndex].price > 0 || text.GetComponent<TMPro.TextMeshProUGUI>().text == "SELECT"))
                    {
                        buttonRestart.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    }
                    // The integer overload's upper bound is exclusive, so index is 0 or 1 and one
                    // of the two lines is picked evenly.
                    int index = UnityEngine.Random.Range(0, 2);
                    switch (index)
                    {
                        case 0:
                            bird.GetComponent<Leaf>().TweetFromMouth(1f, "<b>Nice</b>\nchoice!", string.Empty);
                            break;
                        case 1:
                            bird.GetComponent<Leaf>().TweetFromMouth(1f, "<b>Thanks</b>\nbuddy!", string.Empty);
                            break;
                    }
                    DataScript.instance.Save();
                }
                else
                {
                    Camera.main.GetComponent<MainCamera>().scriptPanelShop.SetStatus(false);
                    Camera.main.GetComponent<MainCamera>().scriptPanelEarnBonus.SetStatus(true);
                }
                break;
            case 9:
                // prizeCollected is set before the coroutine starts, so a second tap can't collect
                // the same prize twice; this reward pays with no delay.
                if (DataScript.instance.currentObjective.completed
                    && !DataScript.instance.currentObjective.prizeCollected)
                {
                    DataScript.instance.currentObjective.prizeCollected = true;
                    StartCoroutine(Reward(DataScript.instance.currentObjective.prize, 0));
                }
                break;
        }
        // Saves after every click that reaches the end of the switch, including indices with no
        // case.
        DataScript.instance.Save();
    }

    void OnEnable()
    {
        // Re-arms the button each time the object becomes active.
        available = true;
    }

    /// <summary>
    /// Clears available first so taps during the wait are ignored, then after delay seconds via
    /// CoroutineUtil adds amount coins and dismisses the banner, which needs an OfferBanner on the
    /// parent object.
    /// </summary>
    IEnumerator Reward(int amount, float delay = 1)
    {
        available = false;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));
        DataScript.instance.EarnCoin(amount);
        transform.parent.gameObject.GetComponent<OfferBanner>().DismissBanner();
    }

    public void SetState(bool enable)
    {
        // Stops any rocking from an earlier call and straightens the button before its alpha is
        // reset.
        LeanTween.cancel(rotationTweenID);
        transform.eulerAngles = Vector3.zero;
        Image[] images = GetComponentsInChildren<Image>();
        TMPro.TextMeshProUGUI[] texts = GetComponentsInChildren<TMPro.TextMeshProUGUI>();
        // Every child Image and text keeps its RGB and gets alpha 1 when enabled or 0.35 when
        // disabled; this also covers the background, so its alpha is forced back to 0 afterward to
        // keep the hover fade starting from transparent.
        foreach (Image image in images)
        {
            image.GetComponent<Image>().color = enable ? new Color(image.GetComponent<Image>().color.r, image.GetComponent<Image>().color.g, image.GetComponent<Image>().color.b, 1f) : new Color(image.GetComponent<Image>().color.r, image.GetComponent<Image>().color.g, image.GetComponent<Image>().color.b, 0.35f);
        }
        foreach (TMPro.TextMeshProUGUI text in texts)
        {
            text.color = enable ? new Color(text.color.r, text.color.g, text.color.b, 1f) : new Color(text.color.r, text.color.g, text.color.b, 0.35f);
        }
        background.GetComponent<Image>().color = new Color(background.GetComponent<Image>().color.r, background.GetComponent<Image>().color.g, background.GetComponent<Image>().color.b, 0f);
        // Index 9 rocks while enabled: it starts tilted +5 degrees on Z and ping-pongs to -5 over
        // 0.6 s, with a loop count of -1 meaning it never stops on its own.
        if (enable && bonusIndex == 9)
        {
            transform.eulerAngles = Vector3.forward * 5;
            rotationTweenID = LeanTween.rotateZ(gameObject, -5f, 0.6f)
                .setEase(LeanTweenType.easeInOutSine)
                .setLoopPingPong(-1)
                .id;
        }
    }

    public void SetButton(int targetID)
    {
        // Only the bird-buy button reacts, and only when targetID is the trial bird; hiding the
        // price coin and labelling it SELECT makes OnClick case 8 treat the bird as owned.
        if (bonusIndex == 8 && trialBird.GetComponent<BirdTrial>().currentID == targetID)
        {
            coinImage.SetActive(false);
            text.GetComponent<TMPro.TextMeshProUGUI>().text = "SELECT";
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover is ignored while the Button is not interactable, so a disabled button doesn't
        // animate.
        if (!GetComponent<Button>().interactable)
        {
            return;
        }
        // The background Image is enabled before its alpha tween because the exit tween disables
        // it on completion; cancelling backgroundColorTweenID next also drops that pending
        // disable.
        background.GetComponent<Image>().enabled = true;
        LeanTween.cancel(scaleTweenID);
        LeanTween.cancel(backgroundColorTweenID);
        // Hover scales per group, enter then exit: 0.42 and 0.38 for indices below 7, 9 and
        // unknown indices, 0.77 and 0.7 for 7, 1.1 and 1 for 8.
        if (bonusIndex < 7 || bonusIndex == 9)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            LeanTween.cancel(arrowColorTweenID);
            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f)
                .id;
            arrowColorTweenID = LeanTween.color(arrow.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f)
                .id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f)
                .id;
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * 0.42f), 0.15f)
                .id;
        }
        else if (bonusIndex == 7)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(textColorTweenID);
            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f)
                .id;
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * 0.77f), 0.15f)
                .id;
            // Text color is tweened as a plain value from its current color and written back on
            // each update.
            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f)
                .setOnUpdate((Color val) =>
                {
                    text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                })
                .id;
        }
        else if (bonusIndex == 8)
        {
            LeanTween.cancel(textColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f)
                .setOnUpdate((Color val) =>
                {
                    text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                })
                .id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f)
                .id;
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * 1.1f), 0.15f)
                .id;
        }
        else
        {
            LeanTween.cancel(textColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f)
                .setOnUpdate((Color val) =>
                {
                    text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                })
                .id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f)
                .id;
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * 0.42f), 0.15f)
                .id;
        }
        backgroundColorTweenID = LeanTween.alpha(background.GetComponent<RectTransform>(), 1f, 0.15f)
            .id;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!GetComponent<Button>().interactable)
        {
            return;
        }
        LeanTween.cancel(scaleTweenID);
        LeanTween.cancel(backgroundColorTweenID);
        if (bonusIndex < 7 || bonusIndex == 9)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            LeanTween.cancel(arrowColorTweenID);
            // On exit the arrow and image go back to ColorScript.vanilla, while the coin image
            // returns to a fixed Color32.
            arrowColorTweenID = LeanTween.color(arrow.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f)
                .id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), new Color32(255, 235, 111, 255), 0.2f)
                .id;
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * 0.38f), 0.2f)
                .id;
            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f)
                .id;
        }
        else if (bonusIndex == 7)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(textColorTweenID);
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * 0.7f), 0.2f)
                .id;
            // The text color tween on exit uses 0.15 s although the other exit tweens here take
            // 0.2 s.
            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f)
                .setOnUpdate((Color val) =>
                {
                    text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                })
                .id;
            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f)
                .id;
        }
        else if (bonusIndex == 8)
        {
            LeanTween.cancel(textColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f)
                .setOnUpdate((Color val) =>
                {
                    text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                })
                .id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), new Color32(255, 235, 111, 255), 0.2f)
                .id;
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * 1f), 0.2f)
                .id;
        }
        else
        {
            LeanTween.cancel(textColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f)
                .setOnUpdate((Color val) =>
                {
                    text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                })
                .id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), new Color32(255, 235, 111, 255), 0.2f)
                .id;
            scaleTweenID = LeanTween.scale(gameObject, (Vector3.one * 0.38f), 0.2f)
                .id;
        }
        // The fade to zero alpha ends by disabling the background Image, which OnPointerEnter
        // re-enables.
        backgroundColorTweenID = LeanTween.alpha(background.GetComponent<RectTransform>(), 0f, 0.2f)
            .setOnComplete(() =>
            {
                background.GetComponent<Image>().enabled = false;
            })
            .id;
    }

    /// <summary>
    /// Serializable so instances can be edited in the Unity inspector as a sprite plus a coin
    /// amount.
    /// </summary>
    [Serializable]
    public class Bonus
    {
        public Sprite bonusSprite;
        public int coinAmount;
    }
}
