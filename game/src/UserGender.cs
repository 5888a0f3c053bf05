/// <summary>
/// Gender sent on registration, lower-cased.
/// </summary>
public enum UserGender
{
	MALE,
	FEMALE
}
