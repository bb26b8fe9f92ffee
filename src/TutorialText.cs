using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// The tutorial's hint line (object tagged "TutorialText", its own TextMeshPro): shows a text after
/// delay seconds and clears it a few seconds later.
/// </summary>
public class TutorialText : MonoBehaviour {
	IEnumerator showing;

	public void ShowText(string line, int delay) {
		if(showing != null)
			StopCoroutine(showing);
		showing = ShowTextAsync(line, delay);
		StartCoroutine(showing);
	}

	IEnumerator ShowTextAsync(string line, int delay) {
		TextMeshPro text = GetComponent<TextMeshPro>();
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));
		text.text = line;
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3f));
		text.text = string.Empty;
	}
}
