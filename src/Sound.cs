using UnityEngine;

/// <summary>
/// Plays the game's sounds. Lives on the object tagged "AudioSource" in the Start scene and is kept
/// across scenes; sounds are its AudioSources, one per sound:
/// 0 pop, 1 wing flap, 2 beep, 3 buy, 4 end of combo, 5 failure, 6 ice, 7 coin, 8 log pop,
/// 9 splash in, 10 splash out, 11 success, 12 nature loop, 14 bubbles loop, 16 stage,
/// 19 death/bubble, 20 power-up, 21 bubble, 23 warning, 25 slow-motion loop (others free).
/// </summary>
public class Sound : MonoBehaviour {
	public static Sound instance;
	public static AudioSource[] sounds;

	void Awake() {
		instance = this;
		sounds = GetComponents<AudioSource>();
		sounds[12].loop = sounds[14].loop = sounds[25].loop = true;
		DontDestroyOnLoad(gameObject);
	}

	public void PlaySound(int index) {
		sounds[index].Play();
	}

	/// <summary>
	/// -1 is the plain menu pop; higher steps (combo hits) raise the pitch.
	/// </summary>
	public void PlayPopSound(int step) {
		sounds[0].pitch = step < 0 ? 1 : Mathf.Min(0.8f + 0.1f * step, 2f);
		sounds[0].Play();
	}

	public void PlayWingFlapSound(float pitch) {
		sounds[1].pitch = pitch;
		sounds[1].Play();
	}

	public void PlayBeepSound() {
		PlaySound(2);
	}

	public void PlayBuySound() {
		PlaySound(3);
	}

	public void PlayEndComboSound(int comboCount) {
		sounds[4].pitch = 0.8f + 0.05f * comboCount;
		sounds[4].Play();
	}

	public void PlayFailureSound() {
		PlaySound(5);
	}

	public void PlayIceSound() {
		PlaySound(6);
	}

	public void PlayLogPop() {
		PlaySound(8);
	}

	public void PlaySplashSound(bool entered, float speed) {
		AudioSource splash = sounds[entered ? 9 : 10];
		splash.volume = Mathf.Clamp(speed / 10f, 0.2f, 1f);
		splash.Play();
	}

	public void PlaySuccessSound() {
		PlaySound(11);
	}

	public void SetNatureSounds(bool status) {
		SetLoop(sounds[12], status);
	}

	public void SwitchBubbleSound(bool status) {
		SetLoop(sounds[14], status);
	}

	void SetLoop(AudioSource loop, bool status) {
		if(status && !loop.isPlaying)
			loop.Play();
		else if(!status)
			loop.Stop();
	}
}
