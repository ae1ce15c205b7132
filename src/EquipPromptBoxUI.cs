/*
 * Shows a popup for one piece of equipment: its icon, strengthen level, quality-coloured name and
 * up to four strengthened attribute values. Its buttons lead to the equip-change or strengthen
 * screens. SetUiData and SetEquipUiData both reset the attribute labels and fill the popup, but
 * only SetEquipUiData arms the change button and only SetUiData adds the high-quality effect. The
 * guid, team position and type they store are what the button callbacks hand to the screen they
 * open, after which the popup destroys itself. Attribute rows are built in a static list that is
 * emptied before and after each use.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipPromptBoxUI : UIRootControl
{
	public Transform _EquipIcon;// 装备图标
	public Transform _EquipInten_Lv;// 装备强化等级
	public Transform _EquipName;// 装备名字
	public Transform _EquipIntenLvNum;// 装备强化等级

	public Transform _Equip_Attribute_Name_1;// 1号属性名称
	public Transform _Equip_Attribute_Value_1;// 1号属性数值
	public Transform _Equip_Attribute_Name_2;// 2号属性名称
	public Transform _Equip_Attribute_Value_2;// 2号属性数值
	public Transform _Equip_Attribute_Name_3;// 3号属性名称
	public Transform _Equip_Attribute_Value_3;// 3号属性数值
	public Transform _Equip_Attribute_Name_4;// 4号属性名称
	public Transform _Equip_Attribute_Value_4;// 4号属性数值
	
	private ulong _EquipGuiD;// 装备GUID
	private byte _bPos	;	// 装备在队伍中的位置
	private Equip_Type _Equip_Type;// 装备的类型
	/// <summary>
	/// Set true only by SetEquipUiData; ButtonClick opens the dress screen on Btn_Change only while
	/// it is true and clears it at once, so a second click does nothing.
	/// </summary>
	private bool bIsNeedInten;// 是否需要强化

	public struct ArrPro
	{
		public string Inten_Name;// 属性名称
		public uint Inten_CurValue;// 当前的值
	}
	/// <summary>
	/// Maps a packed attribute index 0 to 3 onto the four value labels; eI_Arrt_max has no label of
	/// its own.
	/// </summary>
	public enum IArrtPro
	{
		eI_Arrt_1 = 0,
		eI_Arrt_2 = 1,
		eI_Arrt_3 = 2,
		eI_Arrt_4 = 3,
		eI_Arrt_max,
	}
	/// <summary>
	/// Static, so every instance shares one list; each fill clears it first, and SetEquipIntenAtrr
	/// clears it again once the labels are written.
	/// </summary>
	private static List<ArrPro> Inten_Info_List = new List<ArrPro>();// 存取信息

	// Use this for initialization
	void Start () 
	{
		// Title and button captions are looked up from the tips string table by id.
		transform.FindChild("PromptBoxBg/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14098);
		transform.FindChild("Btn_Inten/Btn_Name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14027);
		
		transform.FindChild("Btn_Change/Btn_Name").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(15002);
	}

	// 装备提示框设置
	public void SetUiData(EquipPrompDressData eData)
	{
		SetAttributeClear();// 先清除上次的数据
		Inten_Info_List.Clear();
		bIsNeedInten = false;
		// 记录通过ItemID，读取到动态装备数据
		uint ItemIcon = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(System.Convert.ToUInt32(eData.equip_item_id)).icon_id;		
		// The icon image is loaded by a coroutine running on this component, so it finishes on a
		// later frame and stops if the popup is destroyed first.
		StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(ItemIcon, this._EquipIcon.GetComponent<UISprite>()));

		// 强化等级的数字
		this._EquipIntenLvNum.GetComponent<UILabel>().text = eData.equipintenlv.ToString();
		this._EquipInten_Lv.GetComponent<UILabel>().text = "Lv" + eData.equipintenlv.ToString();// 装备强化等级
		// 计算强化后的属性
		EquipListInfo eInfo =  EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(eData.equipguid);

		SetEquipName(eInfo);
		SetEquipIntenAtrr(eInfo);
		this._EquipGuiD = eData.equipguid;
		this._bPos = eData.bpos;
		this._Equip_Type = eData.equiptype;

		if (eData.equipquality >= 4)
		{
			//添加特效
			DataManager ndata = GameObject.Find("_SceneManager").GetComponent<DataManager>();
			ndata.PlayEffect(_EquipIcon.transform, "FX_Equip_Star_QTrailandmove", Vector3.zero, Vector3.one);
		}
	}
	// 装备提示框设置
	public void SetEquipUiData(EquipPrompDressData eData)
	{
		SetAttributeClear();// 先清除上次的数据
		Inten_Info_List.Clear();
		// Arms Btn_Change; unlike SetUiData, this path adds no quality effect.
		bIsNeedInten = true;
		
		// 记录通过ItemID，读取到动态装备数据
		uint ItemIcon = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(System.Convert.ToUInt32(eData.equip_item_id)).icon_id;		
		StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(ItemIcon, this._EquipIcon.GetComponent<UISprite>()));

		// 强化等级的数字
		this._EquipIntenLvNum.GetComponent<UILabel>().text = eData.equipintenlv.ToString();
		
		this._EquipInten_Lv.GetComponent<UILabel>().text = "Lv" + eData.equipintenlv.ToString();
		// 计算强化后的属性
		EquipListInfo eInfo =  EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid(eData.equipguid);
		
		SetEquipName(eInfo);
		SetEquipIntenAtrr(eInfo);
		this._EquipGuiD = eData.equipguid;
		this._bPos = eData.bpos;
		this._Equip_Type = eData.equiptype;
	}


	private void SetEquipName(EquipListInfo info)
	{
		// A single space is kept for any quality outside the six cases, so the label is blanked
		// rather than left showing the previous name.
		string result = " ";
		switch ((EPLAYERQUALITY)info.equip_quility)
		{
		case EPLAYERQUALITY.eplayerquality_gray:
			result = "[ffffff]" + info.equip_name+ "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_green:
			result = "[2bc92c]" + info.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_blue:
			result = "[657dff]" + info.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_purple:
			result = "[d75aff]" + info.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_gold:
			result = "[ffb500]" + info.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_red:
			result = "[fe0000]" + info.equip_name + "[-]";
			break;
		default:
			break;
		}
		this._EquipName.GetComponent<UILabel>().text = result ;
		// The colour comes from the NGUI [rrggbb]...[-] tag in the text; the label's own tint is
		// reset to white so it leaves that colour as written.
		this._EquipName.GetComponent<UILabel>().color = Color.white;
	}
	
	private void SetEquipIntenAtrr(EquipListInfo eInfo)
	{
		Equip_Info info = StandardDataScript.GetInstance().GetEquipInfoByID(eInfo.equip_ItemID);
		if(info.attribute_1_id != 0)// 第一个属性
		{
			ArrPro temp;
			temp = new ArrPro();
			temp.Inten_Name = StandardDataScript.GetInstance().GetPlayerAttrName(info.attribute_1_id);
			// Strengthened value is base plus level times per-level gain, cast to uint: base 100,
			// level 5 and gain 12 give 160.
			temp.Inten_CurValue = (uint)(info.attribute_1_value_base + eInfo.equip_inten_Lv * info.attribute_1_value_intensity);
			Inten_Info_List.Add(temp);
		}
		if (info.attribute_2_id != 0)// 第二个属性
		{
			ArrPro temp;
			temp = new ArrPro();
			temp.Inten_Name = StandardDataScript.GetInstance().GetPlayerAttrName(info.attribute_2_id);
			temp.Inten_CurValue = (uint)(info.attribute_2_value_base + eInfo.equip_inten_Lv * info.attribute_2_value_intensity);
			Inten_Info_List.Add(temp);
		}
		if (info.attribute_3_id != 0)// 第三个属性
		{
			ArrPro temp;
			temp = new ArrPro();
			temp.Inten_Name = StandardDataScript.GetInstance().GetPlayerAttrName(info.attribute_3_id);
			temp.Inten_CurValue = (uint)(info.attribute_3_value_base + eInfo.equip_inten_Lv * info.attribute_3_value_intensity);
			Inten_Info_List.Add(temp);
		}
		if(info.attribute_4_id != 0)// 第四个属性
		{
			ArrPro temp;
			temp = new ArrPro();
			temp.Inten_Name = StandardDataScript.GetInstance().GetPlayerAttrName(info.attribute_4_id);
			temp.Inten_CurValue = (uint)(info.attribute_4_value_base + eInfo.equip_inten_Lv * info.attribute_4_value_intensity);
			Inten_Info_List.Add(temp);
		}

		// Attributes with id 0 are skipped and the rest are packed in order, so if attribute 2 is
		// absent, attribute 3 fills the second label; labels past the count keep the empty text
		// from SetAttributeClear.
		for (int i = 0; i < Inten_Info_List.Count; ++i)
		{
			ArrPro aProTemp = Inten_Info_List[i];
			switch((IArrtPro)(i))
			{
			case IArrtPro.eI_Arrt_1:
				this._Equip_Attribute_Value_1.GetComponent<UILabel>().text = PublicFunction.GetInstance().RemoveZero(aProTemp.Inten_Name) + " +" + aProTemp.Inten_CurValue.ToString();
				break;
			case IArrtPro.eI_Arrt_2:
				this._Equip_Attribute_Value_2.GetComponent<UILabel>().text = PublicFunction.GetInstance().RemoveZero(aProTemp.Inten_Name) + " +" + aProTemp.Inten_CurValue.ToString();
				break;
			case IArrtPro.eI_Arrt_3:
				// Only the first two slots pass the name through RemoveZero; slots three and four
				// show it as stored.
				this._Equip_Attribute_Value_3.GetComponent<UILabel>().text = aProTemp.Inten_Name + " +" + aProTemp.Inten_CurValue.ToString();
				break;
			case IArrtPro.eI_Arrt_4:
				this._Equip_Attribute_Value_4.GetComponent<UILabel>().text = aProTemp.Inten_Name + " +" + aProTemp.Inten_CurValue.ToString();
				break;
			}
		}
		Inten_Info_List.Clear();
	}

	// 清除强化属性
	private void SetAttributeClear()
	{
		this._Equip_Attribute_Value_1.GetComponent<UILabel>().text = string.Empty;
		this._Equip_Attribute_Value_2.GetComponent<UILabel>().text = string.Empty;
		this._Equip_Attribute_Value_3.GetComponent<UILabel>().text = string.Empty;
		this._Equip_Attribute_Value_4.GetComponent<UILabel>().text = string.Empty;
	}
	// 信息框按钮响应时间
	public override void ButtonClick(string btnName, GameObject gameobjcet)
	{
		Debug.Log("装备信息提示点击了按钮 " + btnName);
		if(btnName == "Btn_Change")
		{
			if (bIsNeedInten)
			{
				bIsNeedInten = false;
				// 将队伍UI隐藏
				NGUITools.GetRoot(this.gameObject).transform.Find("TeamInfoUI").GetComponent<TeamInfoUI>().Hide();
				
				// 打开装备UI
				CallbackShowUI callfuc = new CallbackShowUI(CallbackShowEquipDressUI);
				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipDressUI", null, callfuc);
			}
		}
		else if(btnName == "Btn_Inten")
		{
			// Btn_Inten opens the strengthen screen whichever fill method was used.
			CallbackShowUI callfuc = new CallbackShowUI(CallbackShowEquipIntensifyUI);
			GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("EquipIntenfyUI", null, callfuc);

		}
		else if(btnName == "Btn_Close")
		{
			// Closing clears the value labels and destroys the popup's game object.
			OnDestroy();
		}
	}
	
	delegate void CallbackShowUI(Transform obj);
	/// <summary>
	/// Runs once OpenFunctionUI hands over the opened screen; it passes the guid, type and team
	/// position saved by the last fill, then removes the popup.
	/// </summary>
	void CallbackShowEquipDressUI(Transform obj)
	{
		obj.GetComponent<EquipDressUI>().OnEquipDressUIShow(_EquipGuiD, _Equip_Type, _bPos, true);
		OnDestroy();
	}
	
	void CallbackShowEquipIntensifyUI(Transform obj)
	{
		obj.GetComponent<EquipIntenfyUI>().Init(_EquipGuiD, _bPos);
		OnDestroy();
	}
	
	void OnDestroy()
	{
		SetAttributeClear();
		Destroy(this.gameObject);
	}
}
