using UnityEngine;

/// <summary>
/// Sits on the Analytics object (kept across scene loads); connects to Tapjoy once at launch.
/// PanelEarnBonus hides the offer wall card until the connection is reported.
/// </summary>
public class TapjoyScript : MonoBehaviour {
	public static bool isConnected;

	void Awake() {
		TapjoyPlugin.connected += OnConnected;
		TapjoyPlugin.RequestTapjoyConnect();
	}

	void OnConnected() {
		isConnected = true;
	}
}
