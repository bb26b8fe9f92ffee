/*
 * A console driver for the game. It takes the player-prefs path from the first argument, registers
 * the scenes and loads "Start". It then reads commands from standard input until input ends or
 * EngineHost.quit is set, skipping blank lines and lines starting with #. Time moves only through
 * Frames, and each input command injects its event, then steps at least one frame. Screen prints
 * the open panels, key figures and visible texts. A command that throws is reported and the loop
 * goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

// The host: registers the scenes, loads "Start" and plays standard-input commands through the frame loop.
public static class Program {
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public static int Main(string[] args) {
		EngineHost.playerPrefsPath = args.Length > 0 ? args[0] : "playerprefs.txt";
		Scenes.Register();
		Application.LoadLevel("Start");
		string line;
		while((line = Console.ReadLine()) != null && !EngineHost.quit) {
			line = line.Trim();
			if(line.Length == 0 || line.StartsWith("#")) continue;
			try {
				Run(line);
			}
			catch(Exception e) {
				EngineHost.output("[error] " + line + ": " + e.GetType().Name + ": " + e.Message);
			}
		}
		return 0;
	}

	public static void Run(string line) {
		// Splits into at most two parts: "touch left 0.5" gives the command "touch" and the
		// argument "left 0.5".
		string[] w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch(w[0]) {
		// Parsed with the invariant culture, so "0.5" reads the same in any locale. A bad number
		// throws, and Main reports it.
		case "wait": Frames(float.Parse(arg, inv)); break;
		case "touch": Touch(arg); break;
		case "key": Key(arg); break;
		case "click": Click(arg); break;
		case "hover": Pointer(arg, true); break;
		case "leave": Pointer(arg, false); break;
		case "network":
			// Any other argument falls through to the unknown-command report.
			if(arg != "on" && arg != "off") goto default;
			Application.internetReachability = arg == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			break;
		case "install": DeviceApps.installed.Add(arg); break;
		case "screen": Screen(); break;
		default: EngineHost.output("[error] unknown command: " + line); break;
		}
	}

	// Steps the frame loop for that many seconds (at least one frame); a script's exception ends only its frame.
	static void Frames(float seconds) {
		// For example, if frameStep were 0.02, 0.1 s gives ceil(4.999), which is 5 frames. The
		// 1e-3 stops a quotient a hair above a whole number from adding a frame. Zero or negative
		// seconds still run one frame.
		for(int n = Math.Max(1, (int)Math.Ceiling(seconds / EngineHost.frameStep - 1e-3)); n > 0 && !EngineHost.quit; n--) {
			try {
				EngineHost.Step();
			}
			catch(Exception e) {
				EngineHost.output("[exception] " + e.GetType().Name + ": " + e.Message + " in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name);
			}
		}
	}

	static void Touch(string arg) {
		string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Horizontal fractions of the screen: 5%, 95% or centre, always at half height. The -1
		// marks an unknown side.
		float x = a[0] == "left" ? 0.05f : a[0] == "right" ? 0.95f : a[0] == "middle" ? 0.5f : -1;
		if(x < 0 || a.Length < 2) {
			EngineHost.output("[error] touch left|right|middle SECONDS");
			return;
		}
		// The touch is held for the given seconds, then released, with one more frame so the
		// release is processed.
		EngineHost.Touch(new Vector2(UnityEngine.Screen.width * x, UnityEngine.Screen.height * 0.5f));
		Frames(float.Parse(a[1], inv));
		EngineHost.Release();
		Frames(0);
	}

	static void Key(string name) {
		KeyCode k;
		// The match is case-insensitive, so "space" and "Space" both name KeyCode.Space.
		if(!Enum.TryParse(name, true, out k)) {
			EngineHost.output("[error] no key " + name);
			return;
		}
		EngineHost.PressKey(k);
		Frames(0);
	}

	static void Click(string name) {
		bool found = false;
		// The first active button with the name that passes Clickable is invoked. found only
		// decides which error is printed.
		foreach(Button b in Scenes.buttons) {
			if(b == null || b.name != name || !b.gameObject.activeInHierarchy) continue;
			found = true;
			if(!Clickable(b)) continue;
			b.onClick.Invoke();
			Frames(0);
			return;
		}
		EngineHost.output(found ? "[error] button " + name + " is not clickable" : "[error] no button " + name);
	}

	// As a tap reaches it: interactable, every group above interactable, its canvas shown and taking input.
	static bool Clickable(Button b) {
		if(!b.interactable) return false;
		// The walk stops at the nearest Canvas, and that canvas with its raycaster decides. Groups
		// and canvases above it are not checked.
		for(Transform t = b.transform; t != null; t = t.parent) {
			CanvasGroup g = t.GetComponent<CanvasGroup>();
			if(g != null && !g.interactable) return false;
			Canvas cv = t.GetComponent<Canvas>();
			if(cv != null) {
				GraphicRaycaster r = t.GetComponent<GraphicRaycaster>();
				return cv.enabled && (r == null || r.enabled);
			}
		}
		return true;
	}

	static void Pointer(string name, bool enter) {
		GameObject go = null;
		// Takes the first visible object with the name and calls only that object's enter or exit
		// handlers.
		foreach(Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if(t.name == name && Visible(t)) {
				go = t.gameObject;
				break;
			}
		if(go == null) {
			EngineHost.output("[error] no object " + name);
			return;
		}
		PointerEventData data = new PointerEventData(EventSystem.current);
		if(enter)
			foreach(IPointerEnterHandler h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
		else
			foreach(IPointerExitHandler h in go.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
		Frames(0);
	}

	static string Clean(string s) {
		// Strips rich-text tags and collapses whitespace, so "Day 1\n10" prints as "Day 1 10".
		return Regex.Replace(Regex.Replace(s, "<[^>]*>", ""), @"\s+", " ").Trim();
	}

	static string Name(Component c) {
		string n = c.name.Replace("(Clone)", "");
		// Prefixes the parent's name, with "(Clone)" removed from both, to tell apart texts that
		// share a name.
		return c.transform.parent ? c.transform.parent.name.Replace("(Clone)", "") + "/" + n : n;
	}

	static bool Visible(Component c) {
		// Active in the hierarchy, with its nearest canvas enabled. CanvasGroup alpha is not
		// considered.
		if(!c.gameObject.activeInHierarchy) return false;
		for(Transform t = c.transform; t != null; t = t.parent) {
			Canvas cv = t.GetComponent<Canvas>();
			if(cv != null) return cv.enabled;
		}
		return true;
	}

	// Panels open, the figures the jobs change, then every visible text.
	static void Screen() {
		List<string> panels = new List<string>();
		// With no main camera or no MainCamera script, the scene is taken as Start, and "Splash"
		// is listed only if a Leaf360-tagged object exists.
		MainCamera mc = Camera.main ? Camera.main.GetComponent<MainCamera>() : null;
		if(mc != null) {
			if(mc.scriptPanelMainMenu.UIStatus) panels.Add(mc.scriptPanelMainMenu.isSetForMultiplayer ? "MainMenu(Multiplayer)" : "MainMenu");
			if(mc.scriptPanelInGame.UIStatus) panels.Add("InGame");
			if(PanelInGame.gameOver) panels.Add("GameOver");
			if(mc.scriptPanelPause.UIStatus) panels.Add("Pause");
			if(mc.scriptPanelShop.UIStatus) panels.Add("Shop");
			if(mc.scriptPanelAbout.UIStatus) panels.Add("About");
			if(mc.scriptPanelGift.UIStatus) panels.Add("Gift");
			if(mc.scriptPanelDailyBonus.UIStatus) panels.Add("DailyBonus");
			if(mc.scriptPanelEarnBonus.UIStatus) panels.Add("EarnBonus");
			if(mc.scriptPanelRate.UIStatus) panels.Add("Rate");
			if(mc.scriptPanelTutorial.showing) panels.Add("Phone");
			if(GameObject.FindGameObjectWithTag("Directive")) panels.Add("Tutorial");
		}
		else if(GameObject.FindGameObjectWithTag("Leaf360")) panels.Add("Splash");
		Leaf leaf = Scenes.leaf;
		EngineHost.output("== screen");
		EngineHost.output("panels: " + string.Join(" ", panels));
		// Uses the invariant culture, with timeScale to two decimals. When the Leaf or the data
		// instance is missing, 0 or "-" is printed.
		EngineHost.output(string.Format(inv, "score {0} | stage {1} | coins {2} | timeScale {3:0.00} | bird {4}",
			leaf ? leaf.score : 0, leaf ? leaf.level : 0, DataScript.coins, Time.timeScale,
			DataScript.instance ? DataScript.instance.birds[DataScript.selectedBirdIndex].name : "-"));
		foreach(TextMeshProUGUI t in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
			if(t.enabled && !string.IsNullOrEmpty(t.text) && Visible(t)) EngineHost.output("text " + Name(t) + ": " + Clean(t.text));
		foreach(TextMeshPro t in UnityEngine.Object.FindObjectsOfType<TextMeshPro>())
			if(t.enabled && !string.IsNullOrEmpty(t.text) && Visible(t)) EngineHost.output("text " + Name(t) + ": " + Clean(t.text));
		EngineHost.output("==");
	}
}
