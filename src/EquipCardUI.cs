/*
 * Shows one equipment card. Show stores the info, sets the name and level labels, activates the
 * card, and starts Init. Init waits until the icon's asset bundle is loaded. It then sets the
 * icon, plus a frame and background chosen by quality, and ends with ShowScore, which writes the
 * equipment grade as digit sprites. The card is activated before the coroutine starts because
 * Unity cannot start a coroutine on an inactive GameObject.
 */
using UnityEngine;
using System.Collections;

public class EquipCardUI : MonoBehaviour {

	public EquipListInfo equipListInfo;

	public void Show(EquipListInfo info){

		equipListInfo = info;
		//调整名字
		if (GlobalSetting.game_Language == GameLanguage.Vietnamese ||
		    GlobalSetting.game_Language == GameLanguage.Thai ||
		    GlobalSetting.game_Language == GameLanguage.English) {
			Transform LBName = this.transform.FindChild("Lb_Name");
			UILabel LBLabel = LBName.GetComponent<UILabel>();
			LBLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			LBLabel.pivot = UIWidget.Pivot.Left;
			LBLabel.maxLineCount = 1;
			LBLabel.width = 240;
			LBLabel.height = 36;
			LBName.localPosition = new Vector3(-130,200,0);
			LBName.localRotation = Quaternion.Euler (new Vector3(0,0,-90));
			this.transform.FindChild("Lb_Name").GetComponent<UILabel>().text = info.equip_name;
		}
		else
		{
			this.transform.FindChild("Lb_Name").GetComponent<UILabel>().text = info.equip_name;
		}

		this.transform.FindChild("Lv/Lb_Lv").GetComponent<UILabel>().text = info.equip_inten_Lv.ToString();
		// Activation has to come before StartCoroutine, or the coroutine would not start.
		this.gameObject.SetActive(true);

		StartCoroutine(Init(info));

	}

	IEnumerator Init(EquipListInfo info){

		resource_image_info image_info = StandardDataScript.GetInstance().GetResourceImagePathByImageID(info.equip_icon);

		// The load is repeated until the bundle is reported present, so no sprite is assigned
		// before its atlas exists.
		if(! AssetsManager.GetInstance().IsExistAssetBundle(image_info.iMageName)){
			yield return StartCoroutine(AssetsManager.LoadAssetBundle(image_info.iMageName,image_info.path,false));
			while(!AssetsManager.GetInstance().IsExistAssetBundle(image_info.iMageName)){
				yield return StartCoroutine(AssetsManager.LoadAssetBundle(image_info.iMageName,image_info.path,false));
			}
		}

		// Icon
		UISprite Sp_equip = this.transform.FindChild("Sp_Equip").GetComponent<UISprite>();
		Sp_equip.atlas = AssetsManager.GetInstance().GetUIAtlas(image_info.iMageName,string.Empty);
		Sp_equip.spriteName = image_info.image_id.ToString();

		string frameName = string.Empty;
		string bgName = string.Empty;
		// Quality picks two sprite names. For example, blue gives frame card_Red on background
		// bg_blue. A value that matches no case leaves both names empty.
		switch ((EPLAYERQUALITY)info.equip_quility) {
		case EPLAYERQUALITY.eplayerquality_gray:
			frameName = "card_White";
			bgName = "bg_white";
			break;
		case EPLAYERQUALITY.eplayerquality_green:
			frameName = "card_White";
			bgName = "bg_green";
			break;
		case EPLAYERQUALITY.eplayerquality_blue:
			frameName = "card_Red";
			bgName = "bg_blue";
			break;
		case EPLAYERQUALITY.eplayerquality_purple:
			frameName = "card_Red";
			bgName = "bg_purple";
			break;
		case EPLAYERQUALITY.eplayerquality_gold:
			frameName = "card_Gold";
			bgName = "bg_orange";
			break;
		case EPLAYERQUALITY.eplayerquality_red:
			frameName = "card_Gold";
			bgName = "bg_red";
			break;
		}
		// frame
		this.transform.FindChild("Sp_Frame").GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("CardFrameUIAtlas",string.Empty);
		this.transform.FindChild("Sp_Frame").GetComponent<UISprite>().spriteName =frameName;

		// bg
		this.transform.FindChild("Sp_BG").GetComponent<UISprite>().atlas = AssetsManager.GetInstance().GetUIAtlas("EquipCardUIAtlas",string.Empty);
		this.transform.FindChild("Sp_BG").GetComponent<UISprite>().spriteName =bgName;

		//score
		ShowScore(info.equip_ItemID);

	}


	//score
	void ShowScore(uint equipId){
		
		Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(equipId);
		// Digits are written lowest first into Score_0, Score_1 and Score_2. A grade of 357 gives
		// num_7, num_5 and num_3. A grade of 40 gives num_0 and num_4 and then stops. A grade of 0
		// shows only num_0. Above 999, only the lowest three digits appear. Digit sprites that are
		// not reached keep whatever active state they already had.
		uint score = equipInfo.grade;
		for (int i =0; i<3; i++) {
			UISprite sprt = this.transform.FindChild("Score/Score_"+i).GetComponent<UISprite>();
			sprt.atlas = AssetsManager.GetInstance().GetUIAtlas("EquipCardUIAtlas",string.Empty);
			sprt.spriteName = "num_" + score%10;
			sprt.gameObject.SetActive(true);
			score /= 10;
			if (score == 0) {
				break;
			}
		}
		
	}


}
