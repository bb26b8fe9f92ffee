/*
 * Checks the main menu and the panels opened from it by running host command scripts through
 * Launch and reading the parsed screen, saved prefs and components found by reflection. Setup
 * chooses one of three saved states, which decides what opens after launch: the rate prompt, the
 * daily bonus or the plain menu. Most tests end by pressing the back key and checking that the
 * menu is all that is left open.
 */
using System;
using System.Linq;
using Xunit;

// The main menu and what opens from it: the back key over panels, the title bird, promotions,
// multiplayer wait, leaderboard, credits and gift.
public class MenuTests {
	// Setup lines are host commands; "red" puts a red circle on the bird.
	static Launch Setup(string prefs, string script) {
		// "rated" has 5 rounds and today's launch but no FirstTimePlaying entry, and ends on the
		// rate panel; "newday" has no LastLaunch, so the daily bonus opens; anything else is
		// Launch.Menu.
		Launch g = prefs == "rated" ? new Launch(Launch.Prefs("RoundCount=i:5", Launch.LastLaunch(0)), "wait 6")
			: prefs == "newday" ? new Launch(Launch.Prefs("RoundCount=i:1", "FirstTimePlaying=i:0"), "wait 6")
			: Launch.Menu();
		// Steps are split on ';' because each InlineData case holds its whole script on one line.
		foreach(string line in script.Split(';'))
			if(line == "red") g.Catch(1, "wait 1.5");
			else if(line != "") g.Play(line);
		return g;
	}

	[Theory]
	[InlineData("", "click ButtonShop;wait 1", "Shop")]
	[InlineData("rated", "", "Rate")]
	[InlineData("", "click ButtonAbout;wait 1", "About")]
	[InlineData("newday", "", "DailyBonus")]
	[InlineData("", "click ButtonCoin;wait 1", "EarnBonus")]
	[InlineData("", "click ButtonPlay;wait 1;red", "InGame GameOver")]
	public void BackKeyClosesTheOpenPanel(string prefs, string script, string open) {
		// Each case opens one panel, down to a game over reached by a red circle, and one back key
		// must return to MainMenu alone.
		Launch g = Setup(prefs, script);
		Assert.Equal(open, g.Screen().panels);
		g.Play("key escape\nwait 1");
		Assert.Equal("MainMenu", g.Screen().panels);
	}

	[Fact]
	public void TitleBirdShowsTheSelectedBirdFlapsCallsAndPoops() {
		// Bird id 101 is Robin, index 1 in the data's bird list, whose body colour the menu bird
		// image must use.
		Launch g = Launch.Menu("wait 6", "SelectedBirdID=i:101");
		Assert.Equal("Robin", g.Screen().bird);
		dynamic menu = g.Static("PanelMainMenu", "instance"), bird = g.Find("TitleBird");
		Assert.Equal(g.Data.birds[1].bodyColor, g.Comp(menu.mainMenuBirdBody, "Image").color);
		g.Play("click MainMenuBird");
		Assert.True(g.Comp(bird, "Animator").GetCurrentAnimatorStateInfo(0).IsName("FlapOnTitle"));
		Assert.True(g.Comp(bird, "AudioSource").isPlaying);
		// GetParticles fills the 40-slot array and returns how many particles are live, which must
		// be 16 right after the click.
		Assert.Equal(16, g.Comp("Hair", "ParticleSystem").GetParticles((dynamic)Array.CreateInstance(g.T("ParticleSystem+Particle"), 40)));
		dynamic poop = menu.poops[0];
		Assert.False(poop.activeSelf);
		g.Play("wait 6");
		Assert.True(poop.activeSelf);
	}

	[Fact]
	public void PromotionBubblesShowAfterTheMenuSlidesIn() {
		Launch g = Launch.Menu("wait 4");
		string[] bubbles = { "Get free coins!", "Try a new bird!", "Check Leaderboards!", "Unlock Achievements!", "Take Quests!" };
		bool shown = false;
		// Each pass leaves the menu for About and comes back, so the bubbles get up to 12 chances
		// to show; the test passes on the first pass that shows one.
		for(int i = 0; i < 12 && !shown; i++) {
			g.Play("wait 2");
			shown = g.Screen().texts.Any(t => bubbles.Any(t.Contains));
			g.Play("wait 4\nclick ButtonAbout\nwait 1\nkey escape");
		}
		Assert.True(shown);
	}

