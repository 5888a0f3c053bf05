using UnityEngine;

/// <summary>
/// Used to JSON parse the received ranking data
/// </summary>
public class RankingContainer
{
	/// <summary>
	/// Field names must match the JSON keys for mapping.
	/// </summary>
	public FacebookUser[] ranking;
	public FacebookUser last_winner;
	public int my_position;
	public int my_time;
}
