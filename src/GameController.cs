/*
 * Game-specific subclass of GameControllerBase that registers itself as the base instance on Awake
 * and fills in the base class's request hooks. The ranking hooks turn the locally saved float high
 * score into an integer for sending, then back into a display string with one decimal and a unit.
 * The share hooks build Twitter, LINE, Google+ and Facebook texts from localized messages. The
 * result variants of those texts use a score/rank dictionary made by ResultDictionary. The
 * pause-close and retry hooks forward only when the current state is an AppStateGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム固有の定数、データを扱う
/// </summary>
public class GameController : GameControllerBase
{
    #region Resultに使うKey定数

    /// <summary>
    /// ResultDictionary and CreateResultMessage both use these keys, and the lookups throw if the
    /// two sides disagree.
    /// </summary>
    private static string SCORE_KEY = "score";  // スコアを格納するCONST
    private static string RANK_KEY  = "rank";   // ランクを格納するCONST

    #endregion

	private List<Item.Type> bonusItems;

    /// <summary>
    /// ボーナスアイテム一覧
    /// </summary>
    public List<Item.Type> BonusItems
    {
        get { return bonusItems; }
        // The field stays null until the first assignment; assigning null stores a new empty list
        // instead, so after any set the getter does not return null.
        set { bonusItems = value ?? new List<Item.Type>(); }
    }

    private void Awake()
    {
        // Set in Awake so that other objects' Start methods can already reach this instance
        // through BaseInstance.
        GameControllerBase.BaseInstance = this;
    }

    // Use this for initialization
    void Start () { }

    /// <summary>
    /// InstantShareに渡すメッセージの調整
    /// </summary>
    public void SetFaceBookData()
    {
        // Both Facebook link fields come from localized game messages.
        Facebook.LinkName = App.UI.GetGameMessage(Message.Game_msg.GAME_TITLE);
        Facebook.LinkURL = App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
    }

    /// <summary>
    /// Web通信用ランキングデータを作成
    /// </summary>
    protected override void OnRequestCreateMyHighScore()
    {
        // The saved score goes through the same integer form that is sent, and only then is it
        // formatted for display.
        App.GameControl.RankingHighScore = this.OnRequestDecordRankingRecieveData(this.OnRequestEncordRankingSendData());
    }

    /// <summary>
    /// Web通信用ランキングデータをWebへ送信可能な形に変換して返却
    /// </summary>
    /// <returns>変換済みデータ</returns>
    protected override int OnRequestEncordRankingSendData()
    {
        float highScore = PlayerPrefs.GetFloat("HighScore", 999.9f); // 未プレイ状態の場合は、大きな値でスコアはリセットする
        // Scales to hundredths and truncates: 12.345 becomes 1234.
        return (int)(highScore * 100f);
    }

    /// <summary>
    /// Web通信から受け取ったランキングデータを加工して返却
    /// </summary>
    /// <param name="data">加工前ランキングデータ</param>
    /// <returns>加工後ランキングデータ</returns>
    protected override string OnRequestDecordRankingRecieveData(int data)
    {
        // Undoes the scaling and formats to one decimal before appending the localized unit: 1234
        // gives 12.3 plus the unit.
        return (data / 100f).ToString("0.0") + App.UI.GetCommonMessage(Message.Common_msg.UNIT);
    }

    /// <summary>
    /// SNSシェア用メッセージ（ツイッター）
    /// </summary>
    protected override void OnRequestCreateTwitterMessage()
    {
        // The share URL and the hashtag are split across lines by the LINE_FEED message, and the
        // result variant differs only in its opening text.
        m_TwitterMessage = App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG) + App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL)
                         + App.UI.GetCommonMessage(Message.Common_msg.LINE_FEED) + App.UI.GetGameMessage(Message.Game_msg.SNS_HASH_TAG);
    }

    /// <summary>
    /// SNSシェア用メッセージ（ツイッター・リザルト）
    /// </summary>
    protected override void OnRequestCreateResultTwitterMessage(Dictionary<string, string> resultDictionary)
    {
        m_TwitterMessage = CreateResultMessage(resultDictionary) + App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL)
                         + App.UI.GetCommonMessage(Message.Common_msg.LINE_FEED) + App.UI.GetGameMessage(Message.Game_msg.SNS_HASH_TAG);
    }

    /// <summary>
    /// SNSシェア用メッセージ（LINE）
    /// </summary>
    protected override void OnRequestCreateLineMessage()
    {
        // LINE and plain Google+ texts carry the message and URL but no hashtag.
        m_LineMessage = App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG) + App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
    }

    /// <summary>
    /// SNSシェア用メッセージ（LINE・リザルト）
    /// </summary>
    protected override void OnRequestCreateResultLineMessage(Dictionary<string, string> resultDictionary)
    {
        m_LineMessage = CreateResultMessage(resultDictionary) + App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
    }

    /// <summary>
    /// SNSシェア用メッセージ（GooglePlus）
    /// </summary>
    protected override void OnRequestCreateGooglePlusMessage()
    {
        m_GooglePlusMessage = App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG) + App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
    }

    /// <summary>
    /// SNSシェア用メッセージ（GooglePlus・リザルト）
    /// </summary>
    protected override void OnRequestCreateResultGooglePlusMessage(Dictionary<string, string> resultDictionary)
    {
        // The Google+ result text is the result message alone, with no URL or hashtag.
        m_GooglePlusMessage = CreateResultMessage(resultDictionary) + string.Empty;
    }

    /// <summary>
    /// FaceBookメッセージ
    /// </summary>
    protected override void OnRequestCreateFacebookInfo()
    {
        Facebook.Description = App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG);
    }

    /// <summary>
    /// FaceBookメッセージ（リザルト）
    /// </summary>
    protected override void OnRequestCreateResultFacebookInfo(Dictionary<string, string> resultDictionary)
    {
        // Only the description changes between plain and result shares, because SetFaceBookData
        // sets the link name and URL separately.
        Facebook.Description = CreateResultMessage(resultDictionary);
    }

    /// <summary>
    /// ポーズ画面を閉じる
    /// </summary>
    protected override void OnRequestClosePauseMenu()
    {
        // ゲーム中にしか出現しないので、そのハンドラを探して処理を行う
        // 直接ゲームを指定して処理する方法

        AppStateGame gameState = App.State.CurrentState as AppStateGame;

        // AppStateGame が見つかった場合
        if (gameState != null)
        {
            // ゲーム再開処理を行う
            gameState.OnResume();
        }
    }

    /// <summary>
    /// フェードアウト終了後のリトライ処理
    /// </summary>
    protected override void OnCompleteRetryFadeOut()
    {
        // ゲーム中にしか出現しないので、そのハンドラを探して処理を行う
        // 直接ゲームを指定して処理する方法

        AppStateGame gameState = App.State.CurrentState as AppStateGame;

        // ゲームで使用している場合
        if (gameState != null)
        {
            // リトライ処理を行う
            gameState.OnRetry();
        }
    }

    #region ゲーム固有メソッド

    /// <summary>
    /// リザルトで使用するDictionaryの取得
    /// </summary>
    /// <param name="score">スコア</param>
    /// <param name="rank">内容</param>
    /// <returns>取得した辞書</returns>
    public Dictionary<string, string> ResultDictionary(string score, string rank)
    {
        // Add throws on a repeated key, but the two keys are distinct constants, so a new
        // dictionary accepts both.
        Dictionary<string, string> Ret = new Dictionary<string, string>();
        Ret.Add(GameController.SCORE_KEY, score);
        Ret.Add(GameController.RANK_KEY, rank);
        return Ret;
    }
    
    /// <summary>
    /// リザルトで使用するメッセージ作成
    /// </summary>
    /// <param name="resultDictionary">結果を格納したDictionary</param>
    /// <returns>結果を表すメッセージ</returns>
    private string CreateResultMessage(Dictionary<string, string> resultDictionary)
    {
        // Interleaves three localized fragments with the score and rank; a dictionary missing
        // either key throws KeyNotFoundException.
        return      App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_00_MSG)
             + resultDictionary[GameController.SCORE_KEY]
             + App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_01_MSG)
             + resultDictionary[GameController.RANK_KEY]
             + App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_02_MSG);
    }

    #endregion
}
