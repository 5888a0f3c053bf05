/// <summary>
/// Buttons the score screen offers, by login state.
/// </summary>
public enum ScoreScreenMode
{
	FACEBOOK_LOGIN,
	NO_REGISTER,
	SHARE
}
