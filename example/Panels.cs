/*
 * Builds the Game scene's UI under the canvas. Each panel is first created hidden and stored on
 * MainCamera, then filled with its children. Button clicks go to lambdas or script methods, and
 * most of them switch panels through SetStatus. TitleBird, CoinCounter and BonusBtn build repeated
 * composite widgets and return them, so the caller can assign them to the panel scripts' fields.
 * Order matters where one widget refers to another: the restart button reaches the shop buttons,
 * the share button each offer banner, and the earn panel every coin counter.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The Game scene's UI: every panel MainCamera references, the coin counters, toasts and their buttons.
public static partial class Scenes {
	static void BuildPanels(MainCamera mc, GameObject ui, GameObject leafObj) {
		// All panels exist before any content is built, so later lambdas and counters can refer to
		// any of them. The coin panel is the one not stored on MainCamera.
		GameObject menuObj = mc.panelMainMenu = Panel("PanelMainMenu", ui, typeof(PanelMainMenu), "PanelMainMenu");
		GameObject inGameObj = mc.panelInGame = Panel("PanelInGame", ui, typeof(PanelInGame));
		GameObject shopObj = mc.panelShop = Panel("PanelShop", ui, typeof(PanelShop));
		GameObject aboutObj = mc.panelAbout = Panel("PanelAbout", ui, typeof(PanelAbout));
		GameObject giftObj = mc.panelGift = Panel("PanelGift", ui, typeof(PanelGift));
		GameObject dailyObj = mc.panelDailyBonus = Panel("PanelDailyBonus", ui, typeof(PanelDailyBonus));
		GameObject earnObj = mc.panelEarnBonus = Panel("PanelEarnBonus", ui, typeof(PanelEarnBonus));
		GameObject rateObj = mc.panelRate = Panel("PanelRate", ui, typeof(PanelRateGame));
		GameObject pauseObj = mc.panelPause = Panel("PanelPause", ui, typeof(PanelPauseGame), "PanelPauseGame");
		GameObject phoneObj = mc.panelTutorial = Panel("PanelPhone", ui, typeof(PanelPhone), "PanelTutorial");
		GameObject coinObj = Panel("PanelCoin", ui, typeof(PanelCoin), "PanelCoin");
		PanelMainMenu menu = menuObj.C<PanelMainMenu>();
		PanelInGame inGame = inGameObj.C<PanelInGame>();
		PanelShop shop = shopObj.C<PanelShop>();

		// Main menu: play, shop, about, gift, multiplayer, Play Games buttons, the title bird and its poops.
		menu.logoText = Text("LogoText", menuObj, "<b>Lake Bird</b>");
		menu.logoText.AddComponent<OpenUpScript>();
		GameObject buttonsObj = menu.menu = Ui("Menu", menuObj, typeof(CanvasGroup));
		// Play hides the menu, shows the in-game panel and calls Tapped, the same call Restart
		// makes.
		AnimBtn("ButtonPlay", buttonsObj, "PLAY", () => { menu.SetStatus(false); inGame.SetStatus(true); inGame.Tapped(); });
		AnimBtn("ButtonShop", buttonsObj, "SHOP", () => { menu.SetStatus(false); shop.SetStatus(true); });
		// These scripts are looked up when clicked, not captured while building.
		AnimBtn("ButtonAbout", buttonsObj, "ABOUT", () => { menu.SetStatus(false); aboutObj.C<PanelAbout>().SetStatus(true); });
		AnimBtn("ButtonGift", buttonsObj, "GIFT", () => { menu.SetStatus(false); giftObj.C<PanelGift>().SetStatus(true); });
		menu.multiplayerButton = AnimBtn("ButtonMultiplayer", buttonsObj, "MULTIPLAYER", () => menu.SetForMultiplayer(true));
		menu.multiplayerButton.AddComponent<ButtonMultiplayer>();
		// The Play Games pop-out (PanelToggle), built closed; MainCamera.CloseAllPanels closes it.
		GameObject gpgs = Ui("PanelGPGS", buttonsObj, typeof(CanvasGroup), typeof(PanelToggle)).Tag("PanelGPGS").Scale(0);
		// Transparent and not interactable, and scaled to 0 above. Because Program.Clickable stops
		// at a non-interactable CanvasGroup, the leaderboard, achievements and quests buttons
		// inside count as not clickable until the pop-out opens.
		gpgs.C<CanvasGroup>().alpha = 0;
		gpgs.C<CanvasGroup>().interactable = false;
		AnimBtn("ButtonPlayGames", buttonsObj, "PLAY GAMES", () => gpgs.C<PanelToggle>().SetPanel(true));
		// Built with Btn rather than AnimBtn, so its OnClick listener, background and icon are
		// wired by hand here.
		GameObject board = menu.leaderboardsButton = Btn("ButtonLeaderboard", gpgs, null, typeof(ButtonLeaderboard));
		ButtonLeaderboard lb = board.C<ButtonLeaderboard>();
		board.C<Button>().onClick.AddListener(lb.OnClick);
		lb.buttonBackground = Img("Background", board, false);
		lb.buttonImage = Img("Icon", board).Tint(ColorScript.vanilla);
		board.Scale(0.6f);
		menu.achievementsButton = AnimBtn("ButtonAchievements", gpgs, "ACHIEVEMENTS", () => DataScript.instance.SignIn(1));
		menu.questsButton = AnimBtn("ButtonQuests", gpgs, "QUESTS", () => DataScript.instance.SignIn(6));
		// The info text is disabled, and Program.Screen prints only enabled texts.
		menu.info = Text("Info", menuObj, "Waiting for an <b>opponent</b>...");
		menu.info.C<TextMeshProUGUI>().enabled = false;
		menu.birdBubble = Img("BirdBubble", menuObj).Tag("PromotionBubble").Off();
		Text("Text", menu.birdBubble, "Try a <b>new bird!</b>");
		menu.gpgsBubble = Img("GpgsBubble", menuObj).Tag("PromotionBubble").Off();
		Text("Text", menu.gpgsBubble);
		// The title bird is a button whose click is MainMenuBirdFlap. TitleBird returns eight
		// parts in a fixed order (Body, Head, Wing, Tail, Legs, Eye, BeakUpper, BeakLower),
		// unpacked by index below.
		menu.mainMenuBird = Btn("MainMenuBird", menuObj, menu.MainMenuBirdFlap);
		GameObject[] p = TitleBird("TitleBird", menu.mainMenuBird, false);
		menu.mainMenuBirdBody = p[0]; menu.mainMenuBirdHead = p[1]; menu.mainMenuBirdWing = p[2]; menu.mainMenuBirdTail = p[3];
		menu.mainMenuBirdLegs = p[4]; menu.mainMenuBirdEye = p[5]; menu.mainMenuBirdBeakUpper = p[6]; menu.mainMenuBirdBeakLower = p[7];
		// The opponent's container starts inactive, and its bird is built with opponent set.
		menu.opponentBird = Ui("OpponentBird", menuObj).Off();
		p = TitleBird("OpponentTitleBird", menu.opponentBird, true);
		menu.mainMenuBirdBodyOpponent = p[0]; menu.mainMenuBirdHeadOpponent = p[1]; menu.mainMenuBirdWingOpponent = p[2]; menu.mainMenuBirdTailOpponent = p[3];
		menu.mainMenuBirdLegsOpponent = p[4]; menu.mainMenuBirdEyeOpponent = p[5]; menu.mainMenuBirdBeakUpperOpponent = p[6]; menu.mainMenuBirdBeakLowerOpponent = p[7];
		menu.poops = new GameObject[3];
		for(int i = 0; i < 3; i++)
			menu.poops[i] = Img("Poop", menuObj).At(-60 + 60 * i, -200).Off();
		menu.newPoop = Img("NewPoop", menuObj).Off();

		// The coin panel over the menu, with the counter the menu uses; the other counters sit in their panels.
		PanelCoin coin = coinObj.C<PanelCoin>();
		coin.coinBackground = Img("CoinBackground", coinObj);
		// The menu's counter is both menu.coinIndicator and the coin panel's coinButton, and it is
		// the only counter with a bubble. The coin panel then takes the counter's own parts, so
		// both scripts drive the same objects.
		GameObject menuCoin = menu.coinIndicator = coin.coinButton = CoinCounter("ButtonCoin", coinObj, earnObj, false, false, true);
		ButtonCoin mcb = menuCoin.C<ButtonCoin>();
		coin.coinText = mcb.coinText;
		coin.coinImage = mcb.coinImage;
		coin.rays = mcb.rays;
		coin.coinParticles = mcb.coinParticles;
		coin.bubble = mcb.bubble;

		// In play: the coin button and the game-over view (results, restart, home, shop, share, offers 0 to 6).
		inGame.leaf = leafObj;
		// The only counter flagged as the in-game one.
		inGame.coinIndicator = CoinCounter("ButtonCoinInGame", inGameObj, earnObj, false, true);
		GameObject over = inGame.gameOverView = Ui("GameOver", inGameObj);
		inGame.resultsText = Text("ResultsText", over);
		// Restart also closes the shop, since the shop's purchase and trial buttons invoke it.
		GameObject restart = AnimBtn("ButtonRestart", over, "RESTART", () => { shop.SetStatus(false); inGame.Tapped(); });
		AnimBtn("ButtonHome", over, "HOME", mc.BackToMainMenu);
		AnimBtn("ButtonShopGameOver", over, "SHOP", () => { inGame.SetStatus(false); shop.SetStatus(true); });
		// No click is passed, so Btn adds no listener. ShareScreenshot is attached once the
		// ButtonShare component exists.
		GameObject share = AnimBtn("ButtonShare", over, "SHARE", null);
		ButtonShare shareScript = share.AddComponent<ButtonShare>();
		share.C<Button>().onClick.AddListener(shareScript.ShareScreenshot);
		// offers and offerTexts are parallel arrays, and index i becomes the bonus index. For
		// example, i 1 makes "ButtonOfferShare" inside the "OfferShare" banner, with bonus index 1
		// and the text "Share +25". Each of the seven ButtonBonus scripts is handed the share
		// button.
		string[] offers = { "Ad", "Share", "Follow", "Like", "Review", "Download", "Offers" };
		string[] offerTexts = { "Watch an <b>ad</b>", "Share <b>+25</b>", "Follow <b>+50</b>", "Like <b>+50</b>", "Review <b>+50</b>", "More <b>games</b>", "Free <b>offers</b>" };
		inGame.offerBanners = new GameObject[offers.Length];
		for(int i = 0; i < offers.Length; i++)
			BonusBtn("ButtonOffer" + offers[i], inGame.offerBanners[i] = Ui("Offer" + offers[i], over, typeof(OfferBanner)), i, offerTexts[i]).shareButton = share;

		// Shop: trial bird, try (7), buy or select (8), objective prize (9) and the skins priced -1.
		shop.coinIndicator = CoinCounter("ButtonCoinShop", shopObj, earnObj);
		// The trial bird image gets a BirdTrial bound to the Leaf object and the restart button.
		GameObject trial = shop.trialBird = Img("TrialBird", shopObj);
		BirdTrial birdTrial = trial.AddComponent<BirdTrial>();
		birdTrial.bird = leafObj;
		birdTrial.buttonRestart = restart;
		// Indices 7, 8 and 9 follow the seven offers. BonusBtn also picks each button's scale from
		// its index.
		ButtonBonus b = BonusBtn("ButtonTrial", shopObj, 7, "TRY IT");
		b.trialBird = trial;
		shop.buttonTrial = b.gameObject;
		// The buy button gets an empty label and the same trial, Leaf and restart references
		// BirdTrial has.
		b = BonusBtn("ButtonBuy", shopObj, 8, "");
		b.trialBird = trial;
		b.bird = leafObj;
		b.buttonRestart = restart;
		shop.buttonBuy = b.gameObject;
		shop.buttonPrize = BonusBtn("ButtonPrize", Ui("PrizeBanner", shopObj, typeof(OfferBanner)), 9, "PRIZE").gameObject;
		GameObject skins = shop.skinScrollPanel = Ui("SkinScrollPanel", shopObj, typeof(SkinScrollPanel)).Tag("SkinScrollPanel");
		GameObject content = Ui("Content", skins);
		// Three skin slots, each with a black background at alpha 30 and scale 0.5, an image and
		// three texts.
		for(int i = 0; i < 3; i++) {
			ButtonInfo info = Ui("SkinInfo", content, typeof(ButtonInfo)).C<ButtonInfo>();
			info.buttonBackground = Img("Background", info.gameObject).Tint(new Color32(0, 0, 0, 30)).Scale(0.5f);
			info.buttonImage = Img("Image", info.gameObject).Tint(ColorScript.vanilla);
			info.buttonText1 = Text("SkinName", info.gameObject);
			info.buttonText2 = Text("SkinState", info.gameObject);
			info.buttonText3 = Text("SkinUse", info.gameObject);
		}

		// About: the credits and their links.
		Text("Credits", aboutObj, "<b>Lake Bird</b>\nA game by Example Studio");
		string[] credits = { "ButtonFacebook", "ButtonTwitter", "ButtonStore", "ButtonSupport" };
		// Index i becomes the button's type. Buttons 1 and 2 get an icon image as buttonImage,
		// while buttons 0 and 3 get a text label in that field.
		for(int i = 0; i < credits.Length; i++) {
			GameObject c = Btn(credits[i], aboutObj, null, typeof(ButtonCredits));
			ButtonCredits bc = c.C<ButtonCredits>();
			c.C<Button>().onClick.AddListener(bc.OnClick);
			bc.type = i;
			bc.buttonBackground = Img("Background", c, false);
			bc.buttonImage = i == 1 || i == 2 ? Img("Icon", c).Tint(ColorScript.vanilla) : Text("Label", c, i == 0 ? "Facebook" : "Support");
			c.Scale(0.75f);
		}

		// Gift, daily bonus (five days and Collect), rating question.
		giftObj.C<PanelGift>().giftBox = Img("GiftBox", giftObj).Off();
		Text("GiftText", giftObj, "A <b>gift</b> for you!");
		PanelDailyBonus daily = dailyObj.C<PanelDailyBonus>();
		daily.dailyBonusText = Img("DailyBonusTitle", dailyObj);
		Text("Text", daily.dailyBonusText, "<b>Daily</b> Bonus");
		daily.day = new GameObject[5];
		// Rewards by day. Day i sits at x -200 + 100i, so -200 to 200, and day 3 reads "Day 3"
		// over 50.
		int[] rewards = { 10, 25, 50, 75, 100 };
		for(int i = 0; i < 5; i++) {
			daily.day[i] = Img("Day" + (i + 1), dailyObj).At(-200 + 100 * i, -4).Scale(0.44f);
			Text("Text", daily.day[i], "Day " + (i + 1) + "\n" + rewards[i]);
		}
		// A counter opened with earnCoinMenu set.
		daily.coinIndicator = CoinCounter("ButtonCoinDaily", dailyObj, earnObj, true);
		AnimBtn("ButtonCollect", dailyObj, "COLLECT", daily.Collect);
		PanelRateGame rate = rateObj.C<PanelRateGame>();
		Text("Question", rateObj, "Do you like <b>the game</b>?");
		AnimBtn("ButtonYes", rateObj, "YES", () => rate.Answer(true));
		AnimBtn("ButtonNo", rateObj, "NO", () => rate.Answer(false));

		// Earn bonus: the tiles in PanelEarnBonus's order (0 ad, 1 download, 2 offers, 3 like, 4 follow, 5 review).
		PanelEarnBonus earn = earnObj.C<PanelEarnBonus>();
		earn.header = Img("Header", earnObj);
		Text("Text", earn.header, "Earn <b>free coins</b>");
		earn.scrollRectObj = Ui("Scroll", earnObj, typeof(ScrollRect));
		earn.buttonsRectObj = Ui("Tiles", earn.scrollRectObj);
		// Three parallel arrays give eight tiles, with order 1 to 8. Only indices 3 to 5 (like,
		// follow, review) get a coin prize of 50; the rest get 0.
		string[] intents = { "watchad", "download", "takeoffer", "like", "follow", "review", "quests", "achievements" };
		string[] tiles = { "Ad", "Download", "Offer", "Like", "Follow", "Review", "Quests", "Achievements" };
		string[] tileTexts = { "Watch an <b>ad</b>", "Get our <b>games</b>\n+250 each", "Free <b>offers</b>", "Like us\n+50", "Follow us\n+50", "Review\n+50", "Take <b>quests</b>", "Unlock <b>achievements</b>" };
		earn.bonuses = new GameObject[intents.Length];
		for(int i = 0; i < intents.Length; i++) {
			GameObject t = earn.bonuses[i] = Btn("Tile" + tiles[i], earn.buttonsRectObj, null, typeof(ButtonEarnCoin));
			ButtonEarnCoin e = t.C<ButtonEarnCoin>();
			// The loop counter is shared by every iteration, so the intent and the script are
			// copied into locals; each lambda then keeps its own tile's values.
			string intent = intents[i];
			t.C<Button>().onClick.AddListener(() => e.OnClick(intent));
			e.order = i + 1;
			e.panelEarnBonus = earnObj;
			e.coinPrize = i >= 3 && i <= 5 ? 50 : 0;
			Text("Text", t, tileTexts[i]);
			t.Scale(0.46f);
		}
		// This counter's earn panel is the panel it sits in.
		earn.coinIndicator = CoinCounter("ButtonCoinEarn", earnObj, earnObj, true);

		// Pause dialog, the phone that shows how to steer, and the two toasts.
		PanelPauseGame pause = pauseObj.C<PanelPauseGame>();
		pause.dialog = Ui("Dialog", pauseObj);
		pause.quitText = Text("QuitText", pause.dialog);
		AnimBtn("ButtonQuit", pause.dialog, "YES", mc.Quit);
		AnimBtn("ButtonResume", pause.dialog, "NO", mc.UnPause);
		// The phone's animator gets a one-second Tap state and starts disabled.
		phoneObj.AddComponent<Animator>().AddState("Tap", 1, null);
		phoneObj.C<Animator>().enabled = false;
		GameObject screen = phoneObj.C<PanelPhone>().myScreen = Img("Screen", phoneObj);
		Text("Hint", screen, "Touch the <b>left</b> or <b>right</b> side to turn.");
		// Both toasts are hidden panels stored on MainCamera, each with a text and an inactive
		// bird image.
		GameObject toast = mc.toast = Panel("Toast", ui, typeof(Toast), "Toast");
		toast.C<Toast>().text = Text("Text", toast);
		toast.C<Toast>().bird = Img("Bird", toast).Off();
		GameObject rank = mc.rankToast = Panel("ToastRankUp", ui, typeof(ToastRankUp), "ToastRankUp");
		rank.C<ToastRankUp>().text = Text("Text", rank);
		rank.C<ToastRankUp>().bird = Img("Bird", rank).Off();
	}

	// The title bird: animator states and the events BirdSound answers, the hair burst, its eight parts.
	static GameObject[] TitleBird(string name, GameObject parent, bool opponent) {
		// Builds one title bird: its animator states and events, the hair particles and its eight
		// image parts. The opponent's idle state has only the Call event, with no Poop event. The
		// parts come back in the order the caller unpacks.
		GameObject bird = Ui(name, parent, typeof(Animator), typeof(AudioSource), typeof(BirdSound), typeof(MainMenuBird));
		bird.C<BirdSound>().opponentBird = opponent;
		Animator a = bird.C<Animator>();
		a.AddState("LandOnTitle", 1, "IdleOnTitle", Ev("FlapWing", 0.1f), Ev("FlapWing", 0.4f), Ev("CallAnimation", 0.95f));
		a.AddState("IdleOnTitle", 8, null, opponent ? new[] { Ev("Call", 7.5f) } : new[] { Ev("Poop", 5), Ev("Call", 7.5f) });
		a.AddState("FlapOnTitle", 0.6f, "IdleOnTitle", Ev("FlapWing", 0.05f), Ev("FlapWing", 0.3f));
		a.AddState("CallTitle", 0.5f, "IdleOnTitle");
		a.AddState("FlyOffOnTitle", 1, null, Ev("FlapWing", 0.1f), Ev("FlapWing", 0.4f));
		bird.C<MainMenuBird>().hair = Go("Hair", bird, typeof(ParticleSystem)).C<ParticleSystem>();
		string[] parts = { "Body", "Head", "Wing", "Tail", "Legs", "Eye", "BeakUpper", "BeakLower" };
		GameObject[] p = new GameObject[parts.Length];
		for(int i = 0; i < parts.Length; i++)
			p[i] = Img(parts[i], bird);
		return p;
	}

	// A coin counter (ButtonCoin) with every part it tweens; its texts and image carry the tags the coin code finds.
	static GameObject CoinCounter(string name, GameObject parent, GameObject earnPanel, bool earnCoinMenu = false, bool inGame = false, bool bubble = false) {
		// Builds a coin counter and returns it. Its scale 0.65 is the same as scaleFrom, and hover
		// grows it to 0.75. CoinImage is both coinImage and buttonImage, and the texts and image
		// carry tags. The rays get their own canvas, off and transparent. The particles start
		// inactive, and only when bubble is set is a hidden promotion bubble added.
		GameObject go = Btn(name, parent, null, typeof(ButtonCoin)).Scale(0.65f);
		ButtonCoin b = go.C<ButtonCoin>();
		go.C<Button>().onClick.AddListener(b.OnClick);
		b.panelEarnBonus = earnPanel;
		b.earnCoinMenu = earnCoinMenu;
		b.panelInGameCoinButton = inGame;
		b.scaleFrom = 0.65f;
		b.scaleTo = 0.75f;
		b.buttonBackground = Img("Background", go, false);
		b.coinText = Text("CoinText", go, "0", "CoinText");
		b.coinImage = b.buttonImage = Img("CoinImage", go).Tag("CoinImage").Tint(ColorScript.vanilla);
		b.buttonExtraImage = Img("Plus", go).Tint(gold);
		b.buttonExtraImage2 = Img("Shine", go).Tint(gold);
		b.buttonExtraImage3 = Img("Edge", go).Tint(gold);
		b.coinEarnedText = Text("CoinEarnedText", go, "", "CoinEarnedText");
		b.coinEarnedText.C<TextMeshProUGUI>().enabled = false;
		b.rays = Img("Rays", go);
		b.rays.AddComponent<Canvas>().enabled = false;
		b.rays.AddComponent<CanvasGroup>().alpha = 0;
		b.coinParticles = Go("CoinParticles", go, typeof(ParticleSystem)).Off();
		if(bubble) {
			b.bubble = Img("CoinBubble", go).Tag("PromotionBubble").Off();
			Text("Text", b.bubble, "Get <b>free coins!</b>");
		}
		return go;
	}

	/// <summary>
	/// The gold tint for coin-related images.
	/// </summary>
	static readonly Color gold = new Color32(255, 235, 111, 255);

	// A ButtonBonus with the parts its hover tweens (background, arrow, image, coin image, text).
	static ButtonBonus BonusBtn(string name, GameObject parent, int index, string label) {
		// Builds a ButtonBonus with its click going to OnClick and its background, arrow, image,
		// coin image and text assigned. The background is built disabled. The index is stored and
		// also decides the scale set at the end.
		GameObject go = Btn(name, parent, null, typeof(ButtonBonus));
		ButtonBonus b = go.C<ButtonBonus>();
		go.C<Button>().onClick.AddListener(b.OnClick);
		b.bonusIndex = index;
		b.background = Img("Background", go, false);
		b.arrow = Img("Arrow", go).Tint(ColorScript.vanilla);
		b.image = Img("Image", go).Tint(ColorScript.vanilla);
		b.coinImage = Img("CoinImage", go).Tint(gold);
		b.text = Text("Text", go, label);
		// The rest sizes its hover exits return to: 0.7 trial, 1 buy, 0.38 the offers and prize.
		go.Scale(index == 7 ? 0.7f : index == 8 ? 1 : 0.38f);
		return b;
	}
}
