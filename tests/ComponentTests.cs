using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The small components of src/, each on objects built as the scene would build them.
public class ComponentTests : EngineFixture
{
	[Fact]
	public void AnimateTransform_MovesAndResizesAndReportsOnceWhenBothAreDone()
	{
		var a = new GameObject("ball").AddComponent<AnimateTransform>();
		int finished = 0;
		a.FinishedAnimation += (s, e) => finished++;
		a.BeginMove(new Vector3(8, 0, 0), 0f, sqr => 2f);        // half the distance a frame, the first step at once
		a.BeginResize(new Vector3(5, 5, 5), 0.5f, sqr => 2f);    // after half a second
		Near(new Vector3(4, 0, 0), a.transform.position);
		Frames(3);                                                // 6, 7: within 1 of the target, the move ends
		Near(new Vector3(7, 0, 0), a.transform.position);
		Near(Vector3.one, a.transform.localScale);
		// The move has ended, but the resize is still in its half-second delay, so the event has
		// not fired.
		Assert.Equal(0, finished);
		// Past the half-second delay the resize halves its gap to 5 each frame, stopping within 1;
		// only with both done does the event fire.
		Frames(40);
		Near(Vector3.one * 4.5f, a.transform.localScale);         // 3, 4, 4.5
		Assert.Equal(1, finished);

		// The count is expected to rise by one only, so the first handler must not be called
		// again.
		a.FinishedAnimation += (s, e) => finished++;               // the other way round: the resize ends first
		a.BeginMove(new Vector3(15, 0, 0), 0.5f, sqr => 2f);
		a.BeginResize(Vector3.one, 0f, sqr => 2f);
		Frames(10);
		Assert.Equal(1, finished);
		Frames(40);
		// From 7: 11, 13, 14, which is within 1 of 15.
		Near(new Vector3(14, 0, 0), a.transform.position);
		Assert.Equal(2, finished);
	}

	[Fact]
	public void AnimateTransform_CancelStopsTheAnimationAndForgetsTheListener()
	{
		var a = new GameObject("ball").AddComponent<AnimateTransform>();
		bool finished = false;
		a.FinishedAnimation += (s, e) => finished = true;
		// CancelAnimation comes inside the 0.1 s delay, so the ball must never move.
		a.BeginMove(new Vector3(8, 0, 0), 0.1f, sqr => 2f);
		a.CancelAnimation();
		Frames(30);
		Near(Vector3.zero, a.transform.position);
		// Its first step, to 0.75, is already within 1 of 1.5, so it ends in these frames; the
		// earlier handler must not fire.
		a.BeginMove(new Vector3(1.5f, 0, 0), 0f, sqr => 2f);
		Frames(3);
		Assert.False(finished);
	}

	[Fact]
	public void AutoRemover_DestroysItsObjectWhenTheAnimationEnds()
	{
		var go = new GameObject("star");
		var sprite = go.AddComponent<SsSprite>();
		sprite.FrameCount = 10; sprite.FrameRate = 30;   // 20 frames of 1/60 s
		go.AddComponent<AutoRemover>();
		// Fifteen frames fall short of twenty; Assert.True(go) uses Object's bool conversion,
		// which is false once the object is destroyed.
		Frames(15);
		Assert.True(go);
		Frames(10);
		Assert.False(go);
	}

	[Fact]
	public void ObjectCache_HandsOutStoredObjectsTopsUpWhenEmptyAndDestroysWhatDoesNotFit()
	{
		var prefab = Inactive("Drop");
		Engine.RegisterAsset("Drop", prefab, true);
		// A 60-second time slice lets InstantiateCache make both copies and call back before it
		// returns.
		var cache = Add<ObjectCache>(new GameObject("Cache"), "prefab", prefab, "_cacheSize", 2, "_cacheTopupAmount", 1, "_cacheTimeout", 60f);
		bool filled = false;
		cache.InstantiateCache(() => filled = true);
		Assert.True(filled);
		Assert.Equal(2, cache.transform.childCount);
		foreach (Transform t in cache.transform) Assert.False(t.gameObject.activeSelf);

		var a = cache.GetObject();
		var b = cache.GetObject();
		Assert.True(a.activeSelf && b.activeSelf);
		var c = cache.GetObject();             // empty: one more is made
		Assert.True(c && c != a && c != b);
		cache.ReturnObject(a);
		cache.ReturnObject(b);
		cache.ReturnObject(c);                 // full: destroyed
		// One frame lets the deferred Destroy of c happen; a and b fit in the cache of 2, so a is
		// only deactivated.
		Frames(1);
		Assert.False(a.activeSelf);
		Assert.False(c);
		Assert.Same(b, cache.GetObject());     // last in, first out

		cache.ReturnObject(b);
		cache.FreeMemory();                    // empty again: the next one is made anew, and pushes fit
		Frames(1);
		Assert.False(b);
		var d = cache.GetObject();
		Assert.True(d && d.activeSelf);
		cache.ReturnObject(d);
		Assert.True(d);
	}

