/*
 * Drives the player's bird in the play scene. Each frame, Update turns a single touch on the left
 * or right quarter of the screen into rotation, builds a velocity from the heading, and moves and
 * horizontally wraps the transform. It also updates sound, trail, parallax, size and body
 * animation. The trigger callbacks handle entering and leaving water and catching circles; each
 * circle type changes the score, the combo count, the shield or a power-up timer, or ends the
 * round through Ground. Power-up state lives in the timeLeft fields, which Update counts down and
 * which Wipe and ResetPowerUps clear. Every score gain goes through CheckForLevelUp, which raises
 * the stage, widens the camera and vertical limit, and starts patterns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class Leaf : MonoBehaviour {
	 
	/// <summary>
	/// OnEnable caches the transforms of the first three entries of both arrays. Parallax only
	/// moves entries 1 and 2, so entry 0 never shifts.
	/// </summary>
	public GameObject[] mountainRows;
	public GameObject[] treeRows;
	public AudioClip[] treeSounds;
	public AudioClip rockSound;
	public GameObject[] fishes;
	/// <summary>
	/// Counts OnTriggerStay2D calls while in water. ScareFish only acts on every 20th call unless
	/// it is told to bypass the count.
	/// </summary>
	private sbyte fishScareTicker = 0;
	public GameObject grassParticles;
	public GameObject treeParticles;
	public GameObject[] waterDrops;
	public GameObject feathers;
	public GameObject inWaterBubbles;
	public GameObject ground;
	/// <summary>
	/// Allocated with room for 40 particles in Start. SetFeatherColors reads at most that many live
	/// feather particles into it, recolours them and writes them back.
	/// </summary>
	private ParticleSystem.Particle[] m_Particles;

	private Transform grassParticlesTransform;
	private Transform[] mountainRowTransform = new Transform[3];
	private Transform[] treeRowTransform = new Transform[3];
	// Whether Leaf is currently able to be controlled
	public bool freeze = false;
	/// <summary>
	/// Smoothed bend of the head, tail and leg joints. Animate clamps it to ±1.75 and multiplies it
	/// by 25, so the head joint turns at most 43.75 degrees.
	/// </summary>
	private float bendFactor = 0;
	/// <summary>
	/// Records which animator state Animate last cross-faded to. The cross-fade and the eye
	/// coroutine therefore start only when the speed crosses the dive threshold, not every frame.
	/// </summary>
	private bool flapping = false;
	/// <summary>
	/// Set by Die and cleared by OnEnable and Wipe. While it is set, Update skips the vertical
	/// clamp, so the bird can stay parked at y = 1000.
	/// </summary>
	private bool dead = false;
	public GameObject explosion;
	public GameObject bigExplosion;
	private ParticleSystem bubblesPS;
	public bool inWater;
	/// <summary>
	/// True only while the tween started by Straighten runs. Update ignores touch steering in that
	/// time.
	/// </summary>
	private bool noInput = false;
	/// <summary>
	/// Each coroutine handle is kept so a running instance can be stopped before a new one starts.
	/// Only the latest combo tweet, chirp or water-drop sequence then runs.
	/// </summary>
	private IEnumerator comboTweet;
	private IEnumerator dropWater;
	private IEnumerator call;
	/// <summary>
	/// Null when no flip of currentScale is running. SetCurrentScale starts a new flip only when
	/// the matching handle is null, and each flip coroutine clears its handle when done.
	/// </summary>
	private IEnumerator setCurrentScaleX;
	private IEnumerator setCurrentScaleY;
	/// <summary>
	/// Both ratings start at 1 but are overwritten by SetBird and SetBirdForTrial. They scale the
	/// per-frame rotation and the translation in Update.
	/// </summary>
	private float myManeuverRating = 1;
	private float mySpeedRating = 1;
	/// <summary>
	/// Each component is +1 or -1. Animate turns a -1 into a 180 degree turn of the body about the
	/// local y axis (for x) or x axis (for y), mirroring the sprite. The product of both components
	/// also sets the sign of the bend.
	/// </summary>
	public Vector2 currentScale = Vector2.one;
	/// <summary>
	/// End colours for the wind-streak sprites. Update blends between them by horizontal speed, so
	/// both are white and only alpha changes, from 0 to 0.4.
	/// </summary>
	private Color windEffectFullColor = new Color (1f, 1f, 1f, 0.4f);
	private Color windEffectClearColor = new Color (1f, 1f, 1f, 0f);
	
	public GameObject plusText;
	public GameObject tutorialSpeechBubble;
	public GameObject speechBubble;
	private Transform speechBubbleTransform;
	private Transform speechBubbleArrowTransform;
	public GameObject directive;
	
	/// <summary>
	/// Time.timeScale eases toward this value while timeLeft12 is positive. Catching a type-12
	/// circle sets it to 0.75.
	/// </summary>
	public float timeScaleTarget = 1;
	/// <summary>
	/// Runs from 1 to 10. Update scales rotation and speed by Lerp(0.94444, 1.5, level * 0.1).
	/// Level 1 gives 0.94444 + 0.55556 * 0.1 = 1.0 and level 10 gives 1.5.
	/// </summary>
	public int level = 1;
	/// <summary>
	/// A value of -1 means inactive. Catching the circle type in the field's name sets it to 10,
	/// and Update subtracts real frame time while the game is not paused; the value is positive
	/// while the effect lasts.
	/// </summary>
	private float timeLeft11 = -1;
	private float timeLeft12 = -1;
	private float timeLeft13 = -1;
	private float timeLeft14 = -1;
	/// <summary>
	/// Update subtracts twice the real frame time from this timer, so its 10 lasts 5 seconds. That
	/// matches the 5-second bar SetPowerUpBarAsync gives type 16.
	/// </summary>
	private float timeLeft16 = -1;
	private float timeLeft21 = -1;
	private float timeLeft22 = -1;
	private float timeLeft23 = -1;
	public GameObject myBody;
	public GameObject myHead;
	public GameObject myWing;
	public GameObject myTail;
	public GameObject myLegs;
	public GameObject myEye;
	public GameObject myBeakUpper;
	public GameObject myBeakLower;
	/// <summary>
	/// The clone set mirrors every body part. Animate shows it on the far screen edge while the
	/// bird is within one unit of the wrap limit, so the bird appears on both sides during a wrap.
	/// </summary>
	public GameObject myClone;
	public GameObject myCloneHead;
	public GameObject myCloneWing;
	public GameObject myCloneTail;
	public GameObject myCloneLegs;
	public GameObject myCloneEye;
	public GameObject myCloneBeakUpper;
	public GameObject myCloneBeakLower;
	public GameObject myShadow;
	public GameObject myShield;
	private Transform myShadowTransform;
	private Transform myBodyTransform;
	public GameObject myHeadJoint;
	public GameObject myTailJoint;
	public GameObject myLegJoint;
	private Transform myHeadJointTransform;
	private Transform myTailJointTransform;
	private Transform myLegJointTransform;
	public GameObject myTrail;
	private TrailRenderer myTrailRenderer;
	public GameObject splash;
	public GameObject bubbles;
	public GameObject circleParticles;
	public GameObject slowEffect;
	private CanvasGroup slowEffectGroup;
	/// <summary>
	/// Factor applied to every point award from circles in OnTriggerEnterAsync, and to the colour
	/// test for the floating score text.
	/// </summary>
	public int multiplyCounter = 1;
	/// <summary>
	/// Seconds allowed between catches for hitCount to keep growing. TweetAfterCombo waits this
	/// long plus 0.1 s, so its message only plays once the chain can no longer continue.
	/// </summary>
	float comboWindow = 1.1f;
	/// <summary>
	/// Mirrors whether the last effective SetTrail call used a nonzero time. CheckVisibility uses
	/// it to restore the trail after it was switched off.
	/// </summary>
	private bool trailEnabled = true;
	public GameObject windEffectUp;
	public GameObject windEffectDown;
	private SpriteRenderer windEffectUpSR;
	private SpriteRenderer windEffectDownSR;
	private Animator myBodyAnimator;
	public List<GameObject> circlePool = new List<GameObject>(); 
	public float createInterval = 1.25f;
	public float distanceTravelled = 0;
	private float currentSpeed = 0;
	public float highSpeed = 0;
	public float timeUnderwater = 0;
	public int collectedCoins = 0;
	public float limitPosX;
	private Transform myTransform;
	public Vector2 myVelocity;
	public Vector2 myWorldVelocity;
	private Renderer myRenderer;
	/// <summary>
	/// Z rotations at the last three catches. The starting values 1, 2 and 3 differ, so the Javelin
	/// bonus cannot fire until three real catches share one angle.
	/// </summary>
	private float[] last3HitRot = new float[3]{1, 2, 3};
	private MainCamera mainCameraScript;
	private GameObject canvas;
	public int createdCircleCount = 0;
	private int hits = 0;
	private AudioSource[] sounds;
	private int crescentHitCount = 0;
	public bool gotBestScore = false;
	public bool gotBestCombo = false;
	/// <summary>
	/// Captured in OnEnable before the position is moved to the start point. Wipe and Die restore
	/// the transform from these three values.
	/// </summary>
	private Vector3 orgPos;
	private Quaternion orgRot;
	private Vector3 orgSca;
	/// <summary>
	/// Ids of the two tweens Shake starts. They are kept so the next Shake or Reset can cancel both
	/// before the camera is touched again.
	/// </summary>
	private int shakeTweenId;
	private int shakeAmountTweenId;
	public GameObject myScore;
	private RectTransform myScoreRT;
	public GameObject powerUpBar;
	public GameObject powerUpSprite;
	public GameObject scoreText;
	/// <summary>
	/// Score as of the previous frame. Update sends an 'S' message through RTMPListener once for
	/// every frame in which the score has grown.
	/// </summary>
	private int lastScore;
	public int score;
	public GameObject yellowCircleInstance;
	public GameObject redCircleInstance;
	public GameObject doubleCircleInstance;
	public GameObject redGuidedCircleInstance;
	public GameObject blackCircleInstance;
	public GameObject goldCircleInstance;
	public GameObject longCircleInstance;
	public GameObject shortCircleInstance;
	public GameObject slowCircleInstance;
	public GameObject fastCircleInstance;
	public GameObject magnetCircleInstance;
	public GameObject multiplyCircleInstance;
	public GameObject bombCircleInstance;
	public GameObject windCircleInstance;
	public GameObject iceCircleInstance;
	public GameObject pointCircleInstance;
	public GameObject shieldCircleInstance;
	/// <summary>
	/// Length of the current catch chain. A catch more than comboWindow seconds after the previous
	/// one restarts it at 1, and it also sets the point value and pop size of each catch.
	/// </summary>
	public int hitCount = 0;
	private int hitCountUnderwater = 0;
	/// <summary>
	/// Seconds since the last counted catch. It grows with scaled frame time in Update and is
	/// zeroed on each catch.
	/// </summary>
	private float hitTimer = 0f;
	/// <summary>
	/// Signed hold duration: it grows while the right quarter is held and falls while the left
	/// quarter is held. Switching sides first resets it to 0, so the sign always shows the current
	/// side.
	/// </summary>
	public float holdTime = 0;
	public float totalRotAmount = 0;
	private RectTransform rTransform;
	private Vector3 lastPos;
	public Sprite[] powerUpSprites;
	private int redCircleCount = 0;
	private int goldCircleCount = 0;
	public bool magnet = false;
	public bool wind = false;
	public bool iced = false;
	public bool shield = false;
	public bool theAllSeingEye = false;
	public DataScript dataScript;
	public Color[] birdColors;
	public int currentColorIndex = 0;
	public float windFactor = 0;
	public float time = 0;
	/// <summary>
	/// Equals 1 in air and eases toward 0.4 in water. Update multiplies velocity.x by it before
	/// moving and divides again afterwards, so water slows each frame's motion without permanently
	/// lowering the stored velocity.
	/// </summary>
	private float waterFactor = 1f;
	/// <summary>
	/// Is 0.8 whenever nothing is held. While a side is held it eases toward 1.35, so a long hold
	/// turns faster than a tap.
	/// </summary>
	private float steerFactor = 0.8f;

	/// <summary>
	/// Copies the sprites and colours of the bird at the given index onto every body part and its
	/// clone, swaps the trail and fixes the ratings. It returns at once if that index is already
	/// applied. Start passes bypassIndexCheck to force a reapply even then.
	/// </summary>
	public void SetBird(int index, bool bypassIndexCheck = false) {
		if (currentColorIndex == index && !bypassIndexCheck) return;

		DataScript.Bird bird = DataScript.instance.birds [index];
		myBody.GetComponent<SpriteRenderer> ().sprite = bird.bodySprite;
		myHead.GetComponent<SpriteRenderer> ().sprite = bird.headSprite;
		myWing.GetComponent<SpriteRenderer> ().sprite = bird.wingSprite;
		myTail.GetComponent<SpriteRenderer> ().sprite = bird.tailSprite;
		myBeakUpper.GetComponent<SpriteRenderer> ().sprite = bird.beakUpperSprite;
		myBeakLower.GetComponent<SpriteRenderer> ().sprite = bird.beakLowerSprite;
		myLegs.GetComponent<SpriteRenderer> ().sprite = bird.legSprite;
		myEye.GetComponent<SpriteRenderer> ().sprite = bird.eyeSprite;
		myClone.GetComponent<SpriteRenderer> ().sprite = bird.bodySprite;
		myCloneHead.GetComponent<SpriteRenderer> ().sprite = bird.headSprite;
		myCloneWing.GetComponent<SpriteRenderer> ().sprite = bird.wingSprite;
		myCloneTail.GetComponent<SpriteRenderer> ().sprite = bird.tailSprite;
		myCloneLegs.GetComponent<SpriteRenderer> ().sprite = bird.legSprite;
		myCloneEye.GetComponent<SpriteRenderer> ().sprite = bird.eyeSprite;
		myCloneBeakUpper.GetComponent<SpriteRenderer> ().sprite = bird.beakUpperSprite;
		myCloneBeakLower.GetComponent<SpriteRenderer> ().sprite = bird.beakLowerSprite;
		

		myBody.GetComponent<SpriteRenderer> ().color = bird.bodyColor;
		myHead.GetComponent<SpriteRenderer> ().color = bird.headColor;
		myWing.GetComponent<SpriteRenderer> ().color = bird.wingColor;
		myTail.GetComponent<SpriteRenderer> ().color = bird.tailColor;
		myBeakUpper.GetComponent<SpriteRenderer> ().color = bird.beakColor;
		myBeakLower.GetComponent<SpriteRenderer> ().color = bird.beakColor;
		myLegs.GetComponent<SpriteRenderer> ().color = bird.legColor;
		myEye.GetComponent<SpriteRenderer> ().color = bird.eyeColor;

		myClone.GetComponent<SpriteRenderer> ().color = bird.bodyColor;
		myCloneHead.GetComponent<SpriteRenderer> ().color = bird.headColor;
		myCloneWing.GetComponent<SpriteRenderer> ().color = bird.wingColor;
		myCloneTail.GetComponent<SpriteRenderer> ().color = bird.tailColor;
		myCloneLegs.GetComponent<SpriteRenderer> ().color = bird.legColor;
		myCloneEye.GetComponent<SpriteRenderer> ().color = bird.eyeColor;
		myCloneBeakUpper.GetComponent<SpriteRenderer> ().color = bird.beakColor;
		myCloneBeakLower.GetComponent<SpriteRenderer> ().color = bird.beakColor;

		// The old trail is destroyed before a new one is loaded by name from the Trails resource
		// folder. The new trail is parented to the body at a fixed offset, so it follows the
		// body's rotation and flips.
		if (myTrail)
			Destroy (myTrail);
		myTrail = (GameObject)Instantiate(Resources.Load("Trails/Trail" + bird.name));
		myTrail.transform.SetParent (myBody.transform);
		myTrail.transform.localPosition = new Vector3 (-0.174f, 0.003f, 0);
		myTrailRenderer = myTrail.GetComponent<TrailRenderer> ();

		// Both ratings are fixed here for every bird rather than read from the bird data.
		mySpeedRating = 1.2f;
		myManeuverRating = 1.1500001f;

		currentColorIndex = index;
	}

	/// <summary>
	/// Finds a bird by its id rather than its array index. It makes that bird the selected one,
	/// marks it with onTrial = 2, and then applies it the same way SetBird does.
	/// </summary>
	public void SetBirdForTrial(sbyte id, bool bypassIndexCheck = false) {

		// If no bird has the id, this newly constructed Bird is the one applied, and
		// currentColorIndex and the selected index stay unchanged.
		DataScript.Bird bird = new DataScript.Bird();

		for(int i = 0; i < DataScript.instance.birds.Length; i++) {
			if(DataScript.instance.birds[i].id == id) {
				bird = DataScript.instance.birds [i];
				currentColorIndex = i;
				DataScript.selectedBirdIndex = currentColorIndex;
				DataScript.instance.birds[i].onTrial = 2;
				break;
			}
		}
		myBody.GetComponent<SpriteRenderer> ().sprite = bird.bodySprite;
		myHead.GetComponent<SpriteRenderer> ().sprite = bird.headSprite;
		myWing.GetComponent<SpriteRenderer> ().sprite = bird.wingSprite;
		myTail.GetComponent<SpriteRenderer> ().sprite = bird.tailSprite;
		myBeakUpper.GetComponent<SpriteRenderer> ().sprite = bird.beakUpperSprite;
		myBeakLower.GetComponent<SpriteRenderer> ().sprite = bird.beakLowerSprite;
		myLegs.GetComponent<SpriteRenderer> ().sprite = bird.legSprite;
		myEye.GetComponent<SpriteRenderer> ().sprite = bird.eyeSprite;
		myClone.GetComponent<SpriteRenderer> ().sprite = bird.bodySprite;
		myCloneHead.GetComponent<SpriteRenderer> ().sprite = bird.headSprite;
		myCloneWing.GetComponent<SpriteRenderer> ().sprite = bird.wingSprite;
		myCloneTail.GetComponent<SpriteRenderer> ().sprite = bird.tailSprite;
		myCloneLegs.GetComponent<SpriteRenderer> ().sprite = bird.legSprite;
		myCloneEye.GetComponent<SpriteRenderer> ().sprite = bird.eyeSprite;
		myCloneBeakUpper.GetComponent<SpriteRenderer> ().sprite = bird.beakUpperSprite;
		myCloneBeakLower.GetComponent<SpriteRenderer> ().sprite = bird.beakLowerSprite;
		
		
		myBody.GetComponent<SpriteRenderer> ().color = bird.bodyColor;
		myHead.GetComponent<SpriteRenderer> ().color = bird.headColor;
		myWing.GetComponent<SpriteRenderer> ().color = bird.wingColor;
		myTail.GetComponent<SpriteRenderer> ().color = bird.tailColor;
		myBeakUpper.GetComponent<SpriteRenderer> ().color = bird.beakColor;
		myBeakLower.GetComponent<SpriteRenderer> ().color = bird.beakColor;
		myLegs.GetComponent<SpriteRenderer> ().color = bird.legColor;
		myEye.GetComponent<SpriteRenderer> ().color = bird.eyeColor;
		
		myClone.GetComponent<SpriteRenderer> ().color = bird.bodyColor;
		myCloneHead.GetComponent<SpriteRenderer> ().color = bird.headColor;
		myCloneWing.GetComponent<SpriteRenderer> ().color = bird.wingColor;
		myCloneTail.GetComponent<SpriteRenderer> ().color = bird.tailColor;
		myCloneLegs.GetComponent<SpriteRenderer> ().color = bird.legColor;
		myCloneEye.GetComponent<SpriteRenderer> ().color = bird.eyeColor;
		myCloneBeakUpper.GetComponent<SpriteRenderer> ().color = bird.beakColor;
		myCloneBeakLower.GetComponent<SpriteRenderer> ().color = bird.beakColor;
		
		if (myTrail)
			Destroy (myTrail);
		myTrail = (GameObject)Instantiate(Resources.Load("Trails/Trail" + bird.name));
		myTrail.transform.SetParent (myBody.transform);
		myTrail.transform.localPosition = new Vector3 (-0.174f, 0.003f, 0);
		myTrailRenderer = myTrail.GetComponent<TrailRenderer> ();
		
		mySpeedRating = 1.2f;
		myManeuverRating = 1.1500001f;
	}


	/// <summary>
	/// Does nothing in scene 0. Elsewhere it caches components, registers this object with
	/// DataScript and the main camera, puts the bird at its start point, applies the selected bird
	/// and plays a greeting.
	/// </summary>
	void OnEnable() {
		if (Application.loadedLevel == 0)
			return;
		DataScript.yLimit = 5;
		// The bird survives scene loads, so this method can run again each time the object is
		// re-enabled. Because of that, it clears round state such as time and the circle pool
		// itself.
		DontDestroyOnLoad (transform.gameObject);
		DataScript.justUnlocked = -1;
		
		//Cached variables
		windEffectUpSR = windEffectUp.GetComponent<SpriteRenderer> ();
		windEffectDownSR = windEffectDown.GetComponent<SpriteRenderer> ();
		myBodyTransform = myBody.transform;
		myBodyAnimator = myBody.GetComponent<Animator> ();
		myHeadJointTransform = myHeadJoint.transform;
		myTailJointTransform = myTailJoint.transform;
		myLegJointTransform = myLegJoint.transform;
		grassParticlesTransform = grassParticles.transform;
		if (DataScript.particlesEnabled && !bubbles.activeSelf) {
			bubbles.SetActive(true);	
		}

		// Requires at least three rows in both arrays, since Parallax indexes the cached
		// transforms up to 2.
		for(int i = 0; i < 3; i++) {
			mountainRowTransform[i] = mountainRows[i].transform;
			treeRowTransform[i] = treeRows[i].transform;
		}

		canvas = GameObject.FindGameObjectWithTag ("Canvas");
		dataScript = GameObject.FindGameObjectWithTag("DataObject").GetComponent<DataScript>();
		DataScript.leafScript = this;

		Camera.main.GetComponent<MainCamera> ().leaf = this.gameObject;

		speechBubbleTransform = speechBubble.transform;
		// The arrow is expected to be the bubble's second child. Update keeps its x under the head
		// and its local y fixed.
		speechBubbleArrowTransform = speechBubbleTransform.GetChild(1);
		bubblesPS = bubbles.GetComponent<ParticleSystem> ();
		bubblesPS.renderer.sortingLayerName = "ParticleLayer";

		myScoreRT = myScore.GetComponent<RectTransform> ();
		myShadowTransform = myShadow.transform;

		time = 0;
		createdCircleCount = 0;
		RTMPListener.additiveInterval = 0;
		RTMPListener.currentInterval = 0;

		sounds = GetComponents<AudioSource> ();

		myTransform = GetComponent<Transform> ();
		
		circlePool.Clear ();
		
		mainCameraScript = Camera.main.GetComponent<MainCamera> ();
		// The start transform is recorded before the position is changed below, so Wipe returns
		// the bird to where it was when enabled.
		orgPos = myTransform.position;
		orgRot = myTransform.rotation;
		orgSca = myTransform.localScale;
		lastPos = orgPos;

		myTrailRenderer = myTrail.GetComponent<TrailRenderer> ();
		if (!DataScript.trailEnabled)
			myTrail.SetActive(false);

		// On the very first play outside a match the bird starts frozen, slightly above the
		// centre, with the tutorial bubble. Straighten later clears the freeze.
		if (!DataScript.matchInProgress && DataScript.firstTimePlaying) {
			freeze = true;
			myTransform.position = new Vector3(0, 0.5f, 0);
			GameObject tutorialSpeech = (GameObject)Instantiate(tutorialSpeechBubble);
			tutorialSpeech.GetComponent<TutorialSpeech>().leafScript = this;
		} else
			myTransform.position = Vector3.zero;
		dead = false;
		// Sets x and y scale to 0 and keeps z. Update then eases localScale toward orgSca while no
		// size power-up runs, so the bird grows in.
		myTransform.localScale = Vector3.forward * myTransform.localScale.z;
		slowEffectGroup = slowEffect.GetComponent<CanvasGroup> ();
		DataScript.objectiveUnlockedThisRound = false;
		// Passes no bypass flag, so this returns early if the selected index already matches
		// currentColorIndex.
		SetBird (DataScript.selectedBirdIndex);
		waterFactor = 1f;
		inWater = false;
		// Starts with bubbles and their sound off. FixedUpdate turns them on again once the head
		// goes below the water line.
		SwitchBubbles (false);

		// The first-meeting greeting is used only once because the flag is cleared right away.
		// Birds with onTrial = 1 get one of two random greetings, and all others get
		// WelcomeBackTweet.
		if (DataScript.meetingFirstTime) {
			TweetFromMouth(1, "Hey!","Nice to <b>meet\nyou</b> buddy!");
			DataScript.meetingFirstTime = false;
		} else if (DataScript.instance.birds [DataScript.selectedBirdIndex].onTrial == 1) {
			if (Random.Range(0, 2) == 0)
				TweetFromMouth(1, "Hey <b>buddy!</b>","Nice to\n<b>meet you!</b>");
			else
				TweetFromMouth(1, "Hey <b>buddy!</b>","Hope you\n<b>like me!</b>");
		} else {
			StartCoroutine(WelcomeBackTweet());
		}
	}

	/// <summary>
	/// Waits one real second, so a slowed or paused time scale does not delay it. It then picks a
	/// greeting by the days since the last launch, checking the larger ranges first: 730, 365, 60,
	/// 14, 7 and 2 days.
	/// </summary>
	private IEnumerator WelcomeBackTweet() {
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));
		if (DataScript.daysSinceLastLaunch >= 730) {
			TweetFromMouth(1, "Hey, It's been\n<b>years!</b>", "Where were\nyou <b>buddy?!</b>");
		} else if (DataScript.daysSinceLastLaunch >= 365) {
			TweetFromMouth(1, "Hey, It's been\n<b>a year!</b>", "Where were\nyou <b>buddy?!</b>");
		} else if (DataScript.daysSinceLastLaunch >= 60) {
			TweetFromMouth(1, "It's been\n<b>" + DataScript.daysSinceLastLaunch / 30 + " months!</b>", "I was\n<b>worried about you!</b>");
		} else if (DataScript.daysSinceLastLaunch >= 14) {
			TweetFromMouth(1, "It's been\n<b>" + DataScript.daysSinceLastLaunch / 7 + " weeks</b> buddy!", "I was\n<b>worried about you!</b>");
		} else if (DataScript.daysSinceLastLaunch >= 7) {
			TweetFromMouth(1, "How was\nyour week <b>buddy!</b>", "I <b>missed you!</b>");
		} else if (DataScript.daysSinceLastLaunch >= 2) {
			TweetFromMouth(1, "<b>Welcome\nback</b> buddy!", string.Empty);

		} else {
			// Under two days, one of three short greetings is chosen evenly. The int overload of
			// Random.Range excludes 3.
			switch(Random.Range(0, 3)) {
			case 0:
				TweetFromMouth(1, "Let's do this\n<b>buddy!</b>", string.Empty);
				break;
			case 1:
				TweetFromMouth(1, "<b>Come on</b>\nbuddy!", string.Empty);
				break;
			case 2:
				TweetFromMouth(1, "<b>Let's go</b>\nbuddy!", string.Empty);
				break;
			}
		}
	}

	/// <summary>
	/// Allocates the feather buffer. In scene 1 it also copies the horizontal wrap limit from the
	/// camera and forces SetBird, even if the index already matches.
	/// </summary>
	void Start () {
		m_Particles = new ParticleSystem.Particle[40]; 
		if (Application.loadedLevel == 1) {
			limitPosX = Camera.main.GetComponent<MainCamera>().limitPosX;
			SetBird(DataScript.selectedBirdIndex, true);
		}
	}

	/// <summary>
	/// Turns the bubbles on when the head joint goes below y = -4.1 and off when it comes back up.
	/// It toggles only on a change of emission state.
	/// </summary>
	void FixedUpdate() {
		if (!myHeadJointTransform)
			return;
		if (myHeadJointTransform.position.y < -4.1f && !bubblesPS.enableEmission) {
			SwitchBubbles(true);
		} else if (myHeadJointTransform.position.y >= -4.1f && bubblesPS.enableEmission) {
			SwitchBubbles(false);
		}
		// Clears inWater before the physics step. OnTriggerStay2D sets it again while the bird
		// overlaps water, so after each step the flag reflects the current overlap.
		inWater = false;
	}

	/// <summary>
	/// Runs the per-frame flight model, in order: input and rotation, velocity, movement, stats,
	/// sound, ground effects, wrap check, time scale, size, parallax, animation and UI placement.
	/// Several steps rely on lastPos still holding last frame's position until it is updated after
	/// Parallax.
	/// </summary>
	void Update () {
		// The Menu key or the o key adds 10 points and shows the same floating +10 text as a
		// catch, then runs the level check with a gain of 10.
		if (Input.GetKeyDown (KeyCode.Menu) || Input.GetKeyDown ("o")) {
			score += 10;
			if (DataScript.matchInProgress) {
				myScore.GetComponent<TextMeshProUGUI> ().text = score + "";
				myScoreRT = myScore.GetComponent<RectTransform> ();
				myScoreRT.localScale = new Vector3 (1.75f, 1.75f, 1f);
			}

			GameObject plusInstance = CreateText (0, TextPosOnScreen (this.transform.position));
			// From a two-catch chain on, the text turns yellowish: blue is 1 - 0.1 * hitCount,
			// dropping to 0.4 once hitCount * multiplyCounter exceeds 6. For example, hitCount 3
			// with multiplier 1 gives blue 0.7, while hitCount 4 with multiplier 2 (8 > 6) gives
			// 0.4.
			if (hitCount >= 2)
				plusInstance.GetComponent<TextMeshPro> ().color = new Color (1f, 0.95f, hitCount * multiplyCounter > 6 ? 0.4f : 1 - hitCount * 0.1f, 1);
			else
				plusInstance.GetComponent<TextMeshPro> ().color = ColorScript.vanilla;
			plusInstance.GetComponent<TextMeshPro> ().alignment = TextAlignmentOptions.Center;
			plusInstance.GetComponent<TextMeshPro> ().text = "+" + 10;
			plusInstance.GetComponent<TextMeshPro> ().fontSize = 10f;
			CheckForLevelUp(10);
		}
		float offset = 0;
		// In scene 0 the frame ends here, after the key check but before any flight logic.
		if(Application.loadedLevel == 0)
			return;
		time += Time.deltaTime;
		hitTimer += Time.deltaTime;

		// Sends one 'S' message per frame in which the score rose, however many points arrived.
		if (score > lastScore) {
			RTMPListener.SendMessage('S');
			lastScore = score;
		}

		// Entering water eases speed down toward 40% at rate 2.5 per second. Leaving recovers
		// faster, at rate 6.
		if (inWater)
			waterFactor = Mathf.Lerp (waterFactor, 0.4f, Time.deltaTime * 2.5f);
		else
			waterFactor = Mathf.Lerp (waterFactor, 1, Time.deltaTime * 6);

		// Timers stop while the game is paused (time scale 0). Otherwise they count in real time,
		// so the slow-time power-up does not stretch any power-up's duration.
		if(Time.timeScale != 0) {
			timeLeft11 -= DataScript.realDeltaTime;
			timeLeft12 -= DataScript.realDeltaTime;
			timeLeft13 -= DataScript.realDeltaTime;
			timeLeft14 -= DataScript.realDeltaTime;
			timeLeft16 -= DataScript.realDeltaTime * 2;
			timeLeft21 -= DataScript.realDeltaTime;
			timeLeft22 -= DataScript.realDeltaTime;
			timeLeft23 -= DataScript.realDeltaTime;
		}

		// Eases toward 1.35 at rate 2 per second while any side is held and snaps back to 0.8 on
		// release.
		steerFactor = holdTime != 0 ? Mathf.Lerp (steerFactor, 1.35f, Time.deltaTime * 2) : 0.8f;
		
		// These two flags are derived again every frame from their timers rather than stored.
		magnet = timeLeft13 > 0 ? true : false;
		iced = timeLeft16 > 0 ? true : false;
		
		Vector3 rotAmount = Vector3.zero;
		// Rotation is zero while the game is paused or the time scale is at or below 0.25, which
		// includes the 0.02 hit-stop after a catch. At level 1, with maneuver 1.15 and steerFactor
		// 0.8, the turn rate is 1.15 * 0.8 * 160 = 147.2 degrees per real second.
		if (Time.timeScale > 0.25f && !mainCameraScript.paused)
			rotAmount = myManeuverRating * Mathf.Lerp (0.94444f, 1.5f, level * 0.1f) * Vector3.forward * steerFactor * 160 * DataScript.realDeltaTime;

		// Only a single touch steers. The right quarter turns clockwise (negative z) and the left
		// quarter counter-clockwise; the middle half steers nothing and clears holdTime.
		if (Input.touchCount == 1 && !PanelInGame.gameOver && noInput == false) {
			if(Input.GetTouch(0).position.x > Screen.width * 0.75f) {
				// Switching from the other side zeroes holdTime and crescentHitCount. The Crescent
				// bonus therefore counts only catches made in one continuous turn.
				if(holdTime < 0) {
					holdTime = 0;
					crescentHitCount = 0;
				}
				holdTime += Time.deltaTime;
				transform.Rotate (-rotAmount);
				offset -= rotAmount.z;
				totalRotAmount -= rotAmount.z;
			} else if(Input.GetTouch(0).position.x < Screen.width * 0.25f && noInput == false) {
				if(holdTime > 0) {
					holdTime = 0;
					crescentHitCount = 0;
				}
				holdTime -= Time.deltaTime;
				transform.Rotate (rotAmount);
				offset += rotAmount.z;
				totalRotAmount += rotAmount.z;
			} else {
				// Outside a match, a new touch in the middle half shows tutorial panel 5. It does
				// so only when there is no Touch-tagged object but there is a PanelTutorial.
				if(Input.GetTouch(0).phase == TouchPhase.Began && !DataScript.matchInProgress) {
					GameObject touch = GameObject.FindGameObjectWithTag("Touch");
					GameObject panel = GameObject.FindGameObjectWithTag("PanelTutorial");
					if(!touch && panel)
						panel.GetComponent<PanelPhone>().Show(5);
				}
				crescentHitCount = 0;
				holdTime = 0;
			}
		} else {
			crescentHitCount = 0;
			holdTime = 0;
		}

		// The score label is popped to 1.75 on each gain; here it eases back to normal size.
		myScoreRT.localScale = Vector3.Lerp (myScoreRT.localScale, Vector3.one, Time.deltaTime * 8);

		// Thrust along the heading: cos(z + 90 degrees) equals -sin z. A heading of 270 adds +12
		// per second and a heading of 0 adds nothing. The very slow lerp toward 0 acts as light
		// drag.
		float temp = myTransform.eulerAngles.z;
		if (Time.timeScale != 0 && !inWater) {
			myVelocity.x += Mathf.Cos (temp * Mathf.Deg2Rad + Mathf.PI / 2) * Time.deltaTime * 12;
			myVelocity.x = Mathf.Lerp (myVelocity.x, 0, Time.deltaTime * 0.05f);
			
			// A new touch while a side is held lets SetCurrentScale re-check which way the sprite
			// should face.
			if (Input.touchCount == 1) {
				if (Input.GetTouch(0).phase == TouchPhase.Began && holdTime != 0)
					SetCurrentScale();
			}
		}
		// This water slowdown is undone further down, once the frame's movement is done.
		myVelocity.x *= waterFactor;
		// Between y = -5 and 2.35, vertical speed follows the heading: 1.75 * cos z, or only 0.25
		// * cos z once horizontal speed reaches 4, so fast flight stays flat. Outside that band,
		// vertical speed decays to zero.
		if (myTransform.position.y < 2.35)
			if (myTransform.position.y > -5)
				if (Mathf.Abs (myVelocity.x) < 4)
					myVelocity.y = 1.75f * Mathf.Sin (temp * Mathf.Deg2Rad + Mathf.PI / 2);
				else
					myVelocity.y = 0.25f * Mathf.Sin (temp * Mathf.Deg2Rad + Mathf.PI / 2);
			else
				myVelocity.y = Mathf.Lerp (myVelocity.y, 0, Time.deltaTime * 2);
		else
			myVelocity.y = Mathf.Lerp (myVelocity.y, 0, Time.deltaTime * 2);
		
		// After game over, velocity fades out instead of stopping at once. A frozen bird does not
		// move at all.
		if (PanelInGame.gameOver)
			myVelocity = Vector2.Lerp (myVelocity, Vector2.zero, Time.deltaTime * 5);

		if(freeze)
			myVelocity = Vector2.zero;

		// While timeLeft22 runs, movement is 1.3 times faster. With speed rating 1.2 at level 1,
		// the velocity is multiplied by 1.3 * 1.2 * 1.0 = 1.56.
		float speedFactor = timeLeft22 > 0 ? 1.3f : 1;
		// Transform.Translate with no space argument moves along the object's own rotated axes.
		// myWorldVelocity below therefore measures the actual world motion from positions.
		myTransform.Translate (myVelocity * speedFactor * mySpeedRating * Mathf.Lerp (0.94444f, 1.5f, level * 0.1f) * Time.deltaTime);
		
		//handle speed
		if (!PanelInGame.gameOver) {
			// Distance and top speed use the stored velocity's length without speedFactor, level
			// or rating. They stop updating after game over.
			float absoluteSpeed = Mathf.Sqrt (myVelocity.x * myVelocity.x + myVelocity.y * myVelocity.y);
			distanceTravelled += absoluteSpeed * Time.deltaTime;
			// highSpeed keeps the largest speed flown.
			currentSpeed = absoluteSpeed;
			highSpeed = currentSpeed > highSpeed ? currentSpeed : highSpeed;
			if (inWater)
				timeUnderwater += Time.deltaTime;
		}
		
		// Check wind
		if (wind == true)
			myTransform.Translate (Vector2.right * Time.deltaTime * 2 * windFactor);
		
		//handle sound
		float pitch = Mathf.Pow (myVelocity.sqrMagnitude, 0.25f);
		// Pitch is |v|^0.5 and volume is |v|^1.5 / 8, clamped to 0.1–1, forced to 0.025
		// underwater, then scaled by 0.05. For |v| = 4: sqrMagnitude 16 gives pitch 2 and volume 8
		// / 8 = 1, so the final volume is 0.05.
		float volume = Mathf.Pow (myVelocity.sqrMagnitude, 0.75f) / 8;
		if (volume > 1)
			volume = 1;
		else if (volume < 0.1f)
			volume = 0.1f;
		if (inWater)
			volume = 0.025f;
		// The final volume is then at most 0.05 in air.
		volume *= 0.05f;
		if (pitch < 0.1f)
			pitch = 0.1f;
		// Pitch follows the time scale, so the wind sound drops during slow motion and hit-stops.
		sounds [0].pitch = pitch * Time.timeScale;
		if (!PanelInGame.gameOver)
			sounds[0].volume = Mathf.Lerp (sounds[0].volume, volume, Time.deltaTime * 10);
		else
			sounds[0].volume = Mathf.Lerp (sounds[0].volume, 0, Time.deltaTime * 2);

		//Handle grass particle
		if (myTransform.position.y < -3.2f) {
			// The band from y = -4.1 to -3.2 is just above the water line. Entering it starts
			// grass particles, tinted with the palette's grass colour and tilted by horizontal
			// world speed, together with the grass sound, but only when the sound is not already
			// playing.
			if(myTransform.position.y > -4.1f) {
				sounds[2].volume = Mathf.Lerp (sounds[2].volume, 0.25f, Time.deltaTime * 2);
				grassParticlesTransform.position = new Vector3 (myTransform.position.x, grassParticlesTransform.position.y, grassParticlesTransform.position.z);
				if(!sounds[2].isPlaying) {
					grassParticlesTransform.eulerAngles = new Vector3 ((-90 - myWorldVelocity.x * 5), 90f, 0f);
					grassParticles.particleSystem.startColor = ColorScript.instance.palettes[(int)ColorScript.instance.index].grass + Color.white * 0.085f;
					grassParticles.particleSystem.Play();
					sounds[2].Play();
				}
			} else {
				if(grassParticles.particleSystem.isPlaying)
					grassParticles.particleSystem.Stop();
				// Fading toward -0.1 lets the volume pass below 0.01 in finite time, so the source
				// is actually stopped.
				sounds[2].volume = Mathf.Lerp (sounds[2].volume, -0.1f, Time.deltaTime * 2);
				if(sounds[2].volume < 0.01f && sounds[2].isPlaying)
					sounds[2].Stop();
			}
		} else {
			if(grassParticles.particleSystem.isPlaying)
				grassParticles.particleSystem.Stop();
			sounds[2].volume = Mathf.Lerp (sounds[2].volume, -0.1f, Time.deltaTime * 2);
			if(sounds[2].volume < 0.01f && sounds[2].isPlaying)
				sounds[2].Stop();
		}

		// The wrap check waits 0.2 seconds after OnEnable or Reset zero time.
		if(time > 0.2f)
			CheckVisibility ();

		//LOGIC FOR SLOW TIME
		if (Time.timeScale != 0 && !mainCameraScript.paused) {
			// The lerp rate uses real frame time, so slow motion does not slow its own easing.
			// This same lerp brings the time scale back to 1 after the 0.02 hit-stop set on each
			// catch.
			if (timeLeft12 > 0)
				Time.timeScale = Mathf.Lerp(Time.timeScale, timeScaleTarget, 20 * DataScript.realDeltaTime);
			else
				Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 20 * DataScript.realDeltaTime);
		}
		// With no size power-up, the bird eases to its original scale. When both size timers run,
		// the one with more time left wins: timeLeft11 grows the bird to 1.25 times, timeLeft21
		// shrinks it by 1.2.
		if (timeLeft11 < 0 && timeLeft21 < 0) {
			if (Time.timeScale != 0)
				myTransform.localScale = Vector3.Lerp (myTransform.localScale, orgSca, 5 * DataScript.realDeltaTime);
		} else if (timeLeft11 > timeLeft21) {
			if (Time.timeScale != 0)
				myTransform.localScale = Vector3.Lerp (myTransform.localScale, new Vector3(orgSca.x * 1.25f, orgSca.y * 1.25f, orgSca.z), 3 * DataScript.realDeltaTime);
		} else if (timeLeft21 > timeLeft11) {
			if (Time.timeScale != 0)
				myTransform.localScale = Vector3.Lerp (myTransform.localScale, new Vector3(orgSca.x / 1.2f, orgSca.x / 1.2f, orgSca.z), 3 * DataScript.realDeltaTime);
		}

		// World velocity comes from the actual position change, so it includes wind, the vertical
		// clamp and local-space translation.
		myWorldVelocity = (myTransform.position - lastPos) / Time.deltaTime;
		
		// In water, horizontal drift also rolls the bird: 10 degrees per world unit moved. A tenth
		// of a unit gives a one-degree roll.
		if (inWater) {
			Vector3 d = myTransform.position - lastPos;
			myTransform.Rotate (new Vector3 (0, 0, d.x * 10));
			offset += d.x * 3;
		}
		// Parallax must run before lastPos is updated, because it reads this frame's displacement
		// from it.
		Parallax ();

		lastPos = myTransform.position;

		// Restores the stored velocity that was scaled by waterFactor earlier in the frame.
		myVelocity.x /= waterFactor;

		// While a side is held, horizontal speed keeps its sign but is raised to at least 0.7. An
		// exact zero is left unchanged.
		if (Mathf.Abs(holdTime) > 0) {
			if (myVelocity.x > 0 && myVelocity.x < 0.7f)
				myVelocity.x = 0.7f;
			else if (myVelocity.x < 0 && myVelocity.x > -0.7f)
				myVelocity.x = -0.7f;
		}

		// Animate reads holdTime and velocity as left by the steps above.
		Animate (offset);
		
		// Streak alpha is 0 up to |vx| = 7 and full (0.4) at 17, since Color.Lerp clamps its
		// factor. At |vx| = 12 the factor is 0.5, giving alpha 0.2.
		windEffectUpSR.color = Color.Lerp (windEffectClearColor, windEffectFullColor, (Mathf.Abs (myVelocity.x) - 7) / 10);
		windEffectDownSR.color = windEffectUpSR.color;

		//GUI STUFF
		speechBubbleTransform.position = new Vector3 (myHeadJointTransform.position.x, myTransform.position.y + 0.75f * myTransform.localScale.x * (1 + Mathf.Abs (Mathf.Sin (Mathf.Deg2Rad * myTransform.eulerAngles.z))), 0);

		// The speech bubble sits above the bird at 0.75 * scale * (1 + |sin z|), so it rises twice
		// as high when the bird points straight up or down. Its arrow tracks the head's x while
		// its local y stays fixed.
		Vector3 tempVec = speechBubbleArrowTransform.position;
		tempVec.x = myHead.transform.position.x;
		speechBubbleArrowTransform.position = tempVec;
		
		tempVec = speechBubbleArrowTransform.localPosition;
		tempVec.y = 0.11f;
		speechBubbleArrowTransform.localPosition = tempVec;
		
		// The shadow keeps a fixed 10 degree tilt regardless of the bird's rotation.
		myShadowTransform.eulerAngles = Vector3.forward * 10;
		// c is the sine of the angular distance to the nearer of 100 or 280 degrees. At z = 100 it
		// is 0, so the shadow is 0.2 of the body width. At z = 190 both distances are 90, so c = 1
		// and the shadow is full width.
		float c = Mathf.Sin (Mathf.Deg2Rad * Mathf.Min (Mathf.Abs (myTransform.eulerAngles.z - 280), Mathf.Abs (myTransform.eulerAngles.z - 100)));
		myShadowTransform.localScale = new Vector3 (myBodyTransform.localScale.x * (0.2f + 0.8f * c), 1, 1);
		
		// Eases the bird back into the band from -yLimit + 0.1 to yLimit - 0.5 (-4.9 to 4.5 when
		// yLimit is 5) instead of snapping it.
		if (!dead)
			if (myTransform.position.y < -DataScript.yLimit + 0.1f || myTransform.position.y > DataScript.yLimit - 0.5f)
				myTransform.position = Vector3.Lerp (myTransform.position, new Vector3 (myTransform.position.x, Mathf.Clamp (myTransform.position.y, -DataScript.yLimit + 0.1f, DataScript.yLimit - 0.5f), myTransform.position.z), Time.deltaTime * 10);
	}

	/// <summary>
	/// Poses the bird each frame from holdTime, velocity and currentScale: joint bends, the wrap
	/// clone, the sprite flip and the flap/dive animation.
	/// </summary>
	private void Animate(float rotAmount) {
		Quaternion myRot;
		// The target bend is -holdTime * 3 * scale.x * scale.y, eased at rate 10. Holding right
		// for 0.3 s with both scales at 1 targets -0.9, which turns the head joint to -22.5
		// degrees and the tail joint to +22.5. The ±1.75 limit is reached after holding for about
		// 0.58 s.
		bendFactor = Mathf.Lerp (bendFactor, -holdTime * 3 * currentScale.x * currentScale.y, Time.deltaTime * 10);
		if(bendFactor > 1.75f) {
			bendFactor = 1.75f;
		}
		else if (bendFactor < -1.75f) {
			bendFactor = -1.75f;
		}

		myHeadJointTransform.localEulerAngles = Vector3.forward * bendFactor * 25;
		myTailJointTransform.localEulerAngles = -Vector3.forward * bendFactor * 25;
		// The leg angle is -(vx * 4 + bendFactor * 62.5), clamped to ±45 degrees, so legs trail
		// with speed and swing with the bend.
		myLegJointTransform.localEulerAngles = -Vector3.forward * Mathf.Clamp (myVelocity.x * 4 + bendFactor * 25 * 0.1f * 25, -45, 45);
		// The head joint moves back slightly as the bend grows: 0.05 units per unit of bend.
		myHeadJointTransform.localPosition = new Vector3 (-0.25f - Mathf.Abs (bendFactor) * 0.05f, 0, 0);
		// Within one unit of the wrap limit, the clone is placed one full screen width away on the
		// other side. With limitPosX = 3 and x = 2.5, the clone stands at -3.5.
		if (Mathf.Abs (Mathf.Abs (myTransform.position.x) - limitPosX) < 1) {
			float cloneX;
			if (myTransform.position.x > 0)
				cloneX = myTransform.position.x - limitPosX * 2;
			else
				cloneX = myTransform.position.x + limitPosX * 2;
			if(!myClone.activeSelf)
				myClone.SetActive(true);
			myClone.transform.position = new Vector3 (cloneX, myTransform.position.y, myTransform.position.z);
			myClone.transform.rotation = myBodyTransform.rotation;
			myClone.transform.localScale = myBodyTransform.localScale;
		} else if(myClone.activeSelf)
			myClone.SetActive(false);

		// Facing is re-checked every frame when no side is held. While a side is held, Update
		// re-checks it only on a new touch.
		if (Mathf.Abs (holdTime) == 0) {
			SetCurrentScale();
		}

		// A -1 in currentScale becomes a 180 degree turn, since 90 * (1 - (-1)) = 180. Slerping at
		// rate 7 makes the flip visible.
		myRot = Quaternion.identity;
		myRot.eulerAngles = new Vector3 (90 * (1 - currentScale.y), 90 * (1 - currentScale.x), 0);
		myBodyTransform.localRotation = Quaternion.Slerp (myBodyTransform.localRotation, myRot, Time.deltaTime * 7);
		
		float absVelocity = Mathf.Abs (myVelocity.x);
		// Switches to Dive when |vx| reaches 8, but only if not frozen, and starts the squint
		// loop. Falling below 8 switches back to Flap and the blink loop.
		if (absVelocity >= 8 && !freeze && flapping) {
			flapping = false;
			myBodyAnimator.CrossFade ("Dive", 0.25f);
			StartCoroutine (Squint (false));
		} else if (absVelocity < 8 && !flapping) {
			flapping = true;
			myBodyAnimator.CrossFade ("Flap", 0.25f);
			StartCoroutine (Blink (false));
		}
		// While flapping, the wing rate is 4 / |vx| when a side is held and 7.5 / |vx| otherwise,
		// capped at 2.75. At |vx| = 5 with nothing held this is 1.5. At |vx| = 0 the division
		// gives infinity, and Min returns 2.75.
		myBodyAnimator.speed = flapping ? Mathf.Min (2.75f, Mathf.Abs (holdTime) > 0 ? 4 / absVelocity : 7.5f / absVelocity) : 1.0f;
	}

	/// <summary>
	/// Tweens the bird level: to 0 when z is below 90 or above 270, otherwise to 180. Input is
	/// blocked during the 0.4 s tween, and the end of the tween lifts both the block and the
	/// freeze.
	/// </summary>
	public void Straighten() {
		LeanTween.rotate(this.gameObject, (myTransform.eulerAngles.z < 90 || myTransform.eulerAngles.z > 270) ? Vector3.zero : 180 * Vector3.forward, 0.4f).setOnStart(()=>{
			noInput = true;
		}).setOnComplete(()=>{ 
			noInput = false;
			freeze = false;
		}).setEase(LeanTweenType.easeOutCubic);
	}
	
	/// <summary>
	/// Mountain row 1's current local position serves as the accumulated parallax offset. Row 2
	/// moves twice as far, and tree rows move horizontally at half that rate.
	/// </summary>
	private void Parallax () {
		Vector3 distanceMoved = myTransform.position - lastPos;
		
		Vector3 parallaxAmount = Vector3.zero;
		// Rows shift against horizontal motion at 0.01 and with vertical motion at 0.015 per unit,
		// clamped to ±0.5 and ±0.1. Wraps reset lastPos, so a wrap jump never reaches this.
		parallaxAmount.x = Mathf.Clamp (mountainRowTransform [1].localPosition.x - distanceMoved.x * 0.01f, -0.5f, 0.5f);
		parallaxAmount.y = Mathf.Clamp (mountainRowTransform [1].localPosition.y + distanceMoved.y * 0.015f, -0.1f, 0.1f);

		// Index 0 is skipped, so the nearest row of each kind stays fixed.
		for(sbyte i = 1; i < 3; i++) {
			mountainRowTransform[i].localPosition = parallaxAmount * i;
			treeRowTransform[i].localPosition = Vector3.right * parallaxAmount.x * i / 2;
		}
	}

	/// <summary>
	/// Alternates eye states forever. Closing waits 1, 2 or 3 real seconds (Random.Range(1, 4) on
	/// ints), then squashes the eye to 0.05; opening restores it to 0.2. Each tween's completion
	/// starts the next call, and cancelling the eye's tweens first stops an earlier blink or squint
	/// chain from continuing.
	/// </summary>
	private IEnumerator Blink(bool opening) {
		LeanTween.cancel(myEye);
		if(opening)
			LeanTween.scaleY(myEye, 0.2f, 0.08f).setOnComplete(()=>{ StartCoroutine(Blink (false)); });
		else {
			// Real-time waiting keeps blinking at normal pace during slow motion.
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(Random.Range(1, 4)));
			LeanTween.scaleY(myEye, 0.05f, 0.08f).setOnComplete(()=>{ StartCoroutine(Blink (true)); });
		}
		yield return null;
	}

	/// <summary>
	/// Like Blink but with no pause: the eye swings between 0.07 and 0.05 every 0.15 s while
	/// diving, until Blink cancels the eye's tweens.
	/// </summary>
	private IEnumerator Squint(bool opening) {
		LeanTween.cancel(myEye);
		if(opening)
			LeanTween.scaleY(myEye, 0.07f, 0.15f).setOnComplete(()=>{ StartCoroutine(Squint (false)); });
		else
			LeanTween.scaleY(myEye, 0.05f, 0.15f).setOnComplete(()=>{ StartCoroutine(Squint (true)); });
		
		yield return null;
	}
	
	/// <summary>
	/// Keeps the trail in step with the bird's pose and speed, and wraps the bird horizontally. It
	/// runs from Update only after the first 0.2 s.
	/// </summary>
	private void CheckVisibility () {
		// Is 1 when the body's local x and y angles are 0 or 180 and near 0 halfway through a flip
		// (90 degrees), so the trail thins while the sprite turns over.
		float trailOpacityFac = Mathf.Abs (Mathf.Cos (myBodyTransform.localEulerAngles.x * Mathf.Deg2Rad) * Mathf.Cos (myBodyTransform.localEulerAngles.y * Mathf.Deg2Rad));
		if (!trailEnabled && !inWater)
			SetTrail (0.3f, trailOpacityFac * 0.8f, trailOpacityFac * myWorldVelocity.sqrMagnitude / 150);
		// Crossing either limit teleports the bird to the opposite edge and fires
		// scoreWithoutTeleport with -1. Zeroing the trail keeps it from drawing a streak across
		// the screen. Resetting lastPos hides the jump from world velocity and parallax.
		if (myTransform.position.x < -limitPosX) {
			myTransform.position = new Vector3 (limitPosX, myTransform.position.y, myTransform.position.z);
			DataScript.instance.FireEvent("scoreWithoutTeleport", -1);
			SetTrail (0);
			lastPos = myTransform.position;
		} else if (myTransform.position.x > limitPosX) {
			myTransform.position = new Vector3 (-limitPosX, myTransform.position.y, myTransform.position.z);
			DataScript.instance.FireEvent("scoreWithoutTeleport", -1);
			SetTrail (0);
			lastPos = myTransform.position;
		} else {
			SetTrail (0.3f, trailOpacityFac * 0.8f, trailOpacityFac * myWorldVelocity.sqrMagnitude / 150);
		}
	}
	
	/// <summary>
	/// Starts a fresh round: Wipe clears the state, the bird's x and y scale are zeroed so it grows
	/// in again, and the palette changes. One in three times it greets with a random line.
	/// </summary>
	public void Reset () {
		Wipe ();
		myTransform.localScale = Vector3.forward * myTransform.localScale.z;
		ColorScript.instance.ChangeColor(false);
		
		if (DataScript.meetingFirstTime) {
			TweetFromMouth(1, "Hey <b>buddy!</b>","Nice to\n<b>meet you!</b>");
			DataScript.meetingFirstTime = false;
		} else if (DataScript.instance.birds [DataScript.selectedBirdIndex].onTrial == 1) {
			TweetFromMouth(1, "<b>Hello</b> buddy!","Nice to\n<b>meet you!</b>");
		} else if (Random.Range(0, 3) == 0) {
			switch(Random.Range(0, 3)) {
			case 0:
				TweetFromMouth(1, "Let's do this\n<b>buddy!</b>", string.Empty);
				break;
			case 1:
				TweetFromMouth(1, "<b>Come on</b>\nbuddy!", string.Empty);
				break;
			case 2:
				TweetFromMouth(1, "<b>Let's go</b>\nbuddy!", string.Empty);
				break;
			}
		}
		// Cancels any camera shake and levels the camera before shrinking it back to size 5,
		// matching the reset vertical limit.
		LeanTween.cancel(shakeTweenId);
		LeanTween.cancel(shakeAmountTweenId);
		Camera.main.transform.eulerAngles = Vector3.zero;
		Camera.main.GetComponent<MainCamera> ().TweenSize (5);
		DataScript.yLimit = 5;
		// Zeroing time makes CheckVisibility wait another 0.2 s before checking for wraps.
		time = 0;
	}

	/// <summary>
	/// Clears every piece of round state this class owns: transform, counters, timers, score and
	/// labels, shield and pooled effects. It also destroys all objects tagged Circle and fades out
	/// the slow-time overlay.
	/// </summary>
	public void Wipe () {
		// Stopping the flip coroutines and nulling their handles lets SetCurrentScale start fresh
		// flips later.
		if(setCurrentScaleX != null) {
			StopCoroutine(setCurrentScaleX);
			setCurrentScaleX = null;
		}
		if(setCurrentScaleY != null) {
			StopCoroutine(setCurrentScaleY);
			setCurrentScaleY = null;
		}
		myTransform.position = orgPos;
		myTransform.rotation = orgRot;
		myTransform.localScale = orgSca;
		dead = false;
		myBody.GetComponent<PolygonCollider2D> ().enabled = true;
		DataScript.objectiveUnlockedThisRound = false;
		noInput = false;
		currentScale = Vector2.one;
		DataScript.patternUnderway = -1;
		inWater = false;
		SwitchBubbles (false);
		waterFactor = 1;
		DataScript.justUnlocked = -1;
		//Trial
		DataScript.instance.CheckForTrial ();
		// The circle pool list is emptied here, and every Circle-tagged object is destroyed
		// further down.
		circlePool.Clear();
		createdCircleCount = 0;
		hits = 0;
		distanceTravelled = 0;
		timeUnderwater = 0;
		currentSpeed = 0;
		highSpeed = 0;
		collectedCoins = 0;
		lastPos = orgPos;
		// A small rightward velocity, so SetCurrentScale sees vx ≥ -0.0001 and faces the bird
		// right.
		myVelocity = Vector2.right * 0.02f;
		
		// Cancels any hit-stop or slow time at once instead of waiting for Update's easing.
		Time.timeScale = 1;
		
		timeLeft11 = -1;
		timeLeft12 = -1;
		timeLeft13 = -1;
		timeLeft14 = -1;
		timeLeft16 = -1;
		timeLeft21 = -1;
		timeLeft22 = -1;
		timeLeft23 = -1;
		wind = false;
		gotBestScore = false;
		gotBestCombo = false;
		theAllSeingEye = false;
		hitCount = 0;
		hitCountUnderwater = 0;
		hitTimer = 0;
		
		// SetTrail does nothing while the game-over flag is still set, so this only clears the
		// trail when it is called outside game over.
		SetTrail(0,0,0);
		score = 0;
		lastScore = 0;
		level = 1;
		scoreText.GetComponent<TextMeshProUGUI> ().text = string.Empty;
		scoreText.GetComponent<TextMeshProUGUI> ().enabled = false;
		myScore.GetComponent<TextMeshProUGUI> ().text = string.Empty;
		RTMPListener.additiveInterval = 0;
		RTMPListener.currentInterval = 0;
		shield = false;
		LeanTween.cancel(myShield);
		myShield.transform.localScale = Vector3.zero;
		
		// Bars are not destroyed here; setting timeLeft to -1 leaves their removal to PowerUpBar.
		GameObject[] circles = GameObject.FindGameObjectsWithTag ("Circle");
		foreach(GameObject circle in circles)
			Destroy(circle);
		
		GameObject[] bars = GameObject.FindGameObjectsWithTag ("PowerUpBar");
		foreach(GameObject bar in bars) {
			bar.GetComponent<PowerUpBar>().timeLeft = -1;
			bar.GetComponent<PowerUpBar>().activePowerUpCount = 0;
		}

		GameObject shareCamera = GameObject.Find("ShareCamera");
		if(shareCamera != null)
			shareCamera.SetActive(false);

		if (DataScript.particlesEnabled) {
			GameObject[] confettis = GameObject.FindGameObjectsWithTag("ConfettiSnow");
			foreach (GameObject confetti in confettis) {
				confetti.GetComponent<ParticleSystem>().enableEmission = false;
				Camera.main.GetComponent<MainCamera>().particleCam.SetActive(false);
			}
		}

		// Fades the slow overlay over 0.5 real seconds, then disables its canvas and stops sound
		// 25.
		LeanTween.cancel(slowEffect);
		LeanTween.value(slowEffect, slowEffectGroup.alpha, 0.0f, 0.5f).setOnUpdate((float val) => {
			slowEffectGroup.alpha = val;
		}).setIgnoreTimeScale(true).setOnComplete(()=>{ slowEffect.GetComponent<Canvas>().enabled = false; Sound.sounds[25].Stop(); });
	}

	/// <summary>
	/// Does nothing while trails are disabled or after game over. Below |vx| = 5 the trail time
	/// scales with speed: trailTime 0.3 at |vx| = 2 gives 0.3 * 2 / 5 = 0.12.
	/// </summary>
	public void SetTrail(float trailTime, float trailStartWidth = 0, float trailEndWidth = 0) {
		if (!DataScript.trailEnabled || PanelInGame.gameOver) return;
		myTrailRenderer.time = Mathf.Abs (myVelocity.x) < 5 ? trailTime * Mathf.Abs (myVelocity.x) / 5 : trailTime;
		// Widths change only when at least one is positive, so calls like SetTrail(0.3f) keep the
		// current widths.
		if(trailStartWidth > 0 || trailEndWidth > 0) {
			myTrailRenderer.startWidth = trailStartWidth;
			myTrailRenderer.endWidth = trailEndWidth;
		}

		// trailEnabled records whether a nonzero trail time was set; CheckVisibility reads it.
		if (trailTime == 0)
			trailEnabled = false;
		else
			trailEnabled = true;
	}

	private IEnumerator OnTriggerExitAsync(Collider2D clsn) {
		if (clsn.gameObject.tag == "Water" && inWater) {
			inWater = false;
			SetTrail(0.3f, 0f, 0f);
			CreateSplash(false);
			Sound.instance.PlaySplashSound(false, Mathf.Abs(myVelocity.x));
			ScareFish(true);
			Call();
			DropWaterDrops();

		}
		yield break;
	}
	
	/// <summary>
	/// Plays the Call animation at once. WaitAndCall adds the bird's sound for speech.
	/// </summary>
	public void Call() {
		myBodyAnimator.Play ("Call");
	}

	/// <summary>
	/// Ends the round for the bird: effects, feather burst, then the bird is parked far off-screen
	/// with its collider off rather than deactivated. The score and round counters are left
	/// untouched.
	/// </summary>
	public void Die() {
		Sound.instance.PlaySound (19);
		CreateExplosion (3, myTransform.position, null);
		CreateExplosion (4, myTransform.position, null);
		feathers.transform.position = myTransform.position;
		feathers.particleSystem.startSpeed = 10f;
		feathers.particleSystem.Emit (30);

		// Must come before gameOver is set, because SetTrail returns early once game over is true.
		SetTrail (0);
		dead = true;
		PanelInGame.gameOver = true;
		// The position (5, 1000) keeps the bird out of view. The dead flag stops Update from
		// clamping it back down.
		myTransform.position = Vector3.up * 1000 + Vector3.right * 5;
		myBody.GetComponent<PolygonCollider2D> ().enabled = false;
		myTransform.rotation = orgRot;
		myTransform.localScale = orgSca;
		StartCoroutine (SetFeatherColors ());
	}

	/// <summary>
	/// Recolours the feathers just emitted by Die, all within one frame.
	/// </summary>
	private IEnumerator SetFeatherColors() {
		// Reads at most 40 live particles, the size of m_Particles.
		int numParticlesAlive = feathers.GetComponent<ParticleSystem>().GetParticles(m_Particles);
		Color pColor;
		HSBColor hsb = HSBColor.FromColor (new Color (0.84f, 1, 0.4f, 1));
		for(sbyte i = 0; i < numParticlesAlive; i++) {
			// After a best score the feathers take rainbow colours instead of the hair colours.
			if(gotBestScore) {
				// Starting from a fixed yellow-green, each particle steps 0.2 around the hue
				// wheel, so the colours repeat every five feathers.
				hsb.h = (hsb.h + 0.2f) % 1f;
				m_Particles[i].color = hsb.ToColor();
				continue;
			}
			// Otherwise each feather takes a random hair colour of the selected bird, with each
			// channel shifted by up to ±0.15.
			pColor = DataScript.instance.birds[DataScript.selectedBirdIndex].hairColors[Random.Range(0, DataScript.instance.birds[DataScript.selectedBirdIndex].hairColors.Length)];
			m_Particles[i].color = new Color(pColor.r + Random.Range(-0.15f, 0.15f), pColor.g + Random.Range(-0.15f, 0.15f), pColor.b + Random.Range(-0.15f, 0.15f));
		}
		feathers.GetComponent<ParticleSystem>().SetParticles(m_Particles, numParticlesAlive);
		yield break;
	}
	
	/// <summary>
	/// Handles every non-water trigger and every contact made while already in water. It has no
	/// waiting yields, so all of it runs inside the StartCoroutine call. The score is noted first
	/// so that scoreGained at the end covers bonuses, catch points and bomb sweeps alike.
	/// </summary>
	private IEnumerator OnTriggerEnterAsync(Collider2D clsn) {
		Call ();
		int scoreInitial = score;
		Vector3 collisionPos = clsn.gameObject.transform.position;
		// The first BigExplosion contact with a shield up only spends the shield; otherwise it
		// ends the round. Either way a 0.02 hit-stop follows, which Update eases away.
		if (clsn.gameObject.tag == "BigExplosion" && !PanelInGame.gameOver) {
			if(shield) {
				shield = false;
				LeanTween.cancel(myShield);
				LeanTween.scale(myShield, Vector3.zero, 0.25f).setOnComplete(()=>{
					myShield.SetActive(false);
				});
				CreateExplosion(8, clsn.gameObject.transform.position, null);
			} else {
				ground.GetComponent<Ground>().GameOver(clsn.gameObject);
			}
			Time.timeScale = 0.02f;
		}
		// A circle counts only when it is neither dying nor already marked caughtByMe.
		if (clsn.gameObject.tag == "Circle" && !clsn.gameObject.GetComponent<Circle> ().die && !clsn.gameObject.GetComponent<Circle> ().caughtByMe) {
			Debug.Log ("Caught Circle!");
			// Each catch pulls the background 60% of the way toward the circle's colour.
			Camera.main.GetComponent<Camera>().backgroundColor = Color.Lerp(Camera.main.GetComponent<Camera>().backgroundColor, clsn.gameObject.GetComponent<SpriteRenderer>().color, 0.6f);
			GameObject thisCircle = clsn.gameObject;
			Circle thisCircleScript = thisCircle.GetComponent<Circle>();
			CreateCircleRemainings(thisCircle.transform.position, clsn.gameObject); 
			Shake(0.5f, 0.3f);
			
			// Type 0 is the basic point circle and drives combos, bonuses, best-combo tracking and
			// the floating score.
			if (thisCircleScript.type == 0 && !clsn.gameObject.GetComponent<Circle>().die) {
				collectedCoins++;
				DataScript.instance.FireEvent("collect", 1);
				// Catches 0.8 s apart continue the chain; a gap of more than 1.1 s restarts it.
				// hitTimer grows with scaled time, so slow motion lengthens the window in real
				// seconds.
				if (hitTimer > comboWindow) {
					gotBestCombo = false;
					hitCount = 0;
					hitCountUnderwater = 0;
				}
				hitTimer = 0;
				hitCount++;
				CreateExplosion(1, thisCircle.transform.position, clsn.gameObject);
				if (iced)
					Sound.instance.PlayIceSound();
				Shake (0.75f + 0.1f * hitCount, 0.2f);
				
				// From the third catch on, each catch restarts the delayed combo tweet, so only
				// the last catch of a chain tweets. The background hue also jumps 0.2 to 0.8
				// around the wheel and brightens.
				if (hitCount > 2) {
					if (comboTweet != null)
						StopCoroutine (comboTweet);
					comboTweet = TweetAfterCombo (hitCount);
					StartCoroutine (comboTweet);
					// At stages 2 and 4 the hue jump, brightening and saturation gain are cut to
					// 10%. Example at full strength: hue 0.9 plus a jump of 0.5 wraps to 0.4.
					float levelFac = (level == 2 || level == 4) ? 0.1f : 1;
					HSBColor hsb = HSBColor.FromColor (Camera.main.GetComponent<Camera>().backgroundColor);
					hsb.h = (hsb.h + Random.Range(0.2f, 0.8f) * levelFac) % 1f;
					hsb.b += 0.15f * levelFac;
					hsb.s = Mathf.Min(hsb.s + 0.15f * levelFac, 0.7f);
					Camera.main.GetComponent<Camera>().backgroundColor = hsb.ToColor();
				}
				
				// The underwater combo counter is only reset with the main chain, so it counts
				// water catches within the current chain.
				if (inWater) {
					hitCountUnderwater += 1;
					if (hitCountUnderwater > 1) {
						DataScript.instance.FireEvent ("comboUnderwater", hitCountUnderwater);
					}
				}
				
				if (hitCount > 1) {
					DataScript.instance.FireEvent ("combo", hitCount);
					DataScript.instance.FireEvent ("comboPoint", (hitCount - 1) * multiplyCounter);
				}
				
				// Kamikaze: moving right faster than 12 while heading within 20 degrees of 270, or
				// left faster than 11 while heading within 20 degrees of 90.
				if ((myVelocity.x > 12 && Mathf.Abs(myTransform.eulerAngles.z - 270) < 20) || (myVelocity.x < -11 && Mathf.Abs(myTransform.eulerAngles.z - 90) < 20)) {
					AddNewLog ("Kamikaze! <b>+1</b>");
					DataScript.instance.FireEvent ("kamikaze", 1);
					score += 1;
				}
				
				// Just In Time: the circle was caught below y = -4.76, near the water.
				if (clsn.gameObject.transform.position.y < -4.76f) {
					AddNewLog ("Just In Time! <b>+1</b>");
					DataScript.instance.FireEvent ("justInTime", 1);
					score += 1;
				}
				
				// Quintuple is paid only on exactly the fifth catch of a chain.
				if (hitCount == 5) {
					AddNewLog ("Quintuple Hit! <b>+5</b>");
					DataScript.instance.FireEvent ("quintuple", 1);
					score += 5;
				}
				
				// Cloud High: the bird was above y = 3 at the catch.
				if (myTransform.position.y > 3) {
					AddNewLog ("Cloud High! <b>+1</b>");
					DataScript.instance.FireEvent ("cloudHigh", 1);
					score += 1;
				}
				
				// Javelin needs the same z angle at three catches in a row and |vx / (dt * 13)|
				// above 30. At dt = 1/60 s that means |vx| above 30 * 13 / 60 = 6.5.
				last3HitRot [0] = last3HitRot [1];
				last3HitRot [1] = last3HitRot [2];
				last3HitRot [2] = myTransform.eulerAngles.z;
				if (last3HitRot[0] == last3HitRot[1] && last3HitRot[1] == last3HitRot[2] && Mathf.Abs(myVelocity.x / (Time.deltaTime * 13)) > 30) {
					AddNewLog ("Javelin! <b>+5</b>");
					DataScript.instance.FireEvent ("javelin", 1);
					score += 5;
				}
				
				// Counts catches since the steering side last changed or was released. Every catch
				// from the third on in one turn pays +5.
				crescentHitCount++;
				if (crescentHitCount >= 3) {
					AddNewLog ("Crescent! <b>+5</b>");
					DataScript.instance.FireEvent ("crescent", 1);
					score += 5;
				}
				int tempCount = hitCount;
				if (tempCount > 3) tempCount = 3;
				Sound.instance.PlayPopSound(hitCount);
				// Catch points are hitCount * multiplier, so the third catch of a chain under a
				// multiplier of 2 pays 6.
				score += hitCount * multiplyCounter;
				if (DataScript.matchInProgress) {
					myScore.GetComponent<TextMeshProUGUI> ().text = score + string.Empty;
					myScoreRT = myScore.GetComponent<RectTransform> ();
					myScoreRT.localScale = new Vector3 (1.75f, 1.75f, 1f);
				}
				
				GameObject plusInstance = CreateText (0, TextPosOnScreen (clsn.gameObject.transform.position));
				// Same colour rule as the key-press text in Update.
				if (hitCount >= 2)
					plusInstance.GetComponent<TextMeshPro> ().color = new Color (1f, 0.95f, hitCount * multiplyCounter > 6 ? 0.4f : 1 - hitCount * 0.1f, 1);
				else
					plusInstance.GetComponent<TextMeshPro> ().color = ColorScript.vanilla;
				plusInstance.GetComponent<TextMeshPro> ().alignment = TextAlignmentOptions.Center;
				plusInstance.GetComponent<TextMeshPro> ().text = "+" + hitCount * multiplyCounter;
				// Text grows with the chain: 8.75 at one catch, 11.75 at five.
				plusInstance.GetComponent<TextMeshPro> ().fontSize = 8f + 0.75f * hitCount;
				// The record updates on every catch above it. The Best Combo log appears at most
				// once per chain and not on the first play, and it is skipped if such a log is
				// already on screen.
				if (hitCount > DataScript.bestCombo) {
					if (hitCount > 1 && !DataScript.firstTimePlaying) {
						bool alreadyHasText = false;
						GameObject[] logArray = GameObject.FindGameObjectsWithTag ("PlusText");
						foreach (GameObject log in logArray) {
							if (log.GetComponent<TextMovement> ().type == 1
							    && log.GetComponent<TextMeshPro> ().text == "<b>Best</b> Combo!") {
								alreadyHasText = true;
							}
						}
						// The log is skipped when the same text is already on screen or this chain
						// already beat the record.
						if (!alreadyHasText && !gotBestCombo) {
							AddNewLog ("<b>Best</b> Combo!");
						}
						DataScript.instance.FireEvent ("bestCombo", 0);
					}
					gotBestCombo = true;
					DataScript.bestCombo = hitCount;
				}
				redCircleCount++;
				clsn.gameObject.GetComponent<Circle> ().Reset ();
				
				if (Social.localUser.authenticated)
					GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent ("YOUR_EVENT_ID_CIRCLE", 1u);
				
			} else if (thisCircleScript.type == 1 && !clsn.gameObject.GetComponent<Circle>().die && !PanelInGame.gameOver) {
				// Type 1 circles are dangerous. The first one is a tutorial: the directive text
				// changes, and the circle is sent back to just above the top at a random x and
				// grows in. The yield break skips the hit-stop, scoring and level check.
				if(thisCircleScript.firstCircle) {
					GameObject directive = GameObject.FindGameObjectWithTag("Directive");
					directive.GetComponent<TextMeshPro>().text = "Try again.\n<b><color=#ff4b4b>Avoid.</color></b>";
					directive.transform.GetChild(0).localScale = new Vector3(2.3f, directive.transform.GetChild(0).localScale.y, directive.transform.GetChild(0).localScale.z);
					if(thisCircleScript.inWater) {
						thisCircleScript.inWater = false;
						// Undoes the underwater slowdown, which multiplies speed by 0.4, before the
						// circle is moved out of the water.
						thisCircleScript.speed /= 0.4f;
					}
					// World x of the right screen edge. The new x is kept at least one unit inside
					// both edges.
					float xLimit = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x;
					float yLimit = 5.2f;
					Sound.instance.PlayFailureSound();
					CreateExplosion (6, thisCircle.transform.position, null);
					LeanTween.cancel(thisCircle);
					thisCircle.transform.localScale = Vector3.one * 0.01f;
					thisCircle.transform.position = new Vector3 (Random.Range (1 - xLimit, xLimit - 1), yLimit + 0.5f, 0);
					LeanTween.scale(thisCircle, Vector3.one * 1.8f, 0.5f).setEase(LeanTweenType.easeOutCubic);
					yield break;
				}
				// Ice absorbs the hit without using the shield. A shield alone is spent. With
				// neither, the round ends.
				if(iced || shield) {
					if(!iced && shield) {
						shield = false;
						LeanTween.cancel(myShield);
						LeanTween.scale(myShield, Vector3.zero, 0.25f).setOnComplete(()=>{
							myShield.SetActive(false);
						});
					}
					CreateExplosion(8, clsn.gameObject.transform.position, null);
					Sound.instance.PlayPopSound(hitCount);
					clsn.gameObject.GetComponent<Circle>().Reset();
				} else {
					CreateExplosion (6, thisCircle.transform.position, null);
					ground.GetComponent<Ground>().GameOver(clsn.gameObject);
					clsn.gameObject.GetComponent<Circle>().Reset();
				}
			} else if (thisCircleScript.type == 2 && !clsn.gameObject.GetComponent<Circle>().die) {
				// Type 2 circles pay 25 times the multiplier and use the circle colour from
				// ColorScript for the background.
				Sound.instance.PlaySound(7);
				score += 25 * multiplyCounter;
				Camera.main.GetComponent<Camera>().backgroundColor = Color.Lerp(Camera.main.GetComponent<Camera>().backgroundColor, ColorScript.instance.GetCircleColor(), 0.5f);
				if (DataScript.matchInProgress) {
					myScore.GetComponent<TextMeshProUGUI> ().text = score + string.Empty;
					myScoreRT = myScore.GetComponent<RectTransform> ();
					myScoreRT.localScale = new Vector3 (1.75f, 1.75f, 1f);
				}
				
				GameObject plusInstance = CreateText (0, TextPosOnScreen (clsn.gameObject.transform.position));
				plusInstance.GetComponent<TextMeshPro> ().alignment = TextAlignmentOptions.Center;
				plusInstance.GetComponent<TextMeshPro> ().text = "+" + 25 * multiplyCounter;
				plusInstance.GetComponent<TextMeshPro> ().fontSize = 12.5f;
				plusInstance.GetComponent<TextMeshPro> ().color = Color.yellow;
				goldCircleCount++;
				clsn.gameObject.GetComponent<Circle> ().Reset ();
				
				if (Social.localUser.authenticated)
					GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent ("YOUR_EVENT_ID_GOLD_CIRCLE", 1u);
				
			} else if(thisCircleScript.type == 3 && !clsn.gameObject.GetComponent<Circle>().die) {
				// Type 3 circles take several hits, two per hit while timeLeft11 runs. For
				// example, life 3 with that timer goes to 1, then -1, and the second hit catches
				// the circle.
				thisCircleScript.life--;
				if(timeLeft11 > 0)
					thisCircleScript.life--;
				thisCircleScript.myText.GetComponent<TextMeshPro>().text = thisCircleScript.life.ToString();
				
				// A finished type 3 circle is scored exactly like a type 0 catch, plus one extra
				// explosion.
				if(thisCircleScript.life <= 0) {
					collectedCoins++;
					DataScript.instance.FireEvent("collect", 1);
					if(hitTimer > comboWindow) {
						gotBestCombo = false;
						hitCount = 0;
						hitCountUnderwater = 0;
					}
					hitTimer = 0;
					hitCount++;
					CreateExplosion(0, thisCircle.transform.position, clsn.gameObject);
					CreateExplosion(1, thisCircle.transform.position, clsn.gameObject);
					if(iced)
						Sound.instance.PlayIceSound();
					Shake(0.75f + 0.1f * hitCount, 0.2f);
						if(hitCount > 2) {
							if(comboTweet != null)
								StopCoroutine(comboTweet);
							comboTweet = TweetAfterCombo(hitCount);
							StartCoroutine(comboTweet);
					}
					
					if(inWater) {
						hitCountUnderwater += 1;
						if(hitCountUnderwater > 1) {
							DataScript.instance.FireEvent("comboUnderwater", hitCountUnderwater);
						}
					}
					
					if(hitCount > 1) {
						DataScript.instance.FireEvent("combo", hitCount);
						DataScript.instance.FireEvent("comboPoint", (hitCount - 1) * multiplyCounter);
					} 
					
					if((myVelocity.x > 12 && Mathf.Abs(myTransform.eulerAngles.z - 270) < 20 ) || (myVelocity.x < -11 && Mathf.Abs(myTransform.eulerAngles.z - 90) < 20 ))
					{
						AddNewLog("Kamikaze! <b>+1</b>");
						DataScript.instance.FireEvent("kamikaze", 1);
						score += 1;
					}
					if(clsn.gameObject.transform.position.y < -4.76f)
					{
						AddNewLog("Just In Time! <b>+1</b>");
						DataScript.instance.FireEvent("justInTime", 1);
						score += 1;
					}
					if(hitCount == 5)
					{
						AddNewLog("Quintuple Hit! <b>+5</b>");
						DataScript.instance.FireEvent("quintuple", 1);
						score += 5;
					}
					if(myTransform.position.y > 3) {
						AddNewLog("Cloud High! <b>+1</b>");
						DataScript.instance.FireEvent("cloudHigh", 1);
						score += 1;
					}
					last3HitRot[0] = last3HitRot[1];
					last3HitRot[1] = last3HitRot[2];
					last3HitRot[2] = myTransform.eulerAngles.z;
					if(last3HitRot[0] == last3HitRot[1] && last3HitRot[1] == last3HitRot[2] && Mathf.Abs(myVelocity.x / (Time.deltaTime * 13)) > 30) {
						AddNewLog("Javelin! <b>+5</b>");
						DataScript.instance.FireEvent("javelin", 1);
						score += 5;
					}
					
					crescentHitCount++;
					if(crescentHitCount >= 3) {
						AddNewLog("Crescent! <b>+5</b>");
						DataScript.instance.FireEvent("crescent", 1);
						score += 5;
					}
					int tempCount = hitCount;
					if(tempCount > 3) tempCount = 3;
					Sound.instance.PlayPopSound(hitCount);
					score += hitCount * multiplyCounter;
					if(DataScript.matchInProgress) {
						myScore.GetComponent<TextMeshProUGUI>().text = score + string.Empty;
						myScoreRT = myScore.GetComponent<RectTransform>();
						myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
					}
					
					GameObject plusInstance = CreateText (0, TextPosOnScreen (clsn.gameObject.transform.position));
					if(hitCount >= 2)
						plusInstance.GetComponent<TextMeshPro>().color = new Color(1f, 0.95f, hitCount * multiplyCounter > 6 ? 0.4f : 1 - hitCount * 0.1f, 1);
					else
						plusInstance.GetComponent<TextMeshPro>().color = ColorScript.vanilla;
					plusInstance.GetComponent<TextMeshPro>().alignment = TextAlignmentOptions.Center;
					plusInstance.GetComponent<TextMeshPro>().text = "+" + hitCount * multiplyCounter;
					plusInstance.GetComponent<TextMeshPro>().fontSize = 8f + 0.75f * hitCount;
					if(hitCount > DataScript.bestCombo) {
						if(hitCount > 1  && !DataScript.firstTimePlaying)  {
							bool alreadyHasText = false;
							GameObject[] logArray = GameObject.FindGameObjectsWithTag("PlusText");
							foreach(GameObject log in logArray) {
								if(log.GetComponent<TextMovement>().type == 1 
								   && log.GetComponent<TextMeshPro>().text == "<b>Best</b> Combo!") {
									alreadyHasText = true;
								}
							}
							if(!alreadyHasText && !gotBestCombo) {
								AddNewLog("<b>Best</b> Combo!");
							}
							DataScript.instance.FireEvent("bestCombo", 0);
						}
						gotBestCombo = true;
						DataScript.bestCombo = hitCount;
					}
					clsn.gameObject.GetComponent<Circle>().Reset();
				} else {
					// A hit that does not finish the circle enlarges it and tints it yellow
					// without scoring.
					LeanTween.scale(clsn.gameObject, Vector3.one * 1.8f, 0.25f).setEase(LeanTweenType.easeOutBack);
					LeanTween.color(clsn.gameObject, ColorScript.instance.palettes[(int)ColorScript.instance.index].circleYellow, 0.25f);
					Shake (0.75f + 0.1f * hitCount, 0.2f);
					Sound.instance.PlayPopSound(hitCount);
				}
			} else if (thisCircleScript.type == 4 && !clsn.gameObject.GetComponent<Circle>().die && !PanelInGame.gameOver) {
				// Type 4 circles behave like type 1 circles, without the tutorial case.
				if(iced || shield) {
					if(!iced && shield) {
						shield = false;
						LeanTween.cancel(myShield);
						LeanTween.scale(myShield, Vector3.zero, 0.25f).setOnComplete(()=>{
							myShield.SetActive(false);
						});
					}
					
					Sound.instance.PlayPopSound(hitCount);
					CreateExplosion(8, clsn.gameObject.transform.position, null);
					clsn.gameObject.GetComponent<Circle>().Reset();
				} else {
					ground.GetComponent<Ground>().GameOver(clsn.gameObject);
					clsn.gameObject.GetComponent<Circle>().Reset();
				}
			} else if (thisCircleScript.type == 5) {
				// Type 5 circles are removed with an explosion even when already dying or after
				// game over.
				CreateExplosion(8, clsn.gameObject.transform.position, null);
				clsn.gameObject.GetComponent<Circle>().Reset();
			} else if (thisCircleScript.type == 11 && !clsn.gameObject.GetComponent<Circle>().die) {
				// This and the other timed power-ups follow one shape: explosions, an event or
				// platform counter, a sound, the bar or icon, and the timer set to 10 seconds.
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				DataScript.instance.FireEvent("powerUpLong", 1);
				Sound.instance.PlaySound(20);
				SetPowerUpBar(11, clsn.gameObject.transform.position);
				// The timer makes Update grow the bird and makes type 3 circles lose two life per
				// hit.
				timeLeft11 = 10;
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 12 && !clsn.gameObject.GetComponent<Circle>().die) {
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				DataScript.instance.FireEvent("powerUpSlow", 1);
				// Slow time sets the target 0.75 that Update eases toward while timeLeft12 runs.
				timeScaleTarget = 0.75f;
				Sound.instance.PlaySound(20);
				SetPowerUpBar(12, TextPosOnScreen (clsn.gameObject.transform.position));
				timeLeft12 = 10;
				LeanTween.cancel(slowEffect);
				slowEffect.GetComponent<Canvas>().enabled = true;
				Sound.sounds[25].Play();
				// The overlay fades in over 1 real second, holds for 8, then fades out over 1,
				// about the timer's 10 seconds. Its sound stops when the fade-out ends.
				LeanTween.value(slowEffect, slowEffectGroup.alpha, 1.0f, 1f).setOnUpdate((float val) => {
					slowEffectGroup.alpha = val;
				}).setIgnoreTimeScale(true).setOnComplete(()=>{
					LeanTween.value(slowEffect, slowEffectGroup.alpha, 0.0f, 1f).setDelay(8).setOnUpdate((float val) => {
						slowEffectGroup.alpha = val;
					}).setIgnoreTimeScale(true).setOnComplete(()=>{ slowEffect.GetComponent<Canvas>().enabled = false; Sound.sounds[25].Stop();});
				});
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 13 && !clsn.gameObject.GetComponent<Circle>().die) {
				// The magnet flag in Update follows this timer.
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				DataScript.instance.FireEvent("powerUpMagnet", 1);
				Sound.instance.PlaySound(20);
				SetPowerUpBar(13, TextPosOnScreen (clsn.gameObject.transform.position));
				timeLeft13 = 10;
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 14 && !clsn.gameObject.GetComponent<Circle>().die) {
				// A second type-14 catch lets the existing bar run SetMultiplyCounter (see
				// SetPowerUpBarAsync).
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				DataScript.instance.FireEvent("powerUpMultiply", 1);
				Sound.instance.PlaySound(20);
				SetPowerUpBar(14, TextPosOnScreen (clsn.gameObject.transform.position));
				timeLeft14 = 10;
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 15 && !clsn.gameObject.GetComponent<Circle>().die) {
				
				// Bomb: sweeps every circle. Collectable ones are paid out and reset, and all
				// other non-pooled ones are destroyed.
				DataScript.instance.FireEvent("powerUpBomb", 1);
				CreateExplosion(0, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(1, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(2, thisCircle.transform.position, clsn.gameObject);
				Shake (1.5f, 1);
				Sound.instance.PlaySound(20);
				
				GameObject[] balls = GameObject.FindGameObjectsWithTag("Circle");
				int destroyCount = 0;
				Camera.main.GetComponent<Camera>().backgroundColor = Color.Lerp(Camera.main.GetComponent<Camera>().backgroundColor, ColorScript.instance.GetCircleColor(), 1);
				foreach(GameObject ball in balls) {
					if(ball.GetComponent<Circle>().type == 0) {
						// Type 0 circles count only below y = 5.26 and when not pooled; each pays
						// the multiplier.
						if(ball.gameObject.transform.position.y < 5.26f && !ball.GetComponent<Circle>().pooled) {
							score += multiplyCounter;
							if(DataScript.matchInProgress) {
								myScore.GetComponent<TextMeshProUGUI>().text = score + string.Empty;
								myScoreRT = myScore.GetComponent<RectTransform>();
								myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
							}
							GameObject plusInstance = CreateText (0, TextPosOnScreen (ball.transform.position));
							plusInstance.GetComponent<TextMeshPro>().alignment = TextAlignmentOptions.Center;
							plusInstance.GetComponent<TextMeshPro>().text = "+" + multiplyCounter;
							destroyCount++;
							redCircleCount++;
							ball.GetComponent<Circle>().Reset();
							continue;
						}
					}
					// Type 2 circles below y = 5.25 pay 25 times the multiplier, even if pooled.
					if(ball.GetComponent<Circle>().type == 2) {
						if(ball.gameObject.transform.position.y < 5.25f) {
							Sound.instance.PlaySound(20);
							score += 25 * multiplyCounter;
							if(DataScript.matchInProgress) {
								myScore.GetComponent<TextMeshProUGUI>().text = score + string.Empty;
								myScoreRT = myScore.GetComponent<RectTransform>();
								myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
							}
							GameObject plusInstance = CreateText (0, TextPosOnScreen (ball.transform.position));
							plusInstance.GetComponent<TextMeshPro>().alignment = TextAlignmentOptions.Center;
							plusInstance.GetComponent<TextMeshPro>().text = "+" + 25 * multiplyCounter;
							plusInstance.GetComponent<TextMeshPro>().color = Color.yellow;
							
							destroyCount++;
							goldCircleCount++;
							ball.GetComponent<Circle>().Reset();
							continue;
						}
					}
					// Any other non-pooled circle, including type 0 and 2 circles above the
					// limits, is destroyed rather than reset.
					if(!ball.GetComponent<Circle>().pooled)
						Destroy(ball);
				}
				// Collecting more than four circles in one sweep adds the Breathing Room bonus.
				if(destroyCount > 4) {
					AddNewLog("Breathing Room! <b>+1</b>");
					DataScript.instance.FireEvent("breathingRoom", 1);
					score += 1;
				}
				SetPowerUpBar(15, TextPosOnScreen (clsn.gameObject.transform.position));
				if(!clsn.gameObject.GetComponent<Circle>().GetComponent<Circle>().pooled)
					clsn.gameObject.GetComponent<Circle>().Reset();
			} else if (thisCircleScript.type == 16 && !clsn.gameObject.GetComponent<Circle>().die) {
				// Ice freezes every circle now; the timer drives the iced flag for 5 seconds
				// because Update counts it at double speed.
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				DataScript.instance.FireEvent("powerUpIce", 1);
				Sound.instance.PlaySound(20);
				SetPowerUpBar(16, TextPosOnScreen(clsn.gameObject.transform.position));
				timeLeft16 = 10;
				GameObject[] cs = GameObject.FindGameObjectsWithTag("Circle");
				foreach(GameObject c in cs) {
					c.GetComponent<Circle> ().Ice ();
				}
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 17 && !clsn.gameObject.GetComponent<Circle>().die) {
				// Type 17 pays a flat 10 times the multiplier. SetPowerUpBarAsync is not called,
				// so no icon or bar appears.
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				DataScript.instance.FireEvent("powerUp10Point", 1);
				score += 10 * multiplyCounter;
				if(DataScript.matchInProgress) {
					myScore.GetComponent<TextMeshProUGUI>().text = score + string.Empty;
					myScoreRT = myScore.GetComponent<RectTransform>();
					myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
				}
				GameObject plusInstance = CreateText (0, TextPosOnScreen (clsn.gameObject.transform.position));
				plusInstance.GetComponent<TextMeshPro>().alignment = TextAlignmentOptions.Center;
				plusInstance.GetComponent<TextMeshPro>().color = ColorScript.vanilla;
				plusInstance.GetComponent<TextMeshPro>().text = "+" + 10 * multiplyCounter;
				plusInstance.GetComponent<TextMeshPro>().fontSize = 15.5f;
				Sound.instance.PlaySound(20);
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 18 && !clsn.gameObject.GetComponent<Circle>().die) {
				// The shield has no timer; it stays until a dangerous hit spends it or Wipe clears
				// it.
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				DataScript.instance.FireEvent("powerUpShield", 1);
				shield = true;
				myShield.SetActive(true);
				LeanTween.cancel(myShield);
				LeanTween.scale(myShield, Vector3.one * 2.1f, 0.7f).setEase(LeanTweenType.easeOutCubic);
				SetPowerUpBar(18, TextPosOnScreen(clsn.gameObject.transform.position));
				Sound.instance.PlaySound(20);
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 21 && !clsn.gameObject.GetComponent<Circle>().die) {
				// Types 21 to 23 report to the platform event service only when the user is signed
				// in.
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				if (Social.localUser.authenticated)
					GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent ("YOUR_EVENT_ID_POWER_UP_21", 1u);
				Sound.instance.PlaySound(20);
				SetPowerUpBar(21,  TextPosOnScreen(clsn.gameObject.transform.position));
				timeLeft21 = 10;
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 22 && !clsn.gameObject.GetComponent<Circle>().die) {
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				if (Social.localUser.authenticated)
					GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent ("YOUR_EVENT_ID_POWER_UP_22", 1u);
				Sound.instance.PlaySound(20);
				SetPowerUpBar(22, TextPosOnScreen(clsn.gameObject.transform.position));
				timeLeft22 = 10;
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			} else if (thisCircleScript.type == 23 && !clsn.gameObject.GetComponent<Circle>().die) {
				CreateExplosion(3, thisCircle.transform.position, clsn.gameObject);
				CreateExplosion(4, thisCircle.transform.position, clsn.gameObject);
				if (Social.localUser.authenticated)
					GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent ("YOUR_EVENT_ID_POWER_UP_23", 1u);
				Sound.instance.PlaySound(20);
				SetPowerUpBar(23, TextPosOnScreen(clsn.gameObject.transform.position));
				timeLeft23 = 10;
				clsn.gameObject.GetComponent<Circle> ().Reset ();
			}
			// Every circle contact except the tutorial return ends in a 0.02 hit-stop, which
			// Update eases back.
			Time.timeScale = 0.02f;
		}
		
		// Covers every point added above, so level-ups and events see the whole gain of this
		// contact.
		int scoreGained = score - scoreInitial;
		CheckForLevelUp (scoreGained);
		
		// scoreAirborne is fired for every airborne contact, even with a gain of 0.
		if (!inWater)
			DataScript.instance.FireEvent("scoreAirborne", scoreGained);
		if (scoreGained > 0) {
			DataScript.instance.FireEvent("score", scoreGained);
			DataScript.instance.FireEvent("scoreWithoutTeleport", scoreGained);
			
			if(inWater)
				DataScript.instance.FireEvent ("scoreUnderwater", scoreGained);
			
			// Outside a match, the large score text is shown and pulsed instead of the in-match
			// label.
			if (!DataScript.matchInProgress) {
				scoreText.GetComponent<TextMeshProUGUI> ().text = score + string.Empty;
				if (scoreText.GetComponent<TextMeshProUGUI> ().enabled == false)
					scoreText.GetComponent<TextMeshProUGUI> ().enabled = true;
				AnimateScoreText ();
			}
		}
		
		// The celebration needs an earlier high score above 0 and plays once per round; the stored
		// high score follows every later gain.
		if (score > DataScript.highScore && DataScript.highScore > 0) {
			if (score != 1 && !gotBestScore) {
				Sound.instance.PlaySuccessSound();
				AddNewLog ("<b>Best</b> Score!");
				mainCameraScript.FastHueShift ();
				FireBestScoreConfetti(collisionPos);
			}
			gotBestScore = true;
			DataScript.instance.FireEvent("bestScore", 0);
			DataScript.highScore = score;
		}
		
		// Restarts the tree's wobble: swings proportional to world speed at 1.5, 1 and 0.5 times,
		// back to level, then an endless ±2.5 degree sway.
		if (clsn.gameObject.name == "Tree") {
			LeanTween.cancel (clsn.gameObject);
			clsn.gameObject.transform.eulerAngles = Vector3.zero;
			LeanTween.rotate (clsn.gameObject, Vector3.back * myWorldVelocity.x * 1.5f, 0.25f).setEase (LeanTweenType.easeInOutSine).setOnComplete(()=>{
				LeanTween.rotate (clsn.gameObject, Vector3.forward * myWorldVelocity.x * 1f, 0.25f).setEase (LeanTweenType.easeInOutSine).setOnComplete(()=>{
						LeanTween.rotate (clsn.gameObject, Vector3.back * myWorldVelocity.x * .5f, 0.25f).setEase (LeanTweenType.easeInOutSine).setOnComplete(()=>{
								LeanTween.rotate (clsn.gameObject, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutSine).setOnComplete(()=>{
										LeanTween.rotate (clsn.gameObject, Vector3.back * 2.5f, 0.5f).setEase (LeanTweenType.easeInOutSine).setOnComplete(()=>{
												LeanTween.rotate (clsn.gameObject, Vector3.forward * 2.5f, 1f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong();
											}); });});});});
			sounds[1].pitch = Random.Range(0.75f, 1.5f);
			sounds[1].volume = 0.1f;
			// Random.Range(0, 2) on ints picks one of the first two tree sounds.
			sounds[1].PlayOneShot (treeSounds[Random.Range(0, 2)]);
			treeParticles.particleSystem.startColor = ColorScript.instance.palettes[(int)ColorScript.instance.index].treeBody;
			treeParticles.transform.position = clsn.gameObject.transform.position + Vector3.up * 0.95f;
			treeParticles.particleSystem.Play ();
		}
		
		// A rock reacts only when it is on the same side of the centre as the bird, or when the
		// clone is hidden.
		if (clsn.gameObject.tag == "Rock") {
			if(clsn.gameObject.transform.position.x * myTransform.position.x >= 0 || !myClone.activeSelf) {
				LeanTween.cancel (clsn.gameObject);
				LeanTween.rotate (clsn.gameObject, Vector3.forward * (clsn.gameObject.transform.eulerAngles.z - myWorldVelocity.x * 80), 1.75f).setEase (LeanTweenType.easeOutCubic);
				// The rock slides 0.15 units per unit of world speed and spins -80 degrees per
				// unit over 1.75 s. If it ends off-screen, it re-enters from the opposite edge
				// over 3 s with a half turn.
				LeanTween.moveX (clsn.gameObject, clsn.gameObject.transform.position.x + myWorldVelocity.x * 0.15f, 1.75f).setEase (LeanTweenType.easeOutCubic).setOnComplete(()=>{
					if(!clsn.gameObject.renderer.isVisible) {
						LeanTween.cancel (clsn.gameObject);
						clsn.gameObject.transform.position = new Vector3 (clsn.gameObject.transform.position.x > 0 ? -limitPosX - 1 : limitPosX + 1, clsn.gameObject.transform.position.y, clsn.gameObject.transform.position.z);
						clsn.gameObject.transform.eulerAngles = Vector3.zero;
						LeanTween.moveX(clsn.gameObject, clsn.gameObject.transform.position.x > 0 ? limitPosX - 2 : -limitPosX + 2, 3).setEase(LeanTweenType.easeOutCubic);
						LeanTween.rotate(clsn.gameObject, clsn.gameObject.transform.position.x > 0 ? Vector3.back * 180 : Vector3.forward * 180, 3).setEase(LeanTweenType.easeOutCubic);
					}
				}
			);
				sounds[1].pitch = Random.Range(0.75f, 1.5f);
				sounds[1].volume = 0.2f;
				sounds[1].PlayOneShot (rockSound);
			}
		}
		yield break;
	}
	/// <summary>
	/// Water entry is handled here only when not already in water. Every other contact goes to
	/// OnTriggerEnterAsync.
	/// </summary>
	void OnTriggerEnter2D(Collider2D clsn) {
		if (clsn.gameObject.tag == "Water" && !inWater) {
			DataScript.instance.FireEvent("scoreAirborne", -1);
			SetTrail(0, 0, 0);
			CreateSplash(true);
			Sound.instance.PlaySplashSound(true, Mathf.Abs(myVelocity.x));
			ScareFish(true);
		}
		else
			StartCoroutine(OnTriggerEnterAsync(clsn));
	}
	
	/// <summary>
	/// Sets inWater on every physics step while overlapping water, since FixedUpdate clears it each
	/// step.
	/// </summary>
	void OnTriggerStay2D(Collider2D clsn) {
		if (clsn.gameObject.tag == "Water") {
			inWater = true;
			ScareFish();
		}
	}
	
	/// <summary>
	/// Leaving water restores the trail, splashes and restarts the drip sequence, stopping any
	/// earlier one.
	/// </summary>
	void OnTriggerExit2D(Collider2D clsn) {
		if (clsn.gameObject.tag == "Water") {
			SetTrail(0.3f);
			CreateSplash(false);
			Sound.instance.PlaySplashSound(false, Mathf.Abs(myVelocity.x));
			if(dropWater != null)
				StopCoroutine(dropWater);
			dropWater = DropWaterDrops();
			StartCoroutine(dropWater);
		}
	}
	
	/// <summary>
	/// Refreshes a matching bar or creates a new one, and always shows a floating icon.
	/// </summary>
	private IEnumerator SetPowerUpBarAsync(int type, Vector3 pos) {
		GameObject[] powerUps = GameObject.FindGameObjectsWithTag ("PowerUpBar");
		bool noNeedForBar = false;
		foreach (GameObject powerUpBarInstance in powerUps) {
			PowerUpBar powerUpBarScript = powerUpBarInstance.GetComponent<PowerUpBar>();
			
			// Types 11 and 21 cancel each other, as do 12 and 22: catching one sets the other's
			// bar to -0.1. A bar of the same kind is refreshed to 10 seconds, and no new bar is
			// made.
			if(type == 11) {
				if(powerUpBarScript.powerUpKind == 11) {
					noNeedForBar = true;
					powerUpBarScript.timeLeft = 10;
				} else if(powerUpBarScript.powerUpKind == 21)
					powerUpBarScript.timeLeft = -0.1f;
			} else if(type == 21) {
				if(powerUpBarScript.powerUpKind == 21) {
					noNeedForBar = true;
					powerUpBarScript.timeLeft = 10;
				} else if(powerUpBarScript.powerUpKind == 11)
					powerUpBarScript.timeLeft = -0.1f;
			} else if(type == 12) {
				if(powerUpBarScript.powerUpKind == 12) {
					noNeedForBar = true;
					powerUpBarScript.timeLeft = 10;
				} else if(powerUpBarScript.powerUpKind == 22)
					powerUpBarScript.timeLeft = -0.1f;
			} else if(type == 22) {
				if(powerUpBarScript.powerUpKind == 22) {
					noNeedForBar = true;
					powerUpBarScript.timeLeft = 10;
				} else if(powerUpBarScript.powerUpKind == 12)
					powerUpBarScript.timeLeft = -0.1f;
			} else if(type == 13 && powerUpBarScript.powerUpKind == 13) {
				// For types 13, 14, 16 and 23, an existing bar of the same kind is refreshed and
				// no new one is made.
				noNeedForBar = true;
				powerUpBarScript.timeLeft = 10;
			} else if(type == 14 && powerUpBarScript.powerUpKind == 14) {
				noNeedForBar = true;
				powerUpBarScript.timeLeft = 10;
				powerUpBarScript.SetMultiplyCounter();
			} else if(type == 16 && powerUpBarScript.powerUpKind == 16) {
				noNeedForBar = true;
				// Type 16 bars restart at 5 seconds, matching the double-speed timer in Update.
				powerUpBarScript.timeLeft = 5;
			} else if(type == 23 && powerUpBarScript.powerUpKind == 23) {
				noNeedForBar = true;
				powerUpBarScript.timeLeft = 10;
			}
		}
		
		// The icon appears 0.5 units above the given position. Types without a case here, such as
		// 17, keep the pooled sprite's previous image.
		GameObject powerUpSpriteInstance = CreatePowerUpSprite (new Vector3(pos.x, pos.y + 0.5f, pos.z));
		switch(type) {
		case 11:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[4];
			break;
		case 12:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[5];
			break;
		case 13:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[3];
			break;
		case 14:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[2];
			break;
		case 15:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[7];
			break;
		case 16:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[13];
			break;
		case 18:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[14];
			break;
		case 21:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[6];
			break;
		case 22:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[1];
			break;
		case 23:
			powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[8];
			break;
		}
		
		// Bombs, flat points and shields never get a bar.
		if (type != 15 && type != 17 && type != 18 && !noNeedForBar) {
			GameObject barInstance = (GameObject)Instantiate (powerUpBar);
			switch(type) {
			case 11:
				barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[4]);
				break;
			case 12:
				barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[5]);
				break;
			case 13:
				barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[3]);
				break;
			case 14:
				barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[2]);
				break;
			case 16:
				barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[13]);
				barInstance.GetComponent<PowerUpBar>().timeLeft = 5;
				break;
			case 21:
				barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[6]);
				break;
			case 22:
				barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[1]);
				break;
			case 23:
				barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[8]);
				break;
			}
			barInstance.GetComponent<PowerUpBar> ().activePowerUpCount = CheckPowerUpCount();
			barInstance.GetComponent<PowerUpBar> ().powerUpKind = type;
			barInstance.transform.SetParent (canvas.transform, false);
			// Each bar found moves the new one 50 units further left: with three bars found it
			// sits at x = 329 - 2 * 50 = 229.
			barInstance.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (329 - (CheckPowerUpCount() - 1) * 50, -200);
		}
		yield break;
	}
	
	/// <summary>
	/// Wraps SetPowerUpBarAsync; it has no waiting yields, so the work finishes before this
	/// returns.
	/// </summary>
	private void SetPowerUpBar(int type, Vector3 pos) {
		StartCoroutine(SetPowerUpBarAsync(type, pos));
	}
	
	/// <summary>
	/// Shows a bonus line in the log area at the upper left.
	/// </summary>
	private IEnumerator AddNewLogAsync(string log) {
		GameObject[] texts = GameObject.FindGameObjectsWithTag ("PlusText");
		// Every log line on screen moves one slot down, so the newest is always on top.
		foreach (GameObject text in texts) {
			if(text.GetComponent<TextMovement>().type == 1)
				text.GetComponent<TextMovement>().offset += 1;
		}
		
		float offset = 0;
		// If any power-up bar exists, the new line starts 2.25 lower so it clears the bars.
		if(GameObject.FindGameObjectsWithTag("PowerUpBar").Length > 0)
			offset = 2.25f;
		Sound.instance.PlayLogPop();
		// The log anchor is 3% in from the left and 77.5% up the screen.
		Vector3 targetPos = Camera.main.ScreenToWorldPoint (new Vector2 (Screen.width * 0.03f, Screen.height * 0.775f));
		targetPos = new Vector3 (targetPos.x, targetPos.y, 0);
		GameObject newLogInstance = CreateText (1, targetPos);
		newLogInstance.GetComponent<TextMeshPro>().text = log;
		newLogInstance.GetComponent<TextMeshPro>().fontSize = 5f;
		newLogInstance.GetComponent<TextMeshPro>().color = ColorScript.vanilla;
		newLogInstance.GetComponent<TextMeshPro>().alignment = TextAlignmentOptions.Left;
		newLogInstance.GetComponent<TextContainer>().anchorPosition = TextContainerAnchors.Left;
		newLogInstance.GetComponent<TextMovement>().type = 1;
		newLogInstance.GetComponent<TextMovement>().offset = offset;
		yield break;
	}
	
	/// <summary>
	/// Runs AddNewLogAsync, which has no waiting yields and so finishes at once.
	/// </summary>
	public void AddNewLog(string log) {
		StartCoroutine(AddNewLogAsync(log));
	}
	
	/// <summary>
	/// Keeps text on screen. A point within one unit of the left or right edge is moved to one unit
	/// inside. Near the top it is moved 1.5 below the top, and near the bottom 0.5 above the
	/// bottom.
	/// </summary>
	private Vector3 TextPosOnScreen(Vector3 pos) {
		Vector3 outputPos = pos;
		if (outputPos.x > Camera.main.ScreenToWorldPoint (Vector3.right * Screen.width).x - 1)
			outputPos = new Vector3 (Camera.main.ScreenToWorldPoint (Vector3.right * Screen.width).x - 1, outputPos.y, outputPos.z);
		if (outputPos.x < Camera.main.ScreenToWorldPoint (Vector3.zero).x + 1)
			outputPos = new Vector3 (Camera.main.ScreenToWorldPoint (Vector3.zero).x + 1, outputPos.y, outputPos.z);
		if (outputPos.y > Camera.main.ScreenToWorldPoint (Vector3.up * Screen.height).y - 1)
			outputPos = new Vector3 (outputPos.x, Camera.main.ScreenToWorldPoint (Vector3.up * Screen.height).y - 1.5f, outputPos.z);
		if (outputPos.y < Camera.main.ScreenToWorldPoint (Vector3.zero).y + 1)
			outputPos = new Vector3 (outputPos.x, Camera.main.ScreenToWorldPoint (Vector3.zero).y + 0.5f, outputPos.z);
		return outputPos;
	}
	
	/// <summary>
	/// Returns a floating text of the given type, reusing the first free entry of
	/// DataScript.instance.textPool or instantiating a new one.
	/// </summary>
	private GameObject CreateText(int type, Vector3 pos) {
		GameObject text = null;
		bool foundPlusText = false;
		GameObject[] texts = GameObject.FindGameObjectsWithTag ("PlusText");
		// A new type 3 text (stage banner) first makes every visible type 3 text shrink away.
		foreach (GameObject currentText in texts) {
			if (type == 3 && currentText.GetComponent<TextMovement>().type == 3 && !currentText.GetComponent<TextMovement>().pooled) {
				currentText.GetComponent<TextMovement> ().MinimizeFast ();
			}
		}
		foreach (GameObject plusTextInstance in DataScript.instance.textPool) {
				TextMovement plusTextScript = plusTextInstance.GetComponent<TextMovement>();
				if (plusTextScript && plusTextScript.pooled == true) {
					foundPlusText = true;
					plusTextScript.pooled = false;
					plusTextScript.StartFromPool (type, pos);
					plusTextScript.orgPos = pos;
					text = plusTextInstance;
					break;
				}
		}
		// If the pool has no free entry, a new text is made from the prefab.
		if (!foundPlusText) {
			text = (GameObject)Instantiate (plusText, pos, Quaternion.identity);
		}
		// Score pops within two units of each other are stacked. An existing type 0 pop at or
		// above the new one is pushed up; otherwise the new one is. A text at exactly the same
		// position is left alone.
		if (type == 0) {
			text.GetComponent<TextContainer> ().anchorPosition = TextContainerAnchors.Bottom;
			GameObject[] texts2 = GameObject.FindGameObjectsWithTag ("PlusText");
			foreach (GameObject currentText in texts2) {
				if (currentText.transform.position != text.transform.position && Vector3.Distance (currentText.transform.position, text.transform.position) < 2) {
					if (currentText.transform.position.y >= text.transform.position.y && currentText.GetComponent<TextMovement> ().type == 0)
						currentText.GetComponent<TextMovement> ().offset += 2;
					else
						text.GetComponent<TextMovement> ().offset += 2;
				}
			}
		}
		text.GetComponent<TextMeshPro> ().alignment = TextAlignmentOptions.Center;
		text.GetComponent<TextMovement>().type = type;
		text.GetComponent<TextMeshPro> ().lineSpacing = 0;
		return text;
	}
	
	/// <summary>
	/// Same pool-or-instantiate scheme as CreateText, for the floating power-up icons (movement
	/// type 2).
	/// </summary>
	private GameObject CreatePowerUpSprite(Vector3 pos) {
		GameObject puSprite = null;
		bool foundPUSprite = false;
		foreach (GameObject puSpriteInstance in DataScript.instance.powerUpSpritePool) {
			TextMovement puSpriteScript = puSpriteInstance.GetComponent<TextMovement>();
			if (puSpriteScript.pooled == true) {
				foundPUSprite = true;
				puSpriteScript.pooled = false;
				puSpriteScript.StartFromPool (2, pos);
				puSpriteScript.orgPos = pos;
				puSprite = puSpriteInstance;
				break;
			}
		}
		if (!foundPUSprite) {
			puSprite = (GameObject)Instantiate (powerUpSprite, pos, Quaternion.identity);
		}
		return puSprite;
	}

	/// <summary>
	/// The splashWater event fires on entry even when particles are off.
	/// </summary>
	public void CreateSplash(bool entered) {
		if(entered)
			DataScript.instance.FireEvent("splashWater", 0);
		if (!DataScript.particlesEnabled) return;
		GameObject splashInstance = null;
		GameObject[] splashes = GameObject.FindGameObjectsWithTag ("WaterSplash");
		float vel = myVelocity.x * Mathf.Cos (Mathf.Deg2Rad * myTransform.eulerAngles.z);
		bool foundSplash = false;
		// Reuses the first splash that is not playing; otherwise it makes a new one under Particle
		// Effects.
		foreach (GameObject splashInst in splashes) {
			if (!splashInst.GetComponent<ParticleSystem> ().isPlaying) {
				foundSplash = true;
				splashInstance = splashInst;
				break;
			}
		}
		if (!foundSplash) {
			splashInstance = (GameObject)Instantiate (splash);
			splashInstance.transform.parent = GameObject.Find ("Particle Effects").transform;
		}
		// The splash sits on the water line at y = -4.1, offset by 0.7 * cos of the heading (mod
		// 180).
		float x = Mathf.Cos(Mathf.Deg2Rad * (myTransform.eulerAngles.z % 180)) * 0.7f;
		splashInstance.GetComponent<ParticleSystem>().Stop();
		splashInstance.transform.position = new Vector3(myTransform.position.x - x, -4.1f, 0);
		splashInstance.transform.eulerAngles = new Vector3(270 + vel * 5, 90, 0);
		// Particle count is 2.5 per unit of horizontal speed, capped at 100: |vx| = 10 gives 25.
		// Start speed is 0.75 * |vx|.
		splashInstance.GetComponent<ParticleSystem> ().maxParticles = Mathf.Min(100, Mathf.RoundToInt(2.5f * Mathf.Abs (myVelocity.x)));
		splashInstance.GetComponent<ParticleSystem>().startSpeed = Mathf.Abs(myVelocity.x) * 0.75f;
		splashInstance.GetComponent<ParticleSystem>().Play();
		// Only on entry, a burst of bubbles plays at y = -5.
		if(entered) {
			inWaterBubbles.transform.rotation = myTransform.rotation;
			inWaterBubbles.transform.position = new Vector3(myTransform.position.x - x, -5, 0) ;
			inWaterBubbles.GetComponent<ParticleSystem>().Play();
		}
	}
	
	/// <summary>
	/// Sprays leftover particles where a circle was caught, except for the dangerous types 1 and 4
	/// or when particles are off.
	/// </summary>
	public void CreateCircleRemainings(Vector3 pos, GameObject theCircle) {
		if (!DataScript.particlesEnabled || theCircle.GetComponent<Circle>().type == 1 || theCircle.GetComponent<Circle>().type == 4) return;
		GameObject circleParticlesInstance = null;
		GameObject[] circlesparticles = GameObject.FindGameObjectsWithTag ("CircleParticles");
		// The spray direction is the heading scaled by horizontal speed.
		float velX = myVelocity.x * Mathf.Cos (Mathf.Deg2Rad * myTransform.eulerAngles.z);
		float velY = myVelocity.x * Mathf.Sin (Mathf.Deg2Rad * myTransform.eulerAngles.z);
		float ang = Mathf.Atan2(velY, velX) / Mathf.PI * 180;
		bool foundCircleParticles = false;
		foreach (GameObject circleParticlesInst in circlesparticles) {
			if (!circleParticlesInst.GetComponent<ParticleSystem> ().isPlaying) {
				foundCircleParticles = true;
				circleParticlesInstance = circleParticlesInst;
				break;
			}
		}
		if (!foundCircleParticles) {
			circleParticlesInstance = (GameObject)Instantiate (circleParticles, pos, Quaternion.identity);
			circleParticlesInstance.transform.parent = GameObject.Find ("Particle Effects").transform;
		}
		circleParticlesInstance.particleSystem.renderer.sortingLayerName = "ParticleLayer";
		circleParticlesInstance.particleSystem.Stop();
		circleParticlesInstance.transform.position = pos;
		// Underwater circles ignore the flight direction and spray at a fixed angle, more slowly.
		circleParticlesInstance.transform.eulerAngles = theCircle.GetComponent<Circle>().inWater ? new Vector3(90, 90, 0) : new Vector3(-ang, 90, 0);
		// In air at |vx| = 8 the start speed is 1 + 1.25 * 8 * 1.35 = 14.5; underwater it is 1 +
		// 1.25 * 8 * 0.3 = 4.
		circleParticlesInstance.particleSystem.startSpeed = 1 + (theCircle.GetComponent<Circle>().inWater ? Mathf.Abs(myVelocity.x) * 0.3f : Mathf.Abs(myVelocity.x) * 1.35f) * 1.25f;
		circleParticlesInstance.particleSystem.Play();
	}

	/// <summary>
	/// Plays one of nine pooled explosion styles at pos. The circle argument is not read.
	/// </summary>
	public void CreateExplosion(int type, Vector3 pos, GameObject theCircle) {
		GameObject myExplosion = null;
		GameObject[] explosions = new GameObject[0];
		// Types 0 and 3 use the small explosion pool; the rest use the BigExplosion pool.
		switch(type) {
		case 0:
		case 3:
			explosions = GameObject.FindGameObjectsWithTag("Explosion");
			break;
		case 1:
		case 2:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
			explosions = GameObject.FindGameObjectsWithTag("BigExplosion");
			break;
		}
		bool foundExplosion = false;
		// An explosion parked above y = 10 is free. Every style's finishing callback parks it at y
		// = 25.
		foreach (GameObject exp in explosions) {
			if (exp.transform.position.y > 10) {
				foundExplosion = true;
				myExplosion = exp;
				break;
			}
		}
		if(!foundExplosion) {
			switch(type) {
			case 0:
			case 3:
				myExplosion = (GameObject)Instantiate(explosion, pos, Quaternion.identity);
				break;
			case 1:
			case 2:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
				myExplosion = (GameObject)Instantiate(bigExplosion, pos, Quaternion.identity);
				break;
			}
		}

		// Cancelling first lets a reused explosion start its new tweens cleanly.
		LeanTween.cancel (myExplosion);
		myExplosion.transform.position = pos;
		switch(type) {
		case 0:
			myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[(int)ColorScript.instance.index].circleYellow;
			myExplosion.transform.localScale = Vector3.one * 1.5f;
			// Explosion size grows with the chain: 7 * (1 + 0.2 * hitCount), so 11.2 at a
			// three-catch chain.
			LeanTween.scale(myExplosion, Vector3.one * 7 * (1f + hitCount * .2f), .4f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(myExplosion, 0, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{ myExplosion.transform.position = Vector3.up * 25; });
			break;
		case 1:
			myExplosion.GetComponent<CircleCollider2D>().enabled = false;
			myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[(int)ColorScript.instance.index].circleYellow;
			myExplosion.transform.localScale = Vector3.one * 0.5f;
			LeanTween.scale(myExplosion, Vector3.one * 3 * (1f + hitCount * .2f), .4f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(myExplosion, 0, 0.35f).setDelay(0.05f).setEase(LeanTweenType.easeOutCubic).setOnComplete(()=>{ myExplosion.transform.position = Vector3.up * 25; });
			break;
		case 2:
			myExplosion.GetComponent<CircleCollider2D>().enabled = false;
			myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[(int)ColorScript.instance.index].circleYellow;
			myExplosion.transform.localScale = Vector3.one * 1.5f;
			LeanTween.scale(myExplosion, Vector3.one * 30, .4f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(myExplosion, 0, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{ myExplosion.transform.localScale = Vector3.zero; myExplosion.transform.position = Vector3.up * 25; });
				break;
		case 3:
			myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.vanilla;
			myExplosion.transform.localScale = Vector3.one * 1.5f;
			LeanTween.scale(myExplosion, Vector3.one * 7, .4f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(myExplosion, 0, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{ myExplosion.transform.localScale = Vector3.zero;  myExplosion.transform.position = Vector3.up * 25; });
			break;
		case 4:
			myExplosion.GetComponent<CircleCollider2D>().enabled = false;
			myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.vanilla;
			myExplosion.transform.localScale = Vector3.one * 0.5f;
			LeanTween.scale(myExplosion, Vector3.one * 2, .4f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(myExplosion, 0, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{ myExplosion.transform.localScale = Vector3.zero; myExplosion.transform.position = Vector3.up * 25; });
			break;
		case 5:
			myExplosion.GetComponent<CircleCollider2D>().enabled = false;
			myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.vanilla - Color.black * 0.25f;
			myExplosion.transform.localScale = Vector3.one * 1.5f;
			LeanTween.scale(myExplosion, Vector3.one * 30, .75f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(myExplosion, 0, 0.75f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{ myExplosion.transform.localScale = Vector3.zero; myExplosion.transform.position = Vector3.up * 25; });
			break;
		case 6:
			myExplosion.GetComponent<CircleCollider2D>().enabled = false;
			myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[(int)ColorScript.instance.index].circleRed;
			myExplosion.transform.localScale = Vector3.one * 1.5f;
			LeanTween.scale(myExplosion, Vector3.one * 7 * (1f + hitCount * .2f), .4f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(myExplosion, 0, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{ myExplosion.transform.position = Vector3.up * 25; });
			break;
		case 7:
			// Only type 7 turns its collider on. The object carries the BigExplosion tag, so
			// touching it takes the deadly branch of OnTriggerEnterAsync.
			myExplosion.GetComponent<CircleCollider2D>().enabled = true;
			myExplosion.GetComponent<SpriteRenderer>().color = new Color32(20, 20, 20, 255);
			myExplosion.transform.localScale = Vector3.one * 1.5f;
			LeanTween.scale(myExplosion, Vector3.one * 4, .5f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.alpha(myExplosion, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(()=>{ myExplosion.transform.position = Vector3.up * 25; });
			break;
		case 8:
			myExplosion.GetComponent<CircleCollider2D>().enabled = false;
			myExplosion.GetComponent<SpriteRenderer>().color = new Color32(110, 255, 110, 255);
			myExplosion.transform.localScale = Vector3.one * 1.5f;
			LeanTween.scale(myExplosion, Vector3.one * 4, .4f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.alpha(myExplosion, 0, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{ myExplosion.transform.localScale = Vector3.zero; myExplosion.transform.position = Vector3.up * 25; });
			break;
		}
	}

	/// <summary>
	/// Does nothing when particles are off. Otherwise it recentres the bubbles and turns their
	/// emission and the bubble sound on or off together.
	/// </summary>
	private void SwitchBubbles(bool status) {
		if (!DataScript.particlesEnabled) return;
		bubbles.transform.localPosition = Vector3.zero;
		if (status) {
			bubblesPS.enableEmission = true;
			bubblesPS.Play();
			Sound.instance.SwitchBubbleSound(true);
		} else {
			bubblesPS.Stop();
			bubblesPS.enableEmission = false;
			Sound.instance.SwitchBubbleSound(false);
		}
	}
	
	/// <summary>
	/// Pulses the score text: it grows to 1.5 in 0.05 s, then ReverseAnimateScoreText eases it
	/// back.
	/// </summary>
	private void AnimateScoreText () {
		LeanTween.cancel (scoreText);
		scoreText.transform.localScale = Vector3.one;
		scoreText.GetComponent<TextMeshProUGUI> ().color = new Color32 (255, 249, 235, 255);
		// Both the scale tween and the colour tween call ReverseAnimateScoreText when they finish.
		LeanTween.scale (scoreText, 1.5f * Vector3.one, 0.05f).setEase (LeanTweenType.linear).setOnComplete (ReverseAnimateScoreText);
		LeanTween.value(scoreText, scoreText.GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(scoreText.GetComponent<TextMeshProUGUI>().color, 1), 0.05f).setOnUpdate((Color val) => {scoreText.GetComponent<TextMeshProUGUI>().color = val;}).setOnComplete(ReverseAnimateScoreText);
	}
	
	/// <summary>
	/// Eases the text back to normal size over 0.46 s and its alpha down to 0.75 over 0.5 s.
	/// </summary>
	private void ReverseAnimateScoreText() {
		LeanTween.scale (scoreText, Vector3.one, 0.46f).setEase (LeanTweenType.easeOutCubic);
		LeanTween.value(scoreText, scoreText.GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(scoreText.GetComponent<TextMeshProUGUI>().color, 0.75f), 0.5f).setOnUpdate((Color val) => {scoreText.GetComponent<TextMeshProUGUI>().color = val;}).setEase(LeanTweenType.easeOutCubic);
	}
	
	/// <summary>
	/// Plays the confetti only if particles are on and a BestScoreConfetti object exists, at depth
	/// -5.
	/// </summary>
	private void FireBestScoreConfetti(Vector3 pos) {
		if (DataScript.particlesEnabled) {
			GameObject bestScoreConfetti = GameObject.FindGameObjectWithTag ("BestScoreConfetti");
			if(bestScoreConfetti != null) {
				bestScoreConfetti.transform.position= new Vector3(pos.x, pos.y, -5);
				bestScoreConfetti.GetComponent<ParticleSystem>().Play();
			}
		}
	}
	
	/// <summary>
	/// Started on each catch from the third on and restarted by the next one, so it completes only
	/// after a chain ends.
	/// </summary>
	private IEnumerator TweetAfterCombo(int comboHitCount) {
		// Waits 1.2 scaled seconds (comboWindow 1.1 plus 0.1).
		yield return new WaitForSeconds(comboWindow + 0.1f);
		// The end-of-combo sound level is capped at 8.
		Sound.instance.PlayEndComboSound(Mathf.Min (comboHitCount, 8));
		// The messages run from 3 (NICE) to 7; every chain of 8 or more gets the default.
		switch(comboHitCount) {
		case 3:
			TweetFromMouth(0, "<b>NICE!</b>");
			break;
		case 4:
			TweetFromMouth(0, "<b>GREAT!</b>");
			break;
		case 5:
			TweetFromMouth(0, "<b>WONDERFUL!</b>");
			break;
		case 6:
			TweetFromMouth(0, "<b>AWESOME!</b>");
			break;
		case 7:
			TweetFromMouth(0, "<b>WOO-HOO!</b>");
			break;
		default:
			TweetFromMouth(0, "<b>AMAZING!</b>");
			break;
		}
		Shake(0.5f, 0.3f);
		yield break;
	}
	
	/// <summary>
	/// Restarts the delayed chirp so only one plays, and hands both lines to the speech bubble with
	/// the same delay.
	/// </summary>
	public void TweetFromMouth(float delay, string tweetString, string tweetString2 = "") {
		if(call != null)
			StopCoroutine(call);
		call = WaitAndCall(delay);
		StartCoroutine(call);
		speechBubble.GetComponent<SpeechBubble>().Tweet(delay, tweetString, tweetString2);
	}
	
	/// <summary>
	/// Waits in scaled time, then plays the selected bird's sound with a random pitch (0.8–1.5) and
	/// volume (0.4–0.6).
	/// </summary>
	private IEnumerator WaitAndCall(float delay) {
		yield return new WaitForSeconds(delay);
		sounds [3].pitch = Random.Range (0.8f, 1.5f);
		sounds [3].volume = Random.Range (0.4f, 0.6f);
		sounds[3].PlayOneShot(DataScript.instance.birds [DataScript.selectedBirdIndex].sound);
		Call ();
	}

	private void SeeAll () {
		theAllSeingEye = true;
		GameObject[] directives = GameObject.FindGameObjectsWithTag("Circle");
		foreach(GameObject directive in directives) {
			directive.GetComponent<Circle>().Reveal();
		}
	}

	/// <summary>
	/// Clears all power-up timers, wind and bars. The shield, timeScaleTarget and time scale are
	/// left as they are.
	/// </summary>
	public void ResetPowerUps() {
		timeLeft11 = -1;
		timeLeft12 = -1;
		timeLeft13 = -1;
		timeLeft14 = -1;
		timeLeft16 = -1;
		timeLeft21 = -1;
		timeLeft22 = -1;
		timeLeft23 = -1;
		wind = false;
		GameObject[] bars = GameObject.FindGameObjectsWithTag ("PowerUpBar");
		
		foreach (GameObject bar in bars) {
			bar.GetComponent<PowerUpBar>().timeLeft = -1;
			bar.GetComponent<PowerUpBar>().activePowerUpCount = 0;
		}
	}

	/// <summary>
	/// Replaces any running shake. The camera rocks about its local x axis while a second tween
	/// shrinks the amplitude from shakeAmount to 0 over shakeTime.
	/// </summary>
	public void Shake (float shakeAmount, float shakeTime) {
		float shakeTimeOrg = 0.15f;
		LeanTween.cancel (shakeTweenId);
		LeanTween.cancel (shakeAmountTweenId);
		Camera.main.transform.eulerAngles = Vector3.zero;
		// Repeats every 0.15 s forever; once the amplitude reaches 0 it keeps running with no
		// visible motion until the next Shake or Reset cancels it.
		LTDescr shakeTween = LeanTween.rotateAroundLocal (Camera.main.gameObject, Vector3.right, shakeAmount, shakeTimeOrg).setEase (LeanTweenType.easeShake).setLoopClamp().setRepeat(-1);
		shakeTweenId = shakeTween.id;
		// Each update sets the rocking tween's target to the current amplitude.
		shakeAmountTweenId = LeanTween.value(Camera.main.gameObject, shakeAmount, 0, shakeTime).setOnUpdate((float val) => {shakeTween.setTo(Vector3.right * val);}).setEase(LeanTweenType.easeOutQuad).id;
	}

	/// <summary>
	/// Sends every fish fleeing from the bird's x. Without the bypass it acts only on every 20th
	/// call, then restarts the count.
	/// </summary>
	private void ScareFish(bool byPassTicker = false) {
		if(!byPassTicker) {
			fishScareTicker++;
			if(fishScareTicker < 20)
				return;
		}
		fishScareTicker = 0;
		foreach(GameObject fish in fishes) {
			fish.GetComponent<Fish>().Escape(myTransform.position.x);
		}
	}

	/// <summary>
	/// Sheds the water drops one by one after leaving water. Each drop starts only if the bird has
	/// not gone back in.
	/// </summary>
	private IEnumerator DropWaterDrops() {
		for(sbyte i = 0; i < waterDrops.Length; i++) {
			if(!inWater) {
				LeanTween.cancel(waterDrops[i]);
				waterDrops[i].GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[(int)ColorScript.instance.index].water + Color.white * 0.5f + Color.black;
				// Drops start at the first four children of the bird's first child, cycling with i
				// % 4.
				waterDrops[i].transform.position = transform.GetChild(0).GetChild(i % 4).position;
				waterDrops[i].transform.localScale = Vector3.zero;
				// A drop falls to y = -5 in (y + 5) * 0.12 seconds (0.6 s from y = 0), drifting
				// 0.7 times the world speed per second, and fades in (y + 5) * 0.1 seconds.
				LeanTween.move(waterDrops[i], new Vector3(waterDrops[i].transform.position.x + myWorldVelocity.x * .7f * (waterDrops[i].transform.position.y + 5) * 0.12f, -5, 0), (waterDrops[i].transform.position.y + 5) * 0.12f);
				LeanTween.alpha(waterDrops[i], 0, (waterDrops[i].transform.position.y + 5) * 0.1f);
				LeanTween.scale(waterDrops[i], Vector3.one * 0.45f, 0.1f);
			}
			// The gaps grow in real time: 0.06 s after the first drop, 0.08 s after the second,
			// and so on.
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.02f * (i + 3)));
		}
		yield break;
	}
	
	/// <summary>
	/// Finds the stage whose score threshold was crossed by this gain. Only the highest such
	/// threshold counts, so going from 48 to 53 sets stage 3.
	/// </summary>
	private void CheckForLevelUp (int scoreGained) {
		// Thresholds are 10, 50, 100, 150, 200, then every 100 up to 600. A gain that crosses two
		// thresholds at once only sets the higher stage.
		if (score >= 600 && score - scoreGained < 600)
			level = 10;
		else if (score >= 500 && score - scoreGained < 500)
			level = 9;
		else if (score >= 400 && score - scoreGained < 400)
			level = 8;
		else if (score >= 300 && score - scoreGained < 300)
			level = 7;
		else if (score >= 200 && score - scoreGained < 200)
			level = 6;
		else if (score >= 150 && score - scoreGained < 150) {
			// Crossing 150 or 10 points also unlocks a bird.
			DataScript.instance.UnlockBird(122);
			level = 5;
		} else if (score >= 100 && score - scoreGained < 100)
			level = 4;
		else if (score >= 50 && score - scoreGained < 50)
			level = 3;
		else if (score >= 10 && score - scoreGained < 10) {
			DataScript.instance.UnlockBird(102);
			level = 2;
		} else {
			// Without a stage change, a new pattern starts once the score exceeds the last pattern
			// score by more than 20.
			if (score > DataScript.patternExecuteScore + 20)
				ExecutePattern();
			return;
		}
		// On a stage change: a pattern, a new palette, a banner, a full-screen explosion and a
		// wider view.
		ExecutePattern ();
		ColorScript.instance.ChangeColor(false);
		Sound.instance.PlaySound(16);
		Vector3 targetPos = (Vector3)Camera.main.ScreenToWorldPoint ((Vector2.right * Screen.width * 0.5f + Vector2.up * Screen.height * 0.5f));
		targetPos = new Vector3 (targetPos.x, targetPos.y, 0);
		GameObject text = CreateText (3, targetPos);
		text.GetComponent<TextMeshPro> ().lineSpacing = 0.7f;
		text.GetComponent<TextMeshPro> ().text = "STAGE\n<b><size=20>" + level + "</size></b>";
		CreateExplosion (5, Vector3.zero, null);
		// The camera size and vertical limit grow by 0.15 per stage, so stage 10 gives 6.5.
		Camera.main.GetComponent<MainCamera> ().TweenSize (5f + 0.15f * level);
		DataScript.yLimit = 5f + 0.15f * level;
		GameObject[] balls = GameObject.FindGameObjectsWithTag ("Circle");
		foreach(GameObject ball in balls) {
			// Active type 0 and type 3 circles are pumped up; pooled ones are skipped.
			if(ball.GetComponent<Circle>().type == 0 || ball.GetComponent<Circle>().type == 3) {
				if(!ball.GetComponent<Circle>().pooled)
					ball.GetComponent<Circle>().PumpUp ();
			}
		}
		text.GetComponent<TextMeshPro> ().lineSpacing = -7f;
		text.GetComponent<TextMeshPro> ().fontSize = 7f + 0.25f * level;
		text.GetComponent<TextMeshPro> ().color = ColorScript.vanilla;
		text.GetComponent<TextMeshPro> ().alignment = TextAlignmentOptions.Center;
		text.GetComponent<TextContainer> ().anchorPosition = TextContainerAnchors.Middle;
		Shake (2.5f, 0.4f);
	}

	/// <summary>
	/// Starts flip coroutines so the sprite faces the flight direction. The x facing follows the
	/// sign of vx; the y facing flips when the heading points backwards.
	/// </summary>
	private void SetCurrentScale() {
		// Any vx of at least -0.0001 counts as rightward, so a bird at rest faces right.
		if (myVelocity.x >= -0.0001f && currentScale.x != 1 && setCurrentScaleX == null && !freeze) {
			setCurrentScaleX = SetCurrentScaleX(true);
			StartCoroutine(setCurrentScaleX);
		
		} else {
			if(myVelocity.x < -0.0001f && currentScale.x != -1 && setCurrentScaleX == null && !freeze) {
				setCurrentScaleX = SetCurrentScaleX(false);
				StartCoroutine(setCurrentScaleX);
			
			}
		}
		// y turns to -1 for headings between 100 and 260 and back to 1 outside 80–280. In the
		// 80–100 and 260–280 bands it keeps its value, so small wobbles do not flip it.
		if(myTransform.eulerAngles.z > 100 && myTransform.eulerAngles.z < 260 && currentScale.y != -1 && setCurrentScaleY == null) {
			setCurrentScaleY = SetCurrentScaleY(false);
			StartCoroutine(setCurrentScaleY);
			
		} else {
			if(((myTransform.eulerAngles.z > 80 && myTransform.eulerAngles.z < 280) == false) && currentScale.y != 1) {
				if(setCurrentScaleY == null) {
					setCurrentScaleY = SetCurrentScaleY(true);
					StartCoroutine(setCurrentScaleY);
				}
			}
		}
	}

	/// <summary>
	/// If a y flip is running, it waits 0.15 s before flipping x. Otherwise it flips now and holds
	/// the lock for 0.15 s, so the two flips never start in the same frame.
	/// </summary>
	private IEnumerator SetCurrentScaleX(bool one) {
		if(setCurrentScaleY != null) {
			yield return new WaitForSeconds(0.15f);
			currentScale.x = one ? 1 : -1;
			setCurrentScaleX = null;
		} else {
			currentScale.x = one ? 1 : -1;
			yield return new WaitForSeconds(0.15f);
			setCurrentScaleX = null;
		}
		yield break;
	}
	
	/// <summary>
	/// Same as SetCurrentScaleX for the y facing, with a 0.25 s spacing.
	/// </summary>
	private IEnumerator SetCurrentScaleY(bool one) {
		if(setCurrentScaleX != null) {
			yield return new WaitForSeconds(0.25f);
			currentScale.y = one ? 1 : -1;
			setCurrentScaleY = null;
		} else {
			currentScale.y = one ? 1 : -1;
			yield return new WaitForSeconds(0.25f);
			setCurrentScaleY = null;
		}
	}

	/// <summary>
	/// Picks a random pattern whose minimumStage is not above the current stage, rerolling
	/// otherwise.
	/// </summary>
	private void ExecutePattern() {
		int rand = Random.Range(0, DataScript.instance.patterns.Length);
		while(level < DataScript.instance.patterns[rand].minimumStage)
			rand = Random.Range(0, DataScript.instance.patterns.Length);
		DataScript.instance.ExecutePattern(rand);
		// Each pattern adds 1.5 to RTMPListener's additive interval and takes 1.5 from the pattern
		// interval.
		RTMPListener.additiveInterval += 1.5f;
		DataScript.additivePatternInterval -= 1.5f;
	}

	private float ClampDegree(float degree) {
		float adjustedDegree = degree;
		adjustedDegree = adjustedDegree > 180 ? adjustedDegree - 360 : adjustedDegree;
		return adjustedDegree;
	}
	
	/// <summary>
	/// Counts the bars currently tagged PowerUpBar; SetPowerUpBarAsync uses it for the new bar's
	/// count and position.
	/// </summary>
	private int CheckPowerUpCount () {
		GameObject[] bars = GameObject.FindGameObjectsWithTag ("PowerUpBar");
		
		return bars.Length;
	}
}
