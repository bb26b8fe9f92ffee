using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's state on the object tagged "DataObject", kept across scenes: progress saved in
/// PlayerPrefs, coins, birds, objectives, the daily bonus, sign-in, and the round's circles (the
/// spawner in Update, CreateCircle and the patterns).
/// </summary>
public class DataScript : MonoBehaviour {

	public enum GameStatus { Idle, PlayingSinglePlayerGame }

	public class Bird {
		public sbyte id;
		public string name;
		// -1: unlocked through the skin panel; 0: owned from the start.
		public int price;
		public bool unlocked;
		// 1 offered on trial, 2 flying on trial.
		public int onTrial;
		public AudioClip sound;
		public Sprite bodySprite, headSprite, wingSprite, tailSprite, beakUpperSprite, beakLowerSprite, legSprite, eyeSprite;
		public Color bodyColor, headColor, wingColor, tailColor, beakColor, legColor, eyeColor;
		public Color[] hairColors;
	}

	public class Objective {
		public string eventName, description;
		public int target, prize, progress;
		public bool completed, prizeCollected;

		public Objective(string eventName, int target, int prize, string description) {
			this.eventName = eventName;
			this.target = target;
			this.prize = prize;
			this.description = description;
		}
	}

	public class Pattern {
		public int minimumStage;
		public float speed;
		// Triples: circle type, posInt (-85..85 across the screen), delay in tenths of a second.
		public int[] circles;

		public Pattern(int minimumStage, float speed, params int[] circles) {
			this.minimumStage = minimumStage;
			this.speed = speed;
			this.circles = circles;
		}
	}

	public static DataScript instance;
	public static int coins, selectedBirdIndex, selectedBirdID, roundCount, highScore, bestCombo;
	public static List<sbyte> unlockedBirds = new List<sbyte>();
	public static bool firstTimePlaying = true, meetingFirstTime = true, askedForRating, reviewed, likedOnFacebook, followedOnTwitter, blackjackInstalled, baccaratInstalled;
	public static int daysSinceLastLaunch, consecutiveDays;
	public static bool pendingDailyBonus;
	public static bool particlesEnabled = true, trailEnabled = true, supportsMobileBlur = true;
	public static bool saving, loading, dontQuit, matchInProgress;
	public static string currentOpponent;
	public static GameStatus gameStatus;
	public static GameObject panelCurrent, panelCurrentRoot, panelLast, currentCoinIndicator;
	public static Leaf leafScript;
	public static float yLimit = 5, realDeltaTime;
	public static int justUnlocked = -1;
	public static bool objectiveUnlockedThisRound;
	public static int patternUnderway = -1, patternExecuteScore;
	public static float patternTimeFactor = 1, additivePatternInterval;

	public List<GameObject> textPool = new List<GameObject>();
	public List<GameObject> powerUpSpritePool = new List<GameObject>();