	[Fact]
	public void ObjectCache_SpreadsAFillOverFramesWhenTheTimeSliceRunsOut()
	{
		var prefab = Inactive("Drop");
		Engine.RegisterAsset("Drop", prefab, true);
		// A time slice of 0 allows one copy per pass: one now, then one a frame.
		var cache = Add<ObjectCache>(new GameObject("Cache"), "prefab", prefab, "_cacheSize", 3, "_cacheTimeout", 0f);
		bool filled = false;
		cache.InstantiateCache(() => filled = true);
		Assert.Equal(1, cache.transform.childCount);
		Frames(2);
		Assert.Equal(3, cache.transform.childCount);
		// All three copies exist after two frames, yet the callback comes only on the frame after.
		Assert.False(filled);
		Frames(1);
		Assert.True(filled);
	}

	[Theory]
	[InlineData(typeof(UIListItemReference), 10)]
	[InlineData(typeof(UIPlaceHolder), 1)]
	public void PrefabSpawners_PutTheirCopiesUnderThemselvesOnAwake(Type type, int copies)
	{
		var prefab = Inactive("Row");
		prefab.AddComponent<UILabel>();
		Engine.RegisterAsset("Row", prefab, true);
		var list = Inactive("List");
		// The list stays inactive until prefab is set, so the component finds it when it wakes on
		// SetActive.
		Set(list.AddComponent(type), "prefab", prefab);
		list.SetActive(true);
		Assert.Equal(copies, list.transform.childCount);
		foreach (Transform t in list.transform) Assert.Equal("Row(Clone)", t.name);
		Assert.Equal(copies, UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Length);
	}

	[Fact]
	public void PageIcon_ShowsTheNowPageIconOrThePlainOne()
	{
		var icon = new GameObject("Page 1");
		var now = new GameObject("Sprite (icon_nowpage)");
		var plain = new GameObject("Sprite (icon_page)");
		now.transform.parent = plain.transform.parent = icon.transform;
		var page = icon.AddComponent(Type.GetType("PageIcon, Game"));   // internal to the game
		// The method is also reached by reflection, since the type cannot be named from this
		// assembly.
		var set = page.GetType().GetMethod("SetNowPage");
		set.Invoke(page, new object[] { true });
		Assert.True(now.activeSelf);
		Assert.False(plain.activeSelf);
		set.Invoke(page, new object[] { false });
		Assert.False(now.activeSelf);
		Assert.True(plain.activeSelf);
	}

	[Fact]
	public void EyeBall_KeepsEachEyeOnItsPartOfTheCharacter()
	{
		var macarou = new GameObject("Macarou");
		macarou.transform.position = new Vector3(1, 2, 3);
		var sprite = macarou.AddComponent<SsSprite>();
		sprite.Parts = new List<SsPart> { new SsPart("body"), new SsPart("shirome"), new SsPart("shirome_1") };
		var left = new GameObject("Left Eye");
		var right = new GameObject("Right Eye");
		Add<EyeBall>(new GameObject("Eyes"), "macarouSprite", sprite, "leftEye", left, "rightEye", right);
		// Parts 1 and 2 are the shirome parts; their x offsets of -1 and 1 from (5, 5, 5) put the
		// eyes at 4 and 6.
		Frames(1);
		sprite.GetPart(1)._transform.localPosition = new Vector3(-1, 0, 0);
		sprite.GetPart(2)._transform.localPosition = new Vector3(1, 0, 0);
		macarou.transform.position = new Vector3(5, 5, 5);
		Frames(1);
		Near(new Vector3(4, 5, 5), left.transform.position);
		Near(new Vector3(6, 5, 5), right.transform.position);
		Assert.Null(sprite.GetPart(0)._transform);
	}

