/*
 * Keys for game-specific texts, store and share messages, rank titles and end screens, numbered
 * from 0.
 */
namespace Message
{
	public enum Game_msg
	{
		GAME_TITLE,
		SNS_HASH_TAG,
		ANDROID_URL,
		APPSTORE_URL,
		COMMON_SNS_MSG,
		RESULT_SNS_00_MSG,
		RESULT_SNS_01_MSG,
		RESULT_SNS_02_MSG,
		
		/// <summary>
		/// RANK_0 to RANK_25 are consecutive, so RANK_5 = 8 + 5 = 13.
		/// </summary>
		RANK_0,
		RANK_1,
		RANK_2,
		RANK_3,
		RANK_4,
		RANK_5,
		RANK_6,
		RANK_7,
		RANK_8,
		RANK_9,
		RANK_10,
		RANK_11,
		RANK_12,
		RANK_13,
		RANK_14,
		RANK_15,
		RANK_16,
		RANK_17,
		RANK_18,
		RANK_19,
		RANK_20,
		RANK_21,
		RANK_22,
		RANK_23,
		RANK_24,
		RANK_25,

		GAME_OVER,	//ゲームオーバー
		GAME_CLEAR,	//ゲームクリア
		/// <summary>
		/// MAX_NUM is 36.
		/// </summary>
		MAX_NUM
	}
}
