/// <summary>
/// One gift as the server reports it after login (and as the client records a claim): the gift's
/// id, its kind (GIFTTYPE / PlayerGetGiftType value) and whether it was received (1 = received).
/// </summary>
public struct GC_GIFT_INFO
{
	public uint GiftID;

	public uint bType;

	public uint bReceive;
}
