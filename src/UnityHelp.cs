/*
 * Static helpers for a Unity game built on NGUI. They cover color constants and bracketed color
 * tags, stripping and slicing text around those tags, a battle-request packet, AudioSource-based
 * sound playback, and prompt boxes, note bars and a broadcast bar created from UI assets. They
 * also provide tween-driven window animations, path-string utilities, sensitive-word checks, a
 * blocking HTTP POST, an MD5 hex digest and bulk resets of singleton managers. The only shared
 * state is broadcastBarUI: ShowBroadcastUIByMsg creates it once and reuses it,
 * SetBroadcastUIAnchor moves it, and HideBroadcastBarUI destroys it and clears the field so the
 * next show instantiates a fresh one. BreakStringIntoLinesByLength counts visible characters with
 * SubStringWithoutColor and then cuts each line with SubStringWithinColor.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Net;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// 例子:
/// ColorBlack = [000000]黑色 /n
/// ColorGray = [909090]灰色
/// ColorWhite = [ffffff]白色 /n
/// ColorLightGreen = [10dbdf]亮绿色 /n
/// ColorGreen = [2bc92c]绿色 /n
/// ColorGreenYellow = [4c8f06]绿黄色 /n
/// ColorWheat = [ffdca6]浅黄色 /n
/// ColorYellow = [ffff00]黄色 /n
/// ColorOrange = [ffb500]橙色 /n
/// ColorSalmon = [ff7779]橘红 /n
/// ColorRed = [ff0000]红色 /n
/// ColorViolet = [e9a9fd]淡紫色 /n
/// ColorPurple = [d75aff]紫色 /n
/// ColorLightBlue = [84baff]淡蓝色 /n
/// ColorBlue = [657dff]蓝色 /n
/// ColorTurquoise = [3cbed2]青绿 /n
/// </summary>
public class UnityHelp : MonoBehaviour
{
	/// <summary>
	/// Unity Color channels are 0–1 floats with alpha defaulting to 1. These fields are static and
	/// not readonly, so assigning one anywhere changes it for every later reader.
	/// </summary>
	public static Color COLOR_BLACK = new Color(0f, 0f, 0f);
	public static Color COLOR_GRAY = new Color(0.5098f, 0.5098f, 0.5098f);
	public static Color COLOR_WHITE = new Color(1f, 1f, 1f);
	public static Color COLOR_LIGHT_GREEN = new Color(0.5647f, 0.8862f, 0.5647f);
	public static Color COLOR_GREEN = new Color(0.1686f, 0.7882f, 0.1725f);
	public static Color COLOR_GREEN_YELLOW = new Color(0.5215f, 0.7804f, 0.1843f);
	public static Color COLOR_WHEAT = new Color(1f, 0.8627f, 0.6509f);
	public static Color COLOR_YELLOW = new Color(1f, 1f, 0f);
	public static Color COLOR_ORANGE = new Color(1f, 0.7098f, 0f);
	public static Color COLOR_SALMON = new Color(1f, 0.4666f, 0.4745f);
	public static Color COLOR_RED = new Color(1f, 0f, 0f);
	public static Color COLOR_VIOLET = new Color(0.9137f, 0.6627f, 0.9921f);
	public static Color COLOR_PURPLE = new Color(0.8413f, 0.3529f, 1f);
	public static Color COLOR_LIGHT_BLUE = new Color(0.6784f, 0.7294f, 1f);
	public static Color COLOR_BLUE = new Color(0.3921f, 0.4902f, 1f);
	public static Color COLOR_TURQUOISE = new Color(0.2352f, 0.7451f, 0.8235f);

	//品质用的颜色
	public static Color COLOR_Quality_1 = new Color(0.35f, 0.35f, 0.35f);
	public static Color COLOR_Quality_2 = new Color(0.0274f, 0.2549f, 0.0039f);
	public static Color COLOR_Quality_3 = new Color(0f, 0.1921f, 0.5411f);
	public static Color COLOR_Quality_4 = new Color(0.196f, 0f, 0.4156f);
	public static Color COLOR_Quality_5 = new Color(0.4745f, 0.2901f, 0f);
	public static Color COLOR_Quality_6 = new Color(0.4156f, 0f, 0f);

	/// <summary>
	/// Seven entries with COLOR_RED at both index 5 and index 6, so an index one past the six
	/// distinct colors still resolves. Index 7 or higher throws IndexOutOfRangeException.
	/// </summary>
	public static Color[] ColorArray = new Color[] {COLOR_WHITE, COLOR_GREEN, COLOR_BLUE, COLOR_PURPLE, COLOR_ORANGE, COLOR_RED, COLOR_RED};

	/// <summary>
	/// Tags of the form '[' + six characters + ']' are the 8-character tags that
	/// SubStringWithoutColor and SubStringWithinColor recognise, because the ']' sits seven
	/// positions after the '['.
	/// </summary>
	public static string COLORString_Quality_1 = "[909090]";
	public static string COLORString_Quality_2 = "[2bc92c]";
	public static string COLORString_Quality_3 = "[657dff]";
	public static string COLORString_Quality_4 = "[d75aff]";
	public static string COLORString_Quality_5 = "[ffb500]";
	public static string COLORString_Quality_6 = "[fe0000]";

	/// <summary>
	/// The last entry repeats the sixth tag, giving seven slots in the same shape as ColorArray.
	/// </summary>
	public static string[] QualityColorArray = new string[] {COLORString_Quality_1, COLORString_Quality_2, COLORString_Quality_3, COLORString_Quality_4, COLORString_Quality_5, COLORString_Quality_6, COLORString_Quality_6};


	public static string COLORString_WHITE = "[ffffff]";
	public static string COLORString_BLACK = "[000000]";
	public static string COLORString_GRAY = "[909090]";
	public static string COLORString_Yellow = "[ffff00]";
	public static string COLORString_DarkYellow = "[ffbb4f]";
	public static string COLORString_LightBlue = "[56c6f1]";
	public static string COLORString_LightGreen = "[10dbdf]";
	public static string COLORString_DrakGreen = "[4c8f06]";
	public static string COLORString_RED = "[ff2121]";
	public static string COLORString_Green = "[00ff00]";
	public static string COLORString_WHEAT = "[ffdca6]";
	/// <summary>
	/// The three-character closing tag, which the text helpers match through the case where ']' is
	/// two positions after '['.
	/// </summary>
	public static string COLORString_END = "[-]";

	
	/// <summary>
	/// The single broadcast bar instance shared by the three broadcast methods below. It is null
	/// until the first successful show and again after a hide.
	/// </summary>
	private static Transform broadcastBarUI;
	
	/// <summary>
	/// 根据提示语ID返回应显示的字符串
	/// 本地配置档完成后，该函数下同时实现对配置文档和多语言的替换
	/// </summary>
	public static string GetTipsStringById(short _tipsId)
	{

		// Every default title and button label in the prompt-box methods below comes through this
		// lookup by numeric id.
		return StandardDataScript.GetInstance().GetTipsStringById(_tipsId);
	}
	
	//去除颜色标记限定的文字并返回
	public static string SubStringWithoutColor(string originalString)
	{
		// Each pass consumes text up to the first ']' and keeps or drops the bracketed part based
		// on its width. For example, "[ff0000]Hi[-]!" appends "" and moves on to "Hi[-]!", then
		// appends "Hi" and moves on to "!", and the tail gives "Hi!".
		string tempString = PublicFunction.GetInstance().RemoveZero(originalString);
		string tempSearchString = string.Empty;
		int tempCntR = 0, tempCntL = 0;

		while (tempString.IndexOf("[") != -1)
		{
			tempCntR = tempString.IndexOf("]");
			tempCntL = tempString.IndexOf("[");
			// With a '[' but no ']' left, the loop stops and the remainder, brackets included, is
			// appended after the loop.
			if (tempCntR == -1)
				break;
			// A ']' seven places after the '[' marks a six-character tag, and two places marks a
			// one-character tag such as "[-]". Both are dropped. A bracket of any other width,
			// such as "[abc]", is kept as text, and so is a ']' that comes before the '['.
			if (tempCntR - tempCntL == 7 || tempCntR - tempCntL == 2) //七位RGB色
				tempSearchString += tempString.Substring(0, tempCntL);
			else
				tempSearchString += tempString.Substring(0, tempCntR + 1);
			tempString = tempString.Substring(tempCntR + 1);
		}
		if (!tempString.Equals(string.Empty))
			tempSearchString += tempString;
		// When nothing survives, such as for "[ff0000][-]", the original string is returned
		// unchanged, without the RemoveZero pass applied.
		return tempSearchString.Equals(string.Empty) ? originalString : tempSearchString;
	}

	//截取文本字符串函数(支持颜色动态变化)
	public static string SubStringWithinColor(string originalString, int startIndex = 0, int length = -1)
	{
		string tempString = string.Empty;
		int tempCurLength = 0; //已经截取到字符串的长度
		originalString = PublicFunction.GetInstance().RemoveZero(originalString);
		int tempOriginalStrLength = originalString.Length;

		int tempSearchCnt = 0;
		int i = 0;
		while (i < tempOriginalStrLength)
		{
			// A tag here means '[' followed by ']' at offset 7 or offset 2, with bounds checked
			// first so the lookahead never reads past the end.
			if (originalString[i] == '[' && ((i + 7 < tempOriginalStrLength && originalString[i + 7] == ']') || (i + 2 < tempOriginalStrLength && originalString[i + 2] == ']')))
			{
				if (i + 7 < tempOriginalStrLength && originalString[i + 7] == ']')
				{
					tempString += originalString.Substring(i, 8);
					i += 8;
				}
				if (i + 2 < tempOriginalStrLength && originalString[i + 2] == ']')
				{
					tempString += originalString.Substring(i, 3);
					i += 3;
				}
			}
			else
			{
				// tempSearchCnt is the visible-character index, and characters before startIndex
				// advance it without being copied.
				if (tempSearchCnt >= startIndex)
				{
					tempString += originalString[i];
					tempCurLength++;
					if (length != -1 && tempCurLength >= length)
						break;
				}
				tempSearchCnt++;
				i++;
			}
		}
		return tempString;
	}

	/// <summary>
	/// 将字节数组转换为字符串 - 会滤零
	/// </summary>
	/// <param name="buffer">字节数组</param>
	/// <param name="index">字符串开始字节数</param>
	/// <param name="count">字符串结束字节数</param>
	/// <returns>字符串</returns>
	public static string GetStringFromBytes(byte[] buffer, int index, int count)
	{
		// count is the number of bytes decoded starting at index, as Encoding.GetString expects,
		// not an end offset.
		return PublicFunction.GetInstance().RemoveZero(System.Text.Encoding.UTF8.GetString(buffer, index, count));
	}

	/// <summary>
	/// 向gameServer 发送组合挑战，1为正常组合挑战，2为发起此组合挑战
	/// </summary>
	public static void SendWar(uint chapterid, uint checkpointid, byte wartype, ChapterStarRewardType rewardType = ChapterStarRewardType.StarReward_NULL)
	{
		// The packet layout is 4 bytes chapterid, 4 bytes checkpointid (BitConverter, host byte
		// order), then 1 byte wartype and 1 byte rewardType. The reward byte is written only when
		// wartype is 5. Otherwise it stays 0, but all 10 bytes are still sent.
		byte[] bytes = new byte[10];

		int index = 0;
		BitConverter.GetBytes(chapterid).CopyTo(bytes, index);
		index += 4;
		BitConverter.GetBytes(checkpointid).CopyTo(bytes, index);
		index += 4;
		bytes[index] = wartype;
		index += 1;
		if(wartype.Equals(5))
		{
			bytes[index] = (byte)rewardType;
			index += 1;
		}
		
		// The checkpoint id is narrowed to short for the lookup. When the checkpoint's is_end is
		// 1, the card-draw flag is set before the request goes out.
		Local_ChapterSmallDescription tempInfo = StandardDataScript.GetInstance().GetChapterSmallDescriptionFormId((short)checkpointid);
		if(tempInfo.is_end == 1)
		{
			ExtractCardManager.GetInstance().isDrawCardNotFinish = true;
		}

		NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_WAR_P, bytes);
		Debug.Log("SendWar: chapterid = " + chapterid + " checkpointid = " + checkpointid + " wartype = " + wartype + "rewardType = " + rewardType);
	}

	//声音播放
	/// <summary>
	/// "sfx_menu_move"
	/// </summary>
	public static void PlaySound(Transform tran, string name, bool isBGM = false, bool isPlayOnAwake = false, bool isLoop = false)
	{
		// Sound effects are suppressed when turned off, but a BGM request always passes this
		// check. Its enabled state is decided by the music setting further down.
		if (!GlobalSetting.isSoundFxOn && !isBGM)
		{
			return;
		}

		bool hasSameSound = false;
		// Before the new source is added, existing sources are pruned: stopped sources are
		// destroyed unless their clip name starts with "bgm", in any case. The clip name, and name
		// when it reaches the bgm comparison, must be at least three characters long or
		// Substring(0, 3) throws.
		AudioSource[] sounds = tran.GetComponents<AudioSource>();
		if (sounds != null)
		{
			for (int i = 0; i < sounds.Length; i++)
			{
				if (!sounds[i].isPlaying && sounds[i].clip.name.Substring(0, 3).ToLower() != "bgm")
				{
					Destroy(sounds[i]);
				}
				// After a match is found, later sources still go through the stopped-source
				// cleanup above but are not compared again.
				if (hasSameSound)
				{
					continue;
				}
				// If the same clip is already playing on this transform, no second copy is
				// started.
				if (sounds[i].isPlaying && sounds[i].clip.name == name)
				{
					hasSameSound = true;
				}
				else if (sounds[i].isPlaying && sounds[i].clip.name.Substring(0, 3).ToLower() == "bgm" && name.Substring(0, 3).ToLower() == "bgm")
				{
					// A new bgm-prefixed name stops a playing bgm-prefixed clip, so only one music
					// track plays per transform. This is decided by the name prefix, not the isBGM
					// flag.
					Destroy(sounds[i]);
				}
			}
		}
		if (hasSameSound) return;
		// Each call adds a new AudioSource component. The stopped ones are removed by the cleanup
		// above on later calls.
		var audioSource = tran.gameObject.AddComponent<AudioSource>();
		audioSource.clip = AssetsManager.GetInstance().GetAudioClip(name);
        audioSource.volume = 1;
		audioSource.playOnAwake = isPlayOnAwake;
		audioSource.loop = isLoop;
		if(isBGM)
        {
            // With music off, a BGM call leaves a disabled source attached, and Unity does not
            // play a disabled AudioSource.
            audioSource.enabled = GlobalSetting.isMusicOn;
        }
        audioSource.Play();
	}

	/// <summary>
	/// 获取随机播放语音名称
	/// </summary>
	/// <param name="name">语音铭文前缀</param>
	/// <param name="length">随机语音总数</param>
	/// <returns></returns>
	public static string GetVoiceName(string name, int length)
	{
		System.Random rdSoundIndex = new System.Random();
		// Random.Next excludes its upper bound, so the suffix runs from 1 to length - 1. For
		// example, length 4 yields name1, name2 or name3. A length below 1 throws
		// ArgumentOutOfRangeException.
		int rdIndex = rdSoundIndex.Next(1, length);
		return name + rdIndex.ToString();
	}
	
	/// 根据数值value创建其相应的NumSprite 
	/// <param name="parentTransform">父物体</param>
	/// <param name="atlasName">相关图集名</param>
	/// <param name="instanceNamePrefix">实例名前缀</param>
	/// <param name="value">需要生成贴图组的数值</param>
	/// <param name="spriteNamePrefix">贴图名字前缀</param>
	/// <param name="spriteWidth">贴图宽值的任意数值</param>
	/// <param name="SpriteHeight">贴图高值的任意数值</param>
	/// <param name="spriteDepth">贴图的Depth值</param>
	/// <param name="startXPos">第一张贴图X轴方向位置</param>
	/// <param name="spaceX">各个Sprite间的相对X位置</param>
	/// <param name="startYPos">第一张贴图Y轴方向位置</param>
	/// <param name="spaceY">各个Sprite间的相对Y位置</param>
    public static void CreateNumSpriteByValue(Transform parentTransform, string atlasName, string instanceNamePrefix, int value, string spriteNamePrefix, int spriteWidth, int SpriteHeight, int spriteDepth, float startXPos = 0, float spaceX = 0, float startYPos = 0, float spaceY = 0, int pivot = 1)
	{
		// One sprite is made per character of value.ToString(), named spriteNamePrefix plus that
		// character. For example, 305 with prefix "num_" uses "num_3", "num_0" and "num_5". The
		// string is never empty, so at least one sprite is created.
		char[] tempNumChar = value.ToString().ToCharArray();
		int tempNumCharLength = tempNumChar.Length;

		int i = 0;
		// Pivots 2 and 4 walk the digits from last to first. The other pivots start at the first
		// digit.
		if (pivot == 2 || pivot == 4) {
		    i = tempNumCharLength - 1;
		}

		while (true) {
			GameObject obj = new GameObject();
			obj.name = instanceNamePrefix + (i + 1).ToString();
			obj.transform.parent = parentTransform;
			UISprite uiNumSprite = obj.AddComponent<UISprite>();
			uiNumSprite.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
			uiNumSprite.spriteName = spriteNamePrefix + tempNumChar[i];
			uiNumSprite.depth = spriteDepth;
			uiNumSprite.width = spriteWidth;
			uiNumSprite.height = SpriteHeight;
			obj.transform.localScale = new Vector3(1, 1, 1);
			// This placement is overwritten in every branch below. Each branch sets the final
			// position and then steps i.
			obj.transform.localPosition = new Vector3(spaceX * i + startXPos, spaceY * i + startYPos, 0);
			// Pivot 1 (and 3) lay the digits out along +x and +y. For example, 305 with startXPos
			// 0 and spaceX 20 puts the digits at x = 0, 20 and 40.
			if (pivot == 1) {
			    obj.transform.localPosition = new Vector3(spaceX * i + startXPos, spaceY * i + startYPos, 0);
			    i++;
			    if(i == tempNumCharLength) {
			        break;
			    }
			} else if (pivot == 2) {
			    // Pivot 2 mirrors the x offset, subtracting spaceX * i from startXPos while i
			    // counts down.
			    obj.transform.localPosition = new Vector3(startXPos - spaceX * i, spaceY * i + startYPos, 0);
			    i--;
			    if(i < 0) {
			        break;
			    }
			} else if (pivot == 3) {
			    obj.transform.localPosition = new Vector3(spaceX * i + startXPos, spaceY * i + startYPos, 0);
			    i++;
			    if(i == tempNumCharLength) {
			        break;
			    }
			} else {
			    // Pivot 4 mirrors the y offset instead of x.
			    obj.transform.localPosition = new Vector3(spaceX * i + startXPos, startYPos - spaceY * i, 0);
			    i--;
			    if(i < 0) {
			        break;
			    }
			}
		}
	}

	/// <summary>
	/// 显示消息提示框 根据错误信息内容
	/// </summary>
	public static void ShowPromptBoxByMsg(UIRootControl uiRootControl, short msgTag, string promptMsg, Transform uiParent = null, PROMPTBOXTYPE boxType = PROMPTBOXTYPE.ONLY_CLOSE, int boxWidth = -1, int boxHeight = -1, string okBtnName = "", string cancelBtnName = "", string windowTitle = "", int depthIncrement = 0)
	{
		// An empty message shows nothing.
		if (promptMsg != string.Empty)
		{
			GameObject tempObj = AssetsManager.GetInstance().GetUIObject("CommonPromptBox");
			if (tempObj == null)
			{
				Debug.Log("加载提示窗口CommonPromptBox资源失败");
				return;
			}
			
			// In Unity, reparenting keeps the world transform and changes the local scale, so the
			// scale is reset to one right after parenting. With no uiParent, the box goes under
			// the NGUI root of uiRootControl.
			Transform boxTransform = Instantiate(tempObj.transform) as Transform;
			if (uiParent == null) {
				boxTransform.parent = NGUITools.GetRoot(uiRootControl.gameObject).transform;
			} else {
				boxTransform.parent = uiParent;
			}
			boxTransform.localScale = Vector3.one;

			UISprite tempSprite = boxTransform.FindChild("Panel/PromptBoxBg").GetComponent<UISprite>();
			UISprite titleBgSprite = boxTransform.FindChild("Panel/PromptHeadBg").GetComponent<UISprite>();
			// An empty title or button label falls back to a tips string looked up by id.
			if (windowTitle == string.Empty)
			{
				windowTitle = GetTipsStringById(12029);
			}
			boxTransform.FindChild("Panel/PromptHeadBg/Label").GetComponent<UILabel>().text = windowTitle;
			
			if (okBtnName == string.Empty)
			{
				okBtnName = GetTipsStringById(11000);
			}
			if (cancelBtnName == string.Empty)
			{
				cancelBtnName = GetTipsStringById(11001);
			}
			
			// Auto-destroy and the button labels are set on the PromptBoxUI component before it is
			// asked to show the message.
			boxTransform.GetComponent<PromptBoxUI>().SetAutoDestroy(true);
			boxTransform.GetComponent<PromptBoxUI>().SetButtonsTitle(okBtnName, cancelBtnName);
			boxTransform.GetComponent<PromptBoxUI>().ShowPromptBoxByMsg(uiRootControl, msgTag, promptMsg, boxType);
			// The same increment is added to the inner Panel and to the root UIPanel so the whole
			// box moves up together. In NGUI, panels with higher depth draw on top.
			boxTransform.Find("Panel").GetComponent<UIPanel>().depth += depthIncrement;
			boxTransform.GetComponent<UIPanel>().depth += depthIncrement;
		}
	}
	
	/// <summary>
	/// 显示消息提示框 根据错误码获取对应的错误信息
	/// </summary>
	public static void ShowPromptBoxByErrorID(UIRootControl uiRootControl, short msgTag, short errorID,
	                                          string[] paramArr = null, Transform uiParent = null,
	                                          PROMPTBOXTYPE boxType = PROMPTBOXTYPE.ONLY_CLOSE, int boxWidth = -1, int boxHeight = -1,
	                                          string okBtnName = "", string cancelBtnName = "", string windowTitle = "", int depthIncrement = 0)
	{
		// Only a positive errorID opens a box. Everything else matches ShowPromptBoxByMsg, except
		// that the message is resolved from the error id with paramArr.
		if (errorID > 0)
		{
			GameObject tempObj = AssetsManager.GetInstance().GetUIObject("CommonPromptBox");
			if (tempObj == null)
			{
				Debug.Log("加载提示窗口CommonPromptBox资源失败");
				return;
			}
			
			Transform boxTransform = Instantiate(tempObj.transform) as Transform;
			if (uiParent == null) {
				boxTransform.parent = NGUITools.GetRoot(uiRootControl.gameObject).transform;
			} else {
				boxTransform.parent = uiParent;
			}
			boxTransform.localScale = Vector3.one;
			
			UISprite tempSprite = boxTransform.FindChild("Panel/PromptBoxBg").GetComponent<UISprite>();
			UISprite titleBgSprite = boxTransform.FindChild("Panel/PromptHeadBg").GetComponent<UISprite>();
			if (windowTitle == string.Empty)
			{
				windowTitle = GetTipsStringById(12029);
			}
			boxTransform.FindChild("Panel/PromptHeadBg/Label").GetComponent<UILabel>().text = windowTitle;
			
			if (okBtnName == string.Empty)
			{
				okBtnName = GetTipsStringById(11000);
			}
			if (cancelBtnName == string.Empty)
			{
				cancelBtnName = GetTipsStringById(11001);
			}
			
			boxTransform.GetComponent<PromptBoxUI>().SetAutoDestroy(true);
			boxTransform.GetComponent<PromptBoxUI>().SetButtonsTitle(okBtnName, cancelBtnName);
			boxTransform.GetComponent<PromptBoxUI>().ShowPromptBoxByErrorID(uiRootControl, msgTag, errorID, paramArr, boxType);
			boxTransform.Find("Panel").GetComponent<UIPanel>().depth += depthIncrement;
			boxTransform.GetComponent<UIPanel>().depth += depthIncrement;
		}
	}

	/// <summary>
	/// No content check is made here. Goods with a count of zero or less are dropped before the
	/// layout is sized.
	/// </summary>
	public static void ShowPromptBoxByGoods(UIRootControl uiRootControl, short msgTag, List<PromptGoodsInfoStruct> goodsInfoList, Transform uiParent = null, PROMPTBOXTYPE boxType = PROMPTBOXTYPE.ONLY_DETERMINE, string windowTitle = "", int depthIncrement = 0)
	{
		GameObject tempObj = AssetsManager.GetInstance().GetUIObject("CommonPromptBox");
		if (tempObj == null)
		{
			Debug.Log("加载提示窗口CommonPromptBox资源失败");
			return;
		}
		
		Transform boxTransform = Instantiate(tempObj.transform) as Transform;
		if (uiParent == null) {
			boxTransform.parent = NGUITools.GetRoot(uiRootControl.gameObject).transform;
		} else {
			boxTransform.parent = uiParent;
		}
		boxTransform.localScale = Vector3.one;

		List<PromptGoodsInfoStruct> validGoodsList = new List<PromptGoodsInfoStruct>();
		foreach (PromptGoodsInfoStruct goodsInfo in goodsInfoList)
		{
			if (goodsInfo.goods_num > 0)
			{
				validGoodsList.Add(goodsInfo);
			}
		}

		int goodsTotal = validGoodsList.Count;
		// Rows hold four items and are capped at two. For example, 6 goods give (5 / 4) + 1 = 2
		// rows, width 770, height plus 200 and the background raised to y 70. Two goods give 1
		// row, width 602 and height plus 100. Zero goods also give 1 row, since -1 / 4 truncates
		// to 0.
		int goodsShowLine = (goodsTotal - 1) / 4 + 1;
		goodsShowLine = goodsShowLine > 2 ? 2 : goodsShowLine;
		int goodsShowCol = goodsTotal > 4 ? 4 : goodsTotal;

		UISprite tempSprite = boxTransform.FindChild("Panel/PromptBoxBg").GetComponent<UISprite>();
		// Clearing the sprite's anchors keeps the explicit width and height set below from being
		// recalculated by anchoring.
		tempSprite.SetAnchor((GameObject)null, 0, 0, 0, 0);
		tempSprite.width = goodsTotal < 3 ? 602 : 770;
		tempSprite.height += goodsShowLine * 100;
		boxTransform.FindChild("Panel/Sp_PromptBox_bg").localPosition = goodsShowLine >= 2 ?
			new Vector3(0, 70, 0) : Vector3.zero;
		if (windowTitle == string.Empty)
		{
			windowTitle = GetTipsStringById(11003);
		}
		boxTransform.FindChild("Panel/PromptHeadBg/Label").GetComponent<UILabel>().text = windowTitle;

		boxTransform.GetComponent<PromptBoxUI>().SetAutoDestroy(true);
		// Only the OK label is passed to SetButtonsTitle.
		boxTransform.GetComponent<PromptBoxUI>().SetButtonsTitle(GetTipsStringById(11000));
		boxTransform.GetComponent<PromptBoxUI>().ShowPromptBoxByGoods(uiRootControl, msgTag, validGoodsList, boxType);
		boxTransform.Find("Panel").GetComponent<UIPanel>().depth += depthIncrement;
		boxTransform.GetComponent<UIPanel>().depth += depthIncrement;
	}
	
	/// <summary>
	/// 显示提示条 根据错误信息内容(不建议使用)
	/// </summary>
	public static void ShowNoteUIByMsg(UIRootControl uiRootControl, string errorMsg, Transform uiParent = null, float holdTime = 2.0f, bool isAutoDestroy = true, bool isColored = false)
	{
		// An empty message shows nothing.
		if (errorMsg != string.Empty)
		{
			GameObject tempObj = AssetsManager.GetInstance().GetUIObject("NoteUI");
			if (tempObj == null)
			{
				Debug.Log("加载NoteUI资源失败");
				return;
			}

			Transform noteUITransform = Instantiate(tempObj.transform) as Transform;
			if (uiParent == null) {
				noteUITransform.parent = NGUITools.GetRoot(uiRootControl.gameObject).transform;
			} else {
				noteUITransform.parent = uiParent;
			}
			noteUITransform.localScale = Vector3.one;
			// The note starts at the parent's origin, which matches the tween's from value.
			noteUITransform.localPosition = Vector3.zero;

			// The move and the fade both wait holdTime - 0.5 and last 0.5 seconds, so the note
			// rises 78 units and fades out exactly at holdTime. For example, holdTime 2 starts
			// both tweens at 1.5 s and ends them at 2.0 s.
			TweenPosition tweenPos = noteUITransform.gameObject.AddComponent<TweenPosition>();
			tweenPos.duration = 0.5f;
			tweenPos.delay = holdTime - 0.5f;
			tweenPos.from = Vector3.zero;
			tweenPos.to = new Vector3(0, 78, 0);
			TweenAlpha tweenAlpha = noteUITransform.gameObject.AddComponent<TweenAlpha>();
			tweenAlpha.duration = 0.5f;
			tweenAlpha.delay = holdTime - 0.5f;
			tweenAlpha.from = 1f;
			tweenAlpha.to = 0f;

			noteUITransform.GetComponent<NoteUI>().ShowNoteUIByMsg(errorMsg, holdTime, isAutoDestroy, isColored);
		}
	}
	
	/// <summary>
	/// 显示提示条 根据错误码获取对应的信息
	/// </summary>
	public static void ShowNoteUIByErrorID(UIRootControl uiRootControl, short errorID, string[] paramArr = null, Transform uiParent = null, float holdTime = 2.0f, bool isAutoDestroy = true, bool isColored = false)
	{
		// Only a positive errorID opens a note. The animation setup is the same as in
		// ShowNoteUIByMsg, and the text is resolved from the error id with paramArr.
		if (errorID > 0)
		{
			GameObject tempObj = AssetsManager.GetInstance().GetUIObject("NoteUI");
			if (tempObj == null)
			{
				Debug.Log("加载NoteUI资源失败");
				return;
			}

			Transform noteUITransform = Instantiate(tempObj.transform) as Transform;
			if (uiParent == null) {
				noteUITransform.parent = NGUITools.GetRoot(uiRootControl.gameObject).transform;
			} else {
				noteUITransform.parent = uiParent;
			}
			noteUITransform.localScale = Vector3.one;
			noteUITransform.localPosition = Vector3.zero;
			
			TweenPosition tweenPos = noteUITransform.gameObject.AddComponent<TweenPosition>();
			tweenPos.duration = 0.5f;
			tweenPos.delay = holdTime - 0.5f;
			tweenPos.from = Vector3.zero;
			tweenPos.to = new Vector3(0, 78, 0);
			TweenAlpha tweenAlpha = noteUITransform.gameObject.AddComponent<TweenAlpha>();
			tweenAlpha.duration = 0.5f;
			tweenAlpha.delay = holdTime - 0.5f;
			tweenAlpha.from = 1f;
			tweenAlpha.to = 0f;

			noteUITransform.GetComponent<NoteUI>().ShowNoteUIByErrorID(errorID, paramArr, holdTime,isAutoDestroy, isColored);
		}
	}
	
	/// <summary>
	/// 显示走马灯提示条 根据错误信息内容
	/// </summary>
	public static void ShowBroadcastUIByMsg(UIRootControl uiRootControl, Transform uiParent = null)
	{
		// The manager's flag is set before loading, so repeated calls do nothing while it stays
		// true.
		if (!NewsNoticeManager.GetInstance().bShowingBroadcastUI)
		{
			NewsNoticeManager.GetInstance().bShowingBroadcastUI = true;
			GameObject tempObj = AssetsManager.GetInstance().GetUIObject("BroadcastBarUI");
			if (tempObj == null)
			{
				Debug.Log("加载走马灯提示条 BroadcastBarUI资源失败");
				return;
			}

			// The bar is created and parented only once. Later calls reuse the stored instance and
			// only call Show again.
			if (broadcastBarUI == null)
			{
				broadcastBarUI = Instantiate(tempObj.transform) as Transform;
				broadcastBarUI.name = "BroadcastBarUI";
				if (uiParent == null) {
					broadcastBarUI.parent = NGUITools.GetRoot(uiRootControl.gameObject).transform;
				} else {
					broadcastBarUI.parent = uiParent;
				}
				broadcastBarUI.localScale = Vector3.one;
			}

			broadcastBarUI.GetComponent<BroadcastBarUI>().Show();
		}
	}

	/// <summary>
	/// 设置走马灯提示条的相对位置
	/// </summary>
	public static void SetBroadcastUIAnchor(float x, float y)
	{
		//走马灯提示条组件
		if (broadcastBarUI != null && broadcastBarUI.gameObject.activeSelf)
		{
			// Nothing happens if the bar has not been created or is inactive.
			broadcastBarUI.GetComponent<UIAnchor>().relativeOffset = new Vector2(x, y);
		}
	}
	
	/// <summary>
	/// 隐藏走马灯提示条
	/// </summary>
	public static void HideBroadcastBarUI()
	{
		//走马灯提示条组件
		if (broadcastBarUI != null && broadcastBarUI.gameObject.activeSelf)
		{
			// Destroy takes effect later in the frame, so the object is deactivated first.
			// Clearing the field lets the next show build a new bar.
			broadcastBarUI.gameObject.SetActive(false);
			Destroy(broadcastBarUI.gameObject);
			broadcastBarUI = null;
		}
	}
	
	/// <summary>
	/// 根据经验变化信息计算出应该显示的等级、进度条等信息
	/// </summary>
	/// <param name="curLevel">当前等级</param>
	/// <param name="curExp">当前经验值</param>
	/// <returns></returns>
	public static ExpAndLevelChangeInfo CountExpAndLevel(int curLevel, int curExp)
	{
		ExpAndLevelChangeInfo info = new ExpAndLevelChangeInfo();
		// The requirement at curLevel must be non-zero, because the level-up branch takes a modulo
		// by it.
		info.fullExpValue = (int)StandardDataScript.GetInstance().GetTeamLvUpFormId(curLevel).exp_required;
		
		// Only one level step is applied. For example, if level 3 needs 100, curExp 130 gives
		// level 4 with 30 carried over, and progress is 30 divided by level 4's requirement.
		// curExp 250 still gives only level 4, with 50 carried over.
		if(curExp < info.fullExpValue)
		{
			info.level = curLevel;
			info.tempExpValue = curExp;
			info.progressBarValue = (float)info.tempExpValue / info.fullExpValue;
		}
		else
		{
			info.level = curLevel = curLevel + 1;
			info.tempExpValue = curExp % info.fullExpValue;
			info.fullExpValue = (int)StandardDataScript.GetInstance().GetTeamLvUpFormId(info.level).exp_required;
			info.progressBarValue = (float)info.tempExpValue / info.fullExpValue;
		}
		return info;
	}

	/// <summary>
	/// 播放数字变化动画 - 仅限于 灵魂石
	/// </summary>
	public static void PlayValueChangeAnimation(UILabel label)
	{
		if (label != null)
		{
			GameObject obj = label.gameObject;
			// An existing TweenScale is reused, so repeated calls restart the same tween rather
			// than stacking new ones.
			TweenScale tweenScale = obj.GetComponent<TweenScale>();
			if (tweenScale == null)
			{
				tweenScale = obj.AddComponent<TweenScale>();
			}
			
			// A centered pivot makes the label scale about its middle.
			label.pivot = UIWidget.Pivot.Center;
			tweenScale.ResetToBeginning();
			tweenScale.delay = 0;
			tweenScale.duration = 0.5f;
			// From 0 to 1, the scale equals the curve's value, so the curve's keys (1 at start, 2
			// at mid, 1 at end) make the label swell to double size and settle back over 0.5 s.
			tweenScale.from = new Vector3(0, 0, 0);
			tweenScale.to = new Vector3(1, 1, 1);
			
			AnimationCurve curve = new AnimationCurve();
			curve.AddKey(new Keyframe(0, 1));
			curve.AddKey(new Keyframe(0.5f, 2));
			curve.AddKey(new Keyframe(1, 1));
			curve.SmoothTangents(0, 2.0f);
			tweenScale.animationCurve = curve;
			tweenScale.PlayForward();
			
			// The sound is subject to the sound-effects setting checked in PlaySound.
			PlaySound(label.transform, "sfx_collect_gem");
		}
	}
	
	/// <summary>
	/// 获取适配屏幕的缩放参数
	/// </summary>
	public static float[] GetFitScreenScale()
	{
		// Aspect ratios from about 1.233 to 1.433 get 0.88. For example, 2048x1536 (1.333) and
		// 1280x1024 (1.25) both shrink, while 1920x1080 (1.778) stays at 1.
		float aspect = (float)Screen.width / (float)Screen.height;
		
		float[] returnScale = new float[3] {1, 1, 1};
		//ipad:4:3
		if (Mathf.Abs(aspect - 1.333f) < 0.1f)
		{
			returnScale = new float[3] {0.88f, 0.88f, 0.88f};
		}
		
		return returnScale;
	}
	
	/// <summary>
	/// 获取适配屏幕的缩放参数 - Vector3
	/// </summary>
	public static Vector3 GetFitScrennScaleVector3()
	{
		float[] scale = GetFitScreenScale();
		return new Vector3(scale[0], scale[1], scale[2]);
	}
	#region 弹窗动画
	/// <summary>
	/// 弹窗移入动画
	/// </summary>
	public static void PlayWindowScaleInAniamtion(GameObject gameObject, EventDelegate.Callback onFinished = null, UISprite maskSprite = null, float[] tsTo = null, int layerDepth = 2)
	{
		gameObject.SetActive(true);
		// An explicit mask wins. Otherwise a child named "Mask" is used if present.
		UISprite mask = maskSprite ?? (gameObject.transform.FindChild("Mask") != null ? (gameObject.transform.FindChild("Mask").GetComponent<UISprite>()) : null);
		// A new TweenScale component is added on each call rather than reusing an existing one.
		TweenScale ts = gameObject.AddComponent<TweenScale>();
		// With a caller callback, the mask alpha is left at 0.01 after the tween. Only the default
		// callback raises it, to 0.95 for layerDepth 2 and 0.01 otherwise.
		if (onFinished != null)
			EventDelegate.Add(ts.onFinished, onFinished);
		else
			EventDelegate.Add(ts.onFinished, () => {
                if (mask)
                {
                    if(layerDepth == 2)
                    {
                        mask.alpha = 0.95f;
                    }
                    else
                    {
                        mask.alpha = 0.01f;
                    }
                }
            });
		ts.from = Vector3.zero;
		// tsTo needs at least three values. Anything shorter or null scales to one.
		if (tsTo != null && tsTo.Length >= 3)
		{
			ts.to = new Vector3(tsTo[0], tsTo[1], tsTo[2]);
		}
		else
		{
			ts.to = Vector3.one;
		}
		ts.duration = 0.15f;
		// Resetting before enabling makes the 0.15 s tween start from zero even if the component
		// had been used before.
		ts.ResetToBeginning();
		ts.enabled = true;

		// The mask is nearly transparent while the window grows and is raised by the default
		// finish callback.
		if(mask)
			mask.alpha = 0.01f;
	}
	
	/// <summary>
	/// 弹窗缩小动画
	/// </summary>
	public static void PlayWindowScaleOutAnimation(GameObject gameObject, EventDelegate.Callback onFinished = null, UISprite maskSprite = null, float[] tsFrom = null)
	{
		// The mask drops to near transparency immediately, before the window shrinks.
		UISprite mask = maskSprite ?? (gameObject.transform.FindChild("Mask") != null ? (gameObject.transform.FindChild("Mask").GetComponent<UISprite>()) : null);
        if (mask)
            mask.alpha = 0.01f;

		TweenScale ts = gameObject.AddComponent<TweenScale>();
		// The default finish callback deactivates and destroys the window. A caller's callback
		// replaces that, leaving the object alive.
		if (onFinished != null)
			EventDelegate.Add(ts.onFinished, onFinished);
		else
			EventDelegate.Add(ts.onFinished, () => {
				gameObject.SetActive(false);
				Destroy(gameObject);
			});
		// tsFrom needs at least three values. Otherwise the shrink starts from scale one.
		if (tsFrom != null && tsFrom.Length >= 3)
		{
			ts.from = new Vector3(tsFrom[0], tsFrom[1], tsFrom[2]);
		}
		else
		{
			ts.from = Vector3.one;
		}
		ts.to = Vector3.zero;
		ts.duration = 0.15f;
		ts.ResetToBeginning();
		ts.enabled = true;
	}
	#endregion
	#region 路径字符串相关处理函数


	/// <summary>
	/// 将所有\改为/
	/// </summary>
	public static string PathSeparatorNormalize(string path)
	{
		char[] chars = path.ToCharArray();
		for (int i = 0; i < path.Length; i++)
		{
			if (path[i] == '/' || path[i] == '\\')
				chars[i] = '/';
		}

		path = new string(chars);
		return path;
	}

	public static string GetSplit(string path, int nIndex)
	{
		// A negative index returns the path unchanged, and an index past the last segment returns
		// empty.
		if (nIndex < 0)
			return path;
		// Both separators split, and empty segments count. For example, "/a/b" gives "" at index 0
		// and "a" at index 1.
		string[] arrPath = path.Split(new char[] { '/', '\\' });
		if (nIndex < arrPath.Length)
			return arrPath[nIndex];
		return string.Empty;
	}
	public static string GetFilename(string path)
	{
		// The scan finds the last separator. A path ending in a separator has no file name and
		// returns empty. Only the last extension is removed, so "dir/file.tar.gz" gives
		// "file.tar".
		for (int len = path.Length - 1; 0 <= len; len--)
		{
			if (path[len] == '/' || path[len] == '\\')
			{
				if (len == path.Length - 1)
					return string.Empty;
				return TrimFileNameExt(path.Substring(len + 1));
			}
		}
		return TrimFileNameExt(path);
	}
	public static string GetFilenameExt(string path)
	{
		// This is the same scan as GetFilename but keeps the extension. A path with no separator
		// is returned whole.
		for (int len = path.Length - 1; 0 <= len; len--)
		{
			if (path[len] == '/' || path[len] == '\\')
			{
				if (len == path.Length - 1)
					return string.Empty;
				return path.Substring(len + 1);
			}
		}
		return path;
	}
	public static string GetFileExt(string path)
	{
		// The text after the last dot is returned, such as "png" for "a/b.c.png". With no dot, the
		// result is empty.
		for (int len = path.Length - 1; 0 <= len; len--)
		{
			if (path[len] == '.')
				return path.Substring(len + 1);
		}
		return string.Empty;
	}
	public static string TrimFileNameExt(string filename)
	{
		// Everything before the last dot is returned. For example, "a.b.c" gives "a.b", and ".cfg"
		// gives "".
		for (int len = filename.Length - 1; 0 <= len; len--)
		{
			if (filename[len] == '.')
				return filename.Substring(0, len);
		}
		return filename;
	}
	public static string TrimLastFolder(string path)
	{
		for (int len = path.Length - 1; 0 <= len; len--)
		{
			// A separator in the final position is skipped. For example, "a/b/c" gives "a/b" and
			// "a/b/" gives "a". With no other separator, the result is empty.
			if (path[len] == '/' || path[len] == '\\')
			{
				if (len != path.Length - 1)
					return path.Substring(0, len);
			}
		}
		return string.Empty;
	}
	public static string GetLastFolder(string path)
	{
		for (int len = path.Length - 1; 0 <= len; len--)
		{
			if (path[len] == '/' || path[len] == '\\')
			{
				// The first separator that is not the last character marks the start of the last
				// folder. A trailing separator is dropped, so "a/b/c/" gives "c". A path with no
				// such separator is returned unchanged.
				if (len != path.Length - 1)
				{
					if (path[path.Length - 1] == '/' || path[path.Length - 1] == '\\')
						return path.Substring(len + 1, path.Length - len - 2);
					return path.Substring(len + 1, path.Length - len - 1);
				}
			}
		}
		return path;
	}
	public static bool CompareExtName(string srcPath, string tarLowerExt, bool bCheckCase)
	{
		// Only srcPath is lowercased when bCheckCase is true, so tarLowerExt must already be
		// lowercase. The comparison is against the extension only.
		if (bCheckCase)
			return GetFileExt(srcPath).ToLower() == tarLowerExt;
		// Without case checking, "img.PNG" does not match "png". With bCheckCase true, it does.
		return GetFileExt(srcPath) == tarLowerExt;
	}
	#endregion
	/// <summary>
	/// 按照指定长度截取字符串,有颜色标记时绕过颜色转换
	/// </summary>
	/// <param name="originalString"></param>
	/// <param name="breakLen"></param>
	public static string BreakStringIntoLinesByLength(string originalString, int breakLen)
	{
		string tempString = string.Empty;

		// Only visible characters count toward line breaks. A breakLen of 0 throws
		// DivideByZeroException.
		int lines = SubStringWithoutColor(originalString).Length / breakLen;
		int i = 0;
		for (; i < lines; i++)
		{
			// Each line is sliced from the full string, so tags opened earlier are repeated at the
			// head of every line and the color carries across breaks. For example, visible text
			// "abcdefg" with breakLen 3 gives "abc\ndef\ng".
			tempString += SubStringWithinColor(originalString, i * breakLen, breakLen);
			tempString += "\n";
		}
		// The raw length, tags included, is at least the visible remainder, so it is a safe upper
		// bound for the last slice. When the visible length divides evenly, this slice holds only
		// tags.
		tempString += SubStringWithinColor(originalString, i * breakLen, originalString.Length - i * breakLen); //最后一行
		return tempString;
	}

	/// <summary>
	/// 获取字符串中协议物品信息
	/// </summary>
	/// <param name="goodsString">格式:goodTypeA,goodsIdA,goodsNumA|goodTypeB,goodsIdB,goodsNumB</param>
	/// <returns></returns>
	public static List<PromptGoodsInfoStruct> GetGoodsListFromString(string goodsString, char goodsSeparator = '|', char infoSeparator = ',')
	{
		List<PromptGoodsInfoStruct> list = new List<PromptGoodsInfoStruct>();
		// An empty string gives an empty list. Otherwise every segment must hold three numeric
		// fields. For example, "1,1001,5|2,2002,10" yields two entries, while a trailing separator
		// leaves an empty segment that makes Int32.Parse throw FormatException.
		if (goodsString == string.Empty)
			return list;

		string[] infoArr = goodsString.Split(goodsSeparator);
		
		foreach (string str in infoArr)
		{
			PromptGoodsInfoStruct temp = new PromptGoodsInfoStruct();
			string[] details = str.Split(infoSeparator);

			temp.goods_type = Int32.Parse(details[0]);
			temp.goods_id = UInt32.Parse(details[1]);
			temp.goods_num = Int32.Parse(details[2]);
			list.Add(temp);
		}
		return list;
	}

	/// <summary>
	/// 解析版本号字符串
	/// </summary>
	public static int[] ResolveVersionString(string strVersion)
	{
		// Only the first three entries are read. Fewer than three throws IndexOutOfRangeException,
		// and a non-numeric entry makes Convert.ToInt32 throw FormatException.
		string[] arrVersion = PublicFunction.GetInstance().GetSplitStr(strVersion, '.');
		int[] version = new int[3];
		for (int k = 0; k < 3; k++)
		{
			version[k] = Convert.ToInt32(arrVersion[k]);
		}
		
		return version;
	}

	/// <summary>
	/// 设置角色Vip图标
	/// </summary>
	public static void SetVipIcon(ushort vipLevel, UISprite vipIconSp)
	{
		// The sprite name is "vip" plus the level, so level 3 uses "vip3" from the NAtlas atlas.
		string vipIconSpStr = "vip" + vipLevel.ToString();
		vipIconSp.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
		vipIconSp.spriteName = vipIconSpStr;
	}

	/// <summary>
	/// 重置各个管理类
	/// </summary>
	public static void DisposeAllInstance()
	{
		// Singletons are disposed, UI assets other than the login UI are unloaded, and some UI
		// statics are reset.
		ActivityCenterDataManager.DisposeInstance();
		AwardCenterManager.DisposeInstance();
		EquipSystemMgr.DisposeInstance();
		ExtractCardManager.DisposeInstance();
		GuideDataManager.DisposeInstance();
		SkillManager.DisposeInstance();
		BlackMarketManager.DisposeInstance();
		ChapterDataManager.DisposeInstance();
		ChallengeManager.DisposeInstance();
		DailyActivityManager.DisposeInstance();
		EventManager.DisposeInstance();
		FriendManager.DisposeInstance();
		LoginDataManager.DisposeInstance();
		MainBuyManager.DisposeInstance();
		MainWindowManager.DisposeInstance();
		NetWorkManager.DisposeInstance();
		NewsNoticeManager.DisposeInstance();
        ChatSystemManager.DisposeInstance();
		PlayerUpgradeManager.DisposeInstance();
		RankingListManager.DisposeInstance();
		RoleManager.DisposeInstance();
		SelectionDataManager.DisposeInstance();
		ShoppingCityDataManager.DisposeInstance();
		ShotTrainingManager.DisposeInstance();
		PlayerStrenthManager.DisposeInstance();
		PVPManager.DisposeInstance();
		ToPeakManager.DisposeInstance();
		UIPageManager.DisposeInstance();
		PosTrainingMgr.DisposeInstance();
		HonorshopMgr.DisposeInstance();
		TrainingMatchManager.DisposeInstance();
		AssetsManager.GetInstance().UnloadUIObjectAssetsExceptLoginUI();
		ExchangeActivityManager.DisposeInstance();
		GrowUpPlanUI.Reset();
		LivenessUI.Reset();
		CheckPointUI.Reset();
        ClubDataManager.DisposeInstance();
		WinterCupDataMgr.DisposeInstance();
        PlayerRespawnDataManager.DisposeInstance();

		// A GameObject named "_SceneManager" carrying this component must exist and be active,
		// because GameObject.Find returns null otherwise and the call would throw.
		GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnEnd();
	}

	/// <summary>
	/// 面临网络异常，重置数据
	/// </summary>
	public static void ReSetReConnectData(){
		// Unlike DisposeAllInstance, the managers are kept and only their state is reset. Clearing
		// isLogining allows a new login attempt.
		WinterCupDataMgr.GetInstance().Reset();
        EquipSystemMgr.GetInstance().Reset();
		RoleManager.getInstance().Reset();
		AwardCenterManager.GetInstance().Reset();
		ActivityCenterDataManager.GetInstance().ClearaActivityOpenInfoList();
		GrowUpPlanUI.Reset();
		LivenessUI.Reset();
		LoginDataManager.getInstance().isLogining = false;
	}

	/// <summary>
	/// 判断某条信息中是否含有敏感词
	/// </summary>
	public static bool HasSensitiveWordInMsg(string msg, uint useType = 3)
	{
		List<Sensitive_Word_Struct> sensitiveWordList = StandardDataScript.GetInstance().GetSensitiveWordListByUseType(useType);
		// For these languages, the message is split into words and each word must equal a banned
		// entry, ignoring case. For example, "Hello, BadWord." matches "badword", but "badwords"
		// does not. An entry containing a space can never equal a single token.
		if(GlobalSetting.game_Language == GameLanguage.English || GlobalSetting.game_Language == GameLanguage.Vietnamese || GlobalSetting.game_Language == GameLanguage.Thai)
        {
            char[] charSeparators = new char[] { ' ', ',', '.', '，', '。' };
            string[] result;
            result = msg.Split(charSeparators);
            string tempstring = string.Empty;
            foreach (string s in result)
            {
                tempstring = s == string.Empty ? " " : s;
                foreach(Sensitive_Word_Struct word in sensitiveWordList)
                {
                    string tempSearchString = s.ToLower();
                    string tempSensWord = word.sensitive_word.ToLower();
                    if (tempSearchString == tempSensWord)
                    {
                            return true;
                    }
                }
            }
            return false;
        }
        else
        {
            // For other languages, any substring match counts, using either the entry as stored or
            // in lowercase.
            foreach (Sensitive_Word_Struct word in sensitiveWordList)
            {
                if (msg.ToLower().IndexOf(word.sensitive_word) != -1 || msg.ToLower().IndexOf(word.sensitive_word.ToLower()) != -1)
                {
                    return true;
                }
            }
            return false;
        }
	}
    /// <summary>
    /// 过滤某条信息中的敏感词
    /// </summary>
    public static string FilterSensitiveWordInMsg(string msgSrc, uint useType = 3)
    {
        List<Sensitive_Word_Struct> sensitiveWordList = StandardDataScript.GetInstance().GetSensitiveWordListByUseType(useType);

        // A matched message is returned lowercased. Each occurrence of the banned word has its
        // non-space characters replaced by '*'.
        foreach (Sensitive_Word_Struct word in sensitiveWordList)
        {
            // The search text is rebuilt from msgSrc on each pass, so masks from earlier words
            // carry forward. For example, "bad guy" against "bad guy" becomes "*** ***".
            string tempSearchString = msgSrc.ToLower();
            string tempSensWord = word.sensitive_word.ToLower();
            if (tempSearchString.IndexOf(word.sensitive_word) != -1 || tempSearchString.IndexOf(tempSensWord) != -1)
            {
                char[] tempSensWordCharArr = tempSensWord.ToCharArray();
                for (int k = 0; k < tempSensWordCharArr.Length; k++)
                {
                    if(tempSensWordCharArr[k] != ' ')
                        tempSensWordCharArr[k] = '*';
                }
                tempSearchString = tempSearchString.Replace(tempSensWord, new string(tempSensWordCharArr));

                msgSrc = tempSearchString;
            }
        }

        return msgSrc;
    }

    /// <summary>
    /// 发送网页请求
    /// </summary>
    public static string PostWebRequest(string postUrl, string paramData, Encoding dataEncode)
    {
        string ret = string.Empty;
        try
        {
            byte[] byteArray = dataEncode.GetBytes(paramData); //转化
            // The call is synchronous and blocks the calling thread until the response arrives.
            // The body is paramData encoded with dataEncode and sent as form data.
            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
            webReq.Method = "POST";
            webReq.ContentType = "application/x-www-form-urlencoded";
            webReq.ContentLength = byteArray.Length;
            Stream newStream = webReq.GetRequestStream();
            newStream.Write(byteArray, 0, byteArray.Length); //写入参数
            newStream.Close();
            HttpWebResponse response = (HttpWebResponse)webReq.GetResponse();
            // The response is decoded with Encoding.Default whatever dataEncode was.
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.Default);
            ret = sr.ReadToEnd();
            sr.Close();
            response.Close();
            newStream.Close();
        }
        catch (Exception ex)
        {
            // Any failure is only logged, so an empty return means either an error or an empty
            // response body.
            Debug.LogError(ex.Message);
        }
        return ret;

    }

    /// <summary>
    /// MD5加密字符
    /// </summary>
    public static string MD5Encrypt(string strText)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        // Input bytes come from Encoding.Default, so non-ASCII text can hash differently across
        // platforms. BitConverter.ToString gives 16 uppercase hex pairs joined by hyphens, which
        // is 47 characters.
        byte[] result = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(strText));
        return System.BitConverter.ToString(result);
    }

	/// <summary>
	/// 检查新手引导有无资格被创建
	/// </summary>
	public static bool CanCreateNewGuideUI()
	{
		GuideDataManager gdm = GuideDataManager.GetInstance();
        // The guide id must be non-zero and within the configured total. GameObject.Find sees only
        // active objects, so an inactive "NewGuideUI" does not block creation.
        if (gdm.ServerBigId != 0 && gdm.ServerBigId <= gdm.TotalGuideNum && GameObject.Find("NewGuideUI") == null)
		{
			return true;
		}

		return false;
	}
}
