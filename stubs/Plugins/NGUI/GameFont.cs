// The game's two shared label fonts (Arial and SimHei), which UILabel.DynamicFontType picks from.
// It sits beside the NGUI stand-in because UILabel, in this assembly, names its font kinds.
public class GameFont
{
	public enum CustomFontType { Arial = 0, SimHei = 1 }

	static GameFont s_Instance;

	UIFont mArial;
	UIFont mSimhei;

	public static GameFont GetInstance()
	{
		if (s_Instance == null) s_Instance = new GameFont();
		return s_Instance;
	}

	public UIFont GetArialFont() { return mArial; }

	public void SetArialFont(UIFont font) { mArial = font; }

	public UIFont GetSimheiFont() { return mSimhei; }

	public void SetSimheiFont(UIFont font) { mSimhei = font; }
}
