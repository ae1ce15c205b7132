/*
 * Fills one list row with a team player's colored name, level and head sprite. SetPlayerIconInfo
 * stores the ID, starts a coroutine to load the head atlas bundle when it is missing, and calls
 * Init at once. The coroutine calls Init again after loading, so the sprite is then taken from the
 * loaded atlas.
 */
using UnityEngine;
using System.Collections;

public class PlayerIconItemInfo : MonoBehaviour {

    public UISprite playerHead;
    public UILabel label_playerName;
    public UILabel label_playerLv;

    /// <summary>
    /// Zero means no player: Init skips everything and no loader is started.
    /// </summary>
    private ulong m_PlayerID;

    void Start () {

    }
	
	void Update () {
	
	}

    public void SetPlayerIconInfo(ulong PlayerID)
    {
        m_PlayerID = PlayerID;
        if (m_PlayerID > 0)
        {
            TeamPlayerInfo info = RoleManager.getInstance().GetTeamPlayerByID(m_PlayerID);
            PlayerInfoBase actor = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.player.PlayerModelID);
            resource_image_info mResourceImagePath = StandardDataScript.GetInstance().GetResourceImagePathByImageID(actor.head_img_id);
            // Init below still runs immediately, whether or not a load was started.
            if (!AssetsManager.GetInstance().IsExistAssetBundle(mResourceImagePath.iMageName))
            {
                StartCoroutine(LoadRoleHeadAtlas(mResourceImagePath));
            }
        }

        Init();
    }

    IEnumerator LoadRoleHeadAtlas(resource_image_info head_image)
    {
        // The bundle is loaded only while still missing and only if the UI atlas is absent; Init
        // is repeated in either case inside this branch.
        if (head_image.image_id > 0 && !AssetsManager.GetInstance().IsExistAssetBundle(head_image.iMageName))
        {
            if (!AssetsManager.GetInstance().IsExistUIAtlas(head_image.iMageName))
            {
                yield return StartCoroutine(AssetsManager.LoadAssetBundle(head_image.iMageName, head_image.path));
            }
            
            Init();
        }
        
    }

    private void Init()
    {
        if (m_PlayerID > 0)
        {
            TeamPlayerInfo info = RoleManager.getInstance().GetTeamPlayerByID(m_PlayerID);
            PlayerInfoBase actor = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.player.PlayerModelID);
            bool bTrainning = PlayerUpgradeManager.GetInstance().IsPlayerTrainingByPlayerID(m_PlayerID);

            // The name color comes from the model's quality; the level is shown as LV followed by
            // the number.
            label_playerName.text = PublicFunction.GetInstance().GetColorNameByQuality(actor.player_name, actor.quality);
            label_playerLv.text = "LV" + info.player.PlayerLv;
            resource_image_info mResourceImagePath = StandardDataScript.GetInstance().GetResourceImagePathByImageID(actor.head_img_id);

            playerHead.atlas = AtlasManager.GetInstance().GetAtlas(mResourceImagePath.iMageName);
            // The sprite name is the head image ID as text, looked up in the atlas named by the
            // image record.
            playerHead.spriteName = actor.head_img_id.ToString();
            print("PlayerHead.name =" + playerHead.name);
        }
    }

}
