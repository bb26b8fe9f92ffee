/*
 * Drives the game through Launch: each test writes its own PlayerPrefs file, runs a script of host
 * commands such as wait, click, key and install, then checks the parsed screen, the saved prefs or
 * objects reached by reflection. Coins are checked both as the screen's coins figure and as the
 * Coins entry in the prefs file, so a payment must be shown and saved. Further steps go through
 * Play on the same launch, which returns only what those commands printed, so an assertion on it
 * sees just that step's host lines.
 */
using System.Linq;
using Xunit;

// Coins: counters, earn bonus, daily bonus, shop and offers.
public class CoinTests {
	// Every bird owned but the one given, so the shop offers that one.
	static string AllBut(int id) {
		// Range(100, 16) gives ids 100 to 115, then 122 is added; AllBut(103) keeps 100, 101, 102,
		// 104 to 115 and 122.
		int[] ids = Enumerable.Range(100, 16).Append(122).Where(i => i != id).ToArray();
		// The commas are written as %2C because the PlayerPrefs reader unescapes each value, so
		// the game reads "100,101,..." as a string entry.
		return "UnlockedBirds=s:" + string.Join("%2C", ids);
	}

	/// <summary>
	/// Checks every object tagged CoinText and every one tagged CoinEarnedText; with no tagged
	/// objects the loops assert nothing.
	/// </summary>
	static void Counters(Launch g, string coins, string change) {
		foreach(dynamic t in g.Tagged("CoinText"))
			Assert.Equal(coins, g.Comp(t, "TextMeshProUGUI").text);
		foreach(dynamic t in g.Tagged("CoinEarnedText"))
			Assert.Equal(change, g.Comp(t, "TextMeshProUGUI").text);
	}

	[Fact]
	public void EarningAndSpendingShowOnEveryCounterWithTheChangeAndAreSaved() {
		// There is no LastLaunch entry, so the collect button belongs to the daily bonus, which
		// the (-1, 0, 10) case below shows pays 10: 500 becomes 510, and buying bird 103 for 100
		// then gives 410.
		Launch g = new Launch(Launch.Prefs("RoundCount=i:1", "FirstTimePlaying=i:0", "Coins=i:500", AllBut(103)), "wait 6\nclick ButtonCollect\nwait 0.5");
		Counters(g, "510", "+10");
		Assert.Equal("510", g.Pref("Coins"));
		g.Play("wait 2\nclick ButtonShop\nwait 1\nclick ButtonBuy\nwait 0.5");
		Counters(g, "410", "-100");
		Assert.Equal("410", g.Pref("Coins"));
	}

	[Fact]
	public void EarnBonusTilesPayOnceSlideAwayAndDoTheirPart() {
		Launch g = Launch.Menu("wait 6\nclick ButtonCoin\nwait 1");
		Assert.Equal("EarnBonus", g.Screen().panels);
		dynamic follow = g.Find("TileFollow").GetComponent(g.T("RectTransform"));
		float likeX = g.Find("TileLike").GetComponent(g.T("RectTransform")).anchoredPosition.x;
		// Trim drops the line break after the single host line, so Equal proves the click printed
		// nothing else.
		Assert.Equal("[url] https://www.facebook.com/pages/Example-Studio/0000000000000000", g.Play("click TileLike").Trim());
		// A second click on the same tile must be refused, so the like pays only once.
		Assert.Contains("button TileLike is not clickable", g.Play("click TileLike"));
		g.Play("wait 1.5");
		Assert.Equal(50, g.Screen().coins);
		Assert.Null((object)g.Find("TileLike"));
		// Precision 1 rounds both x values to one decimal place: the follow tile has slid into the
		// like tile's old place.
		Assert.Equal(likeX, (float)follow.anchoredPosition.x, 1);
		Assert.Equal("1", g.Pref("LikedOnFacebook"));

		// The follow and review tiles together raise 50 to 150; the tiles after them print their
		// host lines but pay nothing.
		Assert.StartsWith("[url] https://twitter.com/intent/follow?", g.Play("click TileFollow").Trim());
		Assert.Contains("[url] market://details?id=", g.Play("click TileReview"));
		g.Play("wait 1.5");
		Assert.Equal(150, g.Screen().coins);
		Assert.Contains("[ad] no ad", g.Play("click TileAd"));
		Assert.Contains("[url] market://search?q=pub:Example%20Studio", g.Play("click TileDownload"));
		Assert.Contains("[tapjoy] offers", g.Play("click TileOffer"));
		string quests = g.Play("click TileQuests");
		Assert.Contains("[signin] ok", quests);
		Assert.Contains("[quests] shown", quests);
		Assert.Contains("[leaderboard] shown", g.Play("click TileAchievements"));
		Assert.Equal(150, g.Screen().coins);
	}

