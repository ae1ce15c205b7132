/*
 * Drives one training-slot widget. Awake caches its child objects. SetUIByTrainingInfo turns a
 * PlayerTrainingInfo into one of five box statuses and toggles the children to match, and the
 * private Updata then fills in the visible content for that status. Updata re-reads the slot's
 * record from PlayerUpgradeManager by trainingPos and caches the player's PlayerInfo and
 * PlayerInfoBase, which SetLeftTime needs to scale the countdown overlay. Before a player has been
 * loaded, playerBaseInfo is null and SetLeftTime only updates the label. The IsSelected setter and
 * Updata both pick the frame sprite from the same atlas, so the selection look is reapplied on
 * every refresh.
 */
using UnityEngine;

public class PlayerTrainingBox : MonoBehaviour
{
	/// <summary>
	/// Child lookups run once here, so every other method relies on the prefab having these exact
	/// child names. FindChild returns null for a missing child, and reading .gameObject from that
	/// null would throw.
	/// </summary>
	private void Awake()
	{
        GO_Lock = transform.FindChild("GO_Lock").gameObject;
        GO_IconAdd = transform.FindChild("Sp_IconAdd").gameObject;
        GO_PlayerImgFrame = transform.FindChild("Sp_PlayerImgFrame").gameObject;
        GO_PlayerLvInfo = transform.FindChild("GO_PlayerLvInfo").gameObject;
        GO_TrainCompleteText = transform.FindChild("Label_TrainComplete").gameObject;
        GO_LeftTimeInfo = transform.FindChild("GO_LeftTimeInfo").gameObject;
        this.label_leftTime = GO_LeftTimeInfo.transform.FindChild("Label_LeftTime").GetComponent<UILabel>();
    }

    private void Update()
	{
	}

	/// <summary>
	/// Statuses are checked in priority order: a locked slot (PosStatus 0) wins even if a player ID
	/// is stored, then a filled slot is split by TrainingTime and TrainingStatus, and an empty slot
	/// comes last. The resulting boxStatus codes are 1 locked, 2 player placed but idle, 3 training
	/// in progress, 4 training finished and 5 empty. Because TrainingTime is unsigned, the ==0 and
	/// &gt;0 branches cover every filled slot. Example: PosStatus 1, player 42, TrainingTime 600
	/// and TrainingStatus 3 give status 4.
	/// </summary>
	public void SetUIByTrainingInfo(PlayerTrainingInfo _trainingInfo)
	{
		this.trainingInfo = _trainingInfo;
        if(trainingInfo.PosStatus == 0)
        {
            GO_Lock.SetActive(true);
            GO_IconAdd.SetActive(false);
            GO_PlayerImgFrame.SetActive(false);
            GO_PlayerLvInfo.SetActive(false);
            GO_TrainCompleteText.SetActive(false);
            GO_LeftTimeInfo.SetActive(false);
            this.boxStatus = 1;
        }
        else if(this.trainingInfo.TrainingPlayerID != 0ul)// 有球员
        {
            if(this.trainingInfo.TrainingTime == 0u)// 未训练
            {
                GO_Lock.SetActive(false);
                GO_IconAdd.SetActive(false);
                GO_PlayerImgFrame.SetActive(true);
                GO_PlayerLvInfo.SetActive(true);
                GO_TrainCompleteText.SetActive(false);
                GO_LeftTimeInfo.SetActive(false);
                this.boxStatus = 2;
            }
            else if(this.trainingInfo.TrainingTime > 0u)// 正在训练
            {
                // A nonzero time with status 3 counts as finished; any other status value shows
                // the countdown in place of the level.
                if(this.trainingInfo.TrainingStatus == 3)// 训练完成
                {
                    GO_Lock.SetActive(false);
                    GO_IconAdd.SetActive(false);
                    GO_PlayerImgFrame.SetActive(true);
                    GO_PlayerLvInfo.SetActive(true);
                    GO_TrainCompleteText.SetActive(true);
                    GO_LeftTimeInfo.SetActive(false);
                    this.boxStatus = 4;
                }
                else// 未训练完成
                {
                    GO_Lock.SetActive(false);
                    GO_IconAdd.SetActive(false);
                    GO_PlayerImgFrame.SetActive(true);
                    GO_PlayerLvInfo.SetActive(false);
                    GO_TrainCompleteText.SetActive(false);
                    GO_LeftTimeInfo.SetActive(true);
                    this.boxStatus = 3;
                }
            }
        }
        else// 无球员
        {
            GO_Lock.SetActive(false);
            GO_IconAdd.SetActive(true);
            GO_PlayerImgFrame.SetActive(false);
            GO_PlayerLvInfo.SetActive(false);
            GO_TrainCompleteText.SetActive(false);
            GO_LeftTimeInfo.SetActive(false);
            // Clearing the selection through the property, not the field, also resets the frame
            // sprite to pro_Win24 at 98x98.
            this.IsSelected = false;
            this.boxStatus = 5;
        }
        // Updata must run after boxStatus is set, because its switch reads the new value.
        this.Updata();
    }

