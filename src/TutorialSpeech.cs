using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// The first-time player's tutorial, instantiated by Leaf (the prefab also carries TutorialText,
/// so going home destroys it). Its child 0 text speaks the intro lines, then the frozen bird is
/// straightened and set free.
/// </summary>
public class TutorialSpeech : MonoBehaviour {
	public Leaf leafScript;

	void Awake() {
		// The tutorial's circles write into the "Directive" text; Leaf sets leafScript only after
		// Awake, so its directive prefab is reached through DataScript here.
		if(!GameObject.FindGameObjectWithTag("Directive"))
			Instantiate(DataScript.leafScript.directive);
	}

	void Start() {
		StartCoroutine(Speak());
	}

	IEnumerator Speak() {
		TextMeshPro speech = transform.GetChild(0).GetComponent<TextMeshPro>();
		string[] lines = { "Hi! Let's <b>fly!</b>", "Touch the <b>left</b> or <b>right</b>\nside to turn." };
		foreach(string line in lines) {
			speech.text = line;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2.5f));
		}
		speech.text = string.Empty;
		leafScript.Straighten();
	}
}
