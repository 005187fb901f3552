// The engine's part that Unity's scene and prefab files would play: the NGUI screens under the UI root, and the UI prefabs.
using UnityEngine;

public static partial class SceneBuilder
{
	static UIController title, itemSelect, howTo, sns, fortune;
	static UIGooglePlus googlePlus;
	static UIGame game;
	static UIPauseMenu pause;
	static UIRegisterRanking register;
	static UISprite fade;
	static GameObject result;

	// Screens (positions in UI pixels from the screen centre); every screen but the title's background starts closed.
	static void BuildUI(GameObject ui)
	{
		var t = Screen(ui, "Title");
		Sprite(t, "Background", 0, 0, "bg_title");
		Label(t, "Label Title", 0, 220, "GAME_TITLE", false);
		Button(t, "Button Start", 0, 40, t, "OnPushStart", "btn_start", "GAMESTART");
		Button(t, "Button HowTo", 0, -60, t, "OnPushHowTo", "btn_howto", "HOWTO_TITLE");
		Button(t, "Button SNS", 0, -160, t, "OnPushSNS", "btn_share", "SNS_BUTTON");
		Button(t, "Button Fortune", -120, -280, t, "OnPushFortuneTelling", "btn_fortune");

		var s = Screen(ui, "Item Select");
		var w = Obj(s, "Window");
		Sprite(w, "Background", 0, 0, "bg_itemselect");
		Label(w, "Label Title", 0, 250, "ITEM_SELECT_TITLE");
		var items = new[] { "RemoveAllOfColor", "Bomb", "IncreaseTime", "IncreaseScore", "WildBall" };
		for (int i = 0; i < items.Length; i++) Button(w, "Button " + items[i], -180 + 90 * i, 120, s, "OnPush" + items[i], "bonus_" + items[i]);
		var slots = new UISprite[3];
		for (int i = 0; i < 3; i++) slots[i] = Button(w, "Item " + (i + 1), -120 + 120 * i, -20, s, "OnPushItem" + (i + 1), "no_bonus").GetComponent<UISprite>();
		var start = Button(w, "Button Start", 0, -180, s, "OnPushGameStart", "btn_start", "GAMESTART");
		var close = Button(w, "Button Close", 190, 250, s, "OnPushClose", "btn_close");
		itemSelect = Add<UIItemSelect>(s, "m_CloseButtonMessage", close.GetComponent<UIButtonMessage>(), "m_StartButton", start.GetComponent<UIButton>(),
			"m_ScaleObject", w, "currentBonusItems", slots);

		var h = Screen(ui, "HowTo");
		var grid = Add<UIGrid>(Obj(h, "Grid"), "cellWidth", 480f);
		var panel = Prefab("Prefabs/HowTo Panel", Root("HowTo Panel", UILayer));
		Add<UIPanel>(panel);
		Sprite(panel, "Sprite", 0, 0, "bg_howto00");
		Label(panel, "Label Title", 0, 330, "HOWTO_TITLE");
		Obj(panel, "PrevButtonLocator", -180, -330);
		Obj(panel, "NextButtonLocator", 180, -330);
		Button(panel, "Button Close", 190, 330, h, "Close", "btn_close");
		var icon = Prefab("Prefabs/Page Icon", Root("Page Icon", UILayer));
		icon.AddComponent(typeof(UIHowTo).Assembly.GetType("PageIcon"));
		Sprite(icon, "Sprite (icon_nowpage)", 0, 0, "icon_nowpage");
		Sprite(icon, "Sprite (icon_page)", 0, 0, "icon_page");
		howTo = Add<UIHowTo>(h, "m_HowToPanel_Prefab", panel, "m_HowToPanel_Prefab_Landscape", panel, "m_Grid", grid, "m_PageIcon", icon,
			"m_NextButton_Prefab", Prefab("Prefabs/Next Button", Buttonize(Root("Next Button", UILayer), null, "OnPushNextHowTo", "btn_next")),
			"m_PrevButton_Prefab", Prefab("Prefabs/Prev Button", Buttonize(Root("Prev Button", UILayer), null, "OnPushPrevHowTo", "btn_prev")));

		var n = Screen(ui, "SNS");
		w = Obj(n, "Window");
		Sprite(w, "Background", 0, 0, "bg_share");
		Label(w, "Label Title", 0, 150, "SNS_BUTTON");
		sns = Add<UISNS>(n, "m_ScaleObject", w, "m_TwitterButton", Button(w, "Button Twitter", -150, 0, n, "OnPushTwitter", "btn_twitter"),
			"m_FacebookButton", Button(w, "Button Facebook", -50, 0, n, "OnPushFacebook", "btn_facebook"),
			"m_LineButton", Button(w, "Button Line", 50, 0, n, "OnPushLine", "btn_line"),
			"m_GooglePlusButton", Button(w, "Button GooglePlus", 150, 0, n, "OnPushGooglePlus", "btn_googleplus"));
		Button(w, "Button Close", 0, -150, n, "OnPushClose", "btn_close");

		var gp = Screen(ui, "GooglePlus");
		Sprite(gp, "Background", 0, 0, "bg_googleplus");
		googlePlus = Add<UIGooglePlus>(gp, "m_SignInButton", Button(gp, "Button SignIn", 0, 150, gp, "OnPushSignIn", "btn_signin"),
			"m_ShareButton", Button(gp, "Button Share", 0, 50, gp, "OnPushShare", "btn_share", "SNS_BUTTON"),
			"m_SignOutButton", Button(gp, "Button SignOut", 0, -50, gp, "OnPushSignOut", "btn_signout"),
			"m_DisconnectButton", Button(gp, "Button Disconnect", 0, -150, gp, "OnPushDisconnect", "btn_disconnect"));
		Button(gp, "Button Close", 190, 250, gp, "OnPushClose", "btn_close");

		var f = Screen(ui, "Fortune Telling");
		fortune = Add<UIFortuneTelling>(f, "m_BackgroundSprite", Sprite(f, "Background", 0, 0, "bg_fortune"),
			"m_ToTitleButton", Button(f, "Button Title", -200, 360, f, "OnPushClose", "btn_title", "TO_TITLE").GetComponent<UIButton>());

		var p = Screen(ui, "Pause Menu");
		Sprite(p, "Background", 0, 0, "bg_pause");
		Button(p, "Button Resume", 0, 100, p, "OnPushClose", "btn_resume");
		Button(p, "Button Retry", 0, 0, p, "OnPushRetry", "btn_retry", "RETRY");
		Button(p, "Button Title", 0, -100, p, "OnPushReturnTitle", "btn_title", "TO_TITLE");
		pause = Add<UIPauseMenu>(p);

		var r = Screen(ui, "Register Ranking");
		Sprite(r, "Background", 0, 0, "bg_dialog");
		Label(r, "Label Caption", 0, 200, "REGISTER_RANKING_CAPTION");
		Label(r, "Label Description 1", 0, 140, "REGISTER_RANKING_DESCRIPTION_1");
		Label(r, "Label Description 2", 0, 110, "REGISTER_RANKING_DESCRIPTION_2");
		Label(r, "Label Name", 0, 40, "REGISTER_RANKING_INPUT_NAME");
		register = Add<UIRegisterRanking>(r, "m_NameInput", Add<UIInput>(Obj(r, "Input Name", 0, 0)));
		Button(r, "Button OK", -90, -120, r, "OnPushOK", "btn_ok", "BUTTON_OK");
		Button(r, "Button Cancel", 90, -120, r, "OnPushCancel", "btn_cancel", "BUTTON_CANCEL");

		// In-game UI: pause button, tutorial, ready and go (faded out by their tweens), and the combo text template.
		var g = Screen(ui, "Game");
		Button(g, "Button Pause", 200, 360, g, "OnPushPause", "btn_pause");
		var text = Sprite(g, "Tutorial Text", 0, -250, "text_tutorial", 0).gameObject;
		var ring = Sprite(g, "Tutorial Circle", 0, -80, "tutorial_circle", 0).gameObject;
		text.SetActive(false);
		ring.SetActive(false);
		var ready = Sprite(g, "Ready", 0, 0, "text_ready", 0).gameObject;
		var go = Sprite(g, "Go", 0, 0, "text_go", 0).gameObject;
		var combo = Obj(g, "Combo Count Text", 0, 0);
		Tween<TweenScale>(combo, 0.8f, Vector3.one * 0.5f, Vector3.one, true);
		Add<ComboCountText>(combo, "uiCamera", uiCamera, "comboSprite", Sprite(combo, "Combo", 0, 0, "text_combo01"),
			"comboCountSprite10", Sprite(combo, "Count 10", -60, 0, "text_combo_num0"), "comboCountSprite1", Sprite(combo, "Count 1", -30, 0, "text_combo_num0"));
		game = Add<UIGame>(g, "comboCountTextPrefab", combo,
			"tutorialTextIn", Tween<TweenAlpha>(text, 0.5f, 0f, 1f), "tutorialTextOut", Tween<TweenAlpha>(text, 0.5f, 1f, 0f),
			"circleTweenIn", Tween<TweenAlpha>(ring, 0.5f, 0f, 1f), "circleTweenOut", Tween<TweenAlpha>(ring, 0.5f, 1f, 0f),
			"readyTween", Tween<TweenAlpha>(ready, 1f, 1f, 0f), "goTween", Tween<TweenAlpha>(go, 0.8f, 1f, 0f));
		Add<TweenResetter>(text);
		Add<TweenResetter>(ring);

		title = Add<UITitle>(t, "m_ItemSelect", itemSelect, "m_HowTo", howTo, "m_SNS", sns, "m_FortuneTelling", fortune);
		fade = Sprite(ui, "Fade", 0, 0, "fade", 0);
		fade.gameObject.SetActive(false);
		BuildResult();
	}

