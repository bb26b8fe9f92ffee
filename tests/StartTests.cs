/*
 * Tests the launch sequence from fresh or preset prefs: the splash timeline, the first panel
 * chosen by round count and last launch, the rating prompt, the tutorial steps and saved progress.
 * Reusing one Launch.Prefs value across new Launch instances models restarting the game with the
 * same saved data.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// The splash, what the game opens with, the tutorial, and progress kept between launches.
public class StartTests {
	[Fact]
	public void SplashDrawsItsCircleBurstsFadesAndOpensTheGame() {
		// Timeline: at 1.4 s the explosion image is off, and by 2.0 s the circle has over 480
		// points with the burst on. At 2.5 s the glow is above 0.8, and by 3.2 s it and the logo
		// fade. By 4.0 s the tutorial is open and Leaf360 is gone.
		Launch g = new Launch(Launch.Prefs(), "wait 1.4");
		Assert.Equal("Splash", g.Screen().panels);
		Assert.False(g.Comp("Explosion", "Image").enabled);
		g.Play("wait 0.6");
		Assert.True(g.Comp("Leaf360", "LineRenderer").positionCount > 480);
		Assert.True(g.Comp("Explosion", "Image").enabled);
		g.Play("wait 0.5");
		float glow = g.Comp("Glow", "CanvasGroup").alpha;
		Assert.True(glow > 0.8f);
		g.Play("wait 0.7");
		Assert.Equal("Splash", g.Screen().panels);
		Assert.True(g.Comp("Glow", "CanvasGroup").alpha < glow);
		Assert.True(g.Comp("Logo", "CanvasGroup").alpha < 0.9f);
		g.Play("wait 0.8");
		Assert.Equal("InGame Tutorial", g.Screen().panels);
		Assert.Null((object)g.Find("Leaf360"));
	}

	[Theory]
	[InlineData(0, -1, "InGame Tutorial")]
	[InlineData(4, 0, "MainMenu")]
	[InlineData(4, -1, "DailyBonus")]
	public void GameStartOpens(int rounds, int lastLaunchDaysAgo, string panels) {
		// No last-launch pref is added when lastLaunchDaysAgo is negative. Zero rounds opens the
		// tutorial, a launch 0 days ago with rounds opens the menu, and rounds without a launch
		// record open the daily bonus.
		string prefs = Launch.Prefs("RoundCount=i:" + rounds, lastLaunchDaysAgo < 0 ? "" : Launch.LastLaunch(lastLaunchDaysAgo));
		Assert.Equal(panels, new Launch(prefs, "wait 5").Screen().panels);
	}

	[Fact]
	public void RatingPanelShowsOnceAfterMoreThanFourRounds() {
		string prefs = Launch.Prefs("RoundCount=i:5", Launch.LastLaunch(0));
		// The second launch reuses the same prefs, so once the Rate panel has shown it is not
		// offered again.
		Assert.Equal("Rate", new Launch(prefs, "wait 5").Screen().panels);
		Assert.Equal("MainMenu", new Launch(prefs, "wait 5").Screen().panels);
	}

	[Fact]
	public void TutorialCatchCatchAvoidThenCatchAll() {
		// For the first 4 seconds the leaf is frozen under the greeting. After 5 more the speech
		// clears and the leaf moves.
		Launch g = new Launch(Launch.Prefs(), "wait 4");
		Screen s = g.Screen();
		Assert.Equal("Hi! Let's fly!", s.Text("Speech"));
		Assert.Equal("Catch this circle.", s.Text("Directive"));
		Assert.True(g.Leaf.freeze);
		g.Play("wait 5");
		Assert.Null(g.Screen().Text("Speech"));
		Assert.False(g.Leaf.freeze);
		float y = g.Leaf.transform.position.y;
		g.Play("wait 0.3");
		Assert.NotEqual(y, (float)g.Leaf.transform.position.y);

		dynamic circle = g.Tagged("Circle")[0];
		// Step two places the circle 4 or more units from a leaf just left of the centre.
		g.Leaf.transform.position = g.V3(-0.5f, (float)g.Leaf.transform.position.y);
		// The 20 second Wait fails the test if the circle placement never returns.
		Assert.True(Task.Run(() => g.OnBird(circle, "wait 0.6")).Wait(20000));
		Assert.Equal("Now catch this one.", g.Screen().Text("Directive"));
		g.OnBird(circle, "wait 0.6");
		Assert.Equal("Avoid this one.", g.Screen().Text("Directive"));
		// Touching the circle meant to be avoided gives the retry directive instead of advancing.
		g.OnBird(circle, "wait 0.6");
		Assert.Equal("Try again. Avoid.", g.Screen().Text("Directive"));
		// Moving the circle to (3, -4.8) lets the leaf avoid it. The round then starts with score
		// 3, and firstTimePlaying is cleared.
		circle.transform.position = g.V3(3, -4.8f, 0.1f);
		g.Play("wait 1.2");
		s = g.Screen();
		Assert.Equal("InGame", s.panels);
		Assert.Equal("Catch all of them.", s.Text("TutorialSpeech"));
		Assert.False(g.Static("DataScript", "firstTimePlaying"));
		Assert.Equal(3, s.score);
	}

	[Fact]
	public void ProgressSavedByOneLaunchIsThereInTheNext() {
		string prefs = Launch.Prefs();
		// Key o adds ten points and the catch ends the round. The next launch then reads
		// roundCount 1, highScore 10 and bird 2 unlocked, and opens the daily bonus.
		Launch g = new Launch(prefs, "wait 4\nkey o");
		g.Catch(1, "wait 1");
		Assert.Contains("GameOver", g.Screen().panels);

		g = new Launch(prefs, "wait 5");
		Assert.Equal("DailyBonus", g.Screen().panels);
		Assert.Equal(1, g.Static("DataScript", "roundCount"));
		Assert.Equal(10, g.Static("DataScript", "highScore"));
		Assert.True(g.Data.birds[2].unlocked);
		g.Play("click ButtonCollect\nwait 2");

		// After the bonus is collected, a third launch opens the menu and shows 10 as its coin
		// text.
		Screen s = new Launch(prefs, "wait 5\nscreen").Screen();
		Assert.Equal("MainMenu", s.panels);
		Assert.Equal("10", s.Text("ButtonCoin/CoinText"));
	}
}
