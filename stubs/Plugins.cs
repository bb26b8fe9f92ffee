// Stand-ins for the outside plug-ins; they record what the game asks and print "[tag] ..." lines:
// PlayGamesPlatform: Google Play Games (events, the quests UI, real-time multiplayer; no opponent ever joins).
// TapjoyPlugin: the Tapjoy offer wall and its connection.
// Blur, BlurEffect: the camera blur image effects (values only, nothing is drawn).
// GoogleUniversalAnalytics: the Google Universal Analytics client (its hits and the install's client id).
// AdNetwork: the ad network (never has an ad).
// DeviceApps: the device's list of installed apps, set by the host.
// ShareSheet: the device's share sheet.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		public static PlayGamesPlatform Instance = new PlayGamesPlatform();
		public BasicApi.Events.EventsClient Events = new BasicApi.Events.EventsClient();
		public BasicApi.Multiplayer.RealTimeMultiplayerClient RealTime = new BasicApi.Multiplayer.RealTimeMultiplayerClient();
		public void ShowQuestsUI() { EngineHost.output("[quests] shown"); }
	}
}

namespace GooglePlayGames.BasicApi.Events {
	public class EventsClient {
		public Dictionary<string, uint> counts = new Dictionary<string, uint>();
		public void IncrementEvent(string eventId, uint stepsToIncrement) {
			uint n;
			counts.TryGetValue(eventId, out n);
			counts[eventId] = n + stepsToIncrement;
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer {
	public interface RealTimeMultiplayerListener {
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class RealTimeMultiplayerClient {
		public List<byte[]> sent = new List<byte[]>();
		public void SendMessageToAll(bool reliable, byte[] data) {
			sent.Add(data);
			EngineHost.output("[gpgs] sent " + BitConverter.ToString(data));
		}
		public void LeaveRoom() { }
	}
}

public static class TapjoyPlugin {
	public static event Action connected;
	public static void ShowOffers() { EngineHost.output("[tapjoy] offers"); }
	public static void RequestTapjoyConnect() {
		if (Application.internetReachability != NetworkReachability.NotReachable && connected != null) connected();
	}
}

public class Blur : MonoBehaviour {
	public float blurSize;
}

public class BlurEffect : MonoBehaviour {
	public float blurSpread;
}

public class GoogleUniversalAnalytics {
	public static List<string> hits = new List<string>();
	public string appVersion;
	// The client id of this install: made on first use and kept in PlayerPrefs, then reused.
	public GoogleUniversalAnalytics() {
		if (PlayerPrefs.GetString("GoogleUniversalAnalytics_clientID") == "")
			PlayerPrefs.SetString("GoogleUniversalAnalytics_clientID", Guid.NewGuid().ToString());
	}
	public void sendEventHit(string category, string action) { Hit(category + " | " + action); }
	public void sendEventHit(string category, string action, string label, int value) { Hit(category + " | " + action + " | " + label + " | " + value); }
	static void Hit(string hit) {
		hits.Add(hit);
		EngineHost.output("[analytics] " + hit);
	}
}

public static class AdNetwork {
	public static void ShowAd() { EngineHost.output("[ad] no ad"); }
}

public static class DeviceApps {
	public static List<string> installed = new List<string>();
	public static bool IsInstalled(string package) { return installed.Contains(package); }
}

public static class ShareSheet {
	public static void ShareScreenshot(string text) { EngineHost.output("[share] " + text); }
}
