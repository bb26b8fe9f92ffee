// Stand-in for TextMesh Pro (TMPro): text components that keep their values; nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
	public enum TextAlignmentOptions { Left, Center }

	public enum TextContainerAnchors { Middle, Left, Bottom }

	// Members shared by TextMeshProUGUI and TextMeshPro.
	public class TMP_Text : Graphic {
		string m_text = "";
		float m_fontSize = 36f;
		public TextAlignmentOptions alignment = TextAlignmentOptions.Left;
		public float lineSpacing;

		public string text { get { return m_text; } set { m_text = value; Layout(); } }
		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; Layout(); } }

		// A plain width estimate (longest line without tags * fontSize * 0.5), since scripts read rect.width.
		void Layout() {
			RectTransform rt = gameObject ? GetComponent<RectTransform>() : null;
			if (rt == null) return;
			int chars = 0;
			foreach (string line in Regex.Replace(m_text ?? "", "<[^>]*>", "").Split('\n')) chars = System.Math.Max(chars, line.Length);
			rt.sizeDelta = new Vector2(chars * m_fontSize * 0.5f, rt.sizeDelta.y);
		}
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text {
		public int sortingOrder;
	}

	public class TextContainer : Component {
		public TextContainerAnchors anchorPosition = TextContainerAnchors.Middle;
	}
}
