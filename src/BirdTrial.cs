using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The shop's trial bird (its Image shows the bird's body): a locked bird offered on trial, which
/// ButtonBonus 7 makes fly the next round.
/// </summary>
public class BirdTrial : MonoBehaviour {
	public sbyte currentID;
	public GameObject bird, buttonRestart;

	/// <summary>
	/// Called by PanelShop on show: keeps the offered bird while it is locked, otherwise offers
	/// another locked one (onTrial 1); with none left the last stays, owned.
	/// </summary>
	public void Pick() {
		DataScript.Bird[] birds = DataScript.instance.birds;
		List<int> locked = new List<int>();
		int index = -1;
		for(int i = 0; i < birds.Length; i++) {
			if(!birds[i].unlocked) {
				locked.Add(i);
				if(birds[i].id == currentID)
					index = i;
			}
		}
		if(index == -1 && locked.Count > 0) {
			index = locked[Random.Range(0, locked.Count)];
			currentID = birds[index].id;
		}
		if(index == -1)
			return;
		if(birds[index].onTrial == 0)
			birds[index].onTrial = 1;
		GetComponent<Image>().sprite = birds[index].bodySprite;
		GetComponent<Image>().color = birds[index].bodyColor;
	}

	/// <summary>
	/// Closes the shop and starts a round as the restart button does, then the leaf flies the
	/// trial bird; DataScript.CheckForTrial gives the player's own bird back at the next round.
	/// </summary>
	public void SetBirdForTrial() {
		Camera.main.GetComponent<MainCamera>().scriptPanelShop.SetStatus(false);
		buttonRestart.GetComponent<Button>().onClick.Invoke();
		bird.GetComponent<Leaf>().SetBirdForTrial(currentID);
	}
}
