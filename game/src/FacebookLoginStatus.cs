/// <summary>
/// Login status the page sends as an int; any other value is not connected.
/// </summary>
public enum FacebookLoginStatus
{
	Connected = 1
}