	// id, name, price, then body, head, wing, tail, beak, leg and eye colours as RGB.
	public Bird[] birds = {
		B(100, "Sparrow", 0, 0xB5835A, 0x8C5A3C, 0x6E4A2E, 0x5A3A22, 0xF2C14E, 0xE0A060, 0x222222),
		B(101, "Robin", 0, 0xD9603B, 0x6B5B4E, 0x5C4D42, 0x4A3E35, 0xF2C14E, 0xC9A27E, 0x222222),
		B(102, "Bluebird", -1, 0x4A90D9, 0x3A78C0, 0x2E5F99, 0x2E5F99, 0xF2C14E, 0x8A7560, 0x222222),
		B(103, "Canary", 100, 0xFFE14D, 0xFFD633, 0xE6BE2E, 0xE6BE2E, 0xFF9F43, 0xFF9F43, 0x222222),
		B(104, "Cardinal", 150, 0xD62839, 0xB81F2F, 0x9E1A28, 0x9E1A28, 0xFF8C42, 0x8A5A44, 0x111111),
		B(105, "Finch", 200, 0x9BC53D, 0x7DA82D, 0x5F8A22, 0x5F8A22, 0xFFB347, 0xC9A27E, 0x222222),
		B(106, "Jay", 250, 0x3D7DD8, 0xEEEEEE, 0x1F4E99, 0x1F4E99, 0x333333, 0x555555, 0x111111),
		B(107, "Parrot", 300, 0x2DBE60, 0xE53935, 0x1E88E5, 0xFDD835, 0xF5F5F5, 0x9E9E9E, 0x111111),
		B(108, "Flamingo", 400, 0xF48FB1, 0xF06292, 0xEC407A, 0xEC407A, 0x212121, 0xF06292, 0x222222),
		B(109, "Toucan", 500, 0x212121, 0x212121, 0x111111, 0x111111, 0xFF9800, 0x4FC3F7, 0x4FC3F7),
		B(110, "Crow", 600, 0x2B2B2B, 0x222222, 0x1A1A1A, 0x1A1A1A, 0x444444, 0x333333, 0xEEEEEE),
		B(111, "Dove", 750, 0xF5F5F5, 0xEEEEEE, 0xDDDDDD, 0xDDDDDD, 0xF48FB1, 0xF48FB1, 0x222222),
		B(112, "Owl", 1000, 0x8D6E63, 0x795548, 0x5D4037, 0x5D4037, 0xFFCA28, 0xFFCA28, 0xFFB300),
		B(113, "Swallow", -1, 0x1A237E, 0xC62828, 0x0D1452, 0x0D1452, 0x222222, 0x555555, 0x111111),
		B(114, "Peacock", 1500, 0x1565C0, 0x00897B, 0x2E7D32, 0x00695C, 0xBDBDBD, 0x9E9E9E, 0x111111),
		B(115, "Hummingbird", 2000, 0x26A69A, 0x00897B, 0x4DB6AC, 0x00796B, 0x212121, 0x424242, 0x111111),
		B(122, "Phoenix", -1, 0xFF7043, 0xFFCA28, 0xF4511E, 0xFFA726, 0xFFEB3B, 0xFF7043, 0xFFF176),
	};

	// The objectives, taken in turn: event counted, target, prize, text.
	public Objective[] objectives = {
		new Objective("collect", 10, 25, "Catch 10 circles"),
		new Objective("splashWater", 1, 25, "Dive into the lake"),
		new Objective("quintuple", 1, 50, "Make a quintuple hit"),
		new Objective("scoreWithoutTeleport", 25, 50, "Score 25 without crossing an edge"),
		new Objective("powerUpMagnet", 2, 50, "Catch 2 magnets"),
		new Objective("cloudHigh", 5, 75, "Catch 5 circles cloud high"),
		new Objective("kamikaze", 3, 75, "Make 3 kamikaze catches"),
		new Objective("score", 500, 100, "Score 500 points in all"),
		new Objective("bestScore", 1, 50, "Beat your best score"),
	};
	public Objective currentObjective;
	int objectiveIndex;

	public Pattern[] patterns = {
		// A row falling side by side
		new Pattern(1, 1.2f, 0,-60,0, 0,-30,0, 0,0,0, 0,30,0, 0,60,0),
		// A stair from left to right
		new Pattern(1, 1.5f, 0,-70,0, 0,-35,3, 0,0,6, 0,35,9, 0,70,12),
		// A column between two reds
		new Pattern(2, 1.5f, 1,-40,0, 0,0,0, 0,0,4, 0,0,8, 1,40,0),
		// A V around a gold one
		new Pattern(3, 1.8f, 0,-60,6, 0,-30,3, 2,0,0, 0,30,3, 0,60,6),
		// Two countdown blacks guarding a pair
		new Pattern(5, 1.2f, 5,-50,0, 0,-15,2, 0,15,2, 5,50,0),
	};

