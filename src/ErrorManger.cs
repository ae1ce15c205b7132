/*
 * Holds a lazily created shared instance and turns an error number into its tip text, narrowing it
 * to short first.
 */
using UnityEngine;

public class ErrorManger
{
	public ErrorManger()
	{
	}

	// 实例==========================   
	static ErrorManger _instance = null;

	// 获取实例
	public static ErrorManger GetInstance()
	{
		if (_instance== null)
		{
			_instance= new ErrorManger();
		}

		return _instance;
	}

	// 错误
	public static string GetTextByErrorNO(int errorNum)
	{
		return UnityHelp.GetTipsStringById((short)errorNum);
	}
}
