// Stand-in for the HJR SDK kit (HJRSDKKitUnityCore, IHJRSDKKitCallBack), the sign-in and payment
// service: it answers Init as ready, and its login screen signs in one stand-in user, named by the
// host (nobody without one), with a uid and an auth token made from the name; once started it has
// the back key: its exit panel lets the player leave, as its ExitGame does, and its Logout signs
// out; its reports go nowhere, and every payment or order query answers "unpaid" (status 0). It
// answers through the callback object that Init named, as the kit answers.
using System;
using UnityEngine;

public interface IHJRSDKKitCallBack
{
	void InitCallBack(string CallBackJson);
	void LoginCallBack(string CallBackJson);
	void LogoutCallBack(string CallBackJson);
	void ExitGameCallBack(string CallBackJson);
	void PayCallBack(string CallBackJson);
	void OrderResultCallBack(string CallBackJson);
}

public class HJRSDKKitUnityCore
{
	static HJRSDKKitUnityCore s_Instance;

	string mCallbackObject;

	string mUserName;
	string mUid;
	Func<bool> mLoginPageUp;
	int mLogins;
	int mLoginScreen;
	int mInits;

	public static HJRSDKKitUnityCore Instance
	{
		get { if (s_Instance == null) s_Instance = new HJRSDKKitUnityCore(); return s_Instance; }
	}

	// For the host: the user who signs in on the kit's login screen, which shows over the game's
	// login page once loginPageUp answers true.
	public void SetStandInUser(string userName, Func<bool> loginPageUp)
	{
		mUserName = userName;
		mLoginPageUp = loginPageUp;
		// the same name is the same uid at every login (FNV-1a of the name)
		uint hash = 2166136261;
		foreach (char c in userName) hash = (hash ^ c) * 16777619;
		mUid = hash.ToString();
	}

	// Remembers the object whose IHJRSDKKitCallBack methods receive the answers, shows the login
	// screen and takes the back key (each frame, until the next Init).
	public void Init(AndroidJavaObject context, string callbackObjectName)
	{
		mCallbackObject = callbackObjectName;
		EngineLoop.Post(() => Answer("InitCallBack", "{\"status\":1,\"message\":\"init success\"}"));
		ShowLoginScreen();
		int init = ++mInits;
		Action backKey = null;
		backKey = () =>
		{
			if (init != mInits) return;
			if (Input.GetKeyDown(KeyCode.Escape)) ExitPanel();
			EngineLoop.Post(backKey);
		};
		EngineLoop.Post(backKey);
	}

	public void Login(AndroidJavaObject context) { ShowLoginScreen(); }

	// The login screen waits for the game's login page, then the stand-in user signs in (a newer
	// screen replaces one still waiting).
	void ShowLoginScreen()
	{
		if (mUserName == null) return;
		int screen = ++mLoginScreen;
		Action wait = null;
		wait = () =>
		{
			if (screen != mLoginScreen) return;
			if (!mLoginPageUp())
			{
				EngineLoop.Post(wait);
				return;
			}
			mLogins++;
			Debug.Log("HJR kit stand-in: login screen, " + mUserName + " signs in (uid " + mUid + ")");
			Answer("LoginCallBack", "{\"status\":1,\"message\":\"login success\",\"loginUserId\":\"" + mUid + "\",\"loginOpenId\":\"" + mUid
				+ "\",\"loginAuthToken\":\"" + mUid + "-" + mLogins + "\",\"loginUserName\":\"" + mUserName + "\",\"loginServerId\":\"\",\"cp\":\"\"}");
		};
		EngineLoop.Post(wait);
	}

	public void UserCenter() { }

	public void Logout()
	{
		EngineLoop.Post(() =>
		{
			Debug.Log("HJR kit stand-in: " + mUserName + " signs out");
			Answer("LogoutCallBack", "{\"status\":1,\"message\":\"logout success\"}");
		});
	}

	public void ExitGame(AndroidJavaObject context) { EngineLoop.Post(ExitPanel); }

	// The kit's exit panel: the player leaves.
	void ExitPanel()
	{
		Debug.Log("HJR kit stand-in: exit panel, the player leaves the game");
		Answer("ExitGameCallBack", "{\"status\":1,\"message\":\"exit\"}");
	}

	public void Pay(int amount, int productId, string productName, int productNum, string orderId, string serverId, string serverName,
		string roleId, string roleName, string roleLevel, string userId, string userName, string extInfo)
	{
		Answer("PayCallBack", "{\"status\":0,\"message\":\"unpaid\",\"kitOrderId\":\"\"}");
	}

	public void OrderResult(string orderId)
	{
		Answer("OrderResultCallBack", "{\"status\":0,\"message\":\"unpaid\"}");
	}

	public void OnLogin(string accountId, string serverId) { }

	public void onCreateRole(string accountId, string roleId, string roleName, string serverId, string serverName) { }

	public void onServerRoleInfo(string roleId, string roleName, int roleLevel, string serverId, string serverName, string balance, string vipLevel) { }

	public void onPay(int amount, string serverId, string serverName, string accountId, string roleId, string orderId, string roleLevel, string productName, string roleName) { }

	public void onUpgrade(string accountId, string serverId, string serverName, string roleLevel, string roleId, string roleName) { }

	void Answer(string method, string json)
	{
		GameObject go = mCallbackObject != null ? GameObject.Find(mCallbackObject) : null;
		if (go != null) go.SendMessage(method, json, SendMessageOptions.DontRequireReceiver);
	}
}
