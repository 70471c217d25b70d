/*
 * Holds one read-only row of summon data and turns its numeric codes into display text, with
 * DATA_PATH naming the text asset of the table. Element, Type, SkillInfo and CriChance become
 * single-character icon glyphs by offsetting from a base character. Rank becomes a letter grade,
 * and names and descriptions are fetched from TextLoader by text ID. GetStrSkillDesc expands the
 * $...$ segments of a skill text. ConvertTextFromCommandByMath splits each segment into '+' terms
 * and an optional '/' divisor, and ConvertTextFromCommand resolves each term against the skill-up
 * row for this SummonClan at the requested skill level.
 */
using System;
using ZenriMex;

public class DataSummons
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/Summons/Summons.txt";
    public readonly int ID; 
    public readonly int SummonClan; 
    public readonly byte Rank; 
    [GameDataField("BASE_MAX_LV")]
    public readonly int BaseMaxLv; 
    /// <summary>
    /// GetStrClassTypeIcon offsets from '1' by this value, and IsApplyJabSkill compares it with
    /// eCharacterKind, treating 4 as matching every kind.
    /// </summary>
    public readonly int Type; 
    /// <summary>
    /// Offset from 'a' to pick the element glyph, and cast to eElement when TableSummons groups
    /// evolution chains.
    /// </summary>
    public readonly int Element; 
    public readonly int HP; 
    public readonly int ATK; 
    public readonly int DEF; 
    public readonly int CRI; 
    [GameDataField("STAT_MULTI")]
    public readonly int StatMulti; 
    public readonly short Cost; // 유닛 코스트
    public readonly int GOLD;
    [GameDataField("GOLD")]
    public readonly int Gold; 
    public readonly int BaseSkillCool; // 기본 스킬 쿨타임
    public readonly string IconPrefab; // 아이콘 리소스 파일 이름
    public readonly string MeshPrefab; // 메쉬 리소스 파일 이름
    public readonly string SMPrefab; // sm 리소스 파일 이름
    public readonly string Roulette_SW; // 뽑기 슬리브볼 리소스 파일 이름
    /// <summary>
    /// TableSummons links evolution chains through this ID; 0 or the summon's own ID ends a chain.
    /// </summary>
    public readonly int NextSummonsID; 
    [GameDataField("LEADER_SK")]
    public readonly int LeaderSkill; 
    /// <summary>
    /// Only GetStrStyleIcon reads this value here: 1 gives '7', 2 gives '8'.
    /// </summary>
    public readonly int CriChance; // 시너지 스타일 분류값
    public readonly int GachaGroup; // 뽑기 배출 그룹 (1~3)
    public readonly int SkillUpEXP; 
    public readonly int ReinforceEXP; 
    /// <summary>
    /// Serves both as the key for InfoPrefabPath's resource lookup and as the offset for the skill
    /// glyph, where 1 gives 'A'.
    /// </summary>
    public readonly int SkillInfo; 
    /// <summary>
    /// Any value other than None overrides the skill glyph with "Z".
    /// </summary>
    public readonly eSpecialType SpecialType; 
    /// <summary>
    /// Per-level growth in hundredths: TableSummons.CalcStat adds StatMulti_X / 100 times the level
    /// to the matching base stat.
    /// </summary>
    public readonly int StatMulti_ATK;
    public readonly int StatMulti_DEF;
    public readonly int StatMulti_HP;
    public readonly int StatMulti_CRI;
    /// <summary>
    /// GetStrSkillDesc picks ClassSkillText or NormalSkillText as the SkillText ID, depending on
    /// its class-skill flag.
    /// </summary>
    public readonly int NormalSkillText;
    public readonly int ClassSkillText;
    public readonly int NameText;
    public readonly int DescText;

    public string PrefabPath()
    {
        // The icon name is placed into a fixed folder path, so IconPrefab "Foo" yields
        // .../SummonIcon/Foo.prefab.
        return string.Format("Assets/BundleResources/_New/Prefabs/SummonIcon/{0}.prefab", IconPrefab);
    }

    public string InfoPrefabPath()
    {
        return TableResourceFile.Instance.GetFile(DataResourceFile.eType.SkillInfo, SkillInfo);
    }

    public string GetStrName()
    {
        return TextLoader.Get(Files.SummonsName, NameText);
    }
    public string GetStrDesc()
    {
        return TextLoader.Get(Files.SummonsDesc, DescText);
    }

    public string GetStrElementIcon()
    {
        // Element 1 gives "a" and 3 gives "c"; the value selects a glyph rather than being shown
        // as a number.
        return ((char)('a' + (Element - 1))).ToString();
    }

    public string GetStrSkillIcon()
    {
        // The special check comes first, so a special summon shows "Z" whatever its SkillInfo;
        // otherwise SkillInfo 2 gives "B".
        if (SpecialType != eSpecialType.None)
            return "Z";

        return ((char)('A' + (SkillInfo - 1))).ToString();
    }

    public string GetStrClassTypeIcon()
    {
        // Type 1 gives "1" and Type 3 gives "3".
        return ((char)('1' + (Type - 1))).ToString();
    }

    public string GetStrStyleIcon()
    {
        return ((char)('7' + (CriChance - 1))).ToString();
    }

    public string GetStrRank()
    {
        // Ranks 1 to 7 map to D through SSS; any other value yields an empty string, matching
        // TableSummons.GetStrRank.
        switch (Rank)
        {
            case 1:
                return "D";
            case 2:
                return "C";
            case 3:
                return "B";
            case 4:
                return "A";
            case 5:
                return "S";
            case 6:
                return "SS";
            case 7:
                return "SSS";
        }

        return string.Empty;
    }

    public bool IsApplyJabSkill(eCharacterKind _eType)
    {
        // Type 4 applies to every character kind; any other Type applies only when its number
        // equals the kind's enum value.
        if (Type == 4)
            return true;

        if (_eType != (eCharacterKind)Type)
            return false;

        return true;
    }

    public string GetStrSkillName()
    {
        // The skill name is keyed by SummonClan, so every summon sharing a clan shows the same
        // name.
        return TextLoader.Get(Files.SummonsSkillName, SummonClan);
    }

    public string GetStrSkillDesc( int _skilllevel , bool _bClassSkill)
    {
        // A missing text yields an empty description instead of null.
        string str = TextLoader.Get(Files.SkillText, _bClassSkill ? ClassSkillText : NormalSkillText);
        if (str == null)
            return string.Empty;
        
        int leng = str.Length;

        // The shared builder is emptied first, so text left from an earlier use does not leak into
        // this result.
        NHCommonUtils.sb.Length = 0;
        int startindex = 0;
        // backet is false outside a $ pair. The opening $ flushes the literal text before it, and
        // the closing $ sends the enclosed command to ConvertTextFromCommandByMath. For "Deals
        // $NDMG$ dmg" the output is "Deals ", then the converted damage, then " dmg".
        bool backet = false;
        for (int i = 0; i < leng; ++i)
        {
            if (str[i] != '$')
                continue;

            if (backet == false)
            {
                if (0 < i - startindex)
                    NHCommonUtils.sb.Append(str.Substring(startindex, i - startindex));
                
                startindex = i + 1;
                backet = true;
            }
            else
            {
                string command = str.Substring(startindex, i - startindex);
                NHCommonUtils.sb.Append(ConvertTextFromCommandByMath(command, _skilllevel));
                startindex = i + 1;
                backet = false;
            }
        }

        // Text after the last $ is appended here, since the loop only flushes when it meets a $.
        if (0 < leng - startindex)
            NHCommonUtils.sb.Append(str.Substring(startindex, leng - startindex));

        return NHCommonUtils.sb.ToString();
    }

    //연산까지 해서 스트링 변환 $A1+B2+C3$
    private string ConvertTextFromCommandByMath(string _command, int _skilllevel)
    {
        // The divisor defaults to 1; "A+B/10" gives the terms A and B and a correction of 10.
        int correction = 1;
        string[] strArray1 = _command.Split('/');
        if (1 < strArray1.Length)
        {
            // Only the first part after '/' is read; an unparsable divisor leaves correction at 0,
            // which the end of the method treats like 1.
            int.TryParse(strArray1[1], out correction);
        }

        string[] strArray2 = strArray1[0].Split('+');
        // A lone term whose converted text is not an integer is returned as-is; an integer result
        // falls through and is converted again in the sum loop.
        if (strArray2.Length == 1)
        {
            string result = this.ConvertTextFromCommand(strArray2[0], _skilllevel);

            int temp = 0;
            if (int.TryParse(result, out temp) == false)
            {
                return result;
            }
        }

        int num = 0;
        int max = strArray2.Length;
        // Terms that do not convert to integers add nothing: terms giving "30" and "12" sum to 42.
        for (int i = 0; i < max; i++)
        {
            string result = this.ConvertTextFromCommand(strArray2[i], _skilllevel);

            int temp = 0;
            if (int.TryParse(result, out temp))
            {
                num += temp;
            }
        }

        // 0 and 1 both mean no scaling, which also keeps the division below from dividing by zero.
        if (correction == 1 || correction == 0)
            return num.ToString();

        // num*100 is integer-divided first, keeping two decimals: num 25, correction 10 gives
        // 250/100 = 2.5.
        return ((double)(num * 100 / correction) / 100).ToString();
    }

    /// <summary>
    /// Resolves one term. The whole-command keywords NDMG and CDMG return summed damage. Any other
    /// term is split on '_': the prefix SA1-SA3 or SB1-SB3 picks an active skill or buff slot of
    /// the skill-up row for SummonClan at _skilllevel, and the part after '_' is passed to that
    /// entry's GetStrInfo.
    /// </summary>
    private string ConvertTextFromCommand(string _command, int _skilllevel)
    {
        int Damage = 0;

        //유저들이 설정해 놓은 수치 데이터.
        DataSummonsSkillup Skilluptable = null;

        DataSummonsSkill active = null;
        DataSummonsBFSkill buffactive = null;

        switch (_command)
        {
            //counter attack
            case "NDMG":
                // NDMG counts only the first active skill's damage.
                Skilluptable = TableSummonsSkillup.Instance.Find(SummonClan, _skilllevel);
                active = TableSummonsSkill.Instance.Find(Skilluptable.m_ActiveSkillID1);
                if (active != null)
                {
                    Damage += active.m_Damage;
                }
                return Damage.ToString();
            case "CDMG":
                // CDMG adds the damage of all three active skills and all three buffs; slots whose
                // lookup finds nothing add 0.
                Skilluptable = TableSummonsSkillup.Instance.Find(SummonClan, _skilllevel);
                active = TableSummonsSkill.Instance.Find(Skilluptable.m_ActiveSkillID1);
                if (active != null)
                {
                    Damage += active.m_Damage;
                }
                active = TableSummonsSkill.Instance.Find(Skilluptable.m_ActiveSkillID2);
                if (active != null)
                {
                    Damage += active.m_Damage;
                }
                active = TableSummonsSkill.Instance.Find(Skilluptable.m_ActiveSkillID3);
                if (active != null)
                {
                    Damage += active.m_Damage;
                }
                buffactive = TableSummonsBFSkill.Instance.Find(Skilluptable.m_BuffID1);
                if (buffactive != null)
                {
                    Damage += buffactive.Damage;
                }
                buffactive = TableSummonsBFSkill.Instance.Find(Skilluptable.m_BuffID2);
                if (buffactive != null)
                {
                    Damage += buffactive.Damage;
                }
                buffactive = TableSummonsBFSkill.Instance.Find(Skilluptable.m_BuffID3);
                if (buffactive != null)
                {
                    Damage += buffactive.Damage;
                }
                return Damage.ToString();
        }

        string[] command = _command.Split('_');
        // The skill-up row is fetched before the prefix is checked, for every term that is not
        // NDMG or CDMG.
        Skilluptable = TableSummonsSkillup.Instance.Find(SummonClan, _skilllevel);
        switch (command[0])
        {
            //active Skill
            case "SA1":
                active = TableSummonsSkill.Instance.Find(Skilluptable.m_ActiveSkillID1);
                break;
            case "SA2":
                active = TableSummonsSkill.Instance.Find(Skilluptable.m_ActiveSkillID2);
                break;
            case "SA3":
                active = TableSummonsSkill.Instance.Find(Skilluptable.m_ActiveSkillID3);
                break;

            //buff Skill
            case "SB1":
                buffactive = TableSummonsBFSkill.Instance.Find(Skilluptable.m_BuffID1);
                break;
            case "SB2":
                buffactive = TableSummonsBFSkill.Instance.Find(Skilluptable.m_BuffID2);
                break;
            case "SB3":
                buffactive = TableSummonsBFSkill.Instance.Find(Skilluptable.m_BuffID3);
                break;
        }

        // Each prefix sets at most one of active and buffactive. An unknown prefix leaves both
        // null and the term becomes an empty string, which the caller skips when summing.
        if (active != null)
        {
            //데미지 계산!?
            return active.GetStrInfo(command[1]);
        }
        else if (buffactive != null)
        {
            return buffactive.GetStrInfo(command[1]);
        }
        return string.Empty;
    }

    public int GetMaxExp()
    {
        int min;
        int max;

        TableUserLevel.Instance.GetMinMaxExp(BaseMaxLv, out min, out max);
        // Returns one more than the top of BaseMaxLv's experience range: a max of 999 gives 1000.
        return max + 1;
    }
}
