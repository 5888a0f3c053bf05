/// <summary>
/// Ranking tabs: friends, all time, this week.
/// </summary>
public enum RankingScreenMode
{
	AMIGO = 0,
	GERAL,
	SEMANA
}
