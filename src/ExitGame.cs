/*
 * Clicking stores MainUI as the scene for LoadingSence to load, then loads LoadingSence.
 */
using UnityEngine;

public class ExitGame : UIBase 
{
	void OnClick()
	{
		LoadingSenceName.GetInstance().SetLoadName("MainUI");
		Application.LoadLevel("LoadingSence");
	}
}
