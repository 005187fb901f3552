/*
 * Runs the share popup. Open scales it up and shows only the share buttons the device supports.
 * Each share button asks the game controller to build the post text, using the stored result time
 * and rank when ResultMode is set, and then hands that text to a native post call. Google+ first
 * signs in when needed, and the sign-in callbacks finish the same open-or-share choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISNS : UIController {

	/// <summary>
	/// m_ScaleObject is the root that the open and close tweens scale.
	/// </summary>
	[SerializeField]
	private GameObject m_ScaleObject	= null;
	[SerializeField]
	private GameObject m_TwitterButton	= null;
	[SerializeField]
	private GameObject m_LineButton		= null;
	[SerializeField]
	private GameObject m_FacebookButton	= null;
	[SerializeField]
	private GameObject m_GooglePlusButton	= null;

	// リザルト専用処理かどうか
	private bool		m_ResultMode	= false;
	// リザルトの秒数
	private string		m_ResultSec		= string.Empty;
	// リザルトの順位
	private string		m_ResultRank	= string.Empty;

	// Use this for initialization
	void Start () {
		// The Facebook link title and URL are filled from game messages once, at start; the share
		// handler later reads the same FacebookInfo.
		GameControllerBase.FacebookInfo facebook_info = App.GameControl.Facebook;
		facebook_info.LinkName = App.UI.GetGameMessage( Message.Game_msg.GAME_TITLE );
		facebook_info.LinkURL = App.UI.GetGameMessage( Message.Game_msg.ANDROID_URL );
	}

	public override void Open()
	{
		base.Open();

		// The popup starts at 0.1 scale and grows to full size over 0.3 seconds in local space.
		m_ScaleObject.transform.localScale = new Vector3( 0.1f, 0.1f, 1.0f );
		iTween.ScaleTo(
			m_ScaleObject,
			iTween.Hash("x", 1.0f,
						"y", 1.0f,
						"time", 0.3f,
						"islocal", true
						)
			);

		CheckSNSButton();
	}

	public override void Close()
	{
		// ButtonLock is cleared before base.Close so the popup takes input when it is opened
		// again.
		ButtonLock = false;
		base.Close();
	}

	// インストールされているかどうかを確認して、ボタンの表示／非表示をコントロール
	private void CheckSNSButton()
	{
		bool	enable = true;

		// Lineがインストールされているなら表示
		enable = Native.checkInstallPackage( "jp.naver.line.android" );
		// The Line button is shown only when the Line package is installed.
		NGUITools.SetActive( m_LineButton, Native.checkInstallPackage( "jp.naver.line.android" ) );

		// Converdeプラグイン内で、not supported を返すようになったのでGooglePlusボタンは非表示
		enable = Native.isEnableGooglePlus();
		// The Google+ button is always hidden, whatever isEnableGooglePlus returns.
		NGUITools.SetActive( m_GooglePlusButton, false );
	}

	// UIを閉じる
	private void OnPushClose()
	{
		// The popup shrinks back to 0.1 scale, then iTween calls Close on this GameObject when the
		// tween ends.
		OnButtonPush( delegate
        {
            iTween.ScaleTo(
                m_ScaleObject,
                iTween.Hash("x", 0.1f,
                            "y", 0.1f,
                            "time", 0.3f,
                            "islocal", true,
                            "oncomplete", "Close",
                            "oncompletetarget", this.gameObject )
                );
        } );
	}

	/**
	 * Facebookシェアボタンが押されたときに呼ばれる
	 */
	private void OnPushFacebook()
	{
		Native.SNSTrackPageView ("/facebook");
		// In result mode the controller receives the time and rank dictionary so it can build
		// result-specific text before Native.postFacebook reads FacebookInfo.
		if( m_ResultMode )
		{
			App.GameControl.SendMessage("OnRequestCreateResultFacebookInfo", ResultDictionary() );
		}
		else
		{
			App.GameControl.SendMessage("OnRequestCreateFacebookInfo");
		}

        GameControllerBase.FacebookInfo facebook_info = App.GameControl.Facebook;
        Native.postFacebook(facebook_info.LinkURL, facebook_info.LinkName, facebook_info.Description, facebook_info.PictureURL);
	}


	/**
	 * Twitterシェアボタンが押されたときに呼ばれる
	 */
	private void OnPushTwitter()
	{
		Native.SNSTrackPageView ("/twitter");
		if( m_ResultMode )
		{
			App.GameControl.SendMessage("OnRequestCreateResultTwitterMessage", ResultDictionary() );
		}
		else
		{
			App.GameControl.SendMessage("OnRequestCreateTwitterMessage");
		}

		// The message is built before OnButtonPush, so the post reads TwitterMessage after the
		// controller has filled it. ButtonLock is then released straight away.
		OnButtonPush( delegate() {
			App.UI.PostTwitter( App.GameControl.TwitterMessage, null );
		} );
		ButtonLock = false;
    }

	/**
	 * Lineシェアボタンが押されたときに呼ばれる
	 */
	private void OnPushLine()
	{
		Native.SNSTrackPageView ("/line");
		if( m_ResultMode )
		{
			App.GameControl.SendMessage("OnRequestCreateResultLineMessage", ResultDictionary() );
		}
		else
		{
			App.GameControl.SendMessage("OnRequestCreateLineMessage");
		}
		
		OnButtonPush( delegate() {
			App.UI.PostLine( App.GameControl.LineMessage, null );
		} );
		// As with Twitter, ButtonLock is released right after the post is queued.
		ButtonLock = false;
	}

	/**
	 * GooglePlusシェアボタンが押されたときに呼ばれる
	 */
	private void OnPushGooglePlus()
	{
		// ResultMode is copied first so the Google+ UI handles the share the same way after a
		// later sign-in.
		App.UI.GooglePlus.ResultMode = m_ResultMode;
		if( !Native.isConnectedGooglePlus() )
		{
			Native.signInGooglePlus();
		}
        else if( !m_ResultMode )
		{
			App.UI.GooglePlus.Open();
		}
        else
        {
        	App.UI.GooglePlus.OnPushShare( ResultDictionary() );
        }
	}
						   
	private void OnFailedSigninGooglePlus()
	{
		ButtonLock = false;
	}

	/// <summary>
	/// Repeats the open-or-share choice made in OnPushGooglePlus, now that sign-in has succeeded.
	/// </summary>
	private void OnSuccessSigninGooglePlus()
	{
		ButtonLock = false;
		if( !m_ResultMode )
		{
			App.UI.GooglePlus.Open();
		}
		else
		{
			App.UI.GooglePlus.OnPushShare( ResultDictionary() );
		}
	}


	//////////////////////////////////////////////
	public bool	ResultMode
	{
		get { return m_ResultMode; }
		set { m_ResultMode = value; }
	}
	
	public string		ResultSec
	{
		get { return m_ResultSec; }
		set { m_ResultSec = value; }
	}
	
	public string		ResultRank
	{
		get { return m_ResultRank; }
		set { m_ResultRank = value; }
	}

	/// <summary>
	/// Hands the stored time and rank strings to the game controller, which builds the dictionary.
	/// </summary>
	private Dictionary<string,string>	ResultDictionary(){ return App.GameControl.ResultDictionary( m_ResultSec, m_ResultRank ); }
}
