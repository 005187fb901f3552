using UnityEngine;

/// <summary>
/// シーン上の管理オブジェクトへの入口
/// </summary>
public static class App
{
	static ApplicationManager	s_State;
	static UIManager			s_UI;
	static SoundManager			s_Sound;
	static RankingController	s_Ranking;

	public static ApplicationManager State		{ get { return Find(ref s_State); } }
	public static UIManager UI					{ get { return Find(ref s_UI); } }
	public static SoundManager Sound			{ get { return Find(ref s_Sound); } }
	public static RankingController Ranking		{ get { return Find(ref s_Ranking); } }

	public static GameController GameControl
	{
		get { return GameControllerBase.BaseInstance as GameController; }
	}

	// 破棄済み（またはまだ無い）ならシーンから探し直す
	static T Find<T>(ref T cache) where T : Object
	{
		if (cache == null)
		{
			cache = (T)Object.FindObjectOfType(typeof(T));
		}
		return cache;
	}
}
