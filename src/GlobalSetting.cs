/*
 * Loads startup configuration into process-wide static fields. InitGlobalConfigInfo reads
 * GlobalSetting.xml from the streaming assets folder and fills the id, the optional base URL, the
 * SDK platform, the language, the setup file suffix and the official-update flag, then calls
 * SetGlobalServrIP. That method picks a download location for GlobalInfo_<id>.xml by language and
 * lets global_info_url override it. It then fetches and parses the file and fills the server
 * address, port and three callback URLs. Device resolution, the version strings and the
 * login-state flags are only declared here and share the same static lifetime.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class GlobalSetting 
{
	 /// <summary>
	 /// An empty id, which is the initial value, makes SetGlobalServrIP return at once, so no
	 /// GlobalInfo download happens and the server fields keep their previous values.
	 /// </summary>
	 static public string global_info_id  = string.Empty;
	 static public string global_info_url = string.Empty;   // GlobalInfo_<id>.xml 所在的地址（可选）

	/// <summary>
	/// 是否打开音乐
	/// </summary>
	public static bool  isMusicOn =  true;
	/// <summary>
	/// 是否打开音效
	/// </summary>
	public static bool isSoundFxOn =  true;

	public static string server_ip_address;    //服务器的IP地址
	public static int server_port ; 	      //服务器的端口
	/// <summary>
	/// These three callback URLs, like the address and port above, are assigned only by
	/// SetGlobalServrIP from the downloaded GlobalInfo file.
	/// </summary>
	public static string  CallBack_URL_LJ;

	public static string  CallBack_URL_UC;

	public static string  CallBack_URL_LY;

	public static GameSDKPltform game_SDKPltform;//SDK平台

	public static GameLanguage   game_Language;//游戏的语言类型简体中文,繁体中文

	public static string  setupFileSuffix;

	public static bool isUpdateAppFromOfficialURL;//是否更新App从官方下载地址

	public static string server_resource_folder;   //服务器资源的文件夹

	public static string server_resource_add;    //服务器资源的地址

	public static string server_setupfile_add;  

	public static string client_resource_config_version; //本地的资源配置文件的版本号

	public static string server_resource_config_version; //服务器的资源配置文件的版本号

	#region 设备相关常量
	//设备的分辨率类型
	public enum DeviceResolutionType
	{
		NULL=0,  //默认未知
		Resolution1778,  //手机屏幕分辨率
		Resolution1667,  //ipad分辨率
		Resolution1600,  //平板、手机
		Resolution1500,
		Resolution1333,  //手机
	};

	public static int ScreenWidth;  //设备的屏宽度
	public static int ScreenHeight; //设备的屏高度
	public static DeviceResolutionType  deviceResolutionType =  DeviceResolutionType.NULL;  //设备的分辨率类型

	public static int deviceRAMSize = 0;

	#endregion
	//登陆状态常量
	public static bool isExitGameBoxOpend = false;  //判断退出游戏提示框是否是打开状态
	public static bool isLogouting = false;         //判断是否正在执行登出操作
	public static bool isCalledLogin = false;       //判断是否执行了登陆方法
	public static bool isEnterServering = false;    //判断是否执行了进入服务器的方法
	public static bool isCreateRoleing = false;    //判断是否执行了创建角色的方法
	public static bool isRoleLeveluping = false;   //判断是否正在执行人物升级的过程

	/// <summary>
	/// Call this before reading any server field; a required entry that is missing or not numeric
	/// makes a Parse call throw, which stops the method before SetGlobalServrIP runs.
	/// </summary>
	public static void InitGlobalConfigInfo()
	{
		string readone = Application.streamingAssetsPath+"/GlobalSetting.xml";
		string strall = string.Empty;

        // On iPhone the file is loaded through WWW and polled until done, blocking the caller;
        // other platforms read it straight from disk as UTF-8.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WWW www = new WWW(readone);
            while (!www.isDone)
            { 

            }
            strall = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(www.text));

        }
        else
        {
            strall = File.ReadAllText(readone, Encoding.UTF8);

        }
		XMLParser parser = new XMLParser();

		XMLNode Node1 = parser.Parse(strall);

		global_info_id = Node1.GetValue("GlobalSetting>0>GlobalInfoId>0>@value");

		// The ?? keeps the field non-null when the entry is absent, so SetGlobalServrIP treats
		// only a present, non-empty value as an override.
		global_info_url = Node1.GetValue("GlobalSetting>0>GlobalInfoURL>0>@value") ?? string.Empty;

		game_SDKPltform = (GameSDKPltform)uint.Parse(Node1.GetValue("GlobalSetting>0>SDKPltform>0>@value"));

		game_Language = (GameLanguage)uint.Parse(Node1.GetValue("GlobalSetting>0>GameLanguage>0>@value"));

		setupFileSuffix =Node1.GetValue("GlobalSetting>0>SetupFileSuffix>0>@value");

		// Only text that byte.Parse reads as 1 enables the flag; 0 or any other byte value leaves
		// it false.
		isUpdateAppFromOfficialURL = byte.Parse(Node1.GetValue("GlobalSetting>0>UpdateAppFromOfficialURL>0>@value")) == 1;

		Debug.Log( "global_info_id="+global_info_id + "  game_SDKPltform="  +  game_SDKPltform.ToString()+ "  game_Language="  +game_Language.ToString() 
		          + "  setupFileSuffix="  +setupFileSuffix + "  isUpdateAppFromOfficialURL="  +isUpdateAppFromOfficialURL.ToString()  );
        // Runs last because it needs global_info_id, global_info_url and game_Language, all
        // assigned above.
        SetGlobalServrIP();

        Debug.Log("初始化全局配置信息完成！");
	}

    private static void SetGlobalServrIP()
    {
        if (global_info_id == string.Empty)
        {
            return;
        }
        string filePath = string.Empty, str = string.Empty;
        // Each supported language gets its own base host; TraditionalChinese and English share
        // one, and any other language leaves filePath empty unless global_info_url is set.
        switch (game_Language)
        {
            case GameLanguage.SimplifiedChinese: // 简体中文
                filePath = "http://203.0.113.10/Assetbundle_glgs_sfplatform/GlobalInfo/GlobalInfo_" + global_info_id + ".xml";
                
                break;

            case GameLanguage.TraditionalChinese: // TraditionalChinese 繁体中文
                filePath = "http://203.0.113.11/assetbundle/GlobalInfo/GlobalInfo_" + global_info_id + ".xml";
                break;
            case  GameLanguage.English:  //English
                filePath = "http://203.0.113.11/assetbundle/GlobalInfo/GlobalInfo_" + global_info_id + ".xml";
                break;

            case GameLanguage.Vietnamese: //越南
                filePath = "http://203.0.113.12/assetbundle/GlobalInfo/GlobalInfo_" + global_info_id + ".xml";
                break;

            case GameLanguage.Thai:
                 filePath = "http://203.0.113.13/assetbundle/GlobalInfo/GlobalInfo_" + global_info_id + ".xml";
                break;

            default: break;
        }
        // A configured URL replaces the language choice and is joined without a separator, so it
        // must end with a slash: a base ending in /GlobalInfo/ and id 7 give
        // /GlobalInfo/GlobalInfo_7.xml.
        if (global_info_url != string.Empty)
        {
            filePath = global_info_url + "GlobalInfo_" + global_info_id + ".xml";
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WWW www = new WWW(filePath);


            while (!www.isDone)
            {

            }
            str = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(www.text));

        }
        else
        {
            // ReadNetStream returns an empty string after any failure, so the parser below then
            // receives empty text.
            str = PublicFunction.ReadNetStream(filePath);
        }
        XMLParser parser = new XMLParser();
        XMLNode Node1 = parser.Parse(str);

        server_ip_address = Node1.GetValue("GlobalInfo>0>GlobalServerIp>0>@value");
        // int.Parse throws if the port entry is missing or not an integer, leaving the callback
        // URLs unassigned.
        server_port = int.Parse(Node1.GetValue("GlobalInfo>0>GlobalServerPort>0>@value"));

        CallBack_URL_LJ = Node1.GetValue("GlobalInfo>0>CallBackURL_LJ>0>@value");

        CallBack_URL_UC = Node1.GetValue("GlobalInfo>0>CallBackURL_UC>0>@value");

        CallBack_URL_LY = Node1.GetValue("GlobalInfo>0>CallBackURL_LY>0>@value");

        Debug.Log("server_ip_address=" + server_ip_address + "  server_port="
        + server_port.ToString() + "  CallBack_URL_LJ=" + CallBack_URL_LJ +"  CallBack_URL_UC="+CallBack_URL_UC + "  CallBack_URL_LY=" + CallBack_URL_LY);

    }
}
