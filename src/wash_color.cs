/// <summary>
/// Quality colours of equipment, compared with the item quality byte, numbered like
/// EPLAYERQUALITY (purple is 4).
/// </summary>
public enum wash_color
{
	wash_purple = 4
}
