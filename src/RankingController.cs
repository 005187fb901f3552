/*
 * Posts the player's name and current ranking point as a form to Property.ApiUrl from a coroutine.
 * A reply body that parses as an integer is taken as the player's place. On success it asks
 * GameControl by message to build the high score, then logs the place and RankingHighScore. A
 * network error or a non-numeric body only logs a warning.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ランキングサーバーへのスコア登録
/// </summary>
public class RankingController : MonoBehaviour
{
	/// <summary>
	/// 送信できるスコアが無い
	/// </summary>
	public const int ERROR_SCORE = -1;

	public void sendData()
	{
		StartCoroutine(_SendData(SaveData.SystemSaveData.UserName, SaveData.SystemSaveData.CurrentRankingPoint));
	}

	IEnumerator _SendData(string name, int score)
	{
		WWWForm form = new WWWForm();
		form.AddField("name", name);
		form.AddField("score", score);

		WWW www = new WWW(Property.ApiUrl, form);
		yield return www;

		int place;
		// The error is checked first, and the short-circuit means the body is parsed only when
		// there is no error. A body such as "12\n" trims to "12" and parses.
		if (string.IsNullOrEmpty(www.error) == false || int.TryParse(www.text.Trim(), out place) == false)
		{
			Debug.LogWarning(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE) + " " + www.error);
			yield break;
		}

		// 自分のベストスコアを表示用に作ってもらう
		App.GameControl.SendMessage("OnRequestCreateMyHighScore");

		// SendMessage runs the handler synchronously, so RankingHighScore is read after the
		// handler has run.
		Debug.Log(App.UI.GetCommonMessage(Message.Common_msg.RANKING) + " "
			+ App.UI.GetCommonMessage(Message.Common_msg.RANK) + ": " + place + " / "
			+ App.UI.GetCommonMessage(Message.Common_msg.BEST_SCORE) + ": " + App.GameControl.RankingHighScore);
	}
}
