/*
 * Fills one beneficiary entry from a player record: the name in its quality color, the head image
 * loaded asynchronously, and the frame background chosen by quality.
 */
using UnityEngine;

public class IntimacyBeneficiaryItem : UIRootControl
{
	[HideInInspector]
	public PlayerInfoBase playerBaseInfo;

	public void SetItemInfo(PlayerInfoBase baseInfo)
	{
		playerBaseInfo = baseInfo;

		transform.FindChild("Lb_Name").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[baseInfo.quality - 1] + baseInfo.player_name + "[-]";

		UISprite iconSprite = transform.FindChild("Sp_Item").GetComponent<UISprite>();
		Task task = new Task(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(baseInfo.head_img_id, iconSprite, string.Empty));
		task.Finished += delegate(bool manual) {
			// Runs when the load task finishes, so the 74x74 size is applied after the image has
			// been placed in the sprite.
			iconSprite.width = 74;
			iconSprite.height = 74;
		};

		PublicFunction.SetHeadIconBg(transform.FindChild("Sp_ItemBg"), (EPLAYERQUALITY)baseInfo.quality);
	}
}
