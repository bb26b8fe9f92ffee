using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu multiplayer button (its onClick is PanelMainMenu.SetForMultiplayer(true)); usable
/// only when signed in and online. PanelMainMenu checks it each time the menu shows.
/// </summary>
public class ButtonMultiplayer : MonoBehaviour {
	public void CheckAvailability() {
		GetComponent<Button>().interactable = Social.localUser.authenticated && Application.internetReachability != NetworkReachability.NotReachable;
	}
}
