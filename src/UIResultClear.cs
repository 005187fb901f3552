/*
 * Runs the screen shown after a stage ends. Awake finds child widgets by path and binds NGUI
 * button messages to this object's handlers. The game then calls SetScoreAndRank for a clear or
 * SetGameOver for a loss, and both go through ShowUI to switch panels on and off. On a clear, the
 * score goes to the ranking service when a user name is already saved. The retry, stage select and
 * title handlers first ask ShouldOpenRegisterRanking, which can open the name dialog once and hold
 * back the base navigation until that dialog's OK or Cancel runs.
 */
using UnityEngine;

public class UIResultClear : UIRetryMenuBase
{
    /// <summary>
    /// Chooses which widget set ShowUI turns on.
    /// </summary>
    enum Result : int
    {
        Clear = 0,
        GameOver,
    }

    /////////////////////////////////////////////////////////////////  Member Variable
    private const int MAX_STAR_NUM = 3;
    /// <summary>
    /// Read only by showDebugRank, which builds a RANK_ message key from it.
    /// </summary>
    int m_DebugRank = 0;

    private UILabel m_ScoreLabel = null;
    private GameObject m_ClearLabelGameObject = null;
    private GameObject m_PanelStar = null;
    private GameObject m_PanelRank = null;
    private UILabel m_RankLabel = null;
    /// <summary>
    /// Set in the inspector and may be null, so every use checks it before toggling.
    /// </summary>
    [SerializeField]UISprite m_HighScoreSprite = null;
    private GameObject m_rankBGSprite = null;
    private GameObject m_snsButton = null;



    /////////////////////////////////////////////////////////////////  Component
    private UISprite[] m_BlankStarSprite = new UISprite[MAX_STAR_NUM];






    /////////////////////////////////////////////////////////////////  ButtonMessage
    UIRetryMenuBase.ButtonCallbackInfo[] m_ButtonInfo = new ButtonCallbackInfo[]
    {
        new ButtonCallbackInfo("Panel Background/Button SNS", "OnPushSNS"),

        new ButtonCallbackInfo("Panel Star/Button StageSelect Icon", "OnPushStageSelect"),
        new ButtonCallbackInfo("Panel Star/Button Retry Icon", "OnPushRetry"),
        new ButtonCallbackInfo("Panel Star/Button Next Icon", "OnPushNext"),

        new ButtonCallbackInfo("Panel Rank/Button Title", "OnPushReturnTitle"),
        new ButtonCallbackInfo("Panel Rank/Button Retry", "OnPushRetry"),
    };

    void Awake()
    {
        Transform uit = this.transform;

        //	ボタン
        for (int i = 0; i < m_ButtonInfo.GetLength(0); ++i)
        {
            // The base skips any path it cannot find or that has no UIButtonMessage, so a missing
            // button just does nothing.
            AttachEventToButtonMessage(ref m_ButtonInfo[i]);
        }

        //------------------------------------------------
        //	プレイヤーの順位表示
        Transform panelRank = uit.FindChild("Panel Rank");
        if (panelRank != null)
        {
            // Panel Rank holds the rank label and its background, and both are looked up relative
            // to it.
            m_PanelRank = panelRank.gameObject;
            if (m_PanelRank != null)
            {
                Transform t1 = m_PanelRank.transform.FindChild("Label Rank");
                if (t1 != null)
                {
                    m_RankLabel = t1.gameObject.GetComponent<UILabel>();
                }
                Transform t2 = m_PanelRank.transform.FindChild("Sprite (bg_result_titlename)");
                if (t2 != null)
                {
                    m_rankBGSprite = t2.gameObject;
                }
            }
        }

        //	クリア時間
        Transform t = uit.FindChild("Panel Middle/Label Score");
        if (t != null)
        {
            m_ScoreLabel = t.gameObject.GetComponent<UILabel>();
        }

        //	「ステージ終了」ラベル
        t = uit.FindChild("Panel Background/Label");
        if (t != null)
        {
            m_ClearLabelGameObject = t.gameObject;
        }

        //	SNSボタン
        t = uit.FindChild("Panel Background/Button SNS");
        if (t != null)
        {
            m_snsButton = t.gameObject;
        }

        //-----------------------------------------------
        //	ランクスプライト
        System.Func<Transform, string, UISprite> action = delegate(Transform parent, string obj_name)
        {
            // Returns null for a missing parent or child instead of throwing, so a missing star
            // sprite only leaves its slot empty.
            if (parent == null)
                return null;

            Transform _t = parent.FindChild(obj_name);
            if (_t == null)
                return null;

            return _t.gameObject.GetComponent<UISprite>();
        };

        t = uit.FindChild("Panel Star");
        if (t != null)
        {
            m_PanelStar = t.gameObject;

            // The slot order left, center, right follows the star order on screen.
            m_BlankStarSprite[0] = action(t, "Left Sprite (icon_nostar)");
            m_BlankStarSprite[1] = action(t, "Center Sprite (icon_nostar)");
            m_BlankStarSprite[2] = action(t, "Right Sprite (icon_nostar)");
        }


        //	Lineのインストールチェック	
        Transform t_ = this.transform.FindChild("Panel Rank/Button Line");
        if (t_ != null)
        {
            // The Line button is shown only when that package is installed on the device.
            NGUITools.SetActive(t_.gameObject, Native.checkInstallPackage("jp.naver.line.android"));
        }

    }

