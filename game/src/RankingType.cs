/// <summary>
/// Ranking asked of the web service, sent lower-cased.
/// </summary>
public enum RankingType
{
	AllTime,
	Weekly,
	Friends
}
