/*
 * Fills one friend-list row for either an existing friend (itemType 1) or a recommended player
 * (itemType 2). SetFriendInfo stores the id and toggles which buttons and colliders are live for
 * that type and its state, and ButtonClick later forwards the stored id to the FriendListUI under
 * the UI root.
 */
using UnityEngine;
using Games.GlobeDefine;

public class FriendListItemUI : UIRootControl 
{
	public Transform btn_Add;
	public Transform btn_Encourage;

	public UILabel lb_Name;
	public UILabel lb_Level;
	public UILabel lb_Vip;
	public UILabel lb_TeamStrength;
	public UILabel lb_State;
	public UILabel lb_Add_Title;
	public UILabel lb_Encourage;

    public UILabel Lb_AddReward;
	
	private int m_ItemType = 0;
	/// <summary>
	/// Read back by GetItemFriendId and sent with every button action.
	/// </summary>
	private ulong m_FriendID = 0;

    public ulong GetItemFriendId()
    {
        return m_FriendID;
    }
	
	public void SetFriendInfo(ulong friendId, int itemType)
	{
		m_FriendID = friendId;
		m_ItemType = itemType;

        // Hidden first so a row that is refilled never keeps reward text from an earlier fill.
        Lb_AddReward.gameObject.SetActive(false);

		// For a friend, the encourage button replaces the add button, and the info box collider is
		// enabled so a click opens the detail box.
		if(itemType == 1)
		{
			FRIEND_INFO info = FriendManager.GetInstance().GetFriendInfoById(m_FriendID);
			
			lb_Name.text = info.friendBaseInfo.Name;
			lb_Level.text = info.friendBaseInfo.Level.ToString();
			lb_Vip.text = info.friendBaseInfo.VipLevel.ToString();
			lb_TeamStrength.text = info.friendBaseInfo.CombatPower.ToString();
			lb_State.text = FriendManager.GetInstance().GetPlayerLoginState(info.friendBaseInfo.Time_Interval);
			transform.FindChild("Btn_Add").gameObject.SetActive(false);
			transform.FindChild("Btn_Encourage").gameObject.SetActive(true);
			transform.FindChild("FriendInfoBox").GetComponent<BoxCollider>().enabled = true;

			// A Received of 0 makes encourage clickable, and a Received of 1 disables it and shows
			// the reward. Any other value leaves the label and collider as they were.
			if(info.friendBaseInfo.Received == 0)
			{
				lb_Encourage.text = "鼓 励";
				btn_Encourage.GetComponent<BoxCollider>().enabled = true;
			}

			if(info.friendBaseInfo.Received == 1)
			{
				lb_Encourage.text = "已鼓励";
				btn_Encourage.GetComponent<BoxCollider>().enabled = false;
                Lb_AddReward.text = "幸运 + " + info.rewardValue;

                // Shown only when rewardValue is greater than 0, so a rewardValue of 0 keeps the
                // label hidden.
                Lb_AddReward.gameObject.SetActive(info.rewardValue > 0);

                // The tweens are reset to their start and re-enabled so the reward animation
                // replays on each fill.
                Lb_AddReward.transform.GetComponent<TweenColor>().ResetToBeginning();
                Lb_AddReward.transform.GetComponent<TweenPosition>().ResetToBeginning();
                Lb_AddReward.transform.GetComponent<TweenColor>().enabled = true;
                Lb_AddReward.transform.GetComponent<TweenPosition>().enabled = true;

			}
		}

		// For a recommended player, only the add button shows, and the info box collider is
		// disabled, so no detail box can be opened.
		if(itemType == 2)
		{
			FRIEND_BASE_INFO info = FriendManager.GetInstance().GetRecommendFriendById(m_FriendID);

			
			lb_Name.text = info.Name;
			lb_Level.text = info.Level.ToString();
			lb_Vip.text = info.VipLevel.ToString();
			lb_TeamStrength.text = info.CombatPower.ToString();
			lb_State.text = FriendManager.GetInstance().GetPlayerLoginState(info.Time_Interval);
			transform.FindChild("Btn_Add").gameObject.SetActive(true);
			transform.FindChild("Btn_Encourage").gameObject.SetActive(false);
			transform.FindChild("FriendInfoBox").GetComponent<BoxCollider>().enabled = false;


			// Once Applied is true, the add button stops taking clicks.
			if(info.Applied == false)
			{
				lb_Add_Title.text = "添 加";
				btn_Add.GetComponent<BoxCollider>().enabled = true;
			}

			if(info.Applied == true)
			{
				lb_Add_Title.text = "已申请";
				btn_Add.GetComponent<BoxCollider>().enabled = false;
			}
		}

	}

	
	/// <summary>
	/// Each case looks up FriendListUI by the name "FriendListUI(Clone)" under the root of the
	/// clicked object and passes m_FriendID to it.
	/// </summary>
	public override void ButtonClick(string btnName,GameObject gameobjcet)
	{
		switch(btnName)
		{
		case("Btn_Add"):
			{
				NGUITools.GetRoot(gameobjcet).transform.FindChild("FriendListUI(Clone)").GetComponent<FriendListUI>().AddFriend(m_FriendID);
			}
			break;
		case("Btn_Encourage"):
			{
				NGUITools.GetRoot(gameobjcet).transform.FindChild("FriendListUI(Clone)").GetComponent<FriendListUI>().EncourageFriend(m_FriendID);
			}
			break;
		case("FriendInfoBox"):
			{
				NGUITools.GetRoot(gameobjcet).transform.FindChild("FriendListUI(Clone)").GetComponent<FriendListUI>().ShowFriendDetailInfoBox(m_FriendID);
			}
			break;
		}
	}

}
