using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームコントローラーの基底
/// メニュー・シェア・ランキングから SendMessage で要求を受ける
/// </summary>
public class GameControllerBase : MonoBehaviour
{
	/// <summary>
	/// Facebook 投稿内容
	/// </summary>
	public class FacebookInfo
	{
		public string LinkName		= string.Empty;
		public string LinkURL		= string.Empty;
		public string Description	= string.Empty;
		public string PictureURL	= "http://example.com/icon.png";
	}

	[SerializeField]
	bool	m_LandscapeMode = false;	// 横画面
	[SerializeField]
	int		m_HowToPanelNum = 1;		// 遊び方のページ数
	[SerializeField]
	string	m_MenuBGM_Key = "MENU";		// メニューのBGM

	protected string m_TwitterMessage		= string.Empty;
	protected string m_LineMessage			= string.Empty;
	protected string m_GooglePlusMessage	= string.Empty;

	FacebookInfo	m_Facebook = new FacebookInfo();
	string			m_RankingHighScore = string.Empty;

	public static GameControllerBase BaseInstance { get; set; }

	public bool LandscapeMode			{ get { return m_LandscapeMode; } }
	public int HowToPanelNum			{ get { return m_HowToPanelNum; } }
	public string MenuBGM_Key			{ get { return m_MenuBGM_Key; } }
	public FacebookInfo Facebook		{ get { return m_Facebook; } }
	public string TwitterMessage		{ get { return m_TwitterMessage; } }
	public string LineMessage			{ get { return m_LineMessage; } }
	public string GooglePlusMessage		{ get { return m_GooglePlusMessage; } }

	public string RankingHighScore
	{
		get { return m_RankingHighScore; }
		set { m_RankingHighScore = value; }
	}

	/// <summary>
	/// 送信するランキングデータを作成して保存
	/// </summary>
	void OnRequestCreateRankingSendData()
	{
		SaveData.SystemSaveData.CurrentRankingPoint = OnRequestEncordRankingSendData();
	}

	#region ランキング

	// 送信できるデータが無ければ ERROR_SCORE
	protected virtual int OnRequestEncordRankingSendData()
	{
		return RankingController.ERROR_SCORE;
	}

	protected virtual string OnRequestDecordRankingRecieveData(int data)
	{
		return data.ToString();
	}

	protected virtual void OnRequestCreateMyHighScore() {}

	#endregion

	#region シェア

	protected virtual void OnRequestCreateTwitterMessage() {}
	protected virtual void OnRequestCreateResultTwitterMessage(Dictionary<string, string> resultDictionary) {}
	protected virtual void OnRequestCreateLineMessage() {}
	protected virtual void OnRequestCreateResultLineMessage(Dictionary<string, string> resultDictionary) {}
	protected virtual void OnRequestCreateGooglePlusMessage() {}
	protected virtual void OnRequestCreateResultGooglePlusMessage(Dictionary<string, string> resultDictionary) {}
	protected virtual void OnRequestCreateFacebookInfo() {}
	protected virtual void OnRequestCreateResultFacebookInfo(Dictionary<string, string> resultDictionary) {}

	#endregion

	#region 画面遷移の通知

	protected virtual void OnRequestClosePauseMenu() {}
	protected virtual void OnRequestTitleFadeStart() {}
	protected virtual void OnCompleteTitleFadeOut() {}
	protected virtual void OnRequestStageSelectFadeStart() {}
	protected virtual void OnCompleteStageSelectFadeOut() {}
	protected virtual void OnRequestRetryFadeStart() {}
	protected virtual void OnCompleteRetryFadeOut() {}
	protected virtual void OnCompleteRetryFadeIn() {}
	protected virtual void OnRequestNextStageFadeStart() {}
	protected virtual void OnCompleteNextStageFadeOut() {}
	protected virtual void OnCompleteNextStageFadeIn() {}

	#endregion
}
