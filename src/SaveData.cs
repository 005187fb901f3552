/*
 * Keeps per-device player data in PlayerPrefs under keys prefixed with Property.SaveVersion(),
 * reached through one lazily created shared instance. Name, registration flag and money are read
 * from PlayerPrefs on every get. Each write saves PlayerPrefs at once. Money changes only through
 * spending, which checks the amount first.
 */
using UnityEngine;

/// <summary>
/// 端末に保存するデータ（PlayerPrefs、キーはセーブバージョン付き）
/// </summary>
public class SaveData
{
	const string USER_NAME_KEY		= "UserName";
	const string REGISTER_FLAG_KEY	= "RegisterFlag";
	const string MONEY_KEY			= "Money";

	// 初めて遊ぶ時の所持金
	const int INITIAL_MONEY = 1000;

	static SaveData s_SystemSaveData;

	public static SaveData SystemSaveData
	{
		get
		{
			if (s_SystemSaveData == null)
			{
				s_SystemSaveData = new SaveData();
			}
			return s_SystemSaveData;
		}
	}

	int m_CurrentRankingPoint = RankingController.ERROR_SCORE;

	/// <summary>
	/// ランキングに送るスコア（保存しない）
	/// </summary>
	public int CurrentRankingPoint
	{
		get { return m_CurrentRankingPoint; }
		set { m_CurrentRankingPoint = value; }
	}

	public string UserName
	{
		get { return PlayerPrefs.GetString(Key(USER_NAME_KEY), string.Empty); }
		set { SetString(USER_NAME_KEY, value); }
	}

	/// <summary>
	/// ランキング登録を一度案内したか
	/// </summary>
	public bool RegisterFlag
	{
		get { return PlayerPrefs.GetInt(Key(REGISTER_FLAG_KEY), 0) == 1; }
		set { SetInt(REGISTER_FLAG_KEY, value ? 1 : 0); }
	}

	public int Money
	{
		// Until a money value is stored, reads give INITIAL_MONEY, so a first spend of 300 stores
		// 700.
		get { return PlayerPrefs.GetInt(Key(MONEY_KEY), INITIAL_MONEY); }
	}

	public bool CanSpendMoney(int amount)
	{
		// Negative amounts are refused, so spending can never raise money. With 1000 held, an
		// amount of 1000 passes and leaves 0.
		return 0 <= amount && amount <= Money;
	}

	public bool TrySpendMoney(int amount)
	{
		if (CanSpendMoney(amount) == false)
		{
			return false;
		}
		SetInt(MONEY_KEY, Money - amount);
		return true;
	}

	static string Key(string name)
	{
		// Because the prefix is part of every key, a different save version reads none of the
		// earlier values and falls back to the defaults.
		return Property.SaveVersion() + name;
	}

	static void SetInt(string name, int value)
	{
		PlayerPrefs.SetInt(Key(name), value);
		PlayerPrefs.Save();
	}

	static void SetString(string name, string value)
	{
		PlayerPrefs.SetString(Key(name), value);
		PlayerPrefs.Save();
	}
}
