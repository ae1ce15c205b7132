/// <summary>
/// Animation id of a player (Global.cs). The code only declares the field; no action is named.
/// </summary>
public enum EnumSprotManAction
{
}
