/// <summary>
/// Numbers the top-level scenes, from none at zero to PVP.
/// </summary>
public enum GameScene
{
	NULL_SCENE = 0,
	LOADING_SCENE = 1,
	LOGIN_SCENE = 2,
	MAINUI_SCENE = 3,
	PVP_SCENE = 4
}
