using System.Collections.Generic;

/// <summary>
/// One round of the war record: what every offense and defence player does in that round.
/// PVPManager.readLegData builds one per round, PVPUILoadMgr plays them back one by one.
/// </summary>
/// <remarks>
/// Layout of one player's data in the war file, in the order of LegData's fields:
/// begin x (1), begin y (1), end x (1), end y (1), position (1), skill status (1), action (1),
/// action target (1), holding status (1), action result (1), base hit rate (1), added score (2),
/// morale (1), release-skill flag (1), release-skill count (1), then per released skill:
/// skill id (4), effect count (1), effect ids (4 each). So a player with no skill takes 16 bytes.
/// Coordinates are court cells of half a unit: x 0..30 maps to -7.5..7.5, y 0..56 to -14..14.
/// </remarks>
public class GameRecord
{
    private const float CellSize = 0.5f;        // 每格的长度
    private const float CourtHalfWidth = 7.5f;  // 球场半宽 (x)
    private const float CourtHalfLength = 14f;  // 球场半长 (z)

    private LegData[] OffenseLegData;
    private LegData[] DefenceLegData;

    public GameRecord(byte offenseNum, byte defenceNum)
    {
        OffenseLegData = new LegData[offenseNum];
        DefenceLegData = new LegData[defenceNum];
    }

    public void setOffenseLegData(byte[] buffer, int index, out int sn, byte num, byte leg)
    {
        OffenseLegData[num] = ReadLegData(buffer, index, out sn);
    }

    public void setDefenceLegData(byte[] buffer, int index, out int sn, byte num, byte leg)
    {
        DefenceLegData[num] = ReadLegData(buffer, index, out sn);
    }

    /// <summary>
    /// Reads one player's data and reports how many bytes it took.
    /// </summary>
    private LegData ReadLegData(byte[] buffer, int index, out int sn)
    {
        sn = index;
        LegData data = new LegData();
        data.bBeginX = buffer[index];
        ++index;
        data.bBeginY = buffer[index];
        ++index;
        data.bEndX = buffer[index];
        ++index;
        data.bEndY = buffer[index];
        ++index;
        data.bpostion = buffer[index];
        ++index;
        data.status = buffer[index];
        ++index;
        data.action = buffer[index];
        ++index;
        data.actiontarget = buffer[index];
        ++index;
        data.curstatus = buffer[index];
        ++index;
        data.actionResult = buffer[index];
        ++index;
        data.baseHitRate = buffer[index];
        ++index;
        data.addedScore = System.BitConverter.ToUInt16(buffer, index);
        index += 2;
        data.curMorale = buffer[index];
        ++index;
        data.releaseSkillFlag = buffer[index];
        ++index;
        data.releaseSkillNum = buffer[index];
        ++index;
        data.releaseSkillList = new List<releaseSkillInfo>();
        for (byte i = 0; i < data.releaseSkillNum; i++)
        {
            releaseSkillInfo skill = new releaseSkillInfo();
            skill.skillId = System.BitConverter.ToUInt32(buffer, index);
            index += 4;
            byte effectNum = buffer[index];
            ++index;
            skill.addSkillEffectId = new string[effectNum];
            for (byte j = 0; j < effectNum; j++)
            {
                skill.addSkillEffectId[j] = System.BitConverter.ToUInt32(buffer, index).ToString();
                index += 4;
            }
            data.releaseSkillList.Add(skill);
        }
        sn = index - sn;
        return data;
    }

    public EPlayPosition GetOffenseGameSystemsPos(byte num)
    {
        return (EPlayPosition)OffenseLegData[num].bpostion;
    }

    public EPlayPosition GetDefenceGameSystemsPos(byte num)
    {
        return (EPlayPosition)DefenceLegData[num].bpostion;
    }

    public ushort GetOffenseAddScore(EPlayPosition pos)
    {
        return GetOffenseRecordData((byte)pos).addedScore;
    }

    public ushort GetDefenceAddScore(EPlayPosition pos)
    {
        return GetDefenceRecordData((byte)pos).addedScore;
    }

    /// <summary>
    /// The data of the offense player at court position pos; an empty record when no player holds it.
    /// </summary>
    public LegData GetOffenseRecordData(byte pos)
    {
        return FindByPos(OffenseLegData, pos);
    }

    public LegData GetDefenceRecordData(byte pos)
    {
        return FindByPos(DefenceLegData, pos);
    }

    public void GetOffenseBeginPos(ref float x, ref float z, byte pos)
    {
        LegData data = GetOffenseRecordData(pos);
        x = ToCourtX(data.bBeginX);
        z = ToCourtZ(data.bBeginY);
    }

    public void GetOffenseEndPos(ref float x, ref float z, byte pos)
    {
        LegData data = GetOffenseRecordData(pos);
        x = ToCourtX(data.bEndX);
        z = ToCourtZ(data.bEndY);
    }

    public void GetDefenceBeginPos(ref float x, ref float z, byte pos)
    {
        LegData data = GetDefenceRecordData(pos);
        x = ToCourtX(data.bBeginX);
        z = ToCourtZ(data.bBeginY);
    }

    public void GetDefenceEndPos(ref float x, ref float z, byte pos)
    {
        LegData data = GetDefenceRecordData(pos);
        x = ToCourtX(data.bEndX);
        z = ToCourtZ(data.bEndY);
    }

    private static LegData FindByPos(LegData[] list, byte pos)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].bpostion == pos)
            {
                return list[i];
            }
        }
        LegData empty = new LegData();
        empty.bpostion = pos;
        empty.releaseSkillList = new List<releaseSkillInfo>();
        return empty;
    }

    private static float ToCourtX(byte cell)
    {
        return cell * CellSize - CourtHalfWidth;
    }

    private static float ToCourtZ(byte cell)
    {
        return cell * CellSize - CourtHalfLength;
    }
}
