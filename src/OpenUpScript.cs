using UnityEngine;

/// <summary>
/// The logo's opening: its parts (the direct children) pop open one after another. Only the
/// children are scaled, so callers may tween the logo's own scale at the same time.
/// </summary>
public class OpenUpScript : MonoBehaviour {
	Vector3[] orgScales;

	public void OpenUp() {
		if(orgScales == null) {
			orgScales = new Vector3[transform.childCount];
			for(int i = 0; i < orgScales.Length; i++)
				orgScales[i] = transform.GetChild(i).localScale;
		}
		for(int i = 0; i < orgScales.Length; i++) {
			GameObject part = transform.GetChild(i).gameObject;
			LeanTween.cancel(part);
			part.transform.localScale = Vector3.zero;
			LeanTween.scale(part, orgScales[i], 0.6f).setDelay(0.08f * i).setEase(LeanTweenType.easeOutBack);
		}
	}
}
