/// <summary>
/// One row of the training player list: the team player, its training state (0 = none,
/// 1 = training, 2 = training done), the sort group it falls in (1 = in training), and whether
/// it was clicked for training (1 = clicked).
/// </summary>
public class TrainingPlayerInfo
{
	public TeamPlayerInfo teamPlayer;

	public int trainingStatus;

	public int listSortStatus;

	public int TrainingClick;
}
