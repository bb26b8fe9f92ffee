/*
 * One reward button on the earn-bonus panel. OnClick acts on an intent string by opening an
 * external page, the offer wall, an ad or a sign-in, and the like, follow and review intents then
 * pay coinPrize and slide the button away. Die hides the button and asks the panel to lay out its
 * buttons again, and ChangeOrder slides it sideways to a new slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ButtonEarnCoin : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public int order;
	public GameObject panelEarnBonus;
	public int coinPrize;

	private int xTweenID;
	private int yTweenID;
	private int scaleTweenID;

	public void OnClick(string intent)
	{
		// Unknown intents match no branch, but Save still runs on every call.
		if(intent == "download")
		{		
			Application.OpenURL("market://search?q=pub:Example%20Studio");
		}
		else if(intent == "takeoffer")
		{
			TapjoyPlugin.ShowOffers();
		}
		else if(intent == "watchad")
		{
			DataScript.instance.ShowAd();
		}
		else if(intent == "like")
		{
			Application.OpenURL("https://www.facebook.com/pages/Example-Studio/0000000000000000");
			// Like, follow and review set their DataScript flag and fire an event at once; the
			// coins are paid by BeginDying half a second later.
			DataScript.likedOnFacebook = true;
			DataScript.instance.FireEvent("facebookLike", 0);
			StartCoroutine(BeginDying());
		}
		else if(intent == "follow")
		{
			Application.OpenURL("https://twitter.com/intent/follow?original_referer=https%3A%2F%2Fabout.twitter.com%2Ftr%2Fresources%2Fbuttons&screen_name=ExampleStudio&tw_p=followbutton");
			DataScript.followedOnTwitter = true;
			DataScript.instance.FireEvent("twitterFollow", 0);
			StartCoroutine(BeginDying());
		}
		else if(intent == "review")
		{
			Application.OpenURL("market://details?id=com.examplestudio.soar");
			DataScript.reviewed = true;
			DataScript.instance.FireEvent("review", 0);
			StartCoroutine(BeginDying());
		}
		else if(intent == "quests")
		{
			DataScript.instance.SignIn(6);
		}
		else if(intent == "achievements")
		{
			DataScript.instance.SignIn(1);
		}

		DataScript.instance.Save();
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		LeanTween.cancel(scaleTweenID);
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.5F, 0.15F).setEase(LeanTweenType.easeOutCubic).id;
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		LeanTween.cancel(scaleTweenID);
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.46F, 0.2F).setEase(LeanTweenType.easeOutCubic).id;
	}

	IEnumerator BeginDying()
	{
		// Disabling the Button first blocks repeat clicks during the 0.5 s wait before the prize
		// is paid.
		GetComponent<Button>().interactable = false;
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5F));
		DataScript.instance.EarnCoin(coinPrize);

		LeanTween.cancel(yTweenID);
		yTweenID = LeanTween.moveY(GetComponent<RectTransform>(), -500F, 0.5F).setOnComplete(Die).setEase(LeanTweenType.easeOutCubic).id;
	}

	public void Die()
	{
		gameObject.SetActive(false);
		panelEarnBonus.GetComponent<PanelEarnBonus>().SetButtons();
	}

	public void ChangeOrder(int newOrder)
	{
		if (newOrder != this.order)
		{
			LeanTween.cancel(xTweenID);
			// Slot x = 93 + 200 × (newOrder − 1); for example, order 3 moves to x = 493.
			// this.order is not updated here, so later comparisons still use the old value.
			xTweenID = LeanTween.moveX(GetComponent<RectTransform>(), (93F + 200F * (newOrder - 1)), 0.5F).setEase(LeanTweenType.easeOutCubic).id;
		}
	}
}
