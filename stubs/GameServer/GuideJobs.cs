// Plain stand-in for the game server: the newbie guide (area 35). The guide progress the client saves
// (903, in GameService) comes back in the team info at each login. Guide 1 (the intro video) plays
// in the login scene before the team exists, so with --guide a new team starts at the next guide of
// NewbeeGuideInfo.dat (3352 bytes a row: index, step, guide id, ...); else, or without one, with none (0).
namespace GameServer
{
	public partial class GameService
	{
		private void StartGuide(Team team)
		{
			if (!settings.Guide)
			{
				return;
			}
			foreach (BodyReader r in tables.Rows("NewbeeGuideInfo.dat", 3352))
			{
				r.Skip(8);
				if (r.UInt32() == 2) team.GuideBigId = 2;
			}
		}
	}
}
