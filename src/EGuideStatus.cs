/// <summary>
/// State of the running guide step, in the order GuideController moves through it: wait for the
/// step's trigger, show it, wait for the player to complete it, then go to the next step.
/// </summary>
public enum EGuideStatus
{
	WaitForTrigger = 0,
	WaitForGuideCompute = 1,
	WaitForComplete = 2,
	Next = 3
}