    // Use this for initialization
    void Start()
    {
        // 座標移動
        this.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        // Androidの場合は非表示
        if( Native.GetMarketType() == 1 )
        {
            // Start runs after Awake, so this hides the SNS button found there; ShowUI can still
            // toggle it later through m_snsButton.
            Transform snsBtn = this.transform.FindChild("Panel Background/Button SNS");

            if (snsBtn != null)
            {
                NGUITools.SetActive(snsBtn.gameObject, false);
            }
        }
    }

    new void OnGUI()
    {
    }

    void showDebugRank()
    {
        if (m_RankLabel != null)
        {
            // Example: m_DebugRank 2 gives the name RANK_2. Enum.Parse throws if Message.Game_msg
            // has no member with that name.
            Message.Game_msg key = (Message.Game_msg)System.Enum.Parse(typeof(Message.Game_msg), "RANK_" + m_DebugRank.ToString());
            m_RankLabel.text = App.UI.GetGameMessage(key);
        }
    }

    void OnPushSNS()
    {
        // In result mode the SNS menu builds its posts from ResultSec and ResultRank rather than
        // the general share text.
        App.UI.SNSMenu.ResultMode = true;

        App.UI.SNSMenu.ResultRank = m_RankLabel.text;
        App.UI.SNSMenu.ResultSec = m_ScoreLabel.text;

        // For every language but index 0, String.Replace removes each occurrence of the UNIT text.
        // For example, the score text 45.20 followed by the unit becomes just 45.20.
        if (Property.LanguageIndex != 0)
        {
            // 日本語以外の場合は秒を表示しないようにする
            App.UI.SNSMenu.ResultSec = m_ScoreLabel.text.Replace(App.UI.GetCommonMessage(Message.Common_msg.UNIT), string.Empty);
        }

        App.UI.SNSMenu.Open();
    }

    /**
     * 次のステージへ移行するボタン
     */
    void OnPushNext()
    {
        // Order: request message, 1.0 second fade-out, then the complete message and a fade-in
        // whose callback sends the fade-in message. ButtonLock is cleared when the fade-out ends,
        // not when the fade-in ends.
        OnButtonPush(
            delegate
            {
                App.GameControl.SendMessage("OnRequestNextStageFadeStart");
                App.UI.FadeOut(
                    delegate
                    {
                        App.GameControl.SendMessage("OnCompleteNextStageFadeOut");
                        App.UI.FadeIn(
                            delegate
                            {
                                App.GameControl.SendMessage("OnCompleteNextStageFadeIn");
                            });
                        ButtonLock = false;
                    }, 1.0f);
            }
        );
    }

    public override void Close()
    {
        base.Close();
        // Destroying the GameObject after base.Close means each result screen instance is used
        // only once.
        Destroy(this.gameObject);
    }

   
    /// <summary>
    /// Entry point for a cleared stage. score and rank are shown as given, and isHighScore switches
    /// the high score badge.
    /// </summary>
    public void SetScoreAndRank(string score, string rank, bool isHighScore = false)
    {
        // ShowUI must run first so the labels are active before their text is set.
        ShowUI(Result.Clear);

        m_ScoreLabel.text = score;
        m_RankLabel.text = rank;

        // ユーザーネームが登録されてたら、スコアをランキングサーバーに登録する
        if (string.IsNullOrEmpty(SaveData.SystemSaveData.UserName) == false)
        {
            // The game controller prepares the ranking payload first. Its stored point is then
            // checked against ERROR_SCORE before anything is sent.
            App.GameControl.SendMessage("OnRequestCreateRankingSendData");

            if (SaveData.SystemSaveData.CurrentRankingPoint != RankingController.ERROR_SCORE)
            {
                App.Ranking.sendData();
            }
        }

        // Set after ShowUI because the Clear branch leaves the high score sprite alone.
        if (m_HighScoreSprite != null) NGUITools.SetActive(m_HighScoreSprite.gameObject, isHighScore);
    }
    