	[Fact]
	public void InstallRewardsArePaidOnce() {
		// After one install the panel is opened twice yet pays 250 once; the download tile stays
		// until the second install, which brings 500.
		Launch g = Launch.Menu("wait 6\ninstall com.braverix.yirmibir\nclick ButtonCoin\nwait 1\nkey escape\nwait 2\nclick ButtonCoin\nwait 1");
		Assert.Equal(250, g.Screen().coins);
		Assert.True(g.Find("TileDownload").activeSelf);
		g.Play("key escape\nwait 2\ninstall com.braverix.baccarat\nclick ButtonCoin\nwait 1");
		Assert.Equal(500, g.Screen().coins);
		Assert.Null((object)g.Find("TileDownload"));
		Assert.Equal("1", g.Pref("BlackjackInstalled"));
		Assert.Equal("1", g.Pref("BaccaratInstalled"));
	}

	[Fact]
	public void DailyBonusCountsTheStreakShowsTheDaysAndCollectReturnsToTheMenu() {
		// Last launch yesterday with a streak of 2 makes today day 3, so Day3 has the today colour
		// and Day2 the past one.
		Launch g = new Launch(Launch.Prefs("RoundCount=i:1", "FirstTimePlaying=i:0", Launch.LastLaunch(1), "ConsecutiveDays=i:2"), "wait 6");
		Screen s = g.Screen();
		Assert.Equal("DailyBonus", s.panels);
		for(int d = 1; d <= 5; d++)
			Assert.StartsWith("Day " + d + " ", s.Text("Day" + d + "/Text"));
		Assert.Equal(3, g.Static("DataScript", "consecutiveDays"));
		dynamic today = g.Comp("Day3", "Image").color, past = g.Comp("Day2", "Image").color;
		// Green 1 for today against 137/255 for past days tells the two apart; precision 2 allows
		// for float rounding.
		Assert.Equal(1f, (float)today.g, 2);
		Assert.Equal(137 / 255f, (float)past.g, 2);
		g.Play("click ButtonCollect\nwait 1");
		s = g.Screen();
		Assert.Equal("MainMenu", s.panels);
		Assert.Equal(50, s.coins);
		Assert.Equal("3", g.Pref("ConsecutiveDays"));
	}

	[Theory]
	[InlineData(-1, 0, 10)]
	[InlineData(1, 7, 100)]
	[InlineData(3, 4, 10)]
	public void DailyRewardFollowsTheStreak(int daysAgo, int streak, int reward) {
		// The empty string becomes an empty line in the prefs file, which the reader skips because
		// it has no '='.
		string last = daysAgo < 0 ? "" : Launch.LastLaunch(daysAgo);
		Launch g = new Launch(Launch.Prefs("RoundCount=i:1", "FirstTimePlaying=i:0", last, "ConsecutiveDays=i:" + streak), "wait 6\nclick ButtonCollect\nwait 1");
		Assert.Equal(reward, g.Screen().coins);
	}

	[Fact]
	public void ShopTrialFliesTheOfferedBirdForARoundThenBuyingChargesAndSelectsIt() {
		// 150 coins against the price of 100 shown on the buy button, so the later purchase leaves
		// 50.
		Launch g = Launch.Menu("wait 6\nclick ButtonShop\nwait 1", "Coins=i:150", AllBut(103));
		Assert.Equal("100", g.Screen().Text("ButtonBuy/Text"));
		g.Play("click ButtonTrial\nwait 1");
		Screen s = g.Screen();
		Assert.Equal("InGame", s.panels);
		Assert.Equal("Canary", s.bird);
		Assert.Equal(g.Data.birds[3].bodyColor, g.Comp(g.Leaf.myBody, "SpriteRenderer").color);
		// The trial does not change the saved selection, which is still 100, so after the round
		// ends the bird is Sparrow again.
		Assert.Equal("100", g.Pref("SelectedBirdID"));
		g.Catch(1, "wait 1\nclick ButtonHome\nwait 1");
		Assert.Equal("Sparrow", g.Screen().bird);
		Assert.Equal(g.Data.birds[0].bodyColor, g.Comp(g.Leaf.myBody, "SpriteRenderer").color);

		g.Play("click ButtonShop\nwait 1\nclick ButtonBuy\nwait 0.5");
		s = g.Screen();
		Assert.Equal("InGame", s.panels);
		Assert.Equal("Canary", s.bird);
		Assert.Equal(50, s.coins);
		Assert.True(g.Data.birds[3].unlocked);
		Assert.Equal("103", g.Pref("SelectedBirdID"));
		Assert.Contains("103", g.Pref("UnlockedBirds"));
	}

