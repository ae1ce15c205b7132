/*
 * A lazily created shared instance bundles the gameplay and UI helpers. Court geometry treats the
 * hoop as the 2D origin: angles, three-point tests, sector tests and point placement. Probability
 * and decision helpers cover steal, block, rebound, shot and drive. UI and string utilities cover
 * colour markup by quality, visible length, thousands separators, time formatting and shuffled
 * ranges, plus a blocking HTTP text read. Hoop height, three-point distance, ratio and MaxRectZ
 * come from PlayerPrefs with defaults, so changing those keys moves the geometry. No instance
 * method keeps state between calls.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class PublicFunction
{
    public PublicFunction()
    {

    }

    private static PublicFunction _instance = null;
    public static PublicFunction GetInstance()
    {
        // Created on the first call and reused afterwards; nothing else is cached on it.
        if (_instance == null)
        {
            _instance = new PublicFunction();
        }
        return _instance;
    }
    /// <summary>
    /// 获取篮筐的位置
    /// </summary>
    /// <param name="HoopPos3d"></param>
    /// <param name="HoopPos2d"></param>
    public void GetHoopVector3AndVector2(ref Vector3 HoopPos3d, ref Vector2 HoopPos2d)
    {
        // Hoop height and position come from PlayerPrefs with defaults 0, 3.06 and 0, while the 2D
        // hoop is always set to (0,0), so the 2D helpers below treat the origin as the hoop.
        HoopPos3d.x = PlayerPrefs.GetFloat("Hoopx", 0.0f);
        HoopPos3d.y = PlayerPrefs.GetFloat("Hoopy", 3.06f);
        HoopPos3d.z = PlayerPrefs.GetFloat("Hoopz", 0.0f);

        HoopPos2d.x = 0.0f;
        HoopPos2d.y = 0.0f;
    }
    /// <summary>
    /// 以指定字符拆分字符串，把拆分后的字符串返回一个数组
    /// </summary>
    /// <param name="SourceStr">要拆分的字符串</param>
    /// <param name="SplitChar">用于拆分的字符</param>
    /// <returns></returns>
    public string[] GetSplitStr(string SourceStr, char SplitChar = '|')
    {
        // Text from the first '\0' on is dropped before splitting, so "a|b\0c" gives {"a","b"} and
        // a string without the separator gives one element.
        string[] Array = RemoveZero(SourceStr).Split(SplitChar);
        return Array;
    }
    /// <summary>
    /// 移除字符串中第一个'\0'及其后的内容
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string RemoveZero(string str)
    {
        char[] srr = str.ToCharArray();

        int i = 0;
        // i counts characters before the first '\0' and equals the length when there is none,
        // leaving the string as is; "ab\0cd" gives i = 2 and returns "ab".
        for (int j = 0; j < str.Length; j++)
        {
            if (srr[j] == '\0')
                break;
            i++;
        }
        if (str.Length > i)
        {
            str = str.Remove(i);
        }
        return str;
    }
    /// <summary>
    /// 以当前玩家位置为起始点，篮筐位置为终点，在球员指向篮筐的方向上用右手计算跟篮筐水平的夹角
    /// </summary>
    /// <param name="Pos"></param>
    /// <returns></returns>
    public float CalculateAngleWithZ(Vector2 Pos)
    {
        float Angle = 0.0f;
        Vector2 HoopPos2d;
        HoopPos2d.x = 0.0f;
        HoopPos2d.y = 0.0f;
        Vector2 NearHoopPos2d;
        Vector3 HoopPos3d = new Vector3(0.0f, 0.0f, 0.0f);

        GetHoopVector3AndVector2(ref HoopPos3d, ref HoopPos2d);

        NearHoopPos2d.x = HoopPos2d.x;
        NearHoopPos2d.y = Pos.y;
        // The right triangle has legs |Pos.x| (adjacent) and |Pos.y| (opposite), so the result is
        // atan(|y|/|x|) in degrees: (3,3) gives 45, and x = 0 gives 90 because the float division
        // yields infinity.
        float AdjacentSide = Vector2.Distance(NearHoopPos2d, Pos);
        float OppositeSide = Vector2.Distance(HoopPos2d, NearHoopPos2d);
        float Tan = OppositeSide / AdjacentSide;
        Angle = Mathf.Atan(Tan) * 180 / 3.1415927f;
        return Angle;
    }

    /// <summary>
    /// 当前时间转成当前时间格式的字符串
    /// </summary>
    /// <returns></returns>
    public string FormatTimeString(uint iTimeNum)
    {
        uint iHour = 0;
        uint iMinute = 0;
        uint iSecond = 0;
        // Hours are not wrapped: 3725 gives 01:02:05 and 90000 gives 25:00:00.
        iHour = iTimeNum / 3600;
        iMinute = iTimeNum % 3600 / 60;
        iSecond = (iTimeNum % 3600) % 60;

        string hourStr = (iHour < 10) ? "0" + iHour : iHour.ToString();
        string minStr = (iMinute < 10) ? "0" + iMinute : iMinute.ToString();
        string secStr = (iSecond < 10) ? "0" + iSecond : iSecond.ToString();
        string FormatStr = hourStr.ToString() + ":" + minStr.ToString() + ":" + secStr.ToString();
        return FormatStr;
    }
    /// <summary>
    /// 以当前玩家位置为起始点，篮筐位置为终点，在球员指向篮筐的方向上用右手计算跟篮筐竖直的夹角
    /// </summary>
    /// <param name="Pos"></param>
    /// <returns></returns>
    public float CalculateAngleWithX(Vector2 Pos)
    {
        float Angle = 0.0f;
        Vector2 HoopPos2d, NearHoopPos2d;
        Vector3 HoopPos3d = new Vector3(0.0f, 0.0f, 0.0f);
        HoopPos2d.x = 0.0f;
        HoopPos2d.y = 0.0f;
       GetHoopVector3AndVector2(ref HoopPos3d, ref HoopPos2d);

        NearHoopPos2d.x = Pos.x;
        NearHoopPos2d.y = HoopPos2d.y;
        // Here the legs are swapped, with adjacent |Pos.y| and opposite |Pos.x|, so the result is
        // atan(|y|/|x|) in radians, not degrees; (3,3) gives about 0.785.
        float AdjacentSide = Vector2.Distance(NearHoopPos2d, Pos);
        float OppositeSide = Vector2.Distance(HoopPos2d, NearHoopPos2d);
        float Tan = AdjacentSide / OppositeSide;
        Angle = Mathf.Atan(Tan);
        return Angle;
    }
    /// <summary>
    /// 获取左传球离篮筐最近的点
    /// </summary>
    /// <param name="TargetPos">传球目标的位置</param>
    /// <param name="PlayerPos">传球人的位置</param>
    /// <param name="Angle">球员和球员以目标点为终点，球员的夹角</param>
    public Vector2 GetMinDistanceByAngleLeft(Vector3 TargetPos, Vector3 PlayerPos, float Angle)
    {
        // The result is the passer's ground position (x, z) moved one unit toward negative x, e.g.
        // (2,0,5) gives (1,5).
        Vector2 Result = new Vector2(PlayerPos.x - 1, PlayerPos.z);
        return Result;
    }
    /// <summary>
    /// 获取右传球离篮筐最近的点
    /// </summary>
    /// <param name="TargetPos">传球目标的位置</param>
    /// <param name="PlayerPos">传球人的位置</param>
    /// <param name="Angle">球员和球员以目标点为终点，球员的夹角，该方法没用到Angle参数</param>
    public Vector2 GetMinDistanceByAngleRight(Vector3 TargetPos, Vector3 PlayerPos, float Angle)
    {
        // Mirror of the left case: (2,0,5) gives (3,5).
        Vector2 Result = new Vector2(PlayerPos.x + 1, PlayerPos.z);
        return Result;
    }

    /// <summary>
    ///计算三分点位置,为了统一三分点的位置暂时改为计算传入位置的映射点
    /// </summary>
    /// <param name="Pos"></param>
    /// <returns></returns>
    public Vector2 CalculateMinDistanceWithThreePoint(Vector3 Pos)
    {
        Vector2 Result;
        Vector2 PlayerPos = new Vector2(Pos.x, Pos.z);
        float ratio = 1.0f;

        ratio = PlayerPrefs.GetFloat("ratio", 1.0f);

        float ThreePointDistance = PlayerPrefs.GetFloat("ThreePointDistance", 6.25f);
        float MaxRectZ = PlayerPrefs.GetFloat("MaxRectZ", 0.0f);
        // Inside the band below MaxRectZ (default 0), z is kept and x is pushed out to
        // ±ThreePointDistance*ratio on its own side: x = -2 with 6.25 and ratio 1 gives -6.25, and
        // x = 0 counts as the positive side.
        if (Pos.z < MaxRectZ)
        {
            Result.y = Pos.z;
            if (Pos.x < 0.0f)
            {
                Result.x = Pos.x - (ThreePointDistance * ratio - Mathf.Abs(Pos.x));
            }
            else
            {
                Result.x = Pos.x + (ThreePointDistance * ratio - Mathf.Abs(Pos.x));
            }
        }
        else
        {
            // Beyond the band the ground position is projected onto the circle of radius
            // ThreePointDistance around the origin, without ratio: (0,0,3) gives (0,6.25), and a
            // position at the origin gives (0,0).
            Result = PlayerPos.normalized * ThreePointDistance;
        }
        return Result;
    }

    public float CalculateStealSuccessRate(GamePlayerInfo BallPlayerData, GamePlayerInfo StealPlayerData, Vector2 BallPlayerPos, Vector2 StealPlayerPos, float Angle)
    {
        float Result = 0.0f;
        // Each call draws a fresh uniform value in [0,1].
        Result = UnityEngine.Random.value;
        return Result;
    }

    public float CalculateStealRate(float StealSuccessRate)
    {
        float Result = 0.0f;
        Result = StealSuccessRate;
        return Result;
    }

    public float CalculateBlockSuccessRate(GamePlayerInfo BallPlayerData, GamePlayerInfo BlockPlayerData, Vector3 BallPos, Vector2 BlockPlayerPos, float Angle)
    {
        float Result = 0.0f;
        // Same uniform draw in [0,1] as the steal rate.
        Result = UnityEngine.Random.value;
        return Result;
    }

    public float CalculateBlockRate(float BlockSuccessRate)
    {
        float Result = 0.0f;
        Result = BlockSuccessRate;
        return Result;
    }

    public float CalculateReboundSuccessRate(GamePlayerInfo ReboundPlayerData, Vector3 BallPos, Vector2 ReboundPlayerPos, float Angle)
    {
        float Result = 0.0f;
        Result = UnityEngine.Random.value;
        // Always returns 0.7, as this assignment replaces the draw above.
        Result = 0.7f;
        return Result;
    }

    public bool CalculateReboundRate(float ReboundSuccessRate)
    {
        float Result = 0.0f;
        // Succeeds when the rate beats a uniform draw in [0.3,1]: a rate of 0.7 succeeds about 57%
        // of the time, rates at or below 0.3 never succeed, and rates above 1 always do.
        Result = UnityEngine.Random.Range(0.3f, 1.0f);
        if (ReboundSuccessRate > Result)
            return true;
        return false;
    }

    public bool JudgeThreePointPos(Vector2 PlayerPos)
    {
        float ThreePointDistance = PlayerPrefs.GetFloat("ThreePointDistance", 6.25f);
        float MaxRectZ = PlayerPrefs.GetFloat("MaxRectZ");
        // Inside the band y <= MaxRectZ (default 0 here), only |x| is compared with the distance,
        // with no ratio; beyond it the straight distance to the origin is compared. A point
        // exactly on the line is not a three: (6.5,-1) is one, and (4,5) is one since its distance
        // is about 6.40.
        if (PlayerPos.y <= MaxRectZ)
        {
            if (Mathf.Abs(PlayerPos.x) > ThreePointDistance)
            {
                return true;
            }
        }
        else
        {
            Vector2 BallPlayerPos;
            BallPlayerPos.x = 0.0f;
            BallPlayerPos.y = 0.0f;
            float Distance = 0.0f;
            Distance = Vector2.Distance(BallPlayerPos, PlayerPos);
            if (Distance > ThreePointDistance)
            {
                return true;
            }
        }
        return false;
    }

    public bool JudgePosInSector(Vector2 StarPos, Vector2 TargetPos, Vector2 JudgePos, float StartAngle, float SectorAngle)
    {
        // A JudgePos farther from StarPos than TargetPos is rejected first.
        float CurPlayerDistance = Vector2.Distance(StarPos, TargetPos);
        float JudgePlayerDistance = Vector2.Distance(StarPos, JudgePos);
        if (CurPlayerDistance < JudgePlayerDistance)
        {
            return false;
        }

        // The window runs from StartAngle - SectorAngle to StartAngle + SectorAngle, so
        // SectorAngle is a half-width.
        float EndAngle = StartAngle + SectorAngle;
        float EndSecondaryAngle = StartAngle - SectorAngle;

        Vector3 JudgePlayerAngle;
        JudgePlayerAngle.x = JudgePos.x;
        JudgePlayerAngle.y = 0;
        JudgePlayerAngle.z = JudgePos.y;
        // The tested angle is CalculateAngleWithX of JudgePos itself, so it is measured at the
        // origin, not at StarPos, and lies in radians between 0 and π/2.
        float JudgeAngle = CalculateAngleWithX(new Vector2(JudgePlayerAngle.x, JudgePlayerAngle.z));
        if (JudgeAngle <= EndAngle && JudgeAngle >= EndSecondaryAngle)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 根据投篮者到篮筐的距离计算投篮得分成功率
    /// </summary>
    /// <param name="ShootingPlayerData">投篮的球员的数据</param>
    /// <param name="ShootPlayerPos">投篮者的位置</param>
    /// <param name="DefendEffect">防守的效果</param>
    /// <returns></returns>
    public float CalculateScoreProp(GamePlayerInfo ShootingPlayerData, Vector2 ShootPlayerPos, float DefendEffect)
    {
        float Distance = 0.0f;
        Vector2 HoopPos2d;
        float Result = 0.0f;
        HoopPos2d.x = 0.0f;
        HoopPos2d.y = 0.0f;
        // The result is a percentage picked by distance to the origin: under 3 gives 100, under 5
        // a random 20 to 80, under 6 gives 60, otherwise 30. A shot from 5.5 gets 60, which
        // JudgePlayerShooting still rejects because it needs more than 60.
        Distance = Vector2.Distance(ShootPlayerPos, HoopPos2d);
        if (Distance < 3.0f)
        {
            Result = 100.0f;
        }
        else if (Distance < 5.0f)
        {
            Result = UnityEngine.Random.Range(20.0f, 80.0f);
        }
        else if (Distance < 6.0f)
        {
            Result = 60.0f;
        }
        else
        {
            Result = 30.0f;
        }
        return Result;
    }

    /// <summary>
    /// 计算突破得分成功率
    /// </summary>
    /// <param name="ShootingPlayerData">突破的球员的数据</param>
    /// <param name="ShootPlayerPos">突破的位置位置</param>
    /// <param name="DefendEffect">防守的效果</param>
    /// <returns></returns>
    public float CalculateBreakProp(GamePlayerInfo ShootingPlayerData, Vector2 ShootPlayerPos, float DefendEffect)
    {
        float Result = 0.0f;

        // A uniform draw in [30,100]; fed to JudgePlayerBreak, which needs more than 60, a drive
        // is chosen about 57% of the time.
        Result = UnityEngine.Random.Range(30.0f, 100.0f);

        return Result;
    }

    /// <summary>
    /// 判断球员是否突破
    /// </summary>
    /// <param name="BreakProp">突破的几率</param>
    /// <param name="RemainTime">剩余的时间</param>
    /// <returns></returns>
    public bool JudgePlayerBreak(float BreakProp, float RemainTime)
    {
        if (BreakProp > 60.0f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断是否投篮
    /// </summary>
    /// <param name="ScoreProp">投篮的几率</param>
    /// <param name="RemainTime">剩余的时间</param>
    /// <returns></returns>
    public bool JudgePlayerShooting(float ScoreProp, float RemainTime)
    {
        if (ScoreProp > 60)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断是否选择传球
    /// </summary>
    /// <returns></returns>
    public bool JudgePlayerPass()
    {
        // Always false, so this check never selects a pass.
        return false;
    }

    public Vector2 GetPosDistanceTargetWithZero(Vector2 TargetPos, float Distance)
    {
        Vector2 Result;
        Vector2 BallPlayerPos;
        BallPlayerPos.x = 0.0f;
        BallPlayerPos.y = 0.0f;
        Vector3 BallPlayerPos3d = new Vector3(0.0f, 0.0f, 0.0f);
        // The start point is the 2D hoop, always the origin; a target within Distance of it
        // returns the origin itself.
        GetHoopVector3AndVector2(ref BallPlayerPos3d, ref BallPlayerPos);
        float Angle = 0.0f;
        Angle = CalculateAngleWithX(TargetPos);

        float TargetDistance = 0.0f;
        TargetDistance = Vector2.Distance(BallPlayerPos, TargetPos);
        if (TargetDistance <= Distance)
        {
            return BallPlayerPos;
        }
        float Cou = 1.0f;
        // Otherwise the point lies TargetDistance - Distance from the origin toward the target,
        // built from the first-quadrant angle and then given the target's signs. Target (6,8) with
        // Distance 4 has length 10 and angle about 0.927, giving (3.6,4.8); target (-6,-8) gives
        // (-3.6,-4.8).
        Result.y = Mathf.Sin(Angle) * (TargetDistance - Distance) * Cou;
        Result.x = Mathf.Cos(Angle) * (TargetDistance - Distance) * Cou;
        if (TargetPos.y < BallPlayerPos.y)
        {
            Result.y *= -1;
        }
        if (TargetPos.x < BallPlayerPos.x)
        {
            Result.x *= -1;
        }
        // With the hoop at the origin these two lines leave the point unchanged.
        Result.x = Result.x - BallPlayerPos.x;
        Result.y = Result.y + BallPlayerPos.y;
        return Result;
    }

    public float CalculateMoveSpeed(GamePlayerInfo data)
    {
        float MoveSpeed = 0.6f;
        // Every player gets the same 0.6.
        return MoveSpeed;
    }

    public bool JudgeTargetInSector(Vector2 StarPos, Vector2 TargetPos, float StartAngle, uint PlayerID)
    {
        bool resutl = false;


        // Always returns false whatever the inputs.
        return resutl;
    }

    public EnumSportManRibbleHand GetPlayerHoldBallHand(Vector3 PlayerPos, float StarAngle)
    {
        // Always the left hand.
        EnumSportManRibbleHand resutl = EnumSportManRibbleHand.DRIBBLE_LEFT;
        return resutl;
    }

    public float GetDistanceHoopPos_3(Vector2 PlayerPos)
    {
        // Distance to the origin minus 4, negative within 4 units: (3,4) gives 1.
        return Vector2.Distance(PlayerPos, Vector2.zero) - 4f;
    }

    /// <summary>
    /// 获得颜色值
    /// </summary>
    /// <param name="playerName"></param>
    /// <param name="quality"></param>
    /// <returns></returns>
    public string GetColorNameByQuality(string playerName, short quality)
    {
        // Qualities 1 to 7 wrap the name in their own colour tag closed by [-], with 6 and 7
        // sharing one; any other value, including 0, gets the [000000] tag, e.g. quality 2 gives
        // "[2bc92c]name[-]".
        switch (quality)
        {
            case 1: return "[" + "ffffff" + "]" + playerName + "[-]";
            case 2: return "[" + "2bc92c" + "]" + playerName + "[-]";
            case 3: return "[" + "657dff" + "]" + playerName + "[-]";
            case 4: return "[" + "d75aff" + "]" + playerName + "[-]";
            case 5: return "[" + "ffb500" + "]" + playerName + "[-]";
            case 6: return "[" + "fe0000" + "]" + playerName + "[-]";
            case 7: return "[" + "fe0000" + "]" + playerName + "[-]";
        }
        return "[000000]" + playerName + "[-]";
    }

    /// <summary>
    /// 根据等级设置头像的显示
    /// </summary>
    /// <param name="t"></param>
    /// <param name="equality"></param>
    public static void SetHeadIconBg(Transform t, EPLAYERQUALITY equality)
    {
        UISprite headIconBg = t.GetComponent<UISprite>();
        if (headIconBg == null)
            return;
        // The atlas is assigned whatever the quality, so an unlisted quality keeps its previous
        // sprite name against NAtlas.
        headIconBg.atlas = AssetsManager.GetInstance().GetUIAtlas("NAtlas");
        switch (equality)
        {
            case EPLAYERQUALITY.eplayerquality_gray: headIconBg.spriteName = "pro_Win15"; break;
            case EPLAYERQUALITY.eplayerquality_green: headIconBg.spriteName = "pro_Win16"; break;
            case EPLAYERQUALITY.eplayerquality_blue: headIconBg.spriteName = "pro_Win17"; break;
            case EPLAYERQUALITY.eplayerquality_purple: headIconBg.spriteName = "pro_Win18"; break;
            case EPLAYERQUALITY.eplayerquality_gold: headIconBg.spriteName = "pro_Win19"; break;
            case EPLAYERQUALITY.eplayerquality_red: headIconBg.spriteName = "pro_Win21"; break;
            case EPLAYERQUALITY.eplayerquality_polar: headIconBg.spriteName = "pro_Win14"; break;
        }
    }
    /// <summary>
    /// 比较对象到评估对象的距离
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <param name="comObj"></param>
    /// <param name="distance"></param>
    /// <returns></returns>
    public GameObject CompareObjectDistance(GameObject obj1, GameObject obj2, GameObject comObj, float distance)
    {
        // Any null argument gives null.
        if (obj1 == null || obj2 == null || comObj == null)
        {
            return null;
        }

        float obj1Dis = Vector3.Distance(obj1.transform.position, comObj.transform.position);
        float obj2Dis = Vector3.Distance(obj2.transform.position, comObj.transform.position);
        // If both objects are strictly beyond distance the result is null. If both are strictly
        // within, one is picked at random, since Range(1,3) on ints returns 1 or 2. Otherwise the
        // nearer one wins and a tie goes to obj1: obj1 at 2, obj2 at 5 and distance 3 give obj1.
        if (obj1Dis > distance && obj2Dis > distance)
        {
            return null;
        }
        if (obj1Dis < distance && obj2Dis < distance)
        {
            int iRand = UnityEngine.Random.Range(1, 3);
            if (iRand > 1) return obj2;
            else   return obj1;
        }

        if (obj1Dis > obj2Dis)
        {
            return obj2;
        }
        else
        {
            return obj1;
        }
    }

    /// <summary>
    /// 获取显示字符串的真正长度,去掉字符串中符号[][-]后计算
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int GetStringTrustLen(string str)
    {
        string strTemp = str;
        string strResult = string.Empty;     //返回的有效字符串
        int lIndex1 = 0;    //"]"位置
        int lIndex2 = 0;    //"["位置
        // Each pass handles the first "[" and the first "]". A pair whose inside is 6 characters
        // or 1, such as a colour tag or "[-]", is dropped and the text before it kept; any other
        // span up to "]" is kept whole. "[ff0000]ab[-]" reduces to "ab", while "[xy]" stays.
        while (strTemp.IndexOf("[") != -1)
        {
            lIndex1 = strTemp.IndexOf("]");
            lIndex2 = strTemp.IndexOf("[");
            // An unmatched "[" stops the scan and the rest is counted as text.
            if (lIndex1 == -1)
                break;
            if (lIndex1 - lIndex2 == 7 || lIndex1 - lIndex2 == 2)               // "[]"中包含6位字符或1位字符
            {
                strResult += strTemp.Substring(0, strTemp.IndexOf("["));
            }
            else
            {
                strResult += strTemp.Substring(0, strTemp.IndexOf("]") + 1);
            }
            strTemp = strTemp.Substring(strTemp.IndexOf("]") + 1);
        }
        strResult += strTemp;
        strResult = PublicFunction.GetInstance().RemoveZero(strResult);
        // The count is bytes in the platform's default encoding, so "ab" gives 2 while non-ASCII
        // characters may count for more.
        int i = System.Text.Encoding.Default.GetBytes(strResult).Length;
        return i;
    }



    ///  随机由RandomMin--randomMax没有重复的数组 
    public void get_rand_number(int[] ArrayOut, int RandomMin, int randomMax)
    {
        int i, n, temp;
        // Amount is the size of the inclusive range, so 1..3 gives 3. Amount 0 returns without
        // writing, and a negative Amount makes the allocation below throw.
        int Amount = randomMax - RandomMin + 1;
        if (ArrayOut == null || Amount == 0)
        {
            return;
        }
        int[] Array = new int[Amount];

        System.Random rnd = new System.Random();
        for (i = 0; i < Amount; i++)
        {
            Array[i] = RandomMin + i;
        }
        for (i = 0; i < Amount; i++)
        {
            // Each position is swapped with a random index below Amount - i.
            n = rnd.Next(Amount - i);
            temp = Array[i];
            Array[i] = Array[n];
            Array[n] = temp;
        }
        // Output is copied from a random start, wrapping round the shuffled range, so values
        // repeat only when ArrayOut is longer than the range: range 1..3 into five slots repeats
        // two values.
        int RndSatrt = rnd.Next(Amount);
        for (int j = 0; j < ArrayOut.Length; j++)
        {
            int RndPos = (RndSatrt + j) % Amount;
            ArrayOut[j] = Array[RndPos];
        }
    }

    /// <summary>
    /// 格式化无小数位的数值
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public string FormatNumber(string num)
    {
        string result = string.Empty;
        // (\d+?) takes the shortest leading digits that let the rest split into groups of three
        // ending at a decimal part or the end. "1234567" becomes "1,234,567", "1234.5" becomes
        // "1,234.5" and "123.45" stays; text before the first digit is not copied.
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"(\d+?)(\d{3})*(\.\d+|$)");
        System.Text.RegularExpressions.Match m = reg.Match(num);
        result += m.Groups[1].Value;
        for (int i = 0; i < m.Groups[2].Captures.Count; i++)
        {
            result += "," + m.Groups[2].Captures[i].Value;
        }
        result += m.Groups[3].Value;
        return result;
    }

    /// <summary>
    /// 读取服务端的文件
    /// </summary>
    /// <param name="FileURL"></param>
    /// <returns></returns>
    public static string ReadNetStream(string FileURL)
    {
        string Content=string.Empty;
        try
        {
            // A synchronous HTTP request reads the whole body as UTF-8; any exception is logged
            // and the empty string is returned instead.
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(FileURL);
            Stream myStream = request.GetResponse().GetResponseStream();
            using (StreamReader sr = new StreamReader(myStream, Encoding.UTF8))
            {
                Content = sr.ReadToEnd();
            }
        }
        catch (Exception ex)
        {
            
            Debug.Log("Exception:" + ex.Message);
           
        }    
        return Content;
        
    }



}
