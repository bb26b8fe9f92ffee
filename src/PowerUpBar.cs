using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A running power-up's bar on the canvas: its own Image is the fill, child 0 shows the power-up's
/// sprite. It counts down in real time and removes itself at the end. Multiply (14) and wind (23)
/// last as long as their bar.
/// </summary>
public class PowerUpBar : MonoBehaviour {
	public float timeLeft = 10;
	public int activePowerUpCount;
	public int powerUpKind;
	float maxTime;
	Image fill;
	RectTransform myRT;

	void Awake() {
		fill = GetComponent<Image>();
		myRT = GetComponent<RectTransform>();
	}

	void Start() {
		if(powerUpKind == 14) {
			SetMultiplyCounter();
		} else if(powerUpKind == 23) {
			DataScript.leafScript.wind = true;
			DataScript.leafScript.windFactor = Random.Range(0, 2) == 0 ? -1 : 1;
		}
	}

	public void LoadPowerUpTexture(Sprite sprite) {
		transform.GetChild(0).GetComponent<Image>().sprite = sprite;
	}

	public void SetMultiplyCounter() {
		DataScript.leafScript.multiplyCounter = 2;
	}

	void Update() {
		// Counts like Leaf's power-up timers: real time, held only at time scale 0.
		if(Time.timeScale != 0)
			timeLeft -= DataScript.realDeltaTime;
		maxTime = Mathf.Max(maxTime, timeLeft);
		fill.fillAmount = timeLeft / maxTime;
		// Same slots as Leaf.SetPowerUpBarAsync: leftward in 50-pixel steps from x = 329.
		myRT.anchoredPosition = Vector2.Lerp(myRT.anchoredPosition, new Vector2(329 - (activePowerUpCount - 1) * 50, -200), 10 * DataScript.realDeltaTime);
		if(timeLeft > 0)
			return;

		if(powerUpKind == 14)
			DataScript.leafScript.multiplyCounter = 1;
		else if(powerUpKind == 23)
			DataScript.leafScript.wind = false;
		// The bars after this one close up.
		foreach(GameObject bar in GameObject.FindGameObjectsWithTag("PowerUpBar")) {
			PowerUpBar other = bar.GetComponent<PowerUpBar>();
			if(other.activePowerUpCount > activePowerUpCount)
				other.activePowerUpCount--;
		}
		Destroy(gameObject);
	}
}
