// The engine's part that Unity's prefab files would play: the prefabs the game loads by Resources path, and the in-game objects.
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildPrefabs()
	{
		// The game world (main camera, looking down on the x-z plane): ball, ring, shooter.
		var ball = Prefab("Circle3Match/Ball", Root("Ball"));
		var mesh = Obj(ball, "Mesh");
		Add<Renderer>(mesh).sharedMaterial = (Material)Resources.Load(Constants.ballMaterials[0]);
		var particle = Prefab("Prefabs/Appear Particle", Root("Appear Particle"));
		Add<Rigidbody>(ball);
		var ballScript = Add<Ball>(ball, "child", mesh, "appearParticlePrefab", Add<ParticleSystem>(particle),
			"ballShader", Shader.Find("Ball"), "blinkShader", Shader.Find("Ball Blink"));
		var circle = Prefab("Circle3Match/Circle", Root("Circle"));
		circle.tag = "Circle";
		Add<Circle>(circle, "ballPrefab", ballScript);
		Add<Shooter>(Prefab("Circle3Match/Shooter", Root("Shooter")));

		// Overlay effects (pixel world of the overlay camera): stars, the ball a macarou eats, food.
		foreach (var star in new[] { "AddStar", "RemoveStar" })
		{
			var g = Anim("Circle3Match/" + star, star, OverlayLayer, 15, "Star").gameObject;
			if (star == "AddStar") Add<AddStar>(g);
			Add<AutoRemover>(g);
		}
		var eating = Prefab("Circle3Match/EatingBall", Root("EatingBall", OverlayLayer));
		Add<AnimateTransform>(eating);
		var eatingBall = Obj(eating, "Ball");
		eatingBall.transform.localScale = new Vector3(40, 40, 1);
		Add<Renderer>(eatingBall).sharedMaterial = Mat("Eating Ball");
		var food = Prefab("Circle3Match/Food", Root("Food", OverlayLayer));
		food.tag = "Food";
		var graphic = Obj(food, "Graphic");
		Add<Renderer>(graphic).sharedMaterial = Mat("Food");
		Add<Food>(food, "graphicRenderer", graphic.GetComponent<Renderer>());

		// A macarou (drawn by the UI camera, in the same world as its points and the falling objects).
		var host = Prefab("Circle3Match/Macarou Host", Root("Macarou Host", UILayer));
		var fields = new object[24];
		var kinds = new[] { "waiting", "idle", "walking", "impatient", "angry", "steaming", "lookingForward", "banzai", "full", "jump", "suckIn", "chew" };
		var frames = new[] { 30, 30, 16, 30, 30, 30, 30, 30, 20, 25, 20, 30 };
		for (int i = 0; i < kinds.Length; i++)
		{
			fields[2 * i] = kinds[i] + "Prefabs";
			fields[2 * i + 1] = new[] { Anim("Characters/Macarou " + kinds[i], "Macarou " + kinds[i], UILayer, frames[i], "Macarou") };
		}
		Add<MacarouHost>(host, fields);
		var falling = Prefab("Prefabs/Falling Object", Root("Falling Object", FallingLayer));
		Add<Renderer>(falling).sharedMaterial = Mat("Falling Object");
		Add<Rigidbody>(falling);
		Add<BoxCollider>(falling);
		Add<FallingObject>(falling);

		BuildInGameObjects(falling);
	}

	// A SpriteStudio animation prefab: blank frames at 30 per second, drawn with a material that a macarou's skin replaces.
	static SsSprite Anim(string path, string name, int layer, int frames, string material)
	{
		var g = Prefab(path, Root(name, layer));
		Add<Renderer>(g).sharedMaterials = new[] { Mat(material, 256, 256) };
		return Add<SsSprite>(g, "FrameCount", frames, "FrameRate", 30f);
	}

	// Prefabs/InGameObjects, added by the game state: in-game UI, macarous and their points, characters, the event receivers.
	static void BuildInGameObjects(GameObject fallingPrefab)
	{
		var root = Prefab("Prefabs/InGameObjects", Root("InGameObjects"));

		var ui = Obj(root, "Game UI");
		ui.layer = UILayer;
		ui.transform.localScale = Vector3.one * (2f / 800);
		var board = Obj(ui, "Time Board", 0, 360);
		var seconds = Label(board, "Label Int", -20, 0);
		Label(board, "Label Dot", 0, 0).text = ".";
		Add<TimeBoard>(board, "intLabel", seconds, "minLabel", Label(board, "Label Min", 20, 0));
		var thanks = Sprite(ui, "Thank You", 0, 100, "text_thankyou").gameObject;
		thanks.tag = "ThankYou";
		thanks.transform.localScale = Vector3.zero;
		Tween<TweenScale>(thanks, 0.5f, Vector3.zero, Vector3.one);
		var machine = Obj(ui, "Gumball Machine", 0, 220);
		machine.tag = "GumBallShooter";
		Add<Renderer>(machine).sharedMaterial = Mat("Gumball Machine", 128, 128);
		Add<SsSprite>(machine);
		Obj(ui, "Ball Position", 0, 180).tag = "BallPosition";
		var arrow = Sprite(ui, "Arrow", 0, 0, "arrow");
		arrow.tag = "Arrow";
		arrow.enabled = false;
		var halo = Sprite(ui, "Halo", 0, 180, "halo", 0).gameObject;
		halo.tag = "Halo";
		Tween<TweenAlpha>(halo, 0.3f, 0f, 1f);
		Add<Rotater>(halo, "rotateEuler", new Vector3(0, 0, -90));

		var points = Obj(ui, "Macarou Points");
		Obj(points, "Floor Center", 0, -330).tag = "Macarou Floor Center";
		Obj(points, "Jump In Target", -60, -330).tag = "Macarou Jump In Target";
		Obj(points, "Exit Target", 320, -330).tag = "Macarou Exit Target";
		Obj(points, "Full Point", 0, -150).tag = "Macarou Full Point";
		var controllers = new MacarouController[3];
		var skins = new[] { "macarou_pink", "macarou_green", "macarou_brown" };
		for (int i = 0; i < 3; i++)
		{
			Obj(points, "Start Point " + (i + 1), -210 + 35 * i, -330).tag = Constants.GetMacarouStartPointTag(i);
			Obj(points, "End Game Point " + (i + 1), -120 + 120 * i, -330).tag = Constants.GetMacarouEndGamePointTag(i);
			controllers[i] = Add<MacarouController>(Obj(ui, "Macarou Controller " + (i + 1)), "index", i, "macarouTexture", new Texture2D(256, 256) { name = skins[i] });
		}
		var spawner = Obj(ui, "Falling Objects");
		var cache = Add<ObjectCache>(Obj(spawner, "Falling Object Cache"), "prefab", fallingPrefab, "_cacheSize", 64);
		Add<FallingObjectSpawner>(spawner, "spawnLocationCamera", uiCamera, "fallingObjectSource", fallingPrefab.GetComponent<FallingObject>(), "fallingObjectCache", cache);

		var chars = Obj(root, "Characters");
		chars.layer = OverlayLayer;
		var kuma = Obj(chars, "Kuma", -150, 180);
		kuma.tag = "Kuma";
		Add<Kuma>(kuma, "idlePrefab", Anim("Characters/Kuma Idle", "Kuma Idle", OverlayLayer, 30, "Kuma"),
			"knockPrrefab", Anim("Characters/Kuma Knock", "Kuma Knock", OverlayLayer, 10, "Kuma"),
			"delightedPrefab", Anim("Characters/Kuma Delighted", "Kuma Delighted", OverlayLayer, 30, "Kuma"),
			"disappointedPrefab", Anim("Characters/Kuma Disappointed", "Kuma Disappointed", OverlayLayer, 30, "Kuma"));
		var macarou = Obj(chars, "Macarou");
		Add<Macarou>(macarou, "suckPrefab", Anim("Characters/Big Macarou Suck", "Big Macarou Suck", OverlayLayer, 20, "Big Macarou"),
			"chewPrefab", Anim("Characters/Big Macarou Chew", "Big Macarou Chew", OverlayLayer, 30, "Big Macarou"),
			"idlePrefabs", new[] { Anim("Characters/Big Macarou Idle", "Big Macarou Idle", OverlayLayer, 30, "Big Macarou"),
				Anim("Characters/Big Macarou Blink", "Big Macarou Blink", OverlayLayer, 40, "Big Macarou") });
		var face = Obj(chars, "Macarou Face", 0, -140);
		Add<Renderer>(face).sharedMaterial = Mat("Macarou Face", 256, 256);
		var faceSprite = Add<SsSprite>(face);
		faceSprite.PlayCount = 0;
		faceSprite.Parts.AddRange(new[] { new SsPart("body"), new SsPart("shirome"), new SsPart("shirome_1") });
		var eyes = Obj(chars, "Macarou Eyes", 0, -140);
		var left = Obj(eyes, "Left Eye", -20, 0);
		var right = Obj(eyes, "Right Eye", 20, 0);
		Add<Renderer>(left).sharedMaterial = Add<Renderer>(right).sharedMaterial = Mat("Eye", 16, 16);
		Add<EyeBall>(eyes, "macarouSprite", faceSprite, "leftEye", left, "rightEye", right);
		Add<EatingBallsSpawner>(Obj(chars, "Eating Balls"), "spawnLocationCamera", overlayCamera);
		var foods = Obj(chars, "Food Spawner");
		foreach (var side in new[] { -1, 1 }) Add<BoxCollider>(Obj(foods, side < 0 ? "Area Left" : "Area Right", 150 * side, -330)).size = new Vector3(120, 40, 1);
		Add<FoodSpawner>(foods, "spawnLocationCamera", overlayCamera);

		var receivers = Obj(root, "Event Receivers");
		Add<GameSEPlayer>(receivers);
		Add<KumaController>(receivers);
		Add<ComboCountSpawner>(receivers);
		Add<MacarouManager>(receivers, "macarouControllers", controllers, "fallingObjectsLayerMask", (LayerMask)(1 << FallingLayer));
	}
}
