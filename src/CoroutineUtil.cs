using UnityEngine;
using System.Collections;

public static class CoroutineUtil {
	/// <summary>
	/// Waits in real time, so it also runs while the time scale is 0.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float time) {
		float end = Time.realtimeSinceStartup + time;
		while(Time.realtimeSinceStartup < end)
			yield return null;
	}
}
