// Stand-in for the engine's Java side on Android (com.unity3d.player.UnityPlayer): the activity
// the game runs in (set by the host for a run on Android), and UnitySendMessage, by which Java
// code calls a method of a game object: the call runs on the engine's thread at the next frame.
namespace UnityEngine
{
	public static class UnityPlayer
	{
		public static object currentActivity;

		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			EngineLoop.Post(() =>
			{
				GameObject go = GameObject.Find(objectName);
				if (go != null) go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
			});
		}
	}
}
