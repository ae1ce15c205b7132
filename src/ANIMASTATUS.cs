/// <summary>
/// The run or stand animation the controlled player is playing (PlayerBaseContorl): with the ball
/// (B_) or without it (N_). B_STAND_1 is standing with the ball held.
/// </summary>
public enum ANIMASTATUS
{
	B_STAND_1 = 0,			//持球站立
	B_STAND_DRIBBLE = 1,	//站立运球
	B_RUN = 2,				//持球跑动
	N_STAND = 3,			//无球站立
	N_RUN = 4,				//无球跑动
	N_RUN_DE = 5			//防守移动
}
