/*
 * Wraps static methods of an Android Java class behind a Unity component. Init looks up the
 * current Unity activity, keeps the Java class handle in getuiSDK and passes the activity to the
 * Java Init. Every other call reuses that handle, so Init must run first or they fail on a null
 * field. OnMsg only stores the string it receives in msg.
 */
using UnityEngine;

public class GetuiSDK : MonoBehaviour
{
	AndroidJavaClass getuiSDK;

	public string msg;

	public void Init ()
	{
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		getuiSDK = new AndroidJavaClass("com.lanvario.cba.GetuiSDK");
		getuiSDK.CallStatic("Init",currentActivity);
	}

	public void Stop ()
	{
		getuiSDK.CallStatic("Stop");
	}

	public string GetClientID ()
	{
		return getuiSDK.CallStatic<string>("GetClientID");
	}

	public bool SetSilenceTime (int beginHour, int durationHour)
	{
		return getuiSDK.CallStatic<bool>("SetSilenceTime",beginHour,durationHour);
	}

	public bool SetTag (string tag)
	{
		return getuiSDK.CallStatic<bool>("SetTag",tag);
	}

	public bool BindAlias (string alias)
	{
		return getuiSDK.CallStatic<bool>("BindAlias",alias);
	}

	public bool UnbindAlias (string alias)
	{
		return getuiSDK.CallStatic<bool>("UnbindAlias",alias);
	}

	public void OnMsg (string message)
	{
		msg = message;
	}
}
