/// <summary>
/// Court position as in the position column of the player table, numbered 1 to 5 like PlayerPos.
/// </summary>
public enum Position
{
	dianwei = 1,	//控球后卫 PG
	shaowei = 2,	//得分后卫 SG
	zhongfeng = 3,	//小前锋 SF
	qianfeng = 4,	//大前锋 PF
	queqian = 5		//中锋 C
}
