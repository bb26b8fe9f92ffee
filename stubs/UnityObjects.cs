// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : (object)a == (object)b;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o == null); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) {
			if ((object)obj != null) EngineHost.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			while (go.transform.p != null) go = go.transform.p.go;
			go.kept = true;
		}

		// Components of active scene objects, in creation order.
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> list = new List<T>();
			foreach (GameObject g in EngineHost.objects)
				if (g.activeInHierarchy) list.AddRange(g.GetComponents<T>());
			return list.ToArray();
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }
	}

	public sealed class GameObject : Object {
		static readonly List<GameObject> found = new List<GameObject>();

		internal List<Component> components = new List<Component>(4);
		internal bool active = true, prefab, kept;

		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.go = this;
			this.components.Add(transform);
			EngineHost.objects.Add(this);
			if (components != null)
				foreach (Type t in components)
					if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.p == null || transform.p.go.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Life.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.EngineAdded();
			if (!EngineHost.building && !prefab && activeInHierarchy) Life.Wake(c);
			return c;
		}

		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			if (!prefab) EngineHost.comps.Add(c);
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> list, bool includeInactive) {
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components)
				if (c is T) list.Add((T)(object)c);
			foreach (Transform t in g.transform.children) Collect(t.go, list, includeInactive);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName) { Send(methodName, false, null); }
		public void SendMessage(string methodName, object value) { Send(methodName, true, value); }
		/// <summary>
		/// A name with no matching method on any MonoBehaviour is skipped silently here, whereas
		/// Unity's default SendMessage logs an error for a message that has no receiver.
		/// </summary>
		void Send(string methodName, bool hasValue, object value) {
			if (!activeInHierarchy) return;
			for (int i = 0; i < components.Count; i++) {
				MonoBehaviour mb = components[i] as MonoBehaviour;
				if (mb == null) continue;
				MethodInfo m = Life.Message(mb.GetType(), methodName, hasValue ? 1 : 0);
				if (m != null) Life.Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}

		/// <summary>
		/// Only an exact whole-name match is found here, while Unity also takes a path with slashes
		/// to look below a parent.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject g in EngineHost.objects)
				if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		/// <summary>
		/// In this stub an undefined tag gives null here and an empty array below, unlike Unity,
		/// which throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject g in EngineHost.objects)
				if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			found.Clear();
			foreach (GameObject g in EngineHost.objects)
				if (g.tag == tag && g.activeInHierarchy) found.Add(g);
			return found.ToArray();
		}

		// Takes this object and its children out of the scene (host prefabs).
		internal void MakePrefab() {
			prefab = true;
			EngineHost.objects.Remove(this);
			foreach (Component c in components) EngineHost.comps.Remove(c);
			foreach (Transform t in transform.children) t.go.MakePrefab();
		}
	}

	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started, enableCalled;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		public Renderer renderer { get { return go.renderer; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		// Engine hooks for the stand-ins: each frame on active objects (enabled ones for Behaviours),
		// and right after AddComponent (not for Instantiate's copies, whose fields are copied).
		internal virtual void EngineUpdate() { }
		internal virtual void EngineAdded() { }
	}

	public class Behaviour : Component {
		internal bool on = true;

		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (!awoken || go == null || !go.activeInHierarchy) return;
				if (value) Life.Wake(this);
				else Life.Sleep(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal Life.Methods methods;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { e = routine, owner = this };
			EngineHost.routines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in EngineHost.routines)
				if (c.e == routine && c.owner == (object)this) c.done = true;
		}
		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.done = true;
		}
		public void StopAllCoroutines() {
			foreach (Coroutine c in EngineHost.routines)
				if (c.owner == (object)this) c.done = true;
		}
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public class AsyncOperation : YieldInstruction {
		internal int level;

		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal IEnumerator e;
		internal MonoBehaviour owner;
		internal Coroutine waiter;
		internal bool done;
		object wait;
		float until;
		int frame;

		// Runs up to the next yield; a finished nested coroutine resumes its waiter at once.
		internal void Step() {
			bool more = false;
			try {
				more = e.MoveNext();
			} catch (Exception x) {
				EngineHost.Report(x);
			}
			if (!more) {
				done = true;
				if (waiter != null && !waiter.done) waiter.Step();
				return;
			}
			wait = e.Current;
			frame = Time.frameCount;
			if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
			else if (wait is Coroutine) ((Coroutine)wait).waiter = this;
		}

		internal bool Ready(bool endOfFrame) {
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || frame >= Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.time >= until;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			return true;
		}
	}

	public class Transform : Component {
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform p;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Inverse(p.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }

		public Transform parent { get { return p; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays) {
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if (p != null) p.children.Remove(this);
			p = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				ls = parent == null ? ws : Div(ws, parent.lossyScale);
			}
			if (parent != null && parent.go.prefab && !go.prefab) go.MakePrefab();
			else Life.ActiveChanged(go, was);
		}

		public Vector3 TransformPoint(Vector3 v) {
			v = lp + lr * Vector3.Scale(ls, v);
			return p == null ? v : p.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 v) {
			if (p != null) v = p.InverseTransformPoint(v);
			return Div(Inverse(lr) * (v - lp), ls);
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}
		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		// A zero scale maps to zero rather than infinity.
		static Vector3 Div(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);

		/// <summary>
		/// The anchored position is simply the local x and y here, without the anchor and pivot
		/// offsets that Unity applies.
		/// </summary>
		public Vector2 anchoredPosition { get { return lp; } set { lp = new Vector3(value.x, value.y, lp.z); } }
		/// <summary>
		/// The rect is always centred on the pivot and sized by sizeDelta alone, as if the pivot
		/// were in the middle and the anchors together, while Unity derives it from the pivot, the
		/// anchors and the parent's size.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	// Lifecycle calls: Awake, OnEnable, OnDisable, OnDestroy and the message dispatch.
	internal static class Life {
		internal sealed class Methods {
			internal MethodInfo awake, onEnable, start, fixedUpdate, update, lateUpdate, onDisable, onDestroy, enter, stay, exit;
		}

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Methods> methods = new Dictionary<Type, Methods>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		internal static Methods Of(MonoBehaviour mb) {
			if (mb.methods != null) return mb.methods;
			Type t = mb.GetType();
			Methods m;
			if (!methods.TryGetValue(t, out m)) {
				methods[t] = m = new Methods {
					awake = Find(t, "Awake", 0), onEnable = Find(t, "OnEnable", 0), start = Find(t, "Start", 0),
					fixedUpdate = Find(t, "FixedUpdate", 0), update = Find(t, "Update", 0), lateUpdate = Find(t, "LateUpdate", 0),
					onDisable = Find(t, "OnDisable", 0), onDestroy = Find(t, "OnDestroy", 0),
					enter = Find(t, "OnTriggerEnter2D", 1), stay = Find(t, "OnTriggerStay2D", 1), exit = Find(t, "OnTriggerExit2D", 1)
				};
			}
			return mb.methods = m;
		}

		// The most derived method of that name, public or private, preferring the given parameter count.
		static MethodInfo Find(Type t, string name, int args) {
			MethodInfo other = null;
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(All)) {
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == args) return m;
					if (n <= 1 && other == null) other = m;
				}
			return other;
		}

		internal static MethodInfo Message(Type t, string name, int args) {
			string key = t.FullName + "/" + name + "/" + args;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m)) messages[key] = m = Find(t, name, args);
			return m;
		}

		// As in Unity, a script's exception is reported and the engine goes on with the next call.
		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args = null) {
			if (m == null) return;
			IEnumerator e;
			try {
				e = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
			} catch (Exception x) {
				EngineHost.Report(x);
				return;
			}
			if (e != null) mb.StartCoroutine(e);
		}

		internal static void Wake(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c.awoken) {
				c.awoken = true;
				if (mb != null) Call(mb, Of(mb).awake);
			}
			Behaviour b = c as Behaviour;
			if (!c.enableCalled && (b == null || b.on) && !c.destroyed && c.go.activeInHierarchy) {
				c.enableCalled = true;
				if (mb != null) Call(mb, Of(mb).onEnable);
			}
		}

		internal static void Sleep(Component c) {
			if (!c.enableCalled) return;
			c.enableCalled = false;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Call(mb, Of(mb).onDisable);
		}

		internal static void ActiveChanged(GameObject g, bool was) {
			if (g.prefab || was == g.activeInHierarchy) return;
			if (was) Deactivate(g);
			else if (!EngineHost.building) Activate(g);
		}

		static void Activate(GameObject g) {
			for (int i = 0; i < g.components.Count && g.activeInHierarchy; i++) Wake(g.components[i]);
			List<Transform> ch = g.transform.children;
			for (int i = 0; i < ch.Count; i++)
				if (ch[i].go.active) Activate(ch[i].go);
		}

		internal static void Deactivate(GameObject g) {
			for (int i = 0; i < g.components.Count; i++) {
				Sleep(g.components[i]);
				MonoBehaviour mb = g.components[i] as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
			}
			List<Transform> ch = g.transform.children;
			for (int i = 0; i < ch.Count; i++)
				if (ch[i].go.active) Deactivate(ch[i].go);
		}

		// Awake + OnEnable, where not yet called, for the components on active scene objects (after a scene build or Instantiate).
		internal static void WakeAll(GameObject root) {
			if (root != null) { if (!EngineHost.building && root.activeInHierarchy) Activate(root); return; }
			for (int i = 0; i < EngineHost.comps.Count; i++) {
				Component c = EngineHost.comps[i];
				if (!c.enableCalled && !c.destroyed && c.go.activeInHierarchy) Wake(c);
			}
		}

		// Immediate destruction (end of frame, or scene unload).
		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null) {
				if (g.activeInHierarchy && !g.prefab) Deactivate(g);
				if (g.transform.p != null) g.transform.p.children.Remove(g.transform);
				g.transform.p = null;
				Kill(g);
			} else if (c != null && !(c is Transform)) {
				Sleep(c);
				if (c is MonoBehaviour) {
					((MonoBehaviour)c).StopAllCoroutines();
					if (c.awoken) Call((MonoBehaviour)c, Of((MonoBehaviour)c).onDestroy);
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			} else if (c == null) o.destroyed = true;
		}

		static void Kill(GameObject g) {
			foreach (Component c in g.components) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken) Call(mb, Of(mb).onDestroy);
				c.destroyed = true;
			}
			g.destroyed = true;
			foreach (Transform t in g.transform.children) Kill(t.go);
		}
	}

	// Instantiate: clones an object with its children and components and points internal references at the clone.
	internal static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).go;
			if (src == null) return (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Tree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.lp = place ? position : src.transform.position;
			root.transform.lr = place ? rotation : src.transform.rotation;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component) Copy((Component)kv.Key, (Component)kv.Value, map);
			Life.WakeAll(root);
			return map[original];
		}

		static GameObject Tree(GameObject s, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(s.name, s.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
			g.tag = s.tag;
			g.layer = s.layer;
			g.active = s.active;
			Transform t = g.transform, st = s.transform;
			t.lp = st.lp;
			t.lr = st.lr;
			t.ls = st.ls;
			if (parent != null) {
				t.p = parent;
				parent.children.Add(t);
			}
			map[s] = g;
			map[st] = t;
			foreach (Component c in s.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in st.children) Tree(child.go, t, map);
			return g;
		}

		static void Copy(Component from, Component to, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Value(f.GetValue(from), map));
		}

		// Engine (stand-in) types: every field below Component; game scripts: public and [SerializeField] fields.
		static FieldInfo[] Fields(Type type) {
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Component); t = t.BaseType) {
				if (t == typeof(Transform)) continue;
				bool engine = t.Assembly == typeof(Component).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (engine || !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || Serialized(f))) list.Add(f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		static bool Serialized(FieldInfo f) {
			foreach (object a in f.GetCustomAttributes(false))
				if (a.GetType().Name == "SerializeField") return true;
			return false;
		}

		// Arrays and Lists are copied; references into the cloned hierarchy point at the clone's parts.
		static object Value(object v, Dictionary<Object, Object> map) {
			Object o = v as Object;
			Object mapped;
			if ((object)o != null) return map.TryGetValue(o, out mapped) ? mapped : v;
			Array a = v as Array;
			if (a != null && a.Rank == 1) {
				Array c = (Array)a.Clone();
				if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					for (int i = 0; i < c.Length; i++) c.SetValue(Value(c.GetValue(i), map), i);
				return c;
			}
			if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList c = (IList)Activator.CreateInstance(v.GetType(), v);
				if (typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
					for (int i = 0; i < c.Count; i++) c[i] = Value(c[i], map);
				return c;
			}
			// Any other reference, such as an instance of a [Serializable] class, is shared by the
			// original and the clone here, whereas Unity's Instantiate gives the clone its own
			// copy.
			return v;
		}
	}
}
