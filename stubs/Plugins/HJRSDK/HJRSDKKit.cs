// Stand-in for the HJR SDK kit (HJRSDKKitUnityCore, IHJRSDKKitCallBack), the sign-in and payment
// service: nobody signs in through it, its reports go nowhere, and every payment or order query
// answers "unpaid" (status 0) through the callback object that Init named, as the kit answers.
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

	public static HJRSDKKitUnityCore Instance
	{
		get { if (s_Instance == null) s_Instance = new HJRSDKKitUnityCore(); return s_Instance; }
	}

	// Remembers the object whose IHJRSDKKitCallBack methods receive the answers.
	public void Init(AndroidJavaObject context, string callbackObjectName) { mCallbackObject = callbackObjectName; }

	public void Login(AndroidJavaObject context) { }

	public void UserCenter() { }

	public void Logout() { }

	public void ExitGame(AndroidJavaObject context) { }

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
