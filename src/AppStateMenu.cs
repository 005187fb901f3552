using UnityEngine;

/// <summary>
/// タイトルメニュー
/// </summary>
public class AppStateMenu : State<ApplicationManager>
{
	[SerializeField]
	UIController	m_Title = null;			// タイトル画面

	[SerializeField]
	UIController[]	m_MenuScreens = null;	// タイトルから開く画面（アイテム選択・遊び方・シェア・占い）

	public override void OnEnter()
	{
		string bgm = App.GameControl.MenuBGM_Key;
		if (string.IsNullOrEmpty(bgm) == false)
		{
			App.Sound.PlayBGM(bgm, 1.0f, SoundManager.SOUND_KIND.BGM_00);
		}

		// リザルトから開いたシェアを通常に戻す
		App.UI.SNSMenu.ResultMode = false;

		m_Title.Open();
	}

	public override void OnExit()
	{
		m_Title.Close();

		foreach (UIController screen in m_MenuScreens)
		{
			if (screen != null && screen.gameObject.activeSelf)
			{
				screen.Close();
			}
		}
	}
}
