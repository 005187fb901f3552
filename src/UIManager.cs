/*
 * Holds the scene's UI screens and is the entry point for localized text, the full-screen fade,
 * result screens and sharing. Message tables are loaded from tab-separated Resources text on first
 * lookup and indexed by Property.LanguageIndex. The fade is one shared state that Update advances,
 * so a new fade replaces the old one and its callback. The callback runs after that state is
 * cleared, so it may start another fade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI 画面・メッセージ・フェードの管理
/// </summary>
public class UIManager : MonoBehaviour
{
	[SerializeField]
	UIGame				m_Game = null;
	[SerializeField]
	UIPauseMenu			m_PauseMenu = null;
	[SerializeField]
	UISNS				m_SNSMenu = null;
	[SerializeField]
	UIGooglePlus		m_GooglePlus = null;
	[SerializeField]
	UIRegisterRanking	m_RegisterRanking = null;

	[SerializeField]
	GameObject	m_ResultPrefab = null;	// リザルト画面（UIResultClear）
	[SerializeField]
	Transform	m_ResultParent = null;	// リザルト画面を置く UI ルート
	[SerializeField]
	UISprite	m_FadeSprite = null;	// 全画面フェード
	[SerializeField]
	Camera		m_UICamera = null;

	const string COMMON_MESSAGE_PATH = "Message/common";
	const string GAME_MESSAGE_PATH = "Message/game";

	// キー名 → 言語ごとの文言
	Dictionary<string, string[]>	m_CommonMessages;
	Dictionary<string, string[]>	m_GameMessages;

	bool	m_Fading = false;
	float	m_FadeFrom;
	float	m_FadeTo;
	float	m_FadeTime;
	float	m_FadeElapsed;
	Action	m_FadeFinished;

	public UIGame Game						{ get { return m_Game; } }
	public UIPauseMenu PauseMenu			{ get { return m_PauseMenu; } }
	public UISNS SNSMenu					{ get { return m_SNSMenu; } }
	public UIGooglePlus GooglePlus			{ get { return m_GooglePlus; } }
	public UIRegisterRanking RegisterRanking { get { return m_RegisterRanking; } }

	#region メッセージ

	public string GetCommonMessage(Message.Common_msg id)
	{
		// The table is passed by ref so the first lookup can fill the cache field.
		return GetMessage(ref m_CommonMessages, COMMON_MESSAGE_PATH, id.ToString());
	}

	public string GetGameMessage(Message.Game_msg id)
	{
		return GetMessage(ref m_GameMessages, GAME_MESSAGE_PATH, id.ToString());
	}

	string GetMessage(ref Dictionary<string, string[]> table, string path, string key)
	{
		if (table == null)
		{
			table = LoadMessages(path);
		}

		string[] texts;
		// A missing key or language column gives an empty string. For example, a line with only a
		// Japanese column gives empty text when LanguageIndex is 1.
		if (table.TryGetValue(key, out texts) && Property.LanguageIndex < texts.Length)
		{
			return texts[Property.LanguageIndex];
		}
		return string.Empty;
	}

	// 1行1キー: キー名 TAB 日本語 TAB 英語（\n は改行）
	static Dictionary<string, string[]> LoadMessages(string path)
	{
		var table = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Message table not found: " + path);
			return table;
		}

		foreach (string line in asset.text.Split('\n'))
		{
			string[] columns = line.TrimEnd('\r').Split('\t');
			// Lines without a tab, such as blank ones, are skipped. When a key repeats, the later
			// line wins.
			if (columns.Length < 2)
			{
				continue;
			}
			string[] texts = new string[columns.Length - 1];
			for (int i = 0; i < texts.Length; ++i)
			{
				// The two characters backslash and n in the file become a real line break.
				texts[i] = columns[i + 1].Replace("\\n", "\n");
			}
			table[columns[0]] = texts;
		}
		return table;
	}

	#endregion

	#region フェード

	public void FadeOut(Action onFinished, float time)
	{
		StartFade(1.0f, time, onFinished);
	}

	public void FadeIn(Action onFinished, float time = 1.0f)
	{
		StartFade(0.0f, time, onFinished);
	}

	/// <summary>
	/// フェードを止めて指定の濃さにする
	/// </summary>
	public void DispFade(float alpha)
	{
		m_Fading = false;
		m_FadeFinished = null;
		SetFadeAlpha(alpha);
	}

	void StartFade(float to, float time, Action onFinished)
	{
		// A new fade starts from the current alpha, so an interrupted fade-out reverses smoothly
		// from where it stopped.
		m_FadeFrom = m_FadeSprite.alpha;
		m_FadeTo = to;
		m_FadeTime = time;
		m_FadeElapsed = 0.0f;
		m_FadeFinished = onFinished;
		m_Fading = true;
		SetFadeAlpha(m_FadeFrom);
	}

	void SetFadeAlpha(float alpha)
	{
		m_FadeSprite.alpha = alpha;
		// The sprite's object is deactivated while it is fully transparent and active at any
		// higher alpha.
		NGUITools.SetActive(m_FadeSprite.gameObject, alpha > 0.0f);
	}

	void Update()
	{
		if (m_Fading == false)
		{
			return;
		}

		m_FadeElapsed += Time.deltaTime;
		// A zero or negative time jumps to the target on the next Update. Otherwise, with a time
		// of 0.5, a fade from 0 to 1 is at 0.5 after 0.25 seconds.
		float t = (m_FadeTime > 0.0f) ? Mathf.Clamp01(m_FadeElapsed / m_FadeTime) : 1.0f;
		SetFadeAlpha(Mathf.Lerp(m_FadeFrom, m_FadeTo, t));
		if (t < 1.0f)
		{
			return;
		}

		// コールバック内で次のフェードを始められるよう先に終了させる
		m_Fading = false;
		Action finished = m_FadeFinished;
		m_FadeFinished = null;
		Finish(finished);
	}

	#endregion

	#region リザルト

	public void CreateResult(string score, string rank, bool isHighScore)
	{
		CreateResultScreen().SetScoreAndRank(score, rank, isHighScore);
	}

	public void CreateGameOverResult()
	{
		CreateResultScreen().SetGameOver();
	}

	UIResultClear CreateResultScreen()
	{
		// Each call instantiates a new result screen under m_ResultParent.
		GameObject go = NGUITools.AddChild(m_ResultParent.gameObject, m_ResultPrefab);
		UIResultClear result = go.GetComponent<UIResultClear>();
		result.Open();
		return result;
	}

	#endregion

	/// <summary>
	/// 占いが終わったら UI カメラを戻す
	/// </summary>
	public void SetUICameraFortuneEnd(bool end)
	{
		m_UICamera.enabled = end;
	}

	#region シェア

	public void PostTwitter(string message, Action onFinished)
	{
		Native.postTwitter(message);
		// onFinished runs as soon as the message has been handed to Native.
		Finish(onFinished);
	}

	public void PostLine(string message, Action onFinished)
	{
		Native.postLine(message);
		Finish(onFinished);
	}

	public void PostGooglePlus(string message)
	{
		Native.postGooglePlus(message);
	}

	static void Finish(Action onFinished)
	{
		if (onFinished != null)
		{
			onFinished();
		}
	}

	#endregion
}
