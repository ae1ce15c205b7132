/// <summary>
/// Tip ids used as the text of prompt boxes. Each name carries its id.
/// </summary>
public static class TisplayID
{
	public const short BROWSE_TIPS_WORD_24 = 24;
	public const short BROWSE_TIPS_WORD_97 = 97;
}
