/// <summary>
/// Camera style of the match camera, one per kind of play (PVPCameraControl).
/// </summary>
public enum CameraAnimEnum
{
	eCameraAnimEnum_JumpBall = 0,		//跳球
	eCameraAnimEnum_DribbleBall = 1,	//运球
	eCameraAnimEnum_PassBall = 2,		//传球
	eCameraAnimEnum_ShotBall = 3,		//投篮
	eCameraAnimEnum_DunkBall = 4		//扣篮
}
