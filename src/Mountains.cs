/*
 * Tints each mountain layer from the current palette, blending its outline colour toward the
 * current colour and nudging hue by depth. Awake registers the static instance and applies the
 * colours at once, and SetColors tweens over 0.5 s after cancelling earlier tweens.
 */
using UnityEngine;

public class Mountains : MonoBehaviour {
	public static Mountains instance;
	public GameObject[] mountains;
	
	void Awake() {
		instance = this;
		SetColors();
	}

	public void SetColors() {
		Color outlineColor = ColorScript.instance.palettes[ColorScript.instance.index].mountains; //get mountain outline color
		foreach(GameObject mountainMesh in mountains) {
			LeanTween.cancel(mountainMesh);
			// For a mountain at z 4 the blend is 40% toward the current colour and the hue shifts
			// by round(-2) = -2, that is -2/255.
			LeanTween.color(mountainMesh, ShiftHue(Color.Lerp(outlineColor, ColorScript.instance.GetCurrentColor(), (mountainMesh.transform.position.z - 2) / 5), Mathf.RoundToInt((mountainMesh.transform.position.z - 2) * -1f)), 0.5f);
		}
	}

	public void SetColorsTest() { //editor testing purposes only
		Color outlineColor = ColorScript.instance.palettes[ColorScript.instance.index].mountains; //get mountain outline color
		foreach(GameObject mountainMesh in mountains) {
			mountainMesh.GetComponent<SpriteRenderer>().color = outlineColor;
		}
	}
	
	Color ShiftHue(Color source, int amount) {
		HSBColor hsbOriginal = HSBColor.FromColor(source);
		hsbOriginal.h = (hsbOriginal.h + amount / 255f) % 1f; //get a hue shifted copy of the color
		return hsbOriginal.ToColor();
	}
}