	[Fact]
	public void AddStar_FollowsItsBallFromTheMainCameraOntoTheOverlayCamera()
	{
		RuleTests.BallPrefab();
		new GameObject("Circle").AddComponent<Circle>();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().orthographicSize = 5;
		var overlay = new GameObject("Overlay Camera") { tag = "OverlayCamera" };
		overlay.AddComponent<Camera>().orthographicSize = 10;
		overlay.transform.position = new Vector3(100, 0, 0);
		var ball = new GameObject("ball");
		ball.transform.position = new Vector3(1, 2, 0);
		var star = new GameObject("star");
		star.transform.parent = ball.transform;
		star.AddComponent<AddStar>();
		var loose = new GameObject("loose star").AddComponent<AddStar>();
		loose.transform.position = new Vector3(1, 1, 1);
		// The main camera sits at the origin; size 5 on the 480 by 800 screen gives half extents
		// of 3 by 5, putting the ball at (1, 2) on screen at 240 + 80 and 400 + 160.
		Frames(1);
		Near(new Vector3(102, 4, 0), star.transform.position);   // screen (320, 560) seen by a camera twice as wide
		Near(new Vector3(1, 1, 1), loose.transform.position);    // no parent: stays
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BackgroundScaler_FillsTheScreenWidthKeepingItsAspect()
	{
		var root = new GameObject("UI Root").AddComponent<UIRoot>();
		root.manualHeight = 720;
		var bg = Inactive("Background");
		bg.transform.localScale = new Vector3(2, 1, 1);
		Add<BackgroundScaler>(bg, "uiRoot", root);
		bg.SetActive(true);
		Near(new Vector3(432, 216, 1), bg.transform.localScale, 0.01f);   // 720 * 480 / 800 wide
	}

	[Fact]
	public void CameraSizeFixer_KeepsTheVisibleWidthOnEveryScreen()
	{
		foreach (var width in new[] { 480, 600 })
		{
			Engine.SetScreen(width, 800);
			var go = Inactive("Main Camera");
			var cam = go.AddComponent<Camera>();
			Add<CameraSizeFixer>(go, "baseScreenWidth", 480.0, "baseScreenHeight", 800.0, "baseCameraSize", 10.0);
			go.SetActive(true);
			// For 600 wide the size must be 8, as 8 * 600 / 800 is 6.
			Assert.Equal(6f, cam.orthographicSize * width / 800f, 3);    // half width 10 * 480 / 800
			if (width == 480) Assert.Equal(10f, cam.orthographicSize, 3);   // the base screen gets the base size
		}
	}

	[Fact]
	public void Rotater_TurnsAtItsSpeedPerSecond()
	{
		var r = Add<Rotater>(new GameObject("Halo"), "rotateEuler", new Vector3(0, 0, 90));
		var x = Add<Rotater>(new GameObject("Wheel"), "rotateEuler", new Vector3(90, 0, 0));
		// Sixty frames of 1/60 s make one second, so 90 degrees about z.
		Frames(60);
		Near(new Vector3(0, 0, 90), r.transform.localEulerAngles, 0.05f);
		// At 180 degrees about x, Euler angles can come back in another form, so the rotated up
		// vector is checked instead.
		Frames(60);
		Near(-Vector3.up, x.transform.localRotation * Vector3.up, 0.01f);   // past 90 degrees on x, on round
	}

	[Fact]
	public void TweenResetter_PutsTweensBackToTheirStartWhenHidden()
	{
		var go = new GameObject("Button");
		var tween = go.AddComponent<TweenScale>();
		tween.from = Vector3.zero; tween.to = Vector3.one * 2; tween.duration = 1;
		go.AddComponent<TweenResetter>();
		Frames(30);
		go.SetActive(false);
		// Hiding stops the tween but leaves the scale where it was, 1 after thirty of sixty
		// frames.
		Assert.False(tween.enabled);
		Near(Vector3.one, go.transform.localScale);
		go.SetActive(true);
		tween.Play(true);
		Frames(1);
		Near(Vector3.one * (2f / 60), go.transform.localScale);   // from the start again, not from half way
	}

	[Fact]
	public void SampleInfo_DrawsItsPanelAndOpensTheLink()
	{
		new GameObject("Info").AddComponent<SampleInfo>();
		Frames(1);
		Assert.Equal(3, GUILayout.Drawn.Count);
		Assert.StartsWith("label: iTween can spin", GUILayout.Drawn[0]);
		Assert.Equal("button: http://itween.pixelplacement.com", GUILayout.Drawn[2]);
		// No click yet, so the button has returned false; GUILayout.Click makes it return true
		// once on the next pass.
		Assert.DoesNotContain("OpenURL", Out.ToString());
		GUILayout.Click("http://itween.pixelplacement.com");
		Frames(1);
		Assert.Contains("OpenURL: http://itween.pixelplacement.com", Out.ToString());
		Assert.Empty(Engine.Errors);
	}
}
