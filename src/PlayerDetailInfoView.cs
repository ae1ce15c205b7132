/*
 * Computes and shows a player's eight final attributes, a strength value, grade sprites for
 * attack, defence and control, and the player's relationship entries. SetPlayerDetailInfoView
 * looks the player up by ID and adds the model's static base and per-level growth to the player's
 * own values. It writes truncated integers to the labels, then sums each group and asks the static
 * data for a grade, which SetSpriteNameByLevel turns into a sprite name.
 */
using UnityEngine;
public class PlayerDetailInfoView : MonoBehaviour {

    public UILabel PlayerVirtueLabel;
    public UILabel PlayerVirtueProLabel;

    public UILabel TwoPoint;
    public UILabel ThreePoint;
    public UILabel Dunk;
    public UILabel Disturb;
    public UILabel Block;
    public UILabel Steal;
    public UILabel Control;
    public UILabel Rebound;

    public UILabel LabelInborn;
    public UILabel LabelNexus;

    public UISprite AttackSprite;
    public UISprite DefendSprite;
    public UISprite ControlSprite;

    public UILabel PlayerNexusName;
    public UILabel PlayerNexusText;

    public void SetPlayerDetailInfoView(ulong m_PlayerId)
    {
        // Base data is fetched by model ID before the ID check; when PlayerID is 0, no label is
        // changed.
        PlayerInfo info = RoleManager.getInstance().GetPlayerInfoById(m_PlayerId);
        PlayerInfoBase actor = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(info.PlayerModelID);
        if (info.PlayerID > 0)
        {
            // Each stat is own value + base + growth * level; e.g. own 10, base 40 and growth 1.5
            // at level 6 gives 59.
            float tempTwoPoint = info.PlayerTwoPoint + actor.shot_base + actor.shot_lvup * info.PlayerLv;
            float tempThreePoint = info.PlayerThreePoint + actor.tpshot_base + actor.tpshot_lvup * info.PlayerLv;
            float tempDunk = info.PlayerDunk + actor.dunk_base + actor.dunk_lvup * info.PlayerLv;
            float tempDisturb = info.PlayerInterference + actor.disturb_base + actor.disturb_lvup * info.PlayerLv;
            float tempBlock = info.PlayerBlock + actor.block_base + actor.block_lvup * info.PlayerLv;
            float tempSteal = info.PlayerSteal + actor.steal_base + actor.steal_lvup * info.PlayerLv;
            float tempControl = info.PlayerControlBall + actor.control_base + actor.control_lvup * info.PlayerLv;
            float tempRebound = info.PlayerRebound + actor.rebound_base + actor.rebound_lvup * info.PlayerLv;

            
            PlayerVirtueLabel.text = actor.strength_base.ToString();

            // The int cast truncates, so 59.9 is shown as 59, while the grades below use the
            // unrounded floats.
            TwoPoint.text = ((int)tempTwoPoint).ToString();
            ThreePoint.text = ((int)tempThreePoint).ToString();
            Dunk.text = ((int)tempDunk).ToString();

            Disturb.text = ((int)tempDisturb).ToString();
            Block.text = ((int)tempBlock).ToString();
            Steal.text = ((int)tempSteal).ToString();

            Control.text = ((int)tempControl).ToString();
            Rebound.text = ((int)tempRebound).ToString();

            // Both virtue labels show the model's strength_base, not a computed value.
            PlayerVirtueProLabel.text = actor.strength_base.ToString();

            // The grade sprites are optional fields, unlike the labels, which are used without
            // null checks.
            if (AttackSprite != null)
            {
                SetSpriteNameByLevel(AttackSprite, GetAttackLevel(tempTwoPoint, tempThreePoint, tempDunk));
            }
            if (DefendSprite != null)
            {
                SetSpriteNameByLevel(DefendSprite, GetDefendLevel(tempDisturb, tempBlock, tempSteal));
            }
            if (ControlSprite != null)
            {
                SetSpriteNameByLevel(ControlSprite, GetControlLevel(tempControl, tempRebound));
            }

            // Cleared first so entries are appended to empty text rather than to a previous
            // player's.
            PlayerNexusName.text = string.Empty;
            PlayerNexusText.text = string.Empty;
            // The lookup is keyed by model ID; each name gets two leading spaces, and each text
            // entry adds a player-name line and a relationship-text line.
            PlayerNexusTextInfo[] playerNexusText = RoleManager.getInstance().GetPlayerNexusByPlayerID(info.PlayerModelID);
            for (int i = 0; i < playerNexusText.Length; i++)
            {
                PlayerNexusName.text = PlayerNexusName.text + "  " + playerNexusText[i].NexusName;
                PlayerNexusText.text = PlayerNexusText.text + playerNexusText[i].PlayerNameStr + "\n" + playerNexusText[i].PlayerNexusText + "\n";
            }
        }
    }
    /// <summary>
    /// Attack grade comes from two-point + three-point + dunk with attribute type 1; defence uses
    /// type 2 and control type 3.
    /// </summary>
    private int GetAttackLevel(float Attack1, float Attack2, float Attack3)
    {
        float SumAttack = Attack1 + Attack2 + Attack3;
        int attackLevel = StandardDataScript.GetInstance().GetAttributeLevelInfoByAttribute(1, SumAttack);
        return attackLevel;
    }

    private int GetDefendLevel(float Defend1, float Defend2, float Defend3)
    {
        float SumDefend = Defend1 + Defend2 + Defend3;
        int defendLevel = StandardDataScript.GetInstance().GetAttributeLevelInfoByAttribute(2, SumDefend);
        return defendLevel;
    }

    private int GetControlLevel(float Control1, float Control2)
    {
        float SumControl = Control1 + Control2;
        int controlLevel = StandardDataScript.GetInstance().GetAttributeLevelInfoByAttribute(3, SumControl);
        return controlLevel;
    }
    
    /// <summary>
    /// Acts only when the NAtlas bundle exists; grades 1 to 7 map to text_d, text_c, text_b,
    /// text_a, text_s, text_ss and text_sss, and any other grade leaves the previous sprite name.
    /// </summary>
    private void SetSpriteNameByLevel(UISprite sprite, int level)
    {
        string name_Atlas = "NAtlas";

        if (AssetsManager.GetInstance().IsExistAssetBundle(name_Atlas))
        {
            sprite.atlas = AtlasManager.GetInstance().GetAtlas(name_Atlas);
            switch (level)
            {
                case 1:
                    sprite.spriteName = "text_d";
                    break;
                case 2:
                    sprite.spriteName = "text_c";
                    break;
                case 3:
                    sprite.spriteName = "text_b";
                    break;
                case 4:
                    sprite.spriteName = "text_a";
                    break;
                case 5:
                    sprite.spriteName = "text_s";
                    break;
                case 6:
                    sprite.spriteName = "text_ss";
                    break;
                case 7:
                    sprite.spriteName = "text_sss";
                    break;
                default :
                    break;
            }
        }
    }
}
