/// <summary>
/// Lists the languages the game supports, numbered zero to four.
/// </summary>
public enum GameLanguage
{
	SimplifiedChinese = 0,
	TraditionalChinese = 1,
	English = 2,
	Thai = 3,
	Vietnamese = 4
}