	/// <summary>
	/// Only stores the code; nothing is redrawn until SetUIByTrainingInfo runs again.
	/// </summary>
	public void SetBoxStatus(int status)
	{
		this.boxStatus = status;
	}

	public int GetBoxStatus()
	{
		return this.boxStatus;
	}

	/// <summary>
	/// Hands PlayerUpgradeManager the slot's player ID paired with its pos, both read from the last
	/// stored trainingInfo.
	/// </summary>
	public void SetChoosePlayer()
	{
		PosID id = default(PosID);
		id.id = this.trainingInfo.TrainingPlayerID;
		id.pos = this.trainingInfo.pos;
		PlayerUpgradeManager.GetInstance().SetChoosePlayer(id);
	}

	/// <summary>
	/// The setter also resizes the frame, to 104 when selected and 98 otherwise. Updata only swaps
	/// the sprite name and keeps whatever size the setter last applied.
	/// </summary>
	public bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.isSelected = value;
			UISprite component = base.transform.GetComponent<UISprite>();
			if (this.isSelected)
			{
				component.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                component.spriteName = "pro_Win25";
                component.width = 104;
                component.height = 104;
            }
			else
			{
				component.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                component.spriteName = "pro_Win24";
                component.width = 98;
                component.height = 98;
            }
		}
	}

	/// <summary>
	/// Replaces trainingInfo with the manager's record for trainingPos, so the content shown comes
	/// from the manager and not necessarily from the object passed to SetUIByTrainingInfo.
	/// playerInfo and playerBaseInfo are reloaded only when that record holds a player; otherwise
	/// they keep their earlier values.
	/// </summary>
	private void Updata()
	{
		UISprite component = base.transform.GetComponent<UISprite>();
		if (this.isSelected)
		{
			component.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
            component.spriteName = "pro_Win25";
        }
		else
		{
			component.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
            component.spriteName = "pro_Win24";
        }
		this.trainingInfo = PlayerUpgradeManager.GetInstance().GetTrainingPosInfoByPos(trainingPos);
		if (this.trainingInfo.TrainingPlayerID > 0ul)
		{
			this.playerInfo = RoleManager.getInstance().GetPlayerInfoById(this.trainingInfo.TrainingPlayerID);
			this.playerBaseInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(this.playerInfo.PlayerModelID);
		}
        // The overlay named after trainingPos is made almost invisible by default. Only status 3
        // raises it to 0.8, so the fill set by SetLeftTime shows.
        transform.FindChild("Btn_Universal_" + trainingPos).GetComponent<UISprite>().alpha = 0.01f;
        switch (this.boxStatus)
		{
		case 1:
			{
				// The lock hint's text number is offset by slot, so trainingPos 2 reads entry 69.
				this.GO_Lock.transform.FindChild("Label_LvLimit").GetComponent<UILabel>().text = ErrorManger.GetTextByErrorNO(67 + this.trainingPos);
				break;
			}
		case 2:
			{
				PublicFunction.SetHeadIconBg(GO_PlayerImgFrame.transform, (EPLAYERQUALITY)playerBaseInfo.quality);
                UISprite sprite = this.GO_PlayerImgFrame.transform.FindChild("Sp_PlayerImg").GetComponent<UISprite>();
				// The head image loads in a coroutine on this component, so the sprite can change
				// a frame or more later. The coroutine also stops if this object is deactivated.
				base.StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(this.playerBaseInfo.head_img_id, sprite, string.Empty, false));
				this.GO_PlayerLvInfo.transform.FindChild("Label_PlayerLv").GetComponent<UILabel>().text = this.playerInfo.PlayerLv.ToString();
				break;
			}
		case 3:
			{
				PublicFunction.SetHeadIconBg(GO_PlayerImgFrame.transform, (EPLAYERQUALITY)playerBaseInfo.quality);
                UISprite sprite = this.GO_PlayerImgFrame.transform.FindChild("Sp_PlayerImg").GetComponent<UISprite>();
                base.StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(this.playerBaseInfo.head_img_id, sprite, string.Empty, false));
                this.transform.FindChild("Btn_Universal_" + trainingPos).GetComponent<UISprite>().alpha = 0.8f;
				break;
			}
		case 4:
			{
                PublicFunction.SetHeadIconBg(GO_PlayerImgFrame.transform, (EPLAYERQUALITY)playerBaseInfo.quality);
                UISprite sprite = this.GO_PlayerImgFrame.transform.FindChild("Sp_PlayerImg").GetComponent<UISprite>();
                base.StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(this.playerBaseInfo.head_img_id, sprite, string.Empty, false));
                this.GO_PlayerLvInfo.transform.FindChild("Label_PlayerLv").GetComponent<UILabel>().text = this.playerInfo.PlayerLv.ToString();
				break;
			}
		// Status 5 and any other code end here and leave the children as SetUIByTrainingInfo set
		// them.
		default:
			{
				return;
			}
		}
	}

	/// <summary>
	/// Writes the formatted time to the label, then sets the overlay's fillAmount to runtime
	/// divided by the first value getUpgradeInfo returns for the player's quality and level.
	/// Example: runtime 300 against 1200 gives a fill of 0.25.
	/// </summary>
	public void SetLeftTime(uint runtime)
	{
		string text = PublicFunction.GetInstance().FormatTimeString(runtime);
		this.label_leftTime.text = text;
		uint num = 0u;
		uint num2 = 0u;
		if (this.playerBaseInfo != null)
		{
			StandardDataScript.GetInstance().getUpgradeInfo((byte)this.playerBaseInfo.quality, this.playerInfo.PlayerLv, ref num, ref num2);
			// Multiplying by 1f makes this a float division; integer division would give 0 for
			// every runtime below num.
			transform.FindChild("Btn_Universal_" + trainingPos).GetComponent<UISprite>().fillAmount = runtime * 1f / num;
		}
	}

	/// <summary>
	/// Public, so Unity can set it per box in the inspector. It selects the manager's slot record,
	/// the overlay child's name and the lock text.
	/// </summary>
	public int trainingPos;
	private PlayerTrainingInfo trainingInfo;
	private PlayerInfo playerInfo;
	private PlayerInfoBase playerBaseInfo;
	/// <summary>
	/// Holds 1 to 5 as assigned in SetUIByTrainingInfo, and 0 until that first runs.
	/// </summary>
	private int boxStatus;
    private UnityEngine.GameObject GO_Lock;
    private UnityEngine.GameObject GO_IconAdd;
    private UnityEngine.GameObject GO_PlayerImgFrame;
    private UnityEngine.GameObject GO_PlayerLvInfo;
    private UnityEngine.GameObject GO_TrainCompleteText;
    private UnityEngine.GameObject GO_LeftTimeInfo;
    private UILabel label_leftTime;
    private bool isSelected;
}
