/// <summary>
/// Lists genders; UNKNOW comes first, so it is the zero default.
/// </summary>
public enum Gender
{
	UNKNOW,
	MALE,
	FEMALE
}
