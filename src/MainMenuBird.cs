using UnityEngine;

/// <summary>
/// The title bird: a tap shoots a burst of hair in the selected bird's hair colours.
/// </summary>
public class MainMenuBird : MonoBehaviour {
	public ParticleSystem hair;

	public void ShootHair() {
		foreach(Color hairColor in DataScript.instance.birds[DataScript.selectedBirdIndex].hairColors) {
			hair.startColor = hairColor;
			hair.Emit(4);
		}
	}
}
