/*
 * Builds the Game scene from code and wires each object into the MainCamera or Leaf field that
 * uses it. It clears what an earlier build left in the shared statics, then creates the camera,
 * the scenery layers, and the Leaf with its body parts, clone and effects. Next come the prefabs
 * the Leaf instantiates, with CirclePrefab choosing a circle's child parts by its type number.
 * BuildPanels adds the UI to the same canvas, and only then is the Leaf object deactivated.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

// Scene "Game": the camera, the scenery, the Leaf with its parts and prefabs; the panels are in Panels.cs.
public static partial class Scenes {
	static void BuildGame() {
		// Starts the shared list afresh, so only this build's buttons can be matched by name by
		// the click command.
		buttons.Clear();
		// Forgetting the holder makes the first Prefab call below create a new one through
		// EngineHost.NewPrefab, rather than parenting to the previous build's holder.
		prefabs = null;

		// The MainCamera tag is what Camera.main finds, and Program.Screen reaches the MainCamera
		// script that way.
		GameObject cam = Go("MainCamera", null, typeof(Camera), typeof(AudioSource), typeof(Blur), typeof(BlurEffect), typeof(MainCamera)).Tag("MainCamera").At(0, 12, -10);
		cam.C<Camera>().orthographicSize = 5;
		// Both blur components start disabled.
		cam.C<Blur>().enabled = false;
		cam.C<BlurEffect>().enabled = false;
		MainCamera mc = cam.C<MainCamera>();
		// A child of the camera at local z 10, scaled 20 by 12, so the backdrop moves with the
		// camera.
		Go("Gradient", cam, typeof(SpriteRenderer), typeof(GradientBackground)).At(0, 0, 10).Scale(20, 12);
		mc.sunRays = Sprite("SunRays", cam).At(0, 3, 9);
		// The particle camera is built inactive.
		mc.particleCam = Go("ParticleCamera", cam, typeof(Camera)).Off();
		// The single UI canvas; BuildPanels puts every panel under it, and MainCamera keeps it as
		// myCanvas.
		GameObject ui = Ui("Canvas", null, typeof(Canvas)).Tag("Canvas");
		mc.myCanvas = ui;
		mc.myEventSystem = Go("EventSystem", null, typeof(EventSystem));

		// Scenery: drifting clouds and mist, mountain and tree rows (parallax), rocks, fish, the lake.
		// The cloud layer starts where MainCamera.SetTargetY puts it for the menu (y -19), its clouds in the menu's sky.
		mc.cloudScreen = Go("CloudScreen", null).At(0, -19, 2);
		// Triples of x, y and scale, one cloud per triple, stepping by 3 for three clouds. For
		// example, the first cloud sits at local (-6, 27.5) with scale 1.2, which is world y 8.5
		// under the layer's -19.
		float[] cloud = { -6, 27.5f, 1.2f, 1, 28.2f, 2, 6, 26.6f, 1.6f };
		for(int i = 0; i < cloud.Length; i += 3)
			Go("Cloud", mc.cloudScreen, typeof(SpriteRenderer), typeof(Cloud)).Tag("Cloud").At(cloud[i], cloud[i + 1]).Scale(cloud[i + 2]);
		// Two mist layers, at y -1.5 and -2.5, each told its index (0 or 1) and given the same two
		// sprites.
		for(int i = 0; i < 2; i++) {
			GameObject mist = Go("Mist", null, typeof(Mist)).Tag("Mist").At(0, -1.5f - i, 1);
			mist.C<Mist>().index = (sbyte)i;
			Sprite("MountainsSky", mist);
			Sprite("MountainsStatic", mist);
		}
		GameObject mountains = Go("Mountains", null, typeof(Mountains));
		GameObject[] mountainRows = new GameObject[3], treeRows = new GameObject[3], meshes = new GameObject[3];
		for(int i = 0; i < 3; i++) {
			mountainRows[i] = Go("MountainRow", mountains);
			// The three mountain sprites sit at z 2, 3 and 4, each 20 by 4, and Mountains receives
			// them as an array.
			meshes[i] = Sprite("Mountain", mountainRows[i]).At(0, -2, 2 + i).Scale(20, 4);
			// Tree rows are scene roots, not children of the mountain rows. Only rows 1 and 2
			// receive a tree below, so row 0 stays empty.
			treeRows[i] = Go("TreeRow", null);
		}
		mountains.C<Mountains>().mountains = meshes;
		Go("Tree", treeRows[1], typeof(SpriteRenderer), typeof(BoxCollider2D)).At(-6, -3.7f);
		Go("Tree", treeRows[2], typeof(SpriteRenderer), typeof(BoxCollider2D)).At(5.5f, -3.6f);
		Go("Rock", null, typeof(SpriteRenderer), typeof(CircleCollider2D)).Tag("Rock").At(3, -4.6f).Scale(0.6f);
		GameObject[] fishes = { Sprite("Fish", null).At(-3, -5.6f), Sprite("Fish", null).At(4, -5.8f) };
		foreach(GameObject f in fishes) f.AddComponent<Fish>();
		GameObject water = Go("Water", null, typeof(SpriteRenderer), typeof(BoxCollider2D)).Tag("Water").At(0, -5);
		// A 60 by 1.8 collider across the lake, centred on the water at y -5.
		water.C<BoxCollider2D>().size = new Vector2(60, 1.8f);
		mc.water = water;
		mc.waterStatic = Sprite("WaterStatic", null).At(0, -5.1f);
		// Scaled by 0.1 in y as MainCamera.TweenSize expects: child 0 (the trigger) then stays at y -5 in every zoom.
		GameObject ground = mc.ground = Go("Ground", null, typeof(Rigidbody2D), typeof(Ground)).At(0, -5.0025f).Scale(1, 0.1f);
		Go("GroundTrigger", ground, typeof(BoxCollider2D)).C<BoxCollider2D>().size = new Vector2(60, 1);
		GameObject fx = Go("Particle Effects", null);

		// The Leaf: body (child 0, with 4 or more children), clone for the screen wrap, shadow, shield, wind, bubbles.
		GameObject lo = Go("Leaf", null, typeof(Rigidbody2D), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(Leaf)).Tag("Leaf");
		// Also kept in the static field, so Program.Screen can read score and level without
		// searching the scene.
		Leaf l = leaf = lo.C<Leaf>();
		mc.leaf = lo;
		GameObject body = l.myBody = Go("Body", lo, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(Animator), typeof(BirdSound));
		// A 0.9 by 0.4 rectangle centred on the body.
		body.C<PolygonCollider2D>().points = new[] { new Vector2(-0.45f, -0.2f), new Vector2(0.45f, -0.2f), new Vector2(0.45f, 0.2f), new Vector2(-0.45f, 0.2f) };
		Animator anim = body.C<Animator>();
		// Flap carries a FlapWing event at 0.1 of its 0.5 length. Call passes Flap where the other
		// states pass null.
		anim.AddState("Flap", 0.5f, null, Ev("FlapWing", 0.1f));
		anim.AddState("Dive", 1, null);
		anim.AddState("Call", 0.4f, "Flap");
		l.myHeadJoint = Go("HeadJoint", body).At(-0.25f, 0);
		l.myHead = Sprite("Head", l.myHeadJoint);
		l.myEye = Sprite("Eye", l.myHead);
		l.myBeakUpper = Sprite("BeakUpper", l.myHead);
		l.myBeakLower = Sprite("BeakLower", l.myHead);
		l.myTailJoint = Go("TailJoint", body).At(0.3f, 0);
		l.myTail = Sprite("Tail", l.myTailJoint);
		l.myLegJoint = Go("LegJoint", body).At(0, -0.15f);
		l.myLegs = Sprite("Legs", l.myLegJoint);
		l.myWing = Sprite("Wing", body);
		l.myTrail = Go("Trail", body, typeof(TrailRenderer));
		// The clone starts inactive; its seven children repeat the body's parts.
		l.myClone = Sprite("Clone", lo).Off();
		l.myCloneHead = Sprite("CloneHead", l.myClone);
		l.myCloneWing = Sprite("CloneWing", l.myClone);
		l.myCloneTail = Sprite("CloneTail", l.myClone);
		l.myCloneLegs = Sprite("CloneLegs", l.myClone);
		l.myCloneEye = Sprite("CloneEye", l.myClone);
		l.myCloneBeakUpper = Sprite("CloneBeakUpper", l.myClone);
		l.myCloneBeakLower = Sprite("CloneBeakLower", l.myClone);
		l.myShadow = Sprite("Shadow", lo);
		// The shield starts both inactive and at scale 0.
		l.myShield = Sprite("Shield", lo).Scale(0).Off();
		l.windEffectUp = Sprite("WindUp", lo);
		l.windEffectDown = Sprite("WindDown", lo);
		l.bubbles = Go("Bubbles", lo, typeof(ParticleSystem));
		// The speech bubble is a scene root, not a child of the Leaf.
		GameObject bubble = l.speechBubble = Go("SpeechBubble", null, typeof(SpeechBubble));
		WorldText("Text", bubble);
		Sprite("Arrow", bubble);
		l.scoreText = Text("ScoreText", ui, "", "ScoreText");
		l.myScore = Text("MultiplayerScore", ui);
		// The slow-motion overlay starts with its canvas off and fully transparent.
		l.slowEffect = Ui("SlowEffect", ui, typeof(Canvas), typeof(CanvasGroup));
		l.slowEffect.C<Canvas>().enabled = false;
		l.slowEffect.C<CanvasGroup>().alpha = 0;
		l.grassParticles = Go("GrassParticles", fx, typeof(ParticleSystem)).At(0, -4);
		l.treeParticles = Go("TreeParticles", fx, typeof(ParticleSystem));
		l.feathers = Go("Feathers", fx, typeof(ParticleSystem));
		l.inWaterBubbles = Go("InWaterBubbles", fx, typeof(ParticleSystem));
		// Four drops, each built at scale 0.
		l.waterDrops = new GameObject[4];
		for(int i = 0; i < 4; i++)
			l.waterDrops[i] = Sprite("WaterDrop", fx).Scale(0);
		Go("BestScoreConfetti", fx, typeof(ParticleSystem)).Tag("BestScoreConfetti");
		l.ground = ground;
		l.fishes = fishes;
		l.mountainRows = mountainRows;
		l.treeRows = treeRows;
		l.treeSounds = new[] { new AudioClip(), new AudioClip() };
		l.rockSound = new AudioClip();
		// Fifteen entries, each a new blank Sprite.
		l.powerUpSprites = new Sprite[15];
		for(int i = 0; i < 15; i++)
			l.powerUpSprites[i] = new Sprite();

		// What the Leaf and the tutorial instantiate.
		l.explosion = Prefab("Explosion", typeof(SpriteRenderer)).Tag("Explosion");
		l.bigExplosion = Prefab("BigExplosion", typeof(SpriteRenderer), typeof(CircleCollider2D)).Tag("BigExplosion");
		l.splash = Prefab("Splash", typeof(ParticleSystem)).Tag("WaterSplash");
		l.circleParticles = Prefab("CircleParticles", typeof(ParticleSystem)).Tag("CircleParticles");
		l.plusText = Prefab("PlusText", typeof(TextMeshPro), typeof(TextContainer), typeof(TextMovement)).Tag("PlusText");
		l.powerUpSprite = Prefab("PowerUpSprite", typeof(SpriteRenderer), typeof(TextMovement));
		// Only this prefab sets its TextMovement type; PlusText keeps the default.
		l.powerUpSprite.C<TextMovement>().type = 2;
		// RectTransform is listed by hand because Prefab goes through Go, which, unlike Ui, adds
		// none.
		l.powerUpBar = Prefab("PowerUpBar", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(PowerUpBar)).Tag("PowerUpBar");
		Img("Icon", l.powerUpBar);
		l.tutorialSpeechBubble = Prefab("TutorialSpeech", typeof(TextMeshPro), typeof(TutorialText), typeof(TutorialSpeech)).Tag("TutorialText").At(0, 2.5f);
		WorldText("Speech", l.tutorialSpeechBubble).At(0, 1);
		l.directive = Prefab("Directive", typeof(TextMeshPro)).Tag("Directive").At(0, 3);
		Sprite("Box", l.directive);
		// The type numbers run 0 to 5, 11 to 18 and 21 to 23. CirclePrefab uses them to choose the
		// child parts.
		l.yellowCircleInstance = CirclePrefab("YellowCircle", 0);
		l.redCircleInstance = CirclePrefab("RedCircle", 1);
		l.goldCircleInstance = CirclePrefab("GoldCircle", 2);
		l.doubleCircleInstance = CirclePrefab("DoubleCircle", 3);
		l.redGuidedCircleInstance = CirclePrefab("RedGuidedCircle", 4);
		l.blackCircleInstance = CirclePrefab("BlackCircle", 5);
		l.longCircleInstance = CirclePrefab("LongCircle", 11);
		l.slowCircleInstance = CirclePrefab("SlowCircle", 12);
		l.magnetCircleInstance = CirclePrefab("MagnetCircle", 13);
		l.multiplyCircleInstance = CirclePrefab("MultiplyCircle", 14);
		l.bombCircleInstance = CirclePrefab("BombCircle", 15);
		l.iceCircleInstance = CirclePrefab("IceCircle", 16);
		l.pointCircleInstance = CirclePrefab("PointCircle", 17);
		l.shieldCircleInstance = CirclePrefab("ShieldCircle", 18);
		l.shortCircleInstance = CirclePrefab("ShortCircle", 21);
		l.fastCircleInstance = CirclePrefab("FastCircle", 22);
		l.windCircleInstance = CirclePrefab("WindCircle", 23);
		// One trail prefab is registered under "Trails/Trail" plus each bird's name, so every bird
		// resolves to the same object. Nothing is registered when DataScript.instance is null.
		GameObject trail = Prefab("Trail", typeof(TrailRenderer));
		if(DataScript.instance != null)
			foreach(DataScript.Bird b in DataScript.instance.birds)
				EngineHost.RegisterResource("Trails/Trail" + b.name, trail);

		// Runs after the Leaf exists, because the panels receive its object.
		BuildPanels(mc, ui, lo);
		// Deactivated only after BuildPanels, so everything it wires still refers to the Leaf.
		lo.SetActive(false);
	}

	// A falling circle: child 0 glow, child 1 the inner disc that Die fades, then ice, count text, water warning.
	static GameObject CirclePrefab(string name, int type) {
		// Every circle is scaled 1.8, with a collider radius of 0.18.
		GameObject go = Prefab(name, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(Circle)).Tag("Circle").Scale(1.8f);
		go.C<CircleCollider2D>().radius = 0.18f;
		Circle c = go.C<Circle>();
		c.type = type;
		c.orgSprite = new Sprite();
		c.glow = Sprite("Glow", go);
		Sprite("Inner", go);
		// Types 0 to 5 get an inactive Ice child, types 3 to 5 also get a Count text, and only
		// type 0 gets the Warning. Type 4, for example, ends with Glow, Inner, Ice and Count,
		// while type 12 has only Glow and Inner.
		if(type < 6)
			c.ice = Sprite("Ice", go).Off();
		if(type >= 3 && type <= 5)
			c.myText = WorldText("Count", go);
		if(type == 0)
			c.myWarning = Sprite("Warning", go).Off();
		return go;
	}
}
