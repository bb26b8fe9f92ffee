// Stand-in for Unity's rendering: Camera (orthographic), Renderer and SpriteRenderer; nothing is drawn.
namespace UnityEngine {

	public class Camera : Behaviour {
		static Camera cached;

		public bool orthographic = true;
		public float orthographicSize = 5;
		public float aspect = 1920f / 1080f;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

		// The first enabled camera on an active scene object tagged "MainCamera".
		public static Camera main {
			get {
				if (cached != null && cached.on && !cached.go.prefab && cached.go.tag == "MainCamera" && cached.go.activeInHierarchy) return cached;
				cached = null;
				foreach (GameObject g in EngineHost.objects) {
					if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.on) return cached = c;
				}
				return null;
			}
		}

		// Orthographic; the camera's rotation is ignored.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		// Enabled, active, and its box (position ± |lossyScale| / 2, a sprite of size 1) inside the main camera's view.
		public bool isVisible {
			get {
				Camera cam = Camera.main;
				if (!enabled || !go.activeInHierarchy || cam == null) return false;
				Vector3 p = transform.position, s = transform.lossyScale, c = cam.transform.position;
				return Mathf.Abs(p.x - c.x) <= cam.orthographicSize * cam.aspect + Mathf.Abs(s.x) / 2
					&& Mathf.Abs(p.y - c.y) <= cam.orthographicSize + Mathf.Abs(s.y) / 2;
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}
}
