/*
 * Pause menu whose close button shuts it and then messages GameControl to resume, through the base
 * class's OnButtonPush.
 */
using UnityEngine;

/// <summary>
/// ポーズメニュー（リトライ・タイトルへは基底クラス）
/// </summary>
public class UIPauseMenu : UIRetryMenuBase
{
	// 閉じるボタンに呼ばれる
	void OnPushClose()
	{
		OnButtonPush(
			delegate
			{
				Close();
				// ゲームを再開させる
				App.GameControl.SendMessage("OnRequestClosePauseMenu");
			}
		);
	}
}
