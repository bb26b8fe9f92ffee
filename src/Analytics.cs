using UnityEngine;

/// <summary>
/// On the object tagged "Analytics" in the Start scene, kept across scene loads; holds the
/// analytics tracker every script reports to.
/// </summary>
public class Analytics : MonoBehaviour {
	public string appVersion;
	public static GoogleUniversalAnalytics gua;

	void Awake() {
		DontDestroyOnLoad(gameObject);
		gua = new GoogleUniversalAnalytics();
		gua.appVersion = appVersion;
	}
}
