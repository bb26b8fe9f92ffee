using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, all 0 to 1.
/// </summary>
[System.Serializable]
public struct HSBColor {
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color) {
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float delta = max - Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float hue = 0;
		if(delta > 0) {
			if(max == color.r)
				hue = (color.g - color.b) / delta;
			else if(max == color.g)
				hue = 2 + (color.b - color.r) / delta;
			else
				hue = 4 + (color.r - color.g) / delta;
			hue = (hue / 6 + 1) % 1;
		}
		return new HSBColor(hue, max > 0 ? delta / max : 0, max, color.a);
	}

	/// <summary>
	/// Hue wraps (callers may shift it below 0); saturation and brightness are clamped.
	/// </summary>
	public Color ToColor() {
		float hue = (h % 1 + 1) % 1 * 6;
		float v = Mathf.Clamp01(b), sat = Mathf.Clamp01(s);
		int sector = (int)hue;
		float f = hue - sector;
		float p = v * (1 - sat), q = v * (1 - sat * f), t = v * (1 - sat * (1 - f));
		switch(sector) {
		case 0: return new Color(v, t, p, a);
		case 1: return new Color(q, v, p, a);
		case 2: return new Color(p, v, t, a);
		case 3: return new Color(p, q, v, a);
		case 4: return new Color(t, p, v, a);
		default: return new Color(v, p, q, a);
		}
	}
}