    /// <summary>
    /// Panel Star is always hidden and Panel Rank always shown, so only the Panel Rank buttons can
    /// be pressed after this runs.
    /// </summary>
    private void ShowUI(Result result)
    {
        NGUITools.SetActive(m_PanelRank, true);
        NGUITools.SetActive(m_PanelStar, false);

        switch (result)
        {
            // Game over hides the time, rank, clear label, SNS button and badge, which leaves only
            // the title and retry buttons.
            case Result.GameOver:
                NGUITools.SetActive(m_rankBGSprite, false);
                NGUITools.SetActive(m_ScoreLabel.gameObject, false);
                NGUITools.SetActive(m_ClearLabelGameObject, false);
                NGUITools.SetActive(m_snsButton, false);
                NGUITools.SetActive(m_RankLabel.gameObject, false);
                if (m_HighScoreSprite != null) NGUITools.SetActive(m_HighScoreSprite.gameObject, false);
                break;
            case Result.Clear:
                NGUITools.SetActive(m_rankBGSprite, true);
                NGUITools.SetActive(m_ScoreLabel.gameObject, true);
                NGUITools.SetActive(m_ClearLabelGameObject, true);
                NGUITools.SetActive(m_snsButton, true);
                NGUITools.SetActive(m_RankLabel.gameObject, true);
                break;
        }
    }

    public void SetGameOver()
    {
        ShowUI(Result.GameOver);
    }

    protected override void OnPushReturnTitle()
    {
        if (ShouldOpenRegisterRanking())
        {
            // OK saves the entered name through OnPushRegisterUserNameOK and then runs the base
            // title transition.
            App.UI.RegisterRanking.SetActionPushOKButton((() => { 
                OnPushRegisterUserNameOK("OnRequestCreateRankingSendData", base.OnPushReturnTitle);  
            }));
            // Cancel calls this override again; RegisterFlag is now true, so the second call goes
            // straight to the base transition.
            App.UI.RegisterRanking.SetActionPushCancelButton(OnPushReturnTitle);
        }
        else
        {
            base.OnPushReturnTitle();
        }
    }

    protected override void OnPushStageSelect()
    {
        if (ShouldOpenRegisterRanking())
        {
            App.UI.RegisterRanking.SetActionPushOKButton((() =>
            {
                OnPushRegisterUserNameOK("OnRequestCreateRankingSendData", base.OnPushStageSelect);
            }));
            // Same deferral as the title button: Cancel re-enters and falls through to the base
            // stage select.
            App.UI.RegisterRanking.SetActionPushCancelButton(OnPushStageSelect);
        }
        else
        {
            base.OnPushStageSelect();
        }
    }

    protected override void OnPushRetry()
    {
        if (ShouldOpenRegisterRanking())
        {
            App.UI.RegisterRanking.SetActionPushOKButton((() =>
            {
                OnPushRegisterUserNameOK("OnRequestCreateRankingSendData", base.OnPushRetry);
            }));
            // Same deferral for retry: Cancel re-enters, and because RegisterFlag is now set it
            // goes on to the base retry.
            App.UI.RegisterRanking.SetActionPushCancelButton(OnPushRetry);
        }
        else
        {
            base.OnPushRetry();
        }
    }

    /// <summary>
    /// func_name is sent to the game controller to rebuild the ranking data with the new name. The
    /// score is sent only when the point is not ERROR_SCORE, and action then runs the deferred
    /// navigation.
    /// </summary>
    private void OnPushRegisterUserNameOK(string func_name, System.Action action)
    {
        App.GameControl.SendMessage(func_name);

        if (SaveData.SystemSaveData.CurrentRankingPoint != RankingController.ERROR_SCORE)
        {
            App.Ranking.sendData();
        }

        action();
    }

    /// <summary>
    /// Returns true only on the first call for which RegisterFlag is unset and no user name is
    /// saved. In that case it has already opened the name dialog.
    /// </summary>
    private bool ShouldOpenRegisterRanking()
    {
        if (SaveData.SystemSaveData.RegisterFlag == true)
        {
            return false;
        }

        // The flag is set before the name is checked, so the dialog is offered at most once even
        // when a name already exists.
        SaveData.SystemSaveData.RegisterFlag = true;

        if(string.IsNullOrEmpty(SaveData.SystemSaveData.UserName))
        {
            App.UI.RegisterRanking.Open();
            // The base OnButtonPush has not run yet, so ButtonLock is released to let the dialog's
            // callbacks start the navigation later.
            ButtonLock = false;
            return true;
        }

        return false;
    }
}
