/*
 * Shows a player detail panel with three sections (attributes, relationships and skills) inside a
 * scroll view. ChangePlayer stores the player and calls Init. Init fills the labels, grade sprites
 * and item rows, and records the visible counts and row heights in fields. RepositionUI then reads
 * those fields and clickIndex to size, place and set the collider of each section. ButtonClick
 * toggles which single section is expanded and runs RepositionUI again. The two Reset methods
 * switch rows between a compact multi-column layout and an expanded one-column layout that shows
 * descriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

[XLua.LuaCallCSharp]
public class PlayerPro : UIRootControl 
{
    /// <summary>
    /// These are the section roots, cached in Awake. Every later lookup searches beneath one of
    /// them by child path, so the prefab's children must keep the names used below.
    /// </summary>
    private Transform Trans_PlayerProperty;
    private Transform Trans_PlayerRelationship;
    private Transform Trans_PlayerSkill;

    /// <summary>
    /// Holds which section is expanded: 0 none, 1 attributes, 2 relationships, 3 skills.
    /// ButtonClick changes it, and RepositionUI lays out the whole panel from it.
    /// </summary>
    private int clickIndex = 0;

    /// <summary>
    /// These count the rows still visible after Init hides empty entries. RepositionUI uses them
    /// for heights and collider centres, and the Reset methods visit only this many grid children.
    /// </summary>
    private int showRelationItemNum = 0;
    private int showSkillItemNum = 0;

    /// <summary>
    /// Holds the highest zero-based skill index shown as unlocked. Init derives it from the
    /// player's star count.
    /// </summary>
    private int unlockSkillItemNum = 0;

    /// <summary>
    /// Init fills these with per-row heights (0 for hidden rows) and their sums. The totals size
    /// the expanded sections in RepositionUI, and skillDescHeight also places the expanded skill
    /// rows one below another.
    /// </summary>
    private float[] relationDescHeight;
    private float relationDescTotalHeight;

    private float[] skillDescHeight;
    private float skillDescTotalHeight;

    private PlayerInfo realPlayerInfo;        //展示的球员

	// Use this for initialization
	void Awake () 
	{
        Trans_PlayerProperty = this.transform.FindChild("Player_Property");
        Trans_PlayerRelationship = this.transform.FindChild("Player_Relationship");
        Trans_PlayerSkill = this.transform.FindChild("Player_Skill");
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

    void OnEnable()
    {
        // Rebuilds the contents each time the panel is shown, from the player last passed to
        // ChangePlayer. It does not call RepositionUI, so the layout keeps its previous expanded
        // state.
        Init();
    }

    void Init()
    { 
        // Nothing is refreshed unless the stored player has a positive PlayerID, so otherwise the
        // previous contents stay on screen.
        if (realPlayerInfo.PlayerID > 0)
        {
            //属性内容
            float attackPoint1 = realPlayerInfo.PlayerTwoPoint;
            float attackPoint2 = realPlayerInfo.PlayerThreePoint;
            float attackPoint3 = realPlayerInfo.PlayerDunk;

            float defendPoint1 = realPlayerInfo.PlayerInterference;
            float defendPoint2 = realPlayerInfo.PlayerBlock;
            float defendPoint3 = realPlayerInfo.PlayerSteal;

            float skillPoint1 = realPlayerInfo.PlayerControlBall;
            float skillPoint2 = realPlayerInfo.PlayerRebound;

            // Values are truncated to int for display, so 87.9 shows as 87. The unrounded floats
            // feed the grade lookups below.
            Transform containerTrans = Trans_PlayerProperty.FindChild("Container");
            containerTrans.FindChild("LabelDunk/Text_Dunk").GetComponent<UILabel>().text = ((int)attackPoint3).ToString();
            containerTrans.FindChild("LabelTwoPoint/Text_TwoPoint").GetComponent<UILabel>().text = ((int)attackPoint1).ToString();
            containerTrans.FindChild("LabelThreePoint/Text_ThreePoint").GetComponent<UILabel>().text = ((int)attackPoint2).ToString();

            containerTrans.FindChild("LabelControl/Text_Control").GetComponent<UILabel>().text = ((int)skillPoint1).ToString();
            containerTrans.FindChild("LabelDisturb/Text_Disturb").GetComponent<UILabel>().text = ((int)defendPoint1).ToString();
            containerTrans.FindChild("LabelBlock/Text_Block").GetComponent<UILabel>().text = ((int)defendPoint2).ToString();
            containerTrans.FindChild("LabelSteal/Text_Steal").GetComponent<UILabel>().text = ((int)defendPoint3).ToString();
            containerTrans.FindChild("LabelRebound/Text_Rebound").GetComponent<UILabel>().text = ((int)skillPoint2).ToString();

            // Each grade groups the stats shown above: two-point, three-point and dunk for attack;
            // interference, block and steal for defence; ball control and rebound for the third.
            SetStrengthGradeSpriteByLevel(Trans_PlayerProperty.FindChild("AttackInfo"), GetAttackLevel(attackPoint1, attackPoint2, attackPoint3));
            SetStrengthGradeSpriteByLevel(Trans_PlayerProperty.FindChild("DefenceInfo"), GetDefendLevel(defendPoint1, defendPoint2, defendPoint3));
            SetStrengthGradeSpriteByLevel(Trans_PlayerProperty.FindChild("SkillInfo"), GetControlLevel(skillPoint1, skillPoint2));

            //关系内容
            PlayerNexusTextInfo[] nexusData = RoleManager.getInstance().GetPlayerNexusByPlayerID(realPlayerInfo.PlayerModelID);
            // Rows are matched to data by child index, so the grid needs at least as many children
            // as there are nexus entries.
            int relationNums = nexusData.Length;
            relationDescHeight = new float[relationNums];
            showRelationItemNum = relationNums;
            relationDescTotalHeight = 0;
            for (int i = 0; i < relationNums; i++)
            {
                Transform itemTrans = Trans_PlayerRelationship.FindChild("ItemGrid").GetChild(i);

                UILabel Label_Name = itemTrans.FindChild("Label_Name").GetComponent<UILabel>();
                // Relation names are held to a single line.
                Label_Name.maxLineCount = 1;

                // An entry with no name counts as absent. Its row is hidden, removed from the
                // visible count and given zero height, so it adds nothing to the total.
                if (nexusData[i].NexusName == null)
                {
                    itemTrans.gameObject.SetActive(false);
                    showRelationItemNum--;
                    relationDescHeight[i] = 0;
                }
                else
                {

                    // The lock icon shows for inactive relations. In that case the name label
                    // moves 10 units left and its width drops from 132 to 110.
                    itemTrans.FindChild("Sp_LockIcon").gameObject.SetActive(!nexusData[i].bActiveFlag);
                    if (nexusData[i].bActiveFlag)
                    {
                        Label_Name.transform.localPosition = Vector3.zero;
                        Label_Name.width = 132;
                    }
                    else
                    {
                        Label_Name.transform.localPosition = new Vector3(-10, 0, 0f);
                        Label_Name.width = 110;
                    }

                    Label_Name.text = nexusData[i].NexusName;
                    itemTrans.FindChild("Label_Nexus").GetComponent<UILabel>().text = nexusData[i].PlayerNexusText;

                    int charNum = UnityHelp.SubStringWithoutColor(nexusData[i].PlayerNexusText).Length;
                    // Every visible relation row counts as a fixed 104 units tall, so the total is
                    // 104 times the visible count; for example, 3 rows give 312.
                    relationDescHeight[i] = 104;

                    itemTrans.gameObject.SetActive(true);
                }

                relationDescTotalHeight += relationDescHeight[i];
            }

            // Grid children past the data length are hidden, so rows left active for a previously
            // shown player with more relations do not stay visible.
            Transform relationGrid = Trans_PlayerRelationship.FindChild("ItemGrid");
            for (int i = relationNums; i < relationGrid.childCount; i++)
            {
                relationGrid.GetChild(i).gameObject.SetActive(false);
            }

            // When no row is visible, a gray tip label replaces the list; the trailing [-] closes
            // the colour tag.
            if (showRelationItemNum == 0)
            {
                Trans_PlayerRelationship.FindChild("Label_NoRelationship").gameObject.SetActive(true);
                Trans_PlayerRelationship.FindChild("Label_NoRelationship").GetComponent<UILabel>().text = UnityHelp.COLORString_GRAY + UnityHelp.GetTipsStringById(11035) + "[-]";
            }
            else
            {
                Trans_PlayerRelationship.FindChild("Label_NoRelationship").gameObject.SetActive(false);
            }

            //技能信息
            SkillBaseInfo[] skillData = RoleManager.getInstance().GetPlayerSkillBaseInfoByPlayerModelID(realPlayerInfo.PlayerModelID);
            int skillNums = skillData.Length;
            skillDescHeight = new float[skillNums];
            skillDescTotalHeight = 0;

            // With PlayerStar s, indices 0 to s-1 count as unlocked. A 1-star player unlocks only
            // index 0; a 3-star player unlocks indices 0, 1 and 2.
            unlockSkillItemNum = realPlayerInfo.PlayerStar - 1;
            showSkillItemNum = skillNums;
            for (int i = 0; i < skillNums; i++)
            {
                Transform itemTrans = Trans_PlayerSkill.FindChild("ItemGrid").GetChild(i);
                UILabel Label_Name = itemTrans.FindChild("Label_Name").GetComponent<UILabel>();

                // A zero skill_id marks an empty slot, handled like a nameless relation: the row
                // is hidden, not counted and given zero height.
                if (skillData[i].skill_id == 0)
                {
                    itemTrans.gameObject.SetActive(false);
                    showSkillItemNum--;
                    skillDescHeight[i] = 0;
                }
                else
                {
                    itemTrans.gameObject.SetActive(true);
                    // Unlocked skills get a green name and a white description. Index 0 is treated
                    // as the main skill: it then switches to red background, icon and name art,
                    // with the label narrowed to 121 and moved 14 right.
                    if (i <= unlockSkillItemNum)
                    {
                        itemTrans.FindChild("Sp_LockIcon").gameObject.SetActive(false);
                        itemTrans.FindChild("Label_Lock").gameObject.SetActive(false);
                        Label_Name.text = "[90e290]" + skillData[i].skill_name + "[-]";
                        itemTrans.FindChild("Label_SkillDesc").GetComponent<UILabel>().text = "[ffffff]" + skillData[i].skill_describe + "[-]";
                        Label_Name.width = 135;
                        Label_Name.transform.localPosition = Vector3.zero;

                        if (i == 0)
                        {
                            itemTrans.GetComponent<UISprite>().spriteName = "bg_mainskill_red";
                            itemTrans.FindChild("Sp_SkillIcon").GetComponent<UISprite>().spriteName = "ico_mainskill_red";

                            Label_Name.text = "[ff0000]" + skillData[i].skill_name + "[-]";
                            Label_Name.width = 121;
                            Label_Name.transform.localPosition = new Vector3(14, 0f, 0f);
                        }
                    }
                    else
                    {
                        itemTrans.FindChild("Sp_LockIcon").gameObject.SetActive(true);
                        itemTrans.FindChild("Label_Lock").gameObject.SetActive(true);
                        // The locked text is tip 15003 after RemoveZero, formatted with the
                        // one-based slot number, so index 2 is formatted with 3.
                        string strSkillTips = string.Format(PublicFunction.GetInstance().RemoveZero(UnityHelp.GetTipsStringById(15003)), i + 1);
                        itemTrans.FindChild("Label_Lock").GetComponent<UILabel>().text = strSkillTips;
                        Label_Name.text = "[808080]" + skillData[i].skill_name + "[-]";

                        Label_Name.width = 110;
                        Label_Name.transform.localPosition = new Vector3(-12f, 0f, 0f);
                        itemTrans.FindChild("Label_SkillDesc").GetComponent<UILabel>().text = "[808080]" + skillData[i].skill_describe + "[-]";
                        // A locked index 0 row uses the gray background and icon art, with its
                        // label at width 100.
                        if (i == 0)
                        {
                            itemTrans.GetComponent<UISprite>().spriteName = "bg_mainskill_gray";
                            itemTrans.FindChild("Sp_SkillIcon").GetComponent<UISprite>().spriteName = "ico_mainskill_gray";
                            Label_Name.width = 100;
                            Label_Name.transform.localPosition = new Vector3(2f, 0f, 0f);
                        }
                    }

                    int charNum = UnityHelp.SubStringWithoutColor(skillData[i].skill_describe).Length;
                    // Index 0 rows are 104 tall and all others 84. Visible skills at indices 0, 1
                    // and 2 therefore total 272.
                    skillDescHeight[i] = i == 0 ? 104 : 84;
                }

                skillDescTotalHeight += skillDescHeight[i];
            }

            // If no skill is visible, tip 11036 shows in place of the list.
            if (showSkillItemNum == 0)
            {
                Trans_PlayerSkill.FindChild("Label_NoSkill").gameObject.SetActive(true);
                Trans_PlayerSkill.FindChild("Label_NoSkill").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11036);
            }
            else
            {
                Trans_PlayerSkill.FindChild("Label_NoSkill").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The order matters: Init must run first, because RepositionUI reads the counts and heights
    /// that Init computes for the new player.
    /// </summary>
    public void ChangePlayer(PlayerInfo _realPlayerInfo)
    {
        realPlayerInfo = _realPlayerInfo;
        Init();
        RepositionUI();
    }

    //进攻等级
    private int GetAttackLevel(float Attack1, float Attack2, float Attack3)
    {
        // Sums the stats and asks the standard data table for a level under category 1. The
        // defence and control lookups below do the same with categories 2 and 3.
        float totalAttack = Attack1 + Attack2 + Attack3;
        int generalAttackLevel = StandardDataScript.GetInstance().GetAttributeLevelInfoByAttribute(1, totalAttack);
        return generalAttackLevel;
    }

    //防守等级
    private int GetDefendLevel(float Defend1, float Defend2, float Defend3)
    {
        float totalDefend = Defend1 + Defend2 + Defend3;
        int generalDefendLevel = StandardDataScript.GetInstance().GetAttributeLevelInfoByAttribute(2, totalDefend);
        return generalDefendLevel;
    }

    //技巧等级
    private int GetControlLevel(float Control1, float Control2)
    {
        float totalControl = Control1 + Control2;
        int generalControlLevel = StandardDataScript.GetInstance().GetAttributeLevelInfoByAttribute(3, totalControl);
        return generalControlLevel;
    }

    //根据等级显示星级图片
    private void SetStrengthGradeSpriteByLevel(Transform trans, int level)
    {
        string atlasName = "NAtlas";
        UISprite LabelIcon_1 = trans.FindChild("LabelIcon_1").GetComponent<UISprite>();
        UISprite LabelIcon_2 = trans.FindChild("LabelIcon_2").GetComponent<UISprite>();
        UISprite LabelIcon_3 = trans.FindChild("LabelIcon_3").GetComponent<UISprite>();

        if(AssetsManager.GetInstance().IsExistUIAtlas(atlasName))
        {
            // Levels 1 to 4 show one D, C, B or A sprite, and 5 shows one S. Level 6 shows two S
            // sprites and 7 shows three. Cases 1 to 5 disable icons 2 and 3 in case an earlier
            // higher level left them on. Any other level, or a missing atlas, leaves all three
            // icons as they were.
            switch (level)
            {
                case 1: LabelIcon_1.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_1.spriteName = "pro_Score_D";
                        LabelIcon_2.enabled = false;
                        LabelIcon_3.enabled = false;
                        break;
                case 2: LabelIcon_1.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_1.spriteName = "pro_Score_C";
                        LabelIcon_2.enabled = false;
                        LabelIcon_3.enabled = false;
                        break;
                case 3: LabelIcon_1.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_1.spriteName = "pro_Score_B";
                        LabelIcon_2.enabled = false;
                        LabelIcon_3.enabled = false;
                        break;
                case 4: LabelIcon_1.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_1.spriteName = "pro_Score_A";
                        LabelIcon_2.enabled = false;
                        LabelIcon_3.enabled = false;
                        break;
                case 5: LabelIcon_1.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_1.spriteName = "pro_Score_S";
                        LabelIcon_2.enabled = false;
                        LabelIcon_3.enabled = false;
                        break;
                case 6: LabelIcon_1.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_1.spriteName = "pro_Score_S";
                        LabelIcon_2.enabled = true;
                        LabelIcon_2.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_2.spriteName = "pro_Score_S";
                        LabelIcon_3.enabled = false;
                        break;
                case 7: LabelIcon_1.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_1.spriteName = "pro_Score_S";
                        LabelIcon_2.enabled = true;
                        LabelIcon_2.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_2.spriteName = "pro_Score_S";
                        LabelIcon_3.enabled = true;
                        LabelIcon_3.atlas = AtlasManager.GetInstance().GetAtlas(atlasName);
                        LabelIcon_3.spriteName = "pro_Score_S";
                        break;
            }
        }
    }

    private static Dictionary<string, int> ul;
	public override void ButtonClick(string btnName)
	{
        // Each header toggles. Clicking a collapsed section expands it and collapses the others;
        // clicking the expanded one sets clickIndex back to 0. The open section's button shows
        // btn_Contraction and the rest show btn_Open.
        switch (btnName)
        {
            case "Player_Property":
                if (clickIndex != 1)
                {
                    clickIndex = 1;
                    Trans_PlayerProperty.FindChild("Btn_Open_Property").GetComponent<UISprite>().spriteName = "btn_Contraction";
                    Trans_PlayerRelationship.FindChild("Btn_Open_Relationship").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerSkill.FindChild("Btn_Open_Skill").GetComponent<UISprite>().spriteName = "btn_Open";
                }
                else
                {
                    clickIndex = 0;
                    Trans_PlayerProperty.FindChild("Btn_Open_Property").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerRelationship.FindChild("Btn_Open_Relationship").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerSkill.FindChild("Btn_Open_Skill").GetComponent<UISprite>().spriteName = "btn_Open";
                }
                // After the relayout, the vertical scroll bar is set to 0.005 and ForceUpdate
                // applies that value at once. All three branches end with these same steps.
                RepositionUI();
                GetComponent<UIScrollView>().verticalScrollBar.value = 0.005f;
                GetComponent<UIScrollView>().verticalScrollBar.ForceUpdate(); 
                break;
            case "Player_Relationship":
                if (clickIndex != 2)
                {
                    clickIndex = 2;
                    Trans_PlayerProperty.FindChild("Btn_Open_Property").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerRelationship.FindChild("Btn_Open_Relationship").GetComponent<UISprite>().spriteName = "btn_Contraction";
                    Trans_PlayerSkill.FindChild("Btn_Open_Skill").GetComponent<UISprite>().spriteName = "btn_Open";
                }
                else
                {
                    clickIndex = 0;
                    Trans_PlayerProperty.FindChild("Btn_Open_Property").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerRelationship.FindChild("Btn_Open_Relationship").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerSkill.FindChild("Btn_Open_Skill").GetComponent<UISprite>().spriteName = "btn_Open";
                }
                RepositionUI();
                GetComponent<UIScrollView>().verticalScrollBar.value = 0.005f;
                GetComponent<UIScrollView>().verticalScrollBar.ForceUpdate(); 
                break;
            case "Player_Skill":
                if (clickIndex != 3)
                {
                    clickIndex = 3;
                    Trans_PlayerProperty.FindChild("Btn_Open_Property").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerRelationship.FindChild("Btn_Open_Relationship").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerSkill.FindChild("Btn_Open_Skill").GetComponent<UISprite>().spriteName = "btn_Contraction";
                }
                else
                {
                    clickIndex = 0;
                    Trans_PlayerProperty.FindChild("Btn_Open_Property").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerRelationship.FindChild("Btn_Open_Relationship").GetComponent<UISprite>().spriteName = "btn_Open";
                    Trans_PlayerSkill.FindChild("Btn_Open_Skill").GetComponent<UISprite>().spriteName = "btn_Open";
                }
                RepositionUI();
                GetComponent<UIScrollView>().verticalScrollBar.value = 0.005f;
                GetComponent<UIScrollView>().verticalScrollBar.ForceUpdate(); 
                break;
        }      
    }
    
    /// <summary>
    /// Each state sets all three sections, so nothing from the previous state carries over. The one
    /// exception is the attributes section's position, which only case 0 sets.
    /// </summary>
    private void RepositionUI()
    {
        switch (clickIndex)
        {
            case 0:
                // With everything collapsed, the sections sit at y 160, 80 and -1. Attributes and
                // relationships are 85 high and skills 162. Both lists use the compact layout.
                Trans_PlayerProperty.localPosition = new Vector3(-207, 160f, 0f);
                Trans_PlayerProperty.GetComponent<UISprite>().height = 85;
                Trans_PlayerProperty.FindChild("Container").gameObject.SetActive(false);
                Trans_PlayerProperty.GetComponent<BoxCollider>().size = new Vector3(436, 85f, 0f);
                Trans_PlayerProperty.GetComponent<BoxCollider>().center = new Vector3(215f, -43.3f, 0f);

                Trans_PlayerRelationship.localPosition = new Vector3(-207, 80f, 0f);
                Trans_PlayerRelationship.GetComponent<UISprite>().height = 85;
                Trans_PlayerRelationship.FindChild("Second_Bg").GetComponent<UISprite>().height = 80;
                Trans_PlayerRelationship.GetComponent<BoxCollider>().size = new Vector3(436, 85f, 0f);
                Trans_PlayerRelationship.GetComponent<BoxCollider>().center = new Vector3(215f, -43.3f, 0f);

                Trans_PlayerSkill.localPosition = new Vector3(-207, -1f, 0f);
                Trans_PlayerSkill.GetComponent<UISprite>().height = 162;
                Trans_PlayerSkill.FindChild("Second_Bg").GetComponent<UISprite>().height = 155;
                Trans_PlayerSkill.GetComponent<BoxCollider>().size = new Vector3(436, 148f, 0f);
                Trans_PlayerSkill.GetComponent<BoxCollider>().center = new Vector3(215f, -83f, 0f);

                ResetRelationshipItems(true);
                ResetSkillItems(true);
                break;
            // Expanding the attributes section to 201 high pushes relationships down to y -40 and
            // skills to -122. Both lists stay compact.
            case 1:
                Trans_PlayerProperty.GetComponent<UISprite>().height = 201;
                Trans_PlayerProperty.FindChild("Container").gameObject.SetActive(true);
                Trans_PlayerProperty.GetComponent<BoxCollider>().size = new Vector3(436, 201f, 0f);
                Trans_PlayerProperty.GetComponent<BoxCollider>().center = new Vector3(215f, -101f, 0f);

                Trans_PlayerRelationship.localPosition = new Vector3(-207, -40f, 0f);
                Trans_PlayerRelationship.GetComponent<UISprite>().height = 85;
                Trans_PlayerRelationship.FindChild("Second_Bg").GetComponent<UISprite>().height = 80;
                Trans_PlayerRelationship.GetComponent<BoxCollider>().size = new Vector3(436, 85f, 0f);
                Trans_PlayerRelationship.GetComponent<BoxCollider>().center = new Vector3(215f, -43.3f, 0f);

                Trans_PlayerSkill.localPosition = new Vector3(-207, -122f, 0f);
                Trans_PlayerSkill.GetComponent<UISprite>().height = 162;
                Trans_PlayerSkill.FindChild("Second_Bg").GetComponent<UISprite>().height = 155;
                Trans_PlayerSkill.GetComponent<BoxCollider>().size = new Vector3(436, 148f, 0f);
                Trans_PlayerSkill.GetComponent<BoxCollider>().center = new Vector3(215f, -83f, 0f);

                ResetRelationshipItems(true);
                ResetSkillItems(true);
                break;
            case 2:
                Trans_PlayerProperty.GetComponent<UISprite>().height = 85;
                Trans_PlayerProperty.FindChild("Container").gameObject.SetActive(false);
                Trans_PlayerProperty.GetComponent<BoxCollider>().size = new Vector3(436, 85f, 0f);
                Trans_PlayerProperty.GetComponent<BoxCollider>().center = new Vector3(215f, -43.3f, 0f);

                Trans_PlayerRelationship.localPosition = new Vector3(-207, 80f, 0f);
                // With 3 visible relations, value1 is 312. The sprite is then 377 high, Second_Bg
                // and the collider 352, and the collider centre y is -24-3*44 = -156. With no
                // visible relation, 41 is used instead.
                float value1 = (showRelationItemNum > 0) ? relationDescTotalHeight : 41;
                Trans_PlayerRelationship.GetComponent<UISprite>().height = 65 + (int)value1;
                Trans_PlayerRelationship.FindChild("Second_Bg").GetComponent<UISprite>().height = 40 + (int)value1;
                Trans_PlayerRelationship.GetComponent<BoxCollider>().size = new Vector3(436, 40 + (int)value1, 0f);
                float value1_Pos = (showRelationItemNum > 0) ? (-24 - showRelationItemNum * 44) : (-44);
                Trans_PlayerRelationship.GetComponent<BoxCollider>().center = new Vector3(215f, value1_Pos, 0f);

                // Skills start below the expanded relationships: with value1 312 they move to
                // 80-(312+40) = -272.
                Trans_PlayerSkill.localPosition = new Vector3(-207, 80f - (value1 + 40), 0f);
                Trans_PlayerSkill.GetComponent<UISprite>().height = 162;
                Trans_PlayerSkill.FindChild("Second_Bg").GetComponent<UISprite>().height = 155;
                Trans_PlayerSkill.GetComponent<BoxCollider>().size = new Vector3(436, 148f, 0f);
                Trans_PlayerSkill.GetComponent<BoxCollider>().center = new Vector3(215f, -83f, 0f);

                ResetRelationshipItems(false);
                ResetSkillItems(true);
                break;
            case 3:
                Trans_PlayerProperty.GetComponent<UISprite>().height = 85;
                Trans_PlayerProperty.FindChild("Container").gameObject.SetActive(false);
                Trans_PlayerProperty.GetComponent<BoxCollider>().size = new Vector3(436, 85f, 0f);
                Trans_PlayerProperty.GetComponent<BoxCollider>().center = new Vector3(215f, -43.3f, 0f);

                Trans_PlayerRelationship.localPosition = new Vector3(-207, 80f, 0f);
                Trans_PlayerRelationship.GetComponent<UISprite>().height = 85;
                Trans_PlayerRelationship.FindChild("Second_Bg").GetComponent<UISprite>().height = 80;
                Trans_PlayerRelationship.GetComponent<BoxCollider>().size = new Vector3(436, 85f, 0f);
                Trans_PlayerRelationship.GetComponent<BoxCollider>().center = new Vector3(215f, -43.3f, 0f);

                Trans_PlayerSkill.localPosition = new Vector3(-207, -1f, 0f);
                // With skills 104, 84 and 84 tall, value2 is 272: the sprite and collider are 349,
                // Second_Bg 342, and the centre y is 6-3*44 = -126. With one visible skill, the
                // centre is fixed at -65. With none, the total becomes 41.
                float value2 = (showSkillItemNum > 0) ? skillDescTotalHeight : 41;
                Trans_PlayerSkill.GetComponent<UISprite>().height = 77 + (int)value2;
                Trans_PlayerSkill.FindChild("Second_Bg").GetComponent<UISprite>().height = 70 + (int)value2;
                Trans_PlayerSkill.GetComponent<BoxCollider>().size = new Vector3(436, 77 + (int)value2, 0f);
                float value2_Pos = (showSkillItemNum > 1) ? (6 - showSkillItemNum * 44) : (-65);
                Trans_PlayerSkill.GetComponent<BoxCollider>().center = new Vector3(215f, value2_Pos, 0f);

                ResetRelationshipItems(true);
                ResetSkillItems(false);
                break;
        } 
    }

    /// <summary>
    /// A true flag gives the compact three-column table with relation text hidden; false gives one
    /// column with the text shown. Only the first showRelationItemNum children are visited.
    /// </summary>
    private void ResetRelationshipItems(bool isHorizontal)
    {
        UITable relationGird = Trans_PlayerRelationship.FindChild("ItemGrid").GetComponent<UITable>() as UITable;
        for (int i = 0; i < showRelationItemNum; i++)
        {
            Transform itemTrans = Trans_PlayerRelationship.FindChild("ItemGrid").GetChild(i);
            if (!isHorizontal)
            {
                itemTrans.FindChild("Label_Nexus").GetComponent<UILabel>().enabled = true;
            }
            else
            {
                itemTrans.FindChild("Label_Nexus").GetComponent<UILabel>().enabled = false;
            }
        }
        if (!isHorizontal)
        {
            // In the expanded layout the table repositions first, then moves to x 200 and y
            // -49-n*50, so 3 rows give y -199.
            relationGird.columns = 1;
            relationGird.Reposition();
            relationGird.transform.localPosition = new Vector3(200, -49 - showRelationItemNum * 50, 0);
        }
        else
        {
            relationGird.columns = 3;
            // In the compact layout x is 9+n*70, so 2 rows give 149, at y -62. Padding is cleared
            // before Reposition so the table lays out with no gaps.
            relationGird.transform.localPosition = new Vector3(9 + showRelationItemNum * 70, -62, 0);
            relationGird.padding = Vector2.zero;
            relationGird.Reposition();
        }
    }

    /// <summary>
    /// Skill rows are placed by hand rather than through a table, and item 0 is never moved.
    /// </summary>
    private void ResetSkillItems(bool isHorizontal)
    {
        for (int i = 0; i < showSkillItemNum; i++)
        {
            Transform itemTrans = Trans_PlayerSkill.FindChild("ItemGrid").GetChild(i);
            if (!isHorizontal)
            {
                // Expanded: row i sits below the summed heights of the rows before it, so heights
                // 104 and 84 put row 2 at y -188. Lock labels show only for indices past
                // unlockSkillItemNum.
                if (i > 0)
                {
                    float value = 0;
                    for (int k = 0; k < i; k++)
                    {
                        value += skillDescHeight[k];
                    }
                    itemTrans.localPosition = new Vector3(0, -value, 0);
                }

                itemTrans.FindChild("Label_SkillDesc").GetComponent<UILabel>().enabled = true;
                if (i <= unlockSkillItemNum)
                {
                    itemTrans.FindChild("Label_Lock").gameObject.SetActive(false);
                }
                else
                {
                    itemTrans.FindChild("Label_Lock").gameObject.SetActive(true);
                }

            }
            else
            {
                if (i > 0)
                {
                    // Compact: item 0 keeps its own line, and later items fill three columns 140
                    // apart, dropping 36 per line. For example, i=1 goes to (0,-36), i=3 to
                    // (280,-36) and i=4 to (0,-72).
                    int currentLine = (i - 1) / 3 + 1;
                    int pastItems = (i - 1) % 3 + 0;
                    itemTrans.localPosition = new Vector3(140 * pastItems, -36 * currentLine, 0);
                }

                itemTrans.FindChild("Label_SkillDesc").GetComponent<UILabel>().enabled = false;
                itemTrans.FindChild("Label_Lock").gameObject.SetActive(false);
            }
        }
    }
}
