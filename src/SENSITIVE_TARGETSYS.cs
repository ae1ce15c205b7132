/// <summary>
/// Use type of the sensitive word table (use_place_type). Words of type 3 apply everywhere and the
/// name checks ask for 3 and 2, so text sent to others is type 1.
/// </summary>
public enum SENSITIVE_TARGETSYS
{
	SENDEVENT = 1
}
