/// <summary>
/// Login state of the player.
/// </summary>
public enum UserState
{
	NotLogged = 0,
	LoggedNormal,
	LoggedFacebook
}