	[Fact]
	public void MultiplayerWaitsForAnOpponentUntilCancelled() {
		// The Play Games, leaderboard and About clicks come first, and About is closed with the
		// back key before Multiplayer is clicked.
		Launch g = Launch.Menu("wait 6\nclick ButtonPlayGames\nclick ButtonLeaderboard\nclick ButtonAbout\nwait 1\nkey escape\nwait 2\nclick ButtonMultiplayer\nwait 1");
		Screen s = g.Screen();
		Assert.Equal("MainMenu(Multiplayer)", s.panels);
		Assert.Equal("Waiting for an opponent...", s.Text("Info"));
		// While it waits for an opponent, Play is refused; back cancels the wait, removes the Info
		// text and frees Play.
		Assert.Contains("button ButtonPlay is not clickable", g.Play("click ButtonPlay"));
		g.Play("key escape\nwait 1");
		s = g.Screen();
		Assert.Equal("MainMenu", s.panels);
		Assert.Null(s.Text("Info"));
		g.Play("click ButtonPlay");
		Assert.Equal("InGame", g.Screen().panels);
	}

	[Fact]
	public void LeaderboardOfflineToastsSignedInShowsOtherwiseSignsIn() {
		Launch g = Launch.Menu("wait 6\nclick ButtonPlayGames\nwait 0.5");
		// With the network off, the click prints no bracketed host line such as [signin] and shows
		// only the toast.
		Assert.DoesNotContain("[", g.Play("network off\nclick ButtonLeaderboard"));
		Assert.Equal("Please check your internet connection.", g.Screen().Text("Toast/Text"));
		string signIn = g.Play("network on\nclick ButtonLeaderboard");
		Assert.Contains("[signin] ok", signIn);
		Assert.Contains("[leaderboard] shown", signIn);
		// The sign-in lasts for the launch, so the second click shows the leaderboard without
		// signing in again.
		string shown = g.Play("click ButtonLeaderboard");
		Assert.DoesNotContain("[signin]", shown);
		Assert.Contains("[leaderboard] shown", shown);
		// The back key closes the Play Games pop-out with the other panels.
		g.Play("key escape\nwait 1");
		Assert.False((bool)g.Comp(g.Find("PanelGPGS"), "CanvasGroup").interactable);
	}

	[Fact]
	public void CreditsOpenTheSocialPagesTheStoreAndTheSupportMail() {
		Launch g = Launch.Menu("wait 6\nclick ButtonAbout\nwait 1");
		Assert.Equal("[url] https://www.facebook.com/pages/Example-Studio/0000000000000000", g.Play("click ButtonFacebook").Trim());
		Assert.StartsWith("[url] https://twitter.com/intent/follow?", g.Play("click ButtonTwitter").Trim());
		Assert.Equal("[url] market://search?q=pub:Example%20Studio", g.Play("click ButtonStore").Trim());
		// The Support ID is the analytics client id, made once for the install and kept.
		string id = g.Pref("GoogleUniversalAnalytics_clientID"), mail = g.Play("click ButtonSupport").Trim();
		// Guid.Parse throws on anything that is not a GUID, which fails the test.
		Guid.Parse(id);
		Assert.StartsWith("[url] mailto:support@studio.example?subject=", mail);
		// The mail body is percent-escaped with lowercase %0a line breaks, and the device lines
		// are the fixed SystemInfo texts.
		Assert.EndsWith("&body=The%20information%20below%20is%20anonymous.%20Please%20don%27t%20delete%20it.%0a%0aGame%20Version%3a%201.0%0aSupport%20ID%3a%20" + id + "%0aDevice%20Model%3a%20Stand-in%20device%0aDevice%20OS%3a%20Stand-in%20OS%0a%0a", mail);
		// A new launch on the same prefs file must show the same id, so it is kept across
		// launches.
		Assert.Contains(id, new Launch(g.prefs, "wait 6\nclick ButtonAbout\nwait 1\nclick ButtonSupport").output);
	}

	[Fact]
	public void GiftPanelOpensWithItsBoxAndClosesOnBack() {
		Launch g = Launch.Menu("wait 6\nclick ButtonGift\nwait 1");
		Screen s = g.Screen();
		Assert.Equal("Gift", s.panels);
		Assert.Equal("A gift for you!", s.Text("GiftText"));
		dynamic box = g.Find("GiftBox");
		Assert.True(box.activeSelf);
		g.Play("key escape\nwait 1");
		Assert.Equal("MainMenu", g.Screen().panels);
		Assert.False(box.activeSelf);
		// Closing the gift panel both hides the box and disables the panel's Canvas.
		Assert.False(g.Comp("PanelGift", "Canvas").enabled);
	}
}