	static readonly int[] powerUpTypes = { 11, 12, 13, 14, 15, 16, 17, 18, 21, 22, 23 };
	static readonly string[] ranks = { "Hatchling", "Fledgling", "Flyer", "Glider", "Highflyer", "Ace", "Legend" };
	static readonly int[] rankScores = { 0, 10, 25, 50, 100, 200, 400 };
	// Set once a bird on trial (onTrial 2) has flown a round, so CheckForTrial knows it is over.
	bool trialFlown;

	static Bird B(int id, string name, int price, int body, int head, int wing, int tail, int beak, int leg, int eye) {
		return new Bird { id = (sbyte)id, name = name, price = price, sound = new AudioClip(),
			bodySprite = new Sprite(), headSprite = new Sprite(), wingSprite = new Sprite(), tailSprite = new Sprite(),
			beakUpperSprite = new Sprite(), beakLowerSprite = new Sprite(), legSprite = new Sprite(), eyeSprite = new Sprite(),
			bodyColor = C(body), headColor = C(head), wingColor = C(wing), tailColor = C(tail), beakColor = C(beak), legColor = C(leg), eyeColor = C(eye),
			hairColors = new Color[] { C(body), C(head), C(wing), C(tail) } };
	}

	static Color C(int rgb) {
		return new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f, 1f);
	}

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
		Load();
	}

	void Update() {
		realDeltaTime = Time.unscaledDeltaTime;
		if (PanelInGame.tapped && !PanelInGame.gameOver && leafScript && leafScript.gameObject.activeSelf && !Camera.main.GetComponent<MainCamera>().paused)
			SpawnCircles();
	}

	void Load() {
		loading = true;
		coins = PlayerPrefs.GetInt("Coins", 0);
		roundCount = PlayerPrefs.GetInt("RoundCount", 0);
		highScore = PlayerPrefs.GetInt("HighScore", 0);
		bestCombo = PlayerPrefs.GetInt("BestCombo", 0);
		firstTimePlaying = GetBool("FirstTimePlaying", true);
		meetingFirstTime = GetBool("MeetingFirstTime", true);
		askedForRating = GetBool("AskedForRating", false);
		reviewed = GetBool("Reviewed", false);
		likedOnFacebook = GetBool("LikedOnFacebook", false);
		followedOnTwitter = GetBool("FollowedOnTwitter", false);
		blackjackInstalled = GetBool("BlackjackInstalled", false);
		baccaratInstalled = GetBool("BaccaratInstalled", false);
		consecutiveDays = PlayerPrefs.GetInt("ConsecutiveDays", 0);

		unlockedBirds = new List<sbyte>();
		foreach (string id in PlayerPrefs.GetString("UnlockedBirds", "").Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
			unlockedBirds.Add(sbyte.Parse(id));
		selectedBirdID = PlayerPrefs.GetInt("SelectedBirdID", birds[0].id);
		for (int i = 0; i < birds.Length; i++) {
			if (birds[i].price == 0 && !unlockedBirds.Contains(birds[i].id))
				unlockedBirds.Add(birds[i].id);
			birds[i].unlocked = unlockedBirds.Contains(birds[i].id);
			if (birds[i].id == selectedBirdID)
				selectedBirdIndex = i;
		}

		objectiveIndex = PlayerPrefs.GetInt("ObjectiveIndex", 0);
		currentObjective = objectives[objectiveIndex];
		currentObjective.progress = PlayerPrefs.GetInt("ObjectiveProgress", 0);
		currentObjective.completed = GetBool("ObjectiveCompleted", false);
		currentObjective.prizeCollected = GetBool("ObjectivePrizeCollected", false);

		// What belongs to this launch only.
		pendingDailyBonus = false;
		daysSinceLastLaunch = 0;
		matchInProgress = false;
		currentOpponent = null;
		justUnlocked = -1;
		patternUnderway = -1;
		loading = false;
	}

	public void Save() {
		saving = true;
		PlayerPrefs.SetInt("Coins", coins);
		PlayerPrefs.SetInt("SelectedBirdID", selectedBirdID);
		PlayerPrefs.SetString("UnlockedBirds", string.Join(",", unlockedBirds));
		PlayerPrefs.SetInt("RoundCount", roundCount);
		PlayerPrefs.SetInt("HighScore", highScore);
		PlayerPrefs.SetInt("BestCombo", bestCombo);
		SetBool("FirstTimePlaying", firstTimePlaying);
		SetBool("MeetingFirstTime", meetingFirstTime);
		SetBool("AskedForRating", askedForRating);
		SetBool("Reviewed", reviewed);
		SetBool("LikedOnFacebook", likedOnFacebook);
		SetBool("FollowedOnTwitter", followedOnTwitter);
		SetBool("BlackjackInstalled", blackjackInstalled);
		SetBool("BaccaratInstalled", baccaratInstalled);
		PlayerPrefs.SetInt("ConsecutiveDays", consecutiveDays);
		PlayerPrefs.SetInt("ObjectiveIndex", objectiveIndex);
		PlayerPrefs.SetInt("ObjectiveProgress", currentObjective.progress);
		SetBool("ObjectiveCompleted", currentObjective.completed);
		SetBool("ObjectivePrizeCollected", currentObjective.prizeCollected);
		PlayerPrefs.Save();
		saving = false;
	}

	static bool GetBool(string key, bool defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// A negative amount spends. Every coin counter shows the new total and the change.
	/// </summary>
	public void EarnCoin(int amount) {
		coins += amount;
		if (currentCoinIndicator) {
			currentCoinIndicator.GetComponent<ButtonCoin>().SetCoins(coins);
			currentCoinIndicator.GetComponent<ButtonCoin>().EarnCoins(amount);
		}
		GameObject panelCoin = GameObject.FindGameObjectWithTag("PanelCoin");
		if (panelCoin) {
			panelCoin.GetComponent<PanelCoin>().SetCoins(coins);
			panelCoin.GetComponent<PanelCoin>().EarnCoins(amount);
		}
		Save();
	}

	/// <summary>
	/// Advances the current objective when it counts this event: a positive value adds, 0 is a
	/// one-off event that completes it, and -1 breaks a streak back to 0.
	/// </summary>
	public void FireEvent(string eventName, int value) {
		Objective o = currentObjective;
		if (o.completed || o.eventName != eventName)
			return;
		if (value < 0)
			o.progress = 0;
		else if (value == 0)
			o.progress = o.target;
		else
			o.progress += value;
		if (o.progress >= o.target) {
			o.completed = true;
			objectiveUnlockedThisRound = true;
			Camera.main.GetComponent<MainCamera>().ShowToast("Objective done: <b>" + o.description + "</b>!");
			Save();
		}
	}

	/// <summary>
	/// Once the prize of the current objective is collected, the next objective starts.
	/// </summary>
	public void RefreshProgress() {
		if (currentObjective.prizeCollected) {
			objectiveIndex = (objectiveIndex + 1) % objectives.Length;
			currentObjective = objectives[objectiveIndex];
			currentObjective.progress = 0;
			currentObjective.completed = false;
			currentObjective.prizeCollected = false;
		}
		Save();
	}

	public void UnlockBird(int id) {
		for (int i = 0; i < birds.Length; i++) {
			if (birds[i].id != id || birds[i].unlocked)
				continue;
			birds[i].unlocked = true;
			unlockedBirds.Add(birds[i].id);
			justUnlocked = id;
			Camera.main.GetComponent<MainCamera>().ShowToast("You unlocked the <b>" + birds[i].name + "</b>!", 0, (sbyte)i);
			Save();
		}
	}

	/// <summary>
	/// A bird that has flown its trial round gives way to the player's own selected bird.
	/// </summary>
	public void CheckForTrial() {
		if (!trialFlown)
			return;
		trialFlown = false;
		foreach (Bird bird in birds) {
			if (bird.onTrial == 2)
				bird.onTrial = 0;
		}
		for (int i = 0; i < birds.Length; i++) {
			if (birds[i].id == selectedBirdID)
				selectedBirdIndex = i;
		}
		leafScript.SetBird(selectedBirdIndex);
	}

	/// <summary>
	/// Counts days from the saved last-launch date: the next day continues the streak, a missed
	/// day starts it again at 1, and each new day has one pending bonus.
	/// </summary>
	public static void CheckForDailyBonus() {
		System.DateTime today = System.DateTime.Today;
		string last = PlayerPrefs.GetString("LastLaunch", "");
		if (last == "") {
			consecutiveDays = 1;
			pendingDailyBonus = true;
		} else {
			int days = (int)(today - new System.DateTime(long.Parse(last))).TotalDays;
			daysSinceLastLaunch = days;
			if (days > 0) {
				consecutiveDays = days == 1 ? consecutiveDays + 1 : 1;
				pendingDailyBonus = true;
			}
		}
		PlayerPrefs.SetString("LastLaunch", today.Ticks.ToString());
		PlayerPrefs.SetInt("ConsecutiveDays", consecutiveDays);
	}

	/// <summary>
	/// The rank follows the best score; a new, higher rank is shown once.
	/// </summary>
	public static void CalculateRank() {
		int rank = 0;
		while (rank + 1 < rankScores.Length && highScore >= rankScores[rank + 1])
			rank++;
		if (rank > PlayerPrefs.GetInt("Rank", 0)) {
			PlayerPrefs.SetInt("Rank", rank);
			Camera.main.GetComponent<MainCamera>().ShowRankToast(ranks[rank]);
		}
	}

	/// <summary>
	/// Signs in, then does what was asked: 1 the leaderboard (also for achievements), 6 the quests.
	/// </summary>
	public void SignIn(int intent) {
		Social.localUser.Authenticate((bool success) => {
			if (!success)
				return;
			if (intent == 1)
				Social.ShowLeaderboardUI();
			else if (intent == 6)
				GooglePlayGames.PlayGamesPlatform.Instance.ShowQuestsUI();
		});
	}

	public void ShowAd() {
		AdNetwork.ShowAd();
	}

	public static bool AppInstalled(string package) {
		return DeviceApps.IsInstalled(package);
	}

	public void DisposeMatch() {
		if (matchInProgress || RTMPListener.rtmpState != 0)
			GooglePlayGames.PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		matchInProgress = false;
		currentOpponent = null;
		RTMPListener.rtmpState = 0;
		gameStatus = GameStatus.Idle;
		if (PanelMainMenu.instance && PanelMainMenu.instance.isSetForMultiplayer)
			PanelMainMenu.instance.SetForMultiplayer(false);
	}

	public static bool CheckIfPlayingSound(AudioSource source) {
		return source.isPlaying;
	}

	public static Color SetAlpha(Color color, float alpha) {
		color.a = alpha;
		return color;
	}

	/// <summary>
	/// The round's schedule: the next circle is due when Leaf.time reaches
	/// RTMPListener.additiveInterval, and currentInterval is the gap after it (0: none yet). A
	/// first-time player's tutorial circle comes alone; Circle.Reset starts the schedule after it.
	/// </summary>
	void SpawnCircles() {
		Leaf leaf = leafScript;
		if (firstTimePlaying && !matchInProgress) {
			if (leaf.createdCircleCount == 0 && GameObject.FindGameObjectWithTag("Directive"))
				NewCircle(0, 0, leaf.time, -1, 1, Vector3.zero).firstCircle = true;
			return;
		}
		if (RTMPListener.currentInterval == 0) {
			RTMPListener.currentInterval = leaf.createInterval;
			RTMPListener.additiveInterval = leaf.time;
		}
		if (leaf.time < RTMPListener.additiveInterval)
			return;
		patternUnderway = -1;
		if (birds[selectedBirdIndex].onTrial == 2)
			trialFlown = true;
		CreateCircle(false, Random.Range(-85, 86) / 20f, 0);
		// Circles come faster with each stage and with the time flown outside patterns.
		RTMPListener.currentInterval = Mathf.Max(0.45f, leaf.createInterval - 0.07f * (leaf.level - 1) - 0.003f * (leaf.time + additivePatternInterval));
		RTMPListener.additiveInterval += RTMPListener.currentInterval;
	}

	/// <summary>
	/// With powerUp, a random power-up at (x, y); otherwise a random circle whose posInt is x * 20,
	/// as a match places it.
	/// </summary>
	public void CreateCircle(bool powerUp, float x, float y) {
		int type = 0;
		int r = Random.Range(0, 100);
		if (powerUp)
			type = powerUpTypes[Random.Range(0, powerUpTypes.Length)];
		else if (leafScript.createdCircleCount < 3 || r < 60)
			type = 0;
		else if (r < 85)
			type = 1;
		else if (r < 88)
			type = 2;
		else if (r < 93 && leafScript.level >= 3)
			type = 3;
		else if (r < 97 && leafScript.level >= 4)
			type = 4;
		else if (leafScript.level >= 5)
			type = 5;
		NewCircle(type, Mathf.RoundToInt(x * 20), leafScript.time, -1, 1, new Vector3(x, y, 0));
	}

	/// <summary>
	/// Lays out a pattern's circles: later ones start higher, by their delay times the speed.
	/// </summary>
	public void ExecutePattern(int index) {
		Pattern pattern = patterns[index];
		patternUnderway = index;
		patternExecuteScore = leafScript.score;
		patternTimeFactor = pattern.speed;
		for (int i = 0; i + 2 < pattern.circles.Length; i += 3)
			NewCircle(pattern.circles[i], pattern.circles[i + 1], leafScript.time + pattern.circles[i + 2] * 0.1f, index, pattern.speed, Vector3.zero);
	}

	/// <summary>
	/// Types 0 and 1 come back from Leaf.circlePool when one of that type waits there (its Start has
	/// run, so SetValues is called here); the rest are new copies of the Leaf's prefabs, which
	/// Circle.Start sets up.
	/// </summary>
	public Circle NewCircle(int type, int posInt, float timeStamp, int patternIndex, float speed, Vector3 pos) {
		Leaf leaf = leafScript;
		GameObject circle = null;
		if (type <= 1) {
			foreach (GameObject pooled in leaf.circlePool) {
				if (pooled.GetComponent<Circle>().type == type) {
					circle = pooled;
					break;
				}
			}
		}
		bool reused = circle != null;
		if (reused)
			leaf.circlePool.Remove(circle);
		else
			circle = (GameObject)Instantiate(CirclePrefab(type), pos, Quaternion.identity);
		Circle c = circle.GetComponent<Circle>();
		c.pooled = false;
		c.die = false;
		c.type = type;
		c.posInt = posInt;
		c.timeStamp = timeStamp;
		c.patternIndex = (sbyte)patternIndex;
		if (patternIndex > -1)
			c.speed = speed;
		if (type < 6)
			c.circleCount = ++leaf.createdCircleCount;
		if (reused) {
			LeanTween.cancel(circle);
			c.SetColor();
			c.SetValues();
		}
		return c;
	}

	GameObject CirclePrefab(int type) {
		Leaf l = leafScript;
		switch (type) {
		case 0: return l.yellowCircleInstance;
		case 1: return l.redCircleInstance;
		case 2: return l.goldCircleInstance;
		case 3: return l.doubleCircleInstance;
		case 4: return l.redGuidedCircleInstance;
		case 5: return l.blackCircleInstance;
		case 11: return l.longCircleInstance;
		case 12: return l.slowCircleInstance;
		case 13: return l.magnetCircleInstance;
		case 14: return l.multiplyCircleInstance;
		case 15: return l.bombCircleInstance;
		case 16: return l.iceCircleInstance;
		case 17: return l.pointCircleInstance;
		case 18: return l.shieldCircleInstance;
		case 21: return l.shortCircleInstance;
		case 22: return l.fastCircleInstance;
		default: return l.windCircleInstance;
		}
	}
}
