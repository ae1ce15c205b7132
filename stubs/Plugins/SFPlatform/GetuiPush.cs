// Stand-in for the push-notification client's Java side (com.lanvario.cba.GetuiSDK, called by
// GetuiSDK): it takes the activity and registers nobody, so it has no client id to give.
public static class GetuiPush
{
	public static void Init(object activity) { }

	public static string GetClientID() { return string.Empty; }
}
