/// <summary>
/// ランキングデータ
/// </summary>
public struct RankingData{
	/// <summary>
	/// Rank is numeric, while score and track_record are held as strings.
	/// </summary>
	public int rank;
	public string name;
	public string score;
	public string track_record;
}
