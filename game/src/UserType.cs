/// <summary>
/// Kind of account, sent lower-cased.
/// </summary>
public enum UserType
{
	Normal,
	Facebook
}
