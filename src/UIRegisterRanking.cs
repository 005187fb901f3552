/*
 * Name entry for the ranking. OK saves the trimmed name to SaveData, and Cancel saves nothing.
 * Either one clears both stored callbacks and closes the panel before running the chosen callback.
 */
using System;
using UnityEngine;

/// <summary>
/// ランキング用の名前登録
/// </summary>
public class UIRegisterRanking : UIController
{
	[SerializeField]
	UIInput	m_NameInput = null;

	Action	m_OKAction;
	Action	m_CancelAction;

	public void SetActionPushOKButton(Action action)
	{
		m_OKAction = action;
	}

	public void SetActionPushCancelButton(Action action)
	{
		m_CancelAction = action;
	}

	// OKボタンに呼ばれる（名前が空なら閉じない）
	void OnPushOK()
	{
		// Null text counts as empty, and input of only spaces trims to nothing, so the panel stays
		// open.
		string name = (m_NameInput.text ?? string.Empty).Trim();
		if (name.Length == 0)
		{
			return;
		}

		SaveData.SystemSaveData.UserName = name;
		Finish(m_OKAction);
	}

	// キャンセルボタンに呼ばれる
	void OnPushCancel()
	{
		Finish(m_CancelAction);
	}

	void Finish(Action action)
	{
		m_OKAction = null;
		m_CancelAction = null;
		Close();
		if (action != null)
		{
			action();
		}
	}
}
