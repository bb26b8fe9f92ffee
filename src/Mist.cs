/*
 * Scrolls a mist layer left to x -17.92 and snaps it back to local x 0 in an endless loop; the
 * duration is 3 minus its world y, so y -2 takes 5 s. SetColor tints its two child sprites.
 */
using UnityEngine;

public class Mist : MonoBehaviour {
	public sbyte index;
	
	void Start() {
		LeanTween.moveX(gameObject, -17.92f, -1f * (transform.position.y - 3)).setOnComplete(Reset);
	}
	
	public void Reset() {
		LeanTween.cancel(gameObject);
		transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
		LeanTween.moveX(gameObject, -17.92f, -1f * (transform.position.y - 3)).setOnComplete(Reset);
	}

	public void SetColor(Color mistColor) {
		// Alpha is 45% of the source plus index × 25/255; alpha 1 with index 2 gives about 0.646.
		Color myColor = new Color(mistColor.r, mistColor.g, mistColor.b, (mistColor.a * 0.45f * 255f + (index * 25)) / 255f);
		transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = myColor; //mountainsSky
		transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().color = myColor; //mountainsStatic
	}
}
