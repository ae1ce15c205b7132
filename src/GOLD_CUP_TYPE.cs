/// <summary>
/// Stage of the golden cup. The value is also the number of team ids that the stage reply lists
/// (WinterCupDataMgr.OnStartGoldenCup), so each stage is its team count.
/// </summary>
public enum GOLD_CUP_TYPE
{
	FIGHT_1 = 1,	//冠军
	FIGHT_2 = 2,	//决赛
	FIGHT_4 = 4,	//半决赛
	FIGHT_8 = 8		//八强
}
