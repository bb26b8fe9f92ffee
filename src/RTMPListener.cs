using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// The real-time multiplayer listener. It holds the round's spawn schedule (see
/// DataScript.SpawnCircles), sends this player's catches and score while a match is in progress,
/// and hands the opponent's catches to their circles.
/// </summary>
public class RTMPListener : RealTimeMultiplayerListener {
	// The next regular circle is due when Leaf.time reaches additiveInterval; currentInterval is
	// the gap after it, 0 while no schedule runs.
	public static float additiveInterval, currentInterval;
	// 0 idle, 1 looking for an opponent, 2 in a match.
	public static int rtmpState;

	// A message is one character and a number: 'C' and the caught circle's circleCount, or 'S'
	// (from Leaf) and the score.
	public static void SendCaughtMessage(int circleCount) {
		Send('C', circleCount);
	}

	public static void SendMessage(char message) {
		Send(message, DataScript.leafScript ? DataScript.leafScript.score : 0);
	}

	static void Send(char message, int value) {
		if (!DataScript.matchInProgress)
			return;
		byte[] data = new byte[5];
		data[0] = (byte)message;
		System.BitConverter.GetBytes(value).CopyTo(data, 1);
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, data);
	}

	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) {
		if (data[0] != 'C')
			return;
		int circleCount = System.BitConverter.ToInt32(data, 1);
		foreach (GameObject circle in GameObject.FindGameObjectsWithTag("Circle")) {
			if (circle.GetComponent<Circle>().circleCount == circleCount && !circle.GetComponent<Circle>().pooled)
				circle.GetComponent<Circle>().GetCaughtByOpponent();
		}
	}
}
