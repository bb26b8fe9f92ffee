/*
 * Drives whole rounds through the Launch harness. Each test starts a game and plays scripted
 * waits, keys, touches and clicks, forcing catches with Catch. It then checks the Screen snapshot,
 * the Leaf's fields, saved prefs or static fields. State carries on through one test, so later
 * assertions rest on values read before each step, such as the score just before a catch.
 */
using System.Threading.Tasks;
using Xunit;

// A round: steering, circles, scoring and stages, power-ups, pause, the phone hint.
public class RoundTests {
	[Fact]
	public void RoundFromMenuScoresStagesEndsSavesAndRestartsOrGoesHome() {
		Launch g = Launch.Round(false);
		Assert.Equal("InGame", g.Screen().panels);
		g.Play("wait 2");
		// Picks the highest circle that is not pooled, so the fall check follows one circle in
		// play rather than one parked in the pool.
		dynamic falling = null;
		foreach(dynamic c in g.Tagged("Circle"))
			if(!g.Comp(c, "Circle").pooled && (falling == null || c.transform.position.y > falling.transform.position.y)) falling = c;
		float y = falling.transform.position.y;
		g.Play("wait 0.2");
		Assert.True(falling.transform.position.y < y);

		int score = g.Leaf.score;
		g.Catch(0);
		Screen s = g.Screen();
		// The gain is the combo count after the catch plus one, and the extra point matches the
		// Cloud High! +1 text checked next.
		Assert.Equal(score + g.Leaf.hitCount + 1, s.score);
		Assert.True(s.Shows("Cloud High! +1"));
		Assert.Equal(s.score.ToString(), s.Text("ScoreText"));

		// Key o adds ten points, which here reaches stage 2. That zooms the camera to 5.3 and sets
		// its target colour to the background of palette index 1.
		g.Play("key o\nwait 1.2");
		s = g.Screen();
		Assert.Equal(2, s.stage);
		Assert.True(s.Shows("STAGE 2"));
		Assert.Equal(5.3f, (float)g.Comp("MainCamera", "Camera").orthographicSize, 2);
		dynamic palette = g.Static("ColorScript", "instance").palettes[1];
		Assert.Equal(palette.background, g.Comp("MainCamera", "MainCamera").targetColor);

		// Holding a touch on the right half must rotate the leaf about z; an unchanged angle would
		// mean steering input was ignored.
		float z = g.Leaf.transform.eulerAngles.z;
		g.Play("touch right 0.3");
		Assert.NotEqual(z, (float)g.Leaf.transform.eulerAngles.z);

		// The score is read before the ending catch so the results text and the HighScore pref can
		// be compared with it; Best equalling Score shows this round set the high score.
		score = g.Leaf.score;
		g.Catch(1, "wait 1");
		s = g.Screen();
		Assert.Equal("InGame GameOver", s.panels);
		Assert.StartsWith("Score " + score + " Best " + score, s.Text("ResultsText"));
		// RoundCount is stored as a string and goes up by one per finished round: 2 here, 3 once
		// the restarted round ends below.
		Assert.Equal("2", g.Pref("RoundCount"));
		Assert.Equal(score.ToString(), g.Pref("HighScore"));

		// Restart stays on InGame but resets the score to 0 and the stage to 1.
		g.Play("click ButtonRestart\nwait 0.5");
		s = g.Screen();
		Assert.Equal("InGame", s.panels);
		Assert.Equal(0, s.score);
		Assert.Equal(1, s.stage);
		g.Catch(1, "wait 1\nclick ButtonHome\nwait 1");
		Assert.Equal("MainMenu", g.Screen().panels);
		Assert.Equal("3", g.Pref("RoundCount"));
	}

	[Fact]
	public void PowerUpsMultiplyShieldAndSlowDoTheirPart() {
		Launch g = Launch.Round();
		// After this catch multiplyCounter is 2, and the next catch shows +2; the expected score
		// allows for the Cloud High point being present or absent.
		g.Catch(14);
		Assert.Equal(2, g.Leaf.multiplyCounter);
		g.Catch(0);
		Screen s = g.Screen();
		Assert.True(s.Shows("PlusText: +2"));
		Assert.Equal(s.Shows("Cloud High") ? 3 : 2, s.score);

		// Catch(1) ended the first test's round, but with the shield up the panels stay InGame and
		// the shield is used up.
		g.Catch(18, "wait 0.8");
		Assert.True(g.Leaf.shield);
		g.Catch(1, "wait 1");
		Assert.Equal("InGame", g.Screen().panels);
		Assert.False(g.Leaf.shield);

		g.Catch(12, "wait 1");
		Assert.Equal(0.75f, g.Screen().timeScale, 2);
	}

	[Theory]
	[InlineData(0, 2, "Bluebird")]
	[InlineData(40, 3, null)]
	[InlineData(90, 4, null)]
	[InlineData(140, 5, "Phoenix")]
	[InlineData(190, 6, null)]
	[InlineData(290, 7, null)]
	[InlineData(390, 8, null)]
	[InlineData(490, 9, null)]
	[InlineData(590, 10, null)]
	[InlineData(10, 1, null)]
	public void KeyOAddsTenAndCrossingAThresholdEntersItsStage(int score, int stage, string unlocked) {
		// Setting the score directly runs no stage check, so only a gain from below a threshold to
		// at or above it changes the stage. The rows show thresholds at 10, 50, 100, 150, 200,
		// 300, 400, 500 and 600. For example, 40 plus 10 gives stage 3, but 10 to 20 crosses none
		// and stays at 1.
		Launch g = Launch.Round();
		g.Leaf.score = score;
		g.Play("key o\nwait 0.1");
		Screen s = g.Screen();
		Assert.Equal(score + 10, s.score);
		Assert.Equal(stage, s.stage);
		// For null rows the built message has an empty name, and the assertion requires that no
		// such text is shown.
		Assert.Equal(unlocked != null, s.Shows("You unlocked the " + unlocked + "!"));
	}

