using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

// The two scenes, registered as code that builds their objects, and the helpers that make them.
public static partial class Scenes {
	// Every UI button built (the click command looks them up by name) and the scene's Leaf.
	public static readonly List<Button> buttons = new List<Button>();
	public static Leaf leaf;
	static GameObject prefabs;
	static bool registered;

	public static void Register() {
		if(registered) return;
		registered = true;
		EngineHost.RegisterScene("Start", BuildStart);
		EngineHost.RegisterScene("Game", BuildGame);
	}

	// A scene object with its components, blank art on its renderers, images and sounds.
	static GameObject Go(string name, GameObject parent, params Type[] comps) {
		GameObject go = new GameObject(name, comps);
		if(parent) go.transform.SetParent(parent.transform, false);
		foreach(SpriteRenderer r in go.GetComponents<SpriteRenderer>()) r.sprite = new Sprite();
		foreach(Image i in go.GetComponents<Image>()) i.sprite = new Sprite();
		foreach(AudioSource a in go.GetComponents<AudioSource>()) a.clip = new AudioClip();
		return go;
	}

	static GameObject Ui(string name, GameObject parent, params Type[] comps) {
		Type[] all = new Type[comps.Length + 1];
		all[0] = typeof(RectTransform);
		comps.CopyTo(all, 1);
		return Go(name, parent, all);
	}

	// A prefab: built like a scene object but kept outside the scene until Instantiate.
	static GameObject Prefab(string name, params Type[] comps) {
		if(!prefabs) prefabs = EngineHost.NewPrefab("Prefabs");
		return Go(name, prefabs, comps);
	}

	static T C<T>(this GameObject go) where T : Component {
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static GameObject Tag(this GameObject go, string tag) {
		go.tag = tag;
		return go;
	}

	static GameObject At(this GameObject go, float x, float y, float z = 0) {
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Scale(this GameObject go, float x, float y = float.NaN) {
		go.transform.localScale = new Vector3(x, float.IsNaN(y) ? x : y, 1);
		return go;
	}

	// The idle colour of a button part: the hover exits tween back to it.
	static GameObject Tint(this GameObject go, Color c) {
		go.C<Image>().color = c;
		return go;
	}

	static GameObject Off(this GameObject go) {
		go.SetActive(false);
		return go;
	}

	static GameObject Sprite(string name, GameObject parent) {
		return Go(name, parent, typeof(SpriteRenderer));
	}

	static GameObject Img(string name, GameObject parent, bool enabled = true) {
		GameObject go = Ui(name, parent, typeof(Image));
		go.C<Image>().enabled = enabled;
		return go;
	}

	static GameObject Text(string name, GameObject parent, string text = "", string tag = "Untagged") {
		GameObject go = Ui(name, parent, typeof(TextMeshProUGUI)).Tag(tag);
		go.C<TextMeshProUGUI>().text = text;
		go.C<TextMeshProUGUI>().color = ColorScript.vanilla;
		return go;
	}

	static GameObject WorldText(string name, GameObject parent, string text = "") {
		GameObject go = Go(name, parent, typeof(TextMeshPro));
		go.C<TextMeshPro>().text = text;
		return go;
	}

	static GameObject Btn(string name, GameObject parent, UnityAction click, params Type[] comps) {
		GameObject go = Ui(name, parent, typeof(Image), typeof(Button));
		foreach(Type t in comps) go.AddComponent(t);
		if(click != null) go.C<Button>().onClick.AddListener(click);
		buttons.Add(go.C<Button>());
		return go;
	}

	// A menu button that grows and takes the highlight colour on hover (ButtonAnimate).
	static GameObject AnimBtn(string name, GameObject parent, string label, UnityAction click) {
		GameObject go = Btn(name, parent, click, typeof(ButtonAnimate));
		ButtonAnimate a = go.C<ButtonAnimate>();
		a.buttonBackground = Img("Background", go, false);
		a.buttonImage = Img("Icon", go).Tint(ColorScript.vanilla);
		a.scaleFrom = 1;
		a.scaleTo = 1.1f;
		Text("Label", go, label);
		return go;
	}

	// A hidden panel: its own canvas, group and raycaster off until its script shows it.
	static GameObject Panel(string name, GameObject parent, Type script, string tag = "Untagged") {
		GameObject go = Ui(name, parent, typeof(Canvas), typeof(CanvasGroup), typeof(GraphicRaycaster), script).Tag(tag);
		go.C<Canvas>().enabled = false;
		go.C<GraphicRaycaster>().enabled = false;
		go.C<CanvasGroup>().alpha = 0;
		return go;
	}

	static AnimationEvent Ev(string functionName, float time) {
		return new AnimationEvent { functionName = functionName, time = time };
	}
}
