using UnityEngine;

/// <summary>
/// The scenery's colour palettes. Lives in the Start scene and is kept across scenes; index is the
/// palette in use, and SetColors applies it to the camera, mountains, mist, clouds and circles.
/// </summary>
public class ColorScript : MonoBehaviour {
	[System.Serializable]
	public class Palette {
		public Color background, foreground, circleRed, circleYellow, grass, treeBody, water, gradientDifference, mountains;

		public Palette(int bg, int fg, int red, int yellow, int grass, int tree, int water, int gradient, float gradientAlpha, int mountains) {
			background = Hex(bg);
			foreground = Hex(fg);
			circleRed = Hex(red);
			circleYellow = Hex(yellow);
			this.grass = Hex(grass);
			treeBody = Hex(tree);
			this.water = Hex(water);
			gradientDifference = Hex(gradient, gradientAlpha);
			this.mountains = Hex(mountains);
		}
	}

	public static ColorScript instance;
	// The cream colour of texts and idle buttons, #FFF9EB.
	public static Color vanilla = Hex(0xFFF9EB);

	public int index;
	public Palette[] palettes = {
		new Palette(0x4FB3BF, 0x8FD3D9, 0xFF4B4B, 0xFFF06E, 0x5DBB63, 0x3E7D4F, 0x3A8FB7, 0x2E5E8C, 0.5f, 0x2F6F7A), // lake
		new Palette(0xF28C6B, 0xF7B58F, 0xD7263D, 0xFFE66D, 0x8DB255, 0x5B7F3A, 0xC96B5C, 0x7A3B69, 0.5f, 0x9E4F5C), // sunset
		new Palette(0x5B4B8A, 0x8A7BC0, 0xFF5E7E, 0xFFD95E, 0x4E8C6E, 0x2F5746, 0x3C3F7A, 0x1E1A3C, 0.6f, 0x3D2F66), // night
		new Palette(0x8CC084, 0xB9DDA8, 0xE84A5F, 0xFFF3A3, 0x6A9A4B, 0x44693A, 0x4C9A8A, 0x2D5A3D, 0.4f, 0x527A4F), // meadow
	};

	static Color Hex(int rgb, float a = 1) {
		return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f, a);
	}

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public Color GetCurrentColor() {
		return palettes[index].background;
	}

	public Color GetCircleColor() {
		return palettes[index].circleYellow;
	}

	/// <summary>
	/// Moves on to the next palette (a new stage or round), or to the given one, and applies it.
	/// </summary>
	public void ChangeColor(bool toGiven, int givenIndex = 0) {
		index = toGiven ? givenIndex : (index + 1) % palettes.Length;
		SetColors();
	}

	public void SetColors() {
		Palette palette = palettes[index];
		Camera.main.GetComponent<MainCamera>().targetColor = palette.background;
		Mountains.instance.SetColors();
		foreach(GameObject mist in GameObject.FindGameObjectsWithTag("Mist"))
			mist.GetComponent<Mist>().SetColor(palette.foreground);
		foreach(GameObject cloud in GameObject.FindGameObjectsWithTag("Cloud"))
			cloud.GetComponent<Cloud>().SetColor(palette.foreground);
		foreach(GameObject circle in GameObject.FindGameObjectsWithTag("Circle"))
			circle.GetComponent<Circle>().SetColor();
	}
}
