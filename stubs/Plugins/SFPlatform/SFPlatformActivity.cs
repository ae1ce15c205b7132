// Stand-in for the game's Android activity with the SF platform's Java side (what
// UnityPlayer.currentActivity is on a phone; SFPlatformSDK calls it by name), a sign-in and payment
// service: its login signs in one stand-in user, named by the host, and answers SetLoginInfo
// ("nickname|uid|session") to _SceneManager as the SDK does; a payment pays nothing and answers
// nothing; the logout answers with SFPlatformSDK's logout callbacks; the enter-game report goes
// nowhere.
using UnityEngine;

public class SFPlatformActivity
{
	const string CallbackObject = "_SceneManager";

	readonly string mUserName;
	readonly string mUid;
	int mLogins;

	public SFPlatformActivity(string userName)
	{
		mUserName = userName;
		// the same name is the same uid at every login (FNV-1a of the name)
		uint hash = 2166136261;
		foreach (char c in userName) hash = (hash ^ c) * 16777619;
		mUid = hash.ToString();
	}

	public void ToLoginSDK()
	{
		mLogins++;
		Debug.Log("SF platform stand-in: login page, " + mUserName + " signs in (uid " + mUid + ")");
		UnityPlayer.UnitySendMessage(CallbackObject, "SetLoginInfo", mUserName + "|" + mUid + "|" + mUid + "-" + mLogins);
	}

	public void ToEnterGame(string roleName, int roleLevel, int serverID)
	{
		Debug.Log("SF platform stand-in: " + roleName + " entered server " + serverID);
	}

	public void ToPay(string orderNum, string cpUserInfo, string goodsId, string goodsName, int gold, int payAmount, int roleLv, string roleName, string roleUID, string serverID)
	{
		Debug.Log("SF platform stand-in: order " + orderNum + " (" + goodsName + ") unpaid");
	}

	public void ToLogoutSDK(int bExitGame, string roleName, int roleLevel)
	{
		Debug.Log("SF platform stand-in: " + mUserName + " logs out" + (bExitGame == 1 ? " and the game ends" : ""));
		UnityPlayer.UnitySendMessage(CallbackObject, bExitGame == 1 ? "CallbackLogoutSDKAndExitGame" : "CallbackLogoutSDK", "");
	}
}
