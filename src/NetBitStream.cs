/// <summary>
/// 网络消息包: one whole frame ready to send.
/// BYTES holds the frame from offset 0: int32 check code 0x12345678, uint16 length at 4,
/// uint16 message id at 6, body from 8. BodyLength is the value of the length field,
/// i.e. the frame size minus 4 (2 length + 2 id + body), so the bytes to send are
/// Length = 4 + BodyLength; the rest of BYTES (a larger buffer) is not sent.
/// </summary>
public class NetBitStream
{
    /// <summary>包头中校验码与长度字段之前的字节数</summary>
    public const int HEADER_PREFIX_LENGTH = 4;

    public byte[] BYTES;

    public int BodyLength;

    /// <summary>整个包的字节数(校验码 + 长度 + 消息号 + 消息体)</summary>
    public int Length
    {
        get
        {
            return HEADER_PREFIX_LENGTH + BodyLength;
        }
    }
}
