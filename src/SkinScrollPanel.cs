using UnityEngine;
using TMPro;

/// <summary>
/// Scroll list of the skins priced -1 (tag "SkinScrollPanel", in the shop); each skin is a
/// ButtonInfo two levels below it whose three texts show the skin's name, lock state and use.
/// </summary>
public class SkinScrollPanel : MonoBehaviour {
	public void UnlockSkin(int birdIndex, bool select, bool sound) {
		DataScript.instance.UnlockBird(DataScript.instance.birds[birdIndex].id);
		if(select) {
			DataScript.selectedBirdIndex = birdIndex;
			DataScript.selectedBirdID = DataScript.instance.birds[birdIndex].id;
			DataScript.instance.Save();
		}
		if(sound)
			Sound.instance.PlayBuySound();
		CheckSkinInfo();
		Camera.main.GetComponent<MainCamera>().scriptPanelShop.SetButtons();
	}

	/// <summary>
	/// The n-th ButtonInfo shows the n-th bird priced -1.
	/// </summary>
	public void CheckSkinInfo() {
		ButtonInfo[] infos = GetComponentsInChildren<ButtonInfo>();
		int n = 0;
		for(int i = 0; i < DataScript.instance.birds.Length && n < infos.Length; i++) {
			if(DataScript.instance.birds[i].price != -1)
				continue;
			infos[n].buttonText1.GetComponent<TextMeshProUGUI>().text = DataScript.instance.birds[i].name;
			infos[n].buttonText2.GetComponent<TextMeshProUGUI>().text = DataScript.instance.birds[i].unlocked ? "Unlocked" : "Locked";
			infos[n].buttonText3.GetComponent<TextMeshProUGUI>().text = DataScript.selectedBirdIndex == i ? "Flying" : string.Empty;
			n++;
		}
	}
}
