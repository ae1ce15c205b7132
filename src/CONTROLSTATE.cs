/// <summary>
/// Control state of a match button (UIBase). The code only stores it; no state is named.
/// </summary>
public enum CONTROLSTATE
{
}
