/// <summary>
/// The page a screen goes back to (RoleManager.SetBackPageType). SYSTEM_OPEN is a card opened from
/// the system page itself; the others name the page that opened the next screen. The client does
/// not fix the numbers.
/// </summary>
public enum BackToPage
{
	SYSTEM_OPEN = 0,		//系统页面打开
	TeamInfoUI = 1,			//阵型界面
	TeamInfoListUI = 2,		//球队阵容界面
	TeamInfoAllShow = 3,	//阵容全部显示
	EquipSystemUI = 4,		//装备系统界面
	EquipDressUI = 5		//装备穿戴界面
}
