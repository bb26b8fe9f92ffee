using UnityEngine;
using UnityEngine.UI;

// Scene "Start": the objects kept for the whole run (data, sound, colours, analytics) and the Leaf360 splash.
public static partial class Scenes {
	static void BuildStart() {
		Go("DataObject", null, typeof(DataScript)).Tag("DataObject");
		GameObject sound = Go("Sound", null, typeof(Sound)).Tag("AudioSource");
		for(int i = 0; i < 26; i++)
			sound.AddComponent<AudioSource>().clip = new AudioClip();
		Go("ColorScript", null, typeof(ColorScript));
		Go("Analytics", null, typeof(Analytics), typeof(TapjoyScript)).Tag("Analytics").C<Analytics>().appVersion = "1.0";

		// The splash: a circle drawn around the logo, a burst when it closes, a glow, then "Game".
		GameObject splash = Go("Leaf360", null, typeof(LineRenderer), typeof(AudioSource), typeof(Leaf360)).Tag("Leaf360").At(0, 12);
		GameObject canvas = Ui("SplashCanvas", splash, typeof(Canvas));
		GameObject logo = Ui("Logo", canvas, typeof(CanvasGroup), typeof(OpenUpScript));
		logo.C<CanvasGroup>().alpha = 0;
		foreach(string part in new[] { "LogoLeaf", "LogoRing", "LogoName" })
			Img(part, logo);
		GameObject glow = Img("Glow", canvas);
		glow.AddComponent<CanvasGroup>().alpha = 0;
		Leaf360 l = splash.C<Leaf360>();
		l.bribeLixLogo = logo;
		l.explosion = Img("Explosion", canvas, false);
		l.glow = glow;
		l.lineColor = ColorScript.vanilla;
	}
}
