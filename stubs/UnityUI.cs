// Stand-in for Unity's UI (uGUI): canvases, images, buttons, events and the event system; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
	public class Canvas : Behaviour {
		public float scaleFactor = 1f;
	}

	public class CanvasGroup : Component {
		float m_alpha = 1f;
		public float alpha { get { return m_alpha; } set { m_alpha = value < 0f ? 0f : value > 1f ? 1f : value; } }
		public bool interactable = true;
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Button : Behaviour {
		public class ButtonClickedEvent : UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class GraphicRaycaster : Behaviour { }

	public class ScrollRect : Behaviour { }
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() {
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : Behaviour {
		public static EventSystem current;
		public int pixelDragThreshold = 5;
		internal override void EngineAdded() { current = this; }
	}

	public class BaseEventData {
		/// <summary>
		/// The event system argument is dropped here; Unity keeps it on the event data.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }

	public interface IPointerEnterHandler : IEventSystemHandler {
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler {
		void OnPointerExit(PointerEventData eventData);
	}
}
