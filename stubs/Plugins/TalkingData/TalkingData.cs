// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount, TDGAItem,
// TDGAVirtualCurrency, AccountType): an analytics service that, here, sends and records nothing.
using System.Collections.Generic;

/// <summary>
/// Every call here is empty and reports nothing, whereas the TalkingData SDK sends its events to
/// its service; SetAccount just returns a new account object.
/// </summary>
public enum AccountType
{
	REGISTERED = 1,
}

public static class TalkingDataGA
{
	public static void OnStart(string appId, string channelId) { }

	public static void OnEnd() { }

	public static void OnEvent(string actionId, Dictionary<string, object> parameters) { }
}

public class TDGAAccount
{
	TDGAAccount() { }

	public static TDGAAccount SetAccount(string accountId) { return new TDGAAccount(); }

	public void SetLevel(int level) { }

	public void SetAccountName(string accountName) { }

	public void SetGameServer(string gameServer) { }

	public void SetAccountType(AccountType type) { }
}

public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { }

	public static void OnUse(string item, int itemNumber) { }
}

public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) { }

	public static void OnChargeSuccess(string orderId) { }

	public static void OnReward(double virtualCurrencyAmount, string reason) { }
}
