/*
 * Checks scenery and button hover through the Launch harness, sampling live transforms and colours
 * after scripted waits. Hue converts RGB to a hue from 0 to 1, SameTint compares channels within a
 * tolerance, and Distance sums channel differences. Drift and hue checks sample over many short
 * waits rather than once.
 */
using System;
using Xunit;

// Scenery (drift, palettes, hue shift, blur) and the buttons' hover.
public class SceneryTests {
	// Moves left over the seconds given and wraps back to the right at least once.
	static void DriftsAndWraps(Launch g, dynamic t, float seconds) {
		// x is updated every step, so left records any leftward step and wrapped records a
		// rightward jump of more than 8 units between samples 0.25 seconds apart.
		bool left = false, wrapped = false;
		float x = t.position.x;
		for(float s = 0; s < seconds; s += 0.25f) {
			g.Play("wait 0.25");
			float now = t.position.x;
			left |= now < x;
			wrapped |= now > x + 8;
			x = now;
		}
		Assert.True(left && wrapped);
	}

	static float Hue(dynamic c) {
		// d is the spread between the largest and smallest channel; grey, where d is 0, returns
		// hue 0.
		float r = c.r, g = c.g, b = c.b, max = Math.Max(r, Math.Max(g, b)), d = max - Math.Min(r, Math.Min(g, b));
		if(d == 0) return 0;
		// h falls in -1 to 5, and dividing by 6, adding 1 and taking % 1 maps it into 0 to 1. For
		// example, r 1, g 0, b 0.5 gives h = -0.5, then -0.083 + 1 = 0.917.
		float h = max == r ? (g - b) / d : max == g ? 2 + (b - r) / d : 4 + (r - g) / d;
		return (h / 6 + 1) % 1;
	}

	static void SameTint(dynamic expected, dynamic actual, float within = 0.005f) {
		Assert.InRange((float)actual.r, (float)expected.r - within, (float)expected.r + within);
		Assert.InRange((float)actual.g, (float)expected.g - within, (float)expected.g + within);
		Assert.InRange((float)actual.b, (float)expected.b - within, (float)expected.b + within);
	}

	static float Distance(dynamic a, dynamic b) {
		// Sums the absolute r, g and b differences and ignores alpha.
		return Math.Abs((float)a.r - (float)b.r) + Math.Abs((float)a.g - (float)b.g) + Math.Abs((float)a.b - (float)b.b);
	}

	[Fact]
	public void CloudsAndMistDriftAndWrap() {
		Launch g = Launch.Menu("wait 4");
		DriftsAndWraps(g, g.Tagged("Cloud")[0].transform, 4);
		DriftsAndWraps(g, g.Tagged("Mist")[0].transform, 6);
	}

	[Fact]
	public void NewPaletteReachesCameraMountainsMistAndClouds() {
		Launch g = Launch.Round();
		dynamic palette = g.Static("ColorScript", "instance").palettes[1], camera = g.Comp("MainCamera", "Camera");
		// The gap before the stage change is the baseline. One second after key o, targetColor
		// already equals the new background, and the actual background must have closed at least
		// two thirds of that gap.
		float before = Distance(palette.background, camera.backgroundColor);
		g.Play("key o\nwait 1");
		Assert.Equal(palette.background, g.Comp("MainCamera", "MainCamera").targetColor);
		Assert.True(Distance(palette.background, camera.backgroundColor) < before / 3);
		SameTint(palette.mountains, g.Comp(g.Static("Mountains", "instance").mountains[0], "SpriteRenderer").color);
		foreach(dynamic mist in g.Tagged("Mist"))
			SameTint(palette.foreground, g.Comp(mist.transform.GetChild(0).gameObject, "SpriteRenderer").color);
		foreach(dynamic cloud in g.Tagged("Cloud"))
			SameTint(palette.foreground, g.Comp(cloud, "SpriteRenderer").color);
	}

	[Fact]
	public void BestScoreShiftsTheSkyHueAboutOneTurn() {
		// HighScore starts at 1, so two catches pass it and show Best Score!
		Launch g = Launch.Round(true, "HighScore=i:1");
		g.Catch(0);
		g.Catch(0);
		Assert.True(g.Screen().Shows("Best Score!"));
		dynamic camera = g.Comp("MainCamera", "Camera");
		float last = Hue(camera.backgroundColor), turned = 0;
		for(int i = 0; i < 100; i++) {
			g.Play("wait 0.02");
			// Each step is measured the short way round the hue circle, so 0.98 to 0.02 counts as
			// 0.04, not 0.96. Over 100 steps of 0.02 seconds the total must exceed 0.8 of a turn.
			float h = Hue(camera.backgroundColor), d = Math.Abs(h - last);
			turned += Math.Min(d, 1 - d);
			last = h;
		}
		Assert.True(turned > 0.8f);
	}

	[Fact]
	public void DialogsBlurTheSceneBehindThem() {
		// Opening the coin dialog turns the camera Blur on at size 9.5; escape closes it, turning
		// blur off and returning the size to 0.
		Launch g = Launch.Menu("wait 6\nclick ButtonCoin\nwait 1");
		dynamic blur = g.Comp("MainCamera", "Blur");
		Assert.True(blur.enabled);
		Assert.Equal(9.5f, (float)blur.blurSize, 2);
		g.Play("key escape\nwait 1");
		Assert.False(blur.enabled);
		Assert.Equal(0, (float)blur.blurSize, 2);
	}

	// Hover grows the button to its hover scale and tints the part named with the palette's
	// colour; leaving brings back the resting scale and the idle cream colour.
	[Theory]
	[InlineData("", "ButtonPlay", 1.1f, "ButtonPlay/Icon")]
	[InlineData("click ButtonPlayGames", "ButtonLeaderboard", 0.67f, "ButtonLeaderboard/Icon")]
	[InlineData("", "ButtonCoin", 0.75f, "ButtonCoin/CoinImage")]
	[InlineData("click ButtonAbout", "ButtonFacebook", 0.87f, "ButtonFacebook/Label")]
	[InlineData("click ButtonCoin", "TileAd", 0.5f, null)]
	[InlineData("click ButtonShop", "ButtonTrial", 0.77f, "ButtonTrial/Image")]
	public void HoverGrowsAndHighlightsThenLeaveRestores(string open, string name, float hover, string part) {
		// The open script runs first so that buttons inside a dialog exist before they are
		// hovered.
		Launch g = Launch.Menu("wait 6\n" + open + "\nwait 1");
		dynamic t = g.Find(name).transform;
		float rest = t.localScale.x;
		g.Play("hover " + name + "\nwait 0.3");
		Assert.Equal(hover, (float)t.localScale.x, 3);
		Assert.True(hover > rest);
		// While hovered, the part matches the palette's current colour; after leaving, it matches
		// vanilla. TileAd has no part, so only its scale is checked.
		if(part != null) SameTint(g.Static("ColorScript", "instance").GetCurrentColor(), Tint(g, part));
		g.Play("leave " + name + "\nwait 0.3");
		Assert.Equal(rest, (float)t.localScale.x, 3);
		if(part != null) SameTint(g.Static("ColorScript", "vanilla"), Tint(g, part));
	}

	static dynamic Tint(Launch g, string path) {
		// Needs a parent/child path and searches only the parent's direct children, returning null
		// when no child has that name.
		string[] p = path.Split('/');
		dynamic t = g.Find(p[0]).transform;
		for(int i = 0; i < t.childCount; i++)
			if(t.GetChild(i).name == p[1]) return g.Comp(t.GetChild(i).gameObject, "Graphic").color;
		return null;
	}
}
