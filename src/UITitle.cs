/*
 * Title screen whose buttons open the item select, how-to, share and fortune-telling panels. Only
 * fortune telling closes the title first; the others open over it.
 */
using UnityEngine;

/// <summary>
/// タイトル画面（ボタンからアイテム選択・遊び方・シェア・占いを開く）
/// </summary>
public class UITitle : UIController
{
	[SerializeField]
	UIController	m_ItemSelect = null;
	[SerializeField]
	UIController	m_HowTo = null;
	[SerializeField]
	UIController	m_SNS = null;
	[SerializeField]
	UIController	m_FortuneTelling = null;

	void OnPushStart()
	{
		m_ItemSelect.Open();
	}

	void OnPushHowTo()
	{
		m_HowTo.Open();
	}

	void OnPushSNS()
	{
		m_SNS.Open();
	}

	// 占いは全画面（閉じるとメニューに戻る）
	void OnPushFortuneTelling()
	{
		Close();
		m_FortuneTelling.Open();
	}
}
