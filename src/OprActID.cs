/// <summary>
/// Event ids of operation events that the client treats by id. The client does not fix the id of
/// the growth plan; the events it opens by number are 3, 4, 13 and 14 (OprViewUI).
/// </summary>
public enum OprActID
{
	GrowthPlanACTID = 1
}
