/*
 * Flashes a phone graphic over the running game and fades it out again. Show colours its screen
 * from the active palette, then runs only while a round is active, not paused and not already
 * showing. Dismiss fades the phone out and Sleep switches off its canvas and animator. tweenID
 * holds the current fade so each new one cancels the last.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelPhone : MonoBehaviour {

	CanvasGroup myGroup;
    public bool showing;
	public GameObject myScreen;
    int tweenID;

	void Start ()
	{
		myGroup = GetComponent<CanvasGroup>();
	}

	public void Show (int secs)
	{
        if (ColorScript.instance != null)
        {
            // The screen colour is a quarter of the way from the palette background to its
            // foreground, and is refreshed even when the call returns early below.
            myScreen.GetComponent<Image>().color = Color.Lerp(ColorScript.instance.palettes[ColorScript.instance.index].background, ColorScript.instance.palettes[ColorScript.instance.index].foreground, 0.25f);
        }

        // While already showing, a call does nothing more, so the grow and fade are not restarted.
        if (showing)
            return;

        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);

        // showing
        GameObject pause = GameObject.FindGameObjectWithTag("PanelPauseGame");
        // The phone appears only while a PanelPauseGame object exists, the round is live, and it
        // is not paused.
        if (pause)
        {
            bool inGame = PanelInGame.instance.UIStatus && PanelInGame.gameOver == false;

            if (inGame)
            {
                PanelPauseGame script = pause.GetComponent<PanelPauseGame>();

                if (!script.paused)
                {
                    GetComponent<Canvas>().enabled = true;
                    GetComponent<Animator>().enabled = true;
					GetComponent<Animator>().speed = 1;

                    showing = true;

                    LeanTween.cancel(tweenID);
                    tweenID = LeanTween.value(gameObject, myGroup.alpha, secs, secs / 2f).setOnUpdate((float val) =>
                    {
                        myGroup.alpha = val;
                    }).setOnComplete(Dismiss).id;
                }
            }
        }
    }

	/// <summary>
	/// Replaces any running fade with a 0.5-second fade to zero that ends in Sleep.
	/// </summary>
	public void Dismiss ()
	{
		LeanTween.cancel (tweenID);
	    tweenID = LeanTween.value(gameObject, myGroup.alpha, 0, 0.5f).setOnUpdate((float val) =>
		{
			myGroup.alpha = val;
		}).setOnComplete(Sleep).id;
	}

    /// <summary>
    /// Resets showing so the next Show can run again.
    /// </summary>
    void Sleep()
    {
        GetComponent<Canvas>().enabled = false;
        GetComponent<Animator>().enabled = false;
        showing = false;
        myGroup.alpha = 0;
    }

}