	[Fact]
	public void TooFewCoinsForTheBirdOpensTheEarnBonusPanel() {
		// 50 coins is below the price of 100: the shop sends the player to earn coins, and nothing
		// is charged or unlocked.
		Launch g = Launch.Menu("wait 6\nclick ButtonShop\nwait 1\nclick ButtonBuy\nwait 1", "Coins=i:50", AllBut(103));
		Screen s = g.Screen();
		Assert.Equal("EarnBonus", s.panels);
		Assert.Equal(50, s.coins);
		Assert.False(g.Data.birds[3].unlocked);
	}

	[Fact]
	public void PriceMinusOneBirdUnlocksThroughTheSkinPanelFreeThenSelects() {
		// Bird 102 shows FREE: the first click unlocks it without charging and stays in the shop,
		// and the second click, now SELECT, starts a round with it.
		Launch g = Launch.Menu("wait 6\nclick ButtonShop\nwait 1", "Coins=i:30", AllBut(102));
		Assert.Equal("FREE", g.Screen().Text("ButtonBuy/Text"));
		g.Play("click ButtonBuy\nwait 0.5");
		Screen s = g.Screen();
		Assert.Equal("Shop", s.panels);
		Assert.Equal(30, s.coins);
		Assert.Equal("Sparrow", s.bird);
		Assert.True(s.Shows("You unlocked the Bluebird!"));
		Assert.Contains("102", g.Pref("UnlockedBirds"));
		Assert.Equal("SELECT", s.Text("ButtonBuy/Text"));
		Assert.Equal("Bluebird", s.Text("SkinName"));
		Assert.Equal("Unlocked", s.Text("SkinState"));

		g.Play("click ButtonBuy\nwait 0.5");
		s = g.Screen();
		Assert.Equal("InGame", s.panels);
		Assert.Equal("Bluebird", s.bird);
		Assert.Equal(30, s.coins);
	}

	[Fact]
	public void ObjectivePrizeAndGameOverOffersPayAndDismiss() {
		// The objective prize pays 25; the game over offers that follow pay 25 each for share and
		// like, from 25 to 50 to 100.
		Launch g = Launch.Menu("wait 6\nclick ButtonShop\nwait 1", "ObjectiveCompleted=i:1");
		g.Play("click ButtonPrize\nwait 1");
		Assert.Equal(25, g.Screen().coins);
		Assert.Null((object)g.Find("PrizeBanner"));
		Assert.Equal("1", g.Pref("ObjectivePrizeCollected"));

		g.Play("key escape\nwait 1\nclick ButtonPlay\nwait 1");
		g.Catch(1, "wait 1");
		Assert.Contains("[share] My best score is ", g.Play("click ButtonOfferShare\nwait 1.5"));
		Assert.Equal(50, g.Screen().coins);
		Assert.Null((object)g.Find("OfferShare"));
		// Like is clicked twice but pays once, 50 to 100.
		Assert.Contains("[url] https://www.facebook.com/", g.Play("click ButtonOfferLike\nclick ButtonOfferLike\nwait 1.5"));
		Assert.Equal(100, g.Screen().coins);
		Assert.Equal("1", g.Pref("LikedOnFacebook"));
		// The ad offer prints that no ad is available, pays nothing, and is still removed.
		Assert.Contains("[ad] no ad", g.Play("click ButtonOfferAd\nwait 1"));
		Assert.Equal(100, g.Screen().coins);
		Assert.Null((object)g.Find("OfferAd"));
	}

	[Fact]
	public void GameOverLeavesOutTheOffersAlreadyTaken() {
		// Follow and review are already marked as done in the prefs, so only the other offers
		// appear.
		Launch g = Launch.Round(true, "FollowedOnTwitter=i:1", "Reviewed=i:1");
		g.Catch(1, "wait 1");
		Assert.Null((object)g.Find("OfferFollow"));
		Assert.Null((object)g.Find("OfferReview"));
		Assert.NotNull((object)g.Find("OfferLike"));
	}
}
