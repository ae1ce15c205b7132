/// <summary>
/// Function screens opened by name (DataManager.OpenFunctionUI): the member's name is the screen's
/// name, and the number means nothing.
/// </summary>
public enum FunctionUI
{
	BagListUI,
	ChapterUI,
	PlayerStrenthUI,
	PlayerUpUI,
	Recharge_UI,
	ShoppingCityUI
}
