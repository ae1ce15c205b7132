/// <summary>
/// 角色列表中的一个角色 (GC_CHARACTER_LIST_RESP record: guid 8, name 20, level 4, vip level 2).
/// </summary>
public struct CharacterLoginStruct
{
    public ulong characterGuid;     // 角色GUID
    public string name;             // 角色名
    public uint level;              // 等级
    public ushort vipLevel;         // VIP等级
}
