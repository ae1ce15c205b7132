/*
 * Fills one entry of the sale confirmation list from an sSaleEquipItem: its icon, strengthen level
 * and a quality-coloured name looked up from the player's equipment by item id.
 */
using UnityEngine;

public class EquipSaleItem : UIRootControl
{
	public Transform _Equip_Icon;// 装备图标
	public Transform _Equip_Name;// 装备名字
	public Transform _Equip_Inten_Lv;// 装备强化等级
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetSaleEquipInfo(sSaleEquipItem Item)
	{
		// 图标
		_Equip_Icon.Find("Equip_Icon").GetComponent<UISprite>().atlas = AtlasManager.GetInstance().GetAtlas(Item.sItem_Atlas_Name);
		// The sprite lives on the child named Equip_Icon, not on _Equip_Icon itself.
		_Equip_Icon.Find("Equip_Icon").GetComponent<UISprite>().spriteName = Item.sItem_Img_Name;
		// 强化等级
		_Equip_Inten_Lv.GetComponent<UILabel>().text = "Lv " + Item.uItem_Inten_Lv.ToString();
		// 名称
		EquipListInfo eInfo = EquipSystemMgr.GetInstance().FindExistEquipInfo(Item.uItem_ID);
		// If the lookup returns a record for another item id, the method stops here: icon and
		// level are already set, but the name label keeps its previous text.
		if(eInfo.equip_ItemID != Item.uItem_ID)
		{
			return;
		}
		// Qualities outside the six cases leave a single space as the name.
		string result = " ";
		switch ((EPLAYERQUALITY)eInfo.equip_quility)
		{
		case EPLAYERQUALITY.eplayerquality_gray:
			result = "[ffffff]"  + eInfo.equip_name +  "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_green:
			result = "[2bc92c]" +  eInfo.equip_name  + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_blue:
			result = "[657dff]"  + eInfo.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_purple:
			result = "[d75aff]"  +  eInfo.equip_name  + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_gold:
			result = "[ffb500]"  +  eInfo.equip_name + "[-]";
			break;
		case EPLAYERQUALITY.eplayerquality_red:
			result = "[fe0000]" +  eInfo.equip_name  + "[-]";
			break;
		default:
			break;
		}
		this._Equip_Name.GetComponent<UILabel>().text = result;
	}
}