	[Fact]
	public void GainCrossingTwoThresholdsJumpsToTheHigherStage() {
		Launch g = Launch.Round();
		g.Leaf.score = 9;
		// Ending at 59 from 9 passes both 10 and 50, and stage 3 shows the stage goes straight to
		// the higher threshold rather than stopping at 2.
		g.Catch(14);
		g.Catch(2);
		Screen s = g.Screen();
		Assert.Equal(59, s.score);
		Assert.Equal(3, s.stage);
	}

	[Fact]
	public void CatchesWithinTheComboWindowChainAndALaterOneRestarts() {
		Launch g = Launch.Round();
		g.Catch(0);
		Assert.Equal(1, g.Leaf.hitCount);
		// A 0.3 second gap keeps the second catch inside the combo window, so hitCount rises to 2;
		// after a 2 second gap it falls back to 1.
		g.Play("wait 0.3");
		g.Catch(0);
		Assert.Equal(2, g.Leaf.hitCount);
		Assert.True(g.Screen().Shows("PlusText: +2"));
		g.Play("wait 2");
		g.Catch(0);
		Assert.Equal(1, g.Leaf.hitCount);
		Screen s = g.Screen();
		Assert.True(s.Shows("PlusText: +1"));
		Assert.False(s.Shows("PlusText: +2"));
	}

	[Fact]
	public void ANewCircleStillSpawnsWhenCirclesFillEveryLane() {
		Launch g = Launch.Round();
		// Fills nine positions, -76 to 76 in steps of 19, then asks for one more circle. Wait
		// returns false after 20 seconds, failing the test if spawning never returns.
		Assert.True(Task.Run(() => {
			for(int p = -76; p <= 76; p += 19)
				g.Data.NewCircle(0, p, (float)g.Leaf.time, -1, 1f, g.V3(0, 8));
			g.Data.NewCircle(0, 0, (float)g.Leaf.time, -1, 1f, g.V3(0, 8));
			g.Play("wait 0.1");
		}).Wait(20000));
	}

	[Fact]
	public void ACatchInTheAirCountsTowardTheAirborneStreak() {
		Launch g = Launch.Round();
		dynamic objective = g.Data.currentObjective;
		// Renaming the current objective's event makes this catch count toward an airborne score.
		objective.eventName = "scoreAirborne";
		g.Catch(0);
		Assert.True(objective.progress > 0);
	}

	[Fact]
	public void CrossingTheScreenEdgeBreaksTheNoTeleportStreak() {
		// Prefs start on objective index 3 with progress 20, so the catch must raise progress
		// above 20 before the wrap resets it.
		Launch g = Launch.Round(true, "ObjectiveIndex=i:3", "ObjectiveProgress=i:20");
		g.Catch(0);
		dynamic objective = g.Data.currentObjective;
		Assert.True(objective.progress > 20);
		float limit = g.Leaf.limitPosX;
		// Placing the leaf 0.1 past limitPosX makes it wrap to negative x, which resets progress
		// to 0 without completing the objective.
		g.Leaf.transform.position = g.V3(limit + 0.1f, 0);
		g.Play("wait 0.1");
		Assert.True(g.Leaf.transform.position.x < 0);
		Assert.Equal(0, objective.progress);
		Assert.False(objective.completed);
	}

	[Fact]
	public void BackKeyPausesResumeContinuesAndQuitLeavesForTheMenu() {
		Launch g = Launch.Round(false);
		// Escape opens the Pause panel, stops time with timeScale 0 and asks before going back;
		// Resume restores timeScale 1.
		g.Play("key escape\nwait 1");
		Screen s = g.Screen();
		Assert.Equal("InGame Pause", s.panels);
		Assert.Equal(0, s.timeScale);
		Assert.StartsWith("Sure you want to go back?", s.Text("QuitText"));
		g.Play("click ButtonResume\nwait 0.1");
		s = g.Screen();
		Assert.Equal("InGame", s.panels);
		Assert.Equal(1, s.timeScale);
		// Quitting from pause returns to MainMenu and clears PanelInGame's static tapped flag.
		g.Play("wait 2\nkey escape\nwait 1\nclick ButtonQuit\nwait 1");
		Assert.Equal("MainMenu", g.Screen().panels);
		Assert.False(g.Static("PanelInGame", "tapped"));
	}

	[Fact]
	public void BackKeyOnTheMenuAsksToQuitTheGame() {
		Launch g = Launch.Menu("wait 6\nkey escape\nwait 1");
		Assert.StartsWith("Sure you want to quit?", g.Screen().Text("QuitText"));
		// Play's output holds the [quit] marker when the menu's quit button exits the game.
		Assert.Contains("[quit]", g.Play("click ButtonQuit"));
	}

	[Fact]
	public void PhoneHintShowsOnAMiddleTouchAndIsDismissed() {
		Launch g = Launch.Round();
		// A touch in the middle opens the Phone hint panel; by 3.5 seconds later it has closed and
		// its Canvas is disabled.
		g.Play("touch middle 0.1");
		Screen s = g.Screen();
		Assert.Equal("InGame Phone", s.panels);
		Assert.True(s.Shows("Touch the left or right side to turn."));
		g.Play("wait 3.5");
		Assert.Equal("InGame", g.Screen().panels);
		Assert.False(g.Comp("PanelPhone", "Canvas").enabled);
	}
}
