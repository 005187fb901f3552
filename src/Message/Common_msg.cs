/*
 * Keys for shared localized texts such as titles, menus, ranking dialogs and buttons. Values are
 * implicit from 0, so inserting a key mid-list renumbers every key after it.
 */
namespace Message
{
	public enum Common_msg
	{
		GAMESTART,				//タイトル
		STAGECLEAR,				//ステージクリア
		RECOMMENDAPP,			//おすすめゲーム
		HOWTO_TITLE,			//遊び方
		MENU,					//メニューに戻る
		RETRY,					//この戦場で再戦する
		STAGESELECT,			//戦場選択
		TO_TITLE,			//タイトルへ
		
		/// <summary>
		/// Ranking labels start at 8, after the eight menu keys numbered 0 to 7.
		/// </summary>
		RANKING_RANK,          //でNO.1
		RANKING_TOPRANK,       //最強の戦士
		RANKING_WEEKLY,        //週間ベストランキング
		BUTTONRANKING_REQ_TEXT,//ランキング
		UI_RANKPOINT,          //ランクゲージ
		
		/// <summary>
		/// The dialog and registration keys run from 13 to 33, and the landscape variants are
		/// separate keys beside their plain ones.
		/// </summary>
		RANKING_USER_NAME_ERROR_TITLE,  	//ランキング登録できませんでした
		RANKING_USER_NAME_ERROR_MESSAGE,	//入力された名前に
		RANKING_USER_NAME_ERROR_BUTTONCAPTION,	//入力に戻る
		RANKING_NETWORK_ERROR_TITLE,      	//ランキング登録できませんでした
		RANKING_NETWORK_ERROR_MESSAGE,    	//ネットワークエラー
		RANKING,            //ランキング
		BEST_SCORE,         //ベストスコア
		RANK,               //順位
		PEOPLE,             //人
		UNIT,               //体
		NAME,               //名前
		BUTTON_OK,          //OK
		BUTTON_CANCEL,      //戻る(CANCEL)
		REGISTER_RANKING_CAPTION,     //ランキングを登録しますか？
		REGISTER_RANKING_INPUT_NAME,  //名前を入力してください
		REGISTER_RANKING_DESCRIPTION_1,  //これからあなたの戦績をランキングに
		REGISTER_RANKING_DESCRIPTION_2,  //登録します。
		ALERT_RANKING_NAME,  //入力された名前に、制限文字が含まれています。
		REGISTER_RANKING_INPUT_NAME_LANDSCAPE,  //名前を入力してください
		REGISTER_RANKING_DESCRIPTION_1_LANDSCAPE,  //これからあなたの戦績をランキングに
		ALERT_RANKING_NAME_LANDSCAPE,  //入力された名前に、制限文字が含まれています。
		
		RANKING_OUT_OF_RANK,	//ランク外

		WEBVIEW_BACK,	//戻る
		SNS_BUTTON,  //SNSボタン
		PRIVACY_POLICY,  //プライバシーポリシーボタン
		LINE_FEED,		//改行
		
		ITEM_SELECT_TITLE,//アイテム選択
		
		/// <summary>
		/// MAX_NUM equals the key count, here 40, since ITEM_SELECT_TITLE is 39.
		/// </summary>
		MAX_NUM,
	}
}