	static GameObject Screen(GameObject ui, string name)
	{
		var g = Obj(ui, name);
		g.SetActive(false);
		return g;
	}

	// The result screen that UIManager adds under the UI root: every child path UIResultClear looks up.
	static void BuildResult()
	{
		result = Prefab("Prefabs/Result", Root("Result", UILayer));
		var b = Obj(result, "Panel Background");
		Sprite(b, "Sprite (bg_result)", 0, 0, "bg_result");
		Label(b, "Label", 0, 280, "GAME_CLEAR", false);
		Button(b, "Button SNS", 0, -300, null, null, "btn_share", "SNS_BUTTON");
		Label(Obj(result, "Panel Middle"), "Label Score", 0, 100);
		var s = Obj(result, "Panel Star");
		Sprite(s, "Left Sprite (icon_nostar)", -100, 200, "icon_nostar");
		Sprite(s, "Center Sprite (icon_nostar)", 0, 220, "icon_nostar");
		Sprite(s, "Right Sprite (icon_nostar)", 100, 200, "icon_nostar");
		Button(s, "Button StageSelect Icon", -120, -200, null, null, "btn_stageselect");
		Button(s, "Button Retry Icon", 0, -200, null, null, "btn_retry");
		Button(s, "Button Next Icon", 120, -200, null, null, "btn_next");
		var r = Obj(result, "Panel Rank");
		Sprite(r, "Sprite (bg_result_titlename)", 0, 20, "bg_result_titlename");
		Label(r, "Label Rank", 0, 20);
		var record = Sprite(r, "Sprite (new_record)", 150, 140, "icon_new_record");
		Button(r, "Button Title", -100, -200, null, null, "btn_title", "TO_TITLE");
		Button(r, "Button Retry", 100, -200, null, null, "btn_retry", "RETRY");
		Button(r, "Button Line", 0, -380, result, "OnPushSNS", "btn_line");
		Add<UIResultClear>(result, "m_HighScoreSprite", record);
	}
}
