/// <summary>
/// 当前登录的帐号信息: the account id from the login/register reply, the typed user name and
/// password (sent again to the game server), and the chosen character's guid.
/// </summary>
public class AccountInfo
{
    private static AccountInfo _instance = null;

    public uint AccountID = 0;          // 帐号ID
    public string BUserName = string.Empty;    // 帐号名
    public string BPassWord = string.Empty;    // 密码
    public long IRoleID = 0;            // 角色GUID

    public static AccountInfo GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AccountInfo();
        }
        return _instance;
    }
}
