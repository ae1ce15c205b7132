/// <summary>
/// The server's record of one stage (game) the team has played: its chapter and game ids, the
/// best star count, the challenge and reset counts of the day, the chapter star-reward flags
/// (1 = received) and whether the chapter's unlock effect was already shown (1 = shown).
/// A stage with no record has iChallengeNum -1.
/// </summary>
public class ChapterInfor
{
	public uint uChapterID;

	public uint uGameID;

	public short iStar;

	public short iChallengeNum;

	public uint hadReSetNum;

	public byte bReceive6;

	public byte bReceive12;

	public byte bReceive18;

	public byte bPlayerUnlockAnimation;
}
