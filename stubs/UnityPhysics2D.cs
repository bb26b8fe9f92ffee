// Stand-in for Unity's 2D physics: Collider2D kinds, Rigidbody2D and the trigger messages (no forces, no collisions).
using System.Collections.Generic;

namespace UnityEngine {

	public class Rigidbody2D : Component {
	}

	public class Collider2D : Behaviour {
		static int count;
		internal readonly int serial = ++count;

		public Vector2 offset;

		// Unity 4.x name of offset.
		public Vector2 center { get { return offset; } set { offset = value; } }

		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.p) {
					Rigidbody2D r = t.go.GetComponent<Rigidbody2D>();
					if (r != null) return r;
				}
				return null;
			}
		}

		internal virtual void Measure(ref Shape2D s) { }
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;

		internal override void Measure(ref Shape2D s) {
			Vector3 c = transform.TransformPoint(offset), l = transform.lossyScale;
			s.x = c.x;
			s.y = c.y;
			s.r = radius * Mathf.Max(Mathf.Abs(l.x), Mathf.Abs(l.y));
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;

		internal override void Measure(ref Shape2D s) {
			Vector3 c = transform.TransformPoint(offset), l = transform.lossyScale;
			s.x = c.x;
			s.y = c.y;
			s.hx = Mathf.Abs(size.x * l.x) / 2;
			s.hy = Mathf.Abs(size.y * l.y) / 2;
		}
	}

	// Tested as the world box around its points.
	public class PolygonCollider2D : Collider2D {
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		internal override void Measure(ref Shape2D s) {
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (Vector2 p in points) {
				Vector3 w = transform.TransformPoint(p + offset);
				x0 = Mathf.Min(x0, w.x);
				x1 = Mathf.Max(x1, w.x);
				y0 = Mathf.Min(y0, w.y);
				y1 = Mathf.Max(y1, w.y);
			}
			s.x = (x0 + x1) / 2;
			s.y = (y0 + y1) / 2;
			s.hx = (x1 - x0) / 2;
			s.hy = (y1 - y0) / 2;
		}
	}

	// A collider's world shape this frame: a circle of radius r, or else a box of half size hx, hy.
	internal struct Shape2D {
		internal Collider2D c;
		internal Rigidbody2D rb;
		internal float x, y, r, hx, hy, minX, maxX;
	}

	// Trigger messages, once per frame: Enter on the first frame two colliders overlap, Stay while
	// they do, Exit when they part. A disabled or destroyed collider just ends its pairs.
	internal static class Triggers {
		static Shape2D[] shapes = new Shape2D[64];
		static HashSet<(Collider2D, Collider2D)> current = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<(Collider2D, Collider2D)> previous = new HashSet<(Collider2D, Collider2D)>();
		static readonly object[] arg = new object[1];
		static readonly Comparer<Shape2D> byMinX = Comparer<Shape2D>.Create((a, b) => a.minX.CompareTo(b.minX));

		internal static void Step() {
			int n = 0;
			List<Component> comps = EngineHost.comps;
			for (int i = 0; i < comps.Count; i++) {
				Collider2D c = comps[i] as Collider2D;
				if (c == null || !c.enableCalled) continue;
				Shape2D s = new Shape2D { c = c };
				c.Measure(ref s);
				if (!(s.r > 0) && !(s.hx > 0 && s.hy > 0)) continue;
				s.rb = c.attachedRigidbody;
				float e = s.r > 0 ? s.r : s.hx;
				s.minX = s.x - e;
				s.maxX = s.x + e;
				if (n == shapes.Length) System.Array.Resize(ref shapes, n * 2);
				shapes[n++] = s;
			}
			HashSet<(Collider2D, Collider2D)> t = previous;
			previous = current;
			current = t;
			current.Clear();
			// Sweep along x; a pair is keyed in creation order so it matches across frames.
			System.Array.Sort(shapes, 0, n, byMinX);
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n && shapes[j].minX <= shapes[i].maxX; j++) {
					// Needs a body, and colliders of one body do not meet.
					if ((object)shapes[i].rb == (object)shapes[j].rb || !Overlap(ref shapes[i], ref shapes[j])) continue;
					Collider2D a = shapes[i].c, b = shapes[j].c;
					(Collider2D, Collider2D) key = a.serial < b.serial ? (a, b) : (b, a);
					current.Add(key);
					Send(key.Item1, key.Item2, previous.Contains(key) ? 1 : 0);
				}
			foreach ((Collider2D, Collider2D) key in previous)
				if (!current.Contains(key) && key.Item1.enableCalled && key.Item2.enableCalled) Send(key.Item1, key.Item2, 2);
		}

		static bool Overlap(ref Shape2D a, ref Shape2D b) {
			if (a.r > 0 && b.r > 0) {
				float dx = a.x - b.x, dy = a.y - b.y, rr = a.r + b.r;
				return dx * dx + dy * dy < rr * rr;
			}
			if (a.r > 0) return CircleBox(ref a, ref b);
			if (b.r > 0) return CircleBox(ref b, ref a);
			return Mathf.Abs(a.x - b.x) < a.hx + b.hx && Mathf.Abs(a.y - b.y) < a.hy + b.hy;
		}

		static bool CircleBox(ref Shape2D c, ref Shape2D b) {
			float dx = Mathf.Max(Mathf.Abs(c.x - b.x) - b.hx, 0), dy = Mathf.Max(Mathf.Abs(c.y - b.y) - b.hy, 0);
			return dx * dx + dy * dy < c.r * c.r;
		}

		// 0 Enter, 1 Stay, 2 Exit: to each collider's object and to its body's object if that differs.
		static void Send(Collider2D a, Collider2D b, int kind) {
			To(a, b, kind);
			To(b, a, kind);
		}

		static void To(Collider2D self, Collider2D other, int kind) {
			Deliver(self.go, other, kind);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && rb.go != self.go) Deliver(rb.go, other, kind);
		}

		static void Deliver(GameObject g, Collider2D other, int kind) {
			for (int i = 0; i < g.components.Count; i++) {
				MonoBehaviour mb = g.components[i] as MonoBehaviour;
				if (mb == null) continue;
				Life.Methods m = Life.Of(mb);
				arg[0] = other;
				Life.Call(mb, kind == 0 ? m.enter : kind == 1 ? m.stay : m.exit, arg);
			}
		}
	}
}
