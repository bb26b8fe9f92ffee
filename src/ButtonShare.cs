using UnityEngine;

/// <summary>
/// Share button (its onClick, and ButtonBonus offer 1, call ShareScreenshot): hands a screenshot
/// of the game to the device's share sheet.
/// </summary>
public class ButtonShare : MonoBehaviour {
	public void ShareScreenshot() {
		ShareSheet.ShareScreenshot("My best score is " + DataScript.highScore + "!");
	}
}
