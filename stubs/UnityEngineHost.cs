// Stand-in for Unity's player loop and statics: EngineHost (the host's API), Time, Input, KeyCode, Application, Screen, Debug.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public static class EngineHost {
		public static float frameStep = 1f / 60f;
		public static Action<string> output = Console.WriteLine;
		public static string playerPrefsPath = "playerprefs.txt";
		public static bool quit;

		// Scene objects and their components (not Transforms) in creation order; prefabs are in neither.
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static bool building;
		internal static AsyncOperation pendingAsync;

		static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> sceneBuilds = new List<Action>();
		static readonly Predicate<GameObject> deadObject = g => g.destroyed;
		static readonly Predicate<Component> deadComponent = c => c.destroyed;
		static readonly Predicate<Coroutine> finished = c => c.done;
		static bool stepping, loading;
		static int pendingLevel = -1;

		public static void RegisterScene(string name, Action build) {
			sceneNames.Add(name);
			sceneBuilds.Add(build);
		}

		public static void RegisterResource(string path, Object asset) { Resources.registry[path] = asset; }

		public static GameObject NewPrefab(string name) {
			GameObject g = new GameObject(name);
			g.MakePrefab();
			return g;
		}

		public static void Touch(Vector2 screenPos) {
			if (!Input.held) Input.fresh = true;
			Input.held = true;
			Input.pos = screenPos;
		}

		public static void Release() { Input.held = false; }

		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

		public static void Step() {
			stepping = true;
			Time.frameCount++;
			Time.unscaledDeltaTime = frameStep;
			Time.deltaTime = frameStep * Time.timeScale;
			Time.realtimeSinceStartup += frameStep;
			Time.time += Time.deltaTime;
			Input.NextFrame();

			for (int i = 0; i < comps.Count; i++) {
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if (mb != null && mb.enableCalled && !mb.started) {
					mb.started = true;
					Life.Call(mb, Life.Of(mb).start);
				}
			}
			Run(0);
			Triggers.Step();
			Run(1);
			RunCoroutines(false);
			try {
				LeanTween.Update();
			} catch (Exception x) {
				Report(x);
			}
			for (int i = 0; i < comps.Count; i++)
				if (comps[i].enableCalled) comps[i].EngineUpdate();
			Run(2);
			RunCoroutines(true);

			int keep = 0;
			for (int i = 0; i < destroyQueue.Count; i++) {
				KeyValuePair<Object, float> d = destroyQueue[i];
				if (d.Value <= Time.time) Life.DestroyNow(d.Key);
				else destroyQueue[keep++] = d;
			}
			destroyQueue.RemoveRange(keep, destroyQueue.Count - keep);
			Compact();
			stepping = false;

			if (pendingAsync != null && pendingAsync.allowSceneActivation) {
				pendingLevel = pendingAsync.level;
				pendingAsync.isDone = true;
				pendingAsync = null;
			}
			RunPendingLoads();
		}

		internal static void Report(Exception e) {
			output("[exception] " + e.GetType().Name + ": " + e.Message + " in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name);
		}

		// 0 FixedUpdate, 1 Update, 2 LateUpdate, for started, enabled behaviours on active objects.
		static void Run(int which) {
			for (int i = 0; i < comps.Count; i++) {
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if (mb == null || !mb.enableCalled || !mb.started) continue;
				Life.Methods m = Life.Of(mb);
				Life.Call(mb, which == 0 ? m.fixedUpdate : which == 1 ? m.update : m.lateUpdate);
			}
		}

		static void RunCoroutines(bool endOfFrame) {
			for (int i = 0, n = routines.Count; i < n; i++) {
				Coroutine c = routines[i];
				if (!c.done && c.Ready(endOfFrame)) c.Step();
			}
		}

		static void Compact() {
			objects.RemoveAll(deadObject);
			comps.RemoveAll(deadComponent);
			routines.RemoveAll(finished);
		}

		internal static int SceneIndex(string name) {
			int i = sceneNames.IndexOf(name);
			if (i < 0) Debug.LogError("Level '" + name + "' couldn't be loaded");
			return i;
		}

		// Loads at the end of the frame when asked during a frame or a load, at once otherwise.
		internal static void RequestLoad(int index) {
			if (index < 0) return;
			pendingLevel = index;
			if (!stepping && !loading) RunPendingLoads();
		}

		static void RunPendingLoads() {
			while (pendingLevel >= 0) {
				int index = pendingLevel;
				pendingLevel = -1;
				Load(index);
			}
		}

		// New level index first, then the old scene goes (but for DontDestroyOnLoad roots), then the
		// build runs with lifecycle deferred, then Awake + OnEnable in creation order.
		static void Load(int index) {
			loading = true;
			Application.loadedLevel = index;
			for (int i = 0; i < objects.Count; i++)
				if (objects[i].transform.p == null && !objects[i].kept) Life.DestroyNow(objects[i]);
			Compact();
			building = true;
			sceneBuilds[index]();
			building = false;
			Life.WakeAll(null);
			loading = false;
		}
	}

	/// <summary>
	/// Every frame here lasts exactly EngineHost.frameStep, and realtimeSinceStartup advances by it
	/// too, where Unity measures these from real elapsed time.
	/// </summary>
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode {
		None, Backspace, Tab, Return, Escape, Space, Menu,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input {
		internal static bool held, fresh;
		internal static Vector2 pos;
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static Touch touch;

		public static int touchCount { get; private set; }
		/// <summary>
		/// Any index gives the one touch here, while Unity throws for an index outside touchCount.
		/// </summary>
		public static Touch GetTouch(int index) { return touch; }

		/// <summary>
		/// A host key press is down only for the one frame after PressKey, so GetKey behaves like
		/// GetKeyDown here, unlike Unity, where GetKey stays true while a key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// An unknown key name gives false here, unlike Unity, which throws.
		/// </summary>
		public static bool GetKeyDown(string name) {
			KeyCode key;
			return Enum.TryParse(name, true, out key) && down.Contains(key);
		}

		// Keys pressed by the host count for the coming frame; a touch begins, then stays or moves,
		// then ends for one frame after Release.
		internal static void NextFrame() {
			HashSet<KeyCode> t = down;
			down = pressed;
			pressed = t;
			pressed.Clear();
			if (touchCount == 1 && touch.phase == TouchPhase.Ended) touchCount = 0;
			if (fresh) {
				fresh = false;
				touch = new Touch { position = pos, phase = TouchPhase.Began };
				touchCount = 1;
			} else if (touchCount == 1) {
				touch.phase = !held ? TouchPhase.Ended : touch.position != pos ? TouchPhase.Moved : TouchPhase.Stationary;
				if (held) touch.position = pos;
			}
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// Settable here and starting as reachable via LAN, while Unity's property is read-only and
		/// reports the device's own connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void LoadLevel(string name) { EngineHost.RequestLoad(EngineHost.SceneIndex(name)); }
		public static void LoadLevel(int index) { EngineHost.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string name) {
			return EngineHost.pendingAsync = new AsyncOperation { level = EngineHost.SceneIndex(name) };
		}

		public static void OpenURL(string url) { EngineHost.output("[url] " + url); }
		/// <summary>
		/// Only sets EngineHost.quit and prints, while Unity's Quit closes the player.
		/// </summary>
		public static void Quit() {
			EngineHost.quit = true;
			EngineHost.output("[quit]");
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1920 by 1080, where Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class Debug {
		public static void Log(object message) { EngineHost.output("[log] " + message); }
		public static void LogError(object message) { EngineHost.output("[error] " + message); }
	}
}
