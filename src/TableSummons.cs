/*
 * Indexes summon rows by ID, records the largest ID, and computes a summon's stats from its row
 * and the reinforce table. It also builds evolution chains from NextSummonsID on first use.
 * GetEvolveInfo and GetEvolveList call OnEvolveTableDataSave, which links every summon to its
 * predecessor rank by rank and then expands each chain root into an ID list ordered from the
 * lowest rank. Those lists are cached per root, per element and in one list of all chains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenriMex;

public class TableSummons : TableData<TableSummons, DataSummons>
{
    private Dictionary<int, DataSummons> Dic = new Dictionary<int, DataSummons>();

    public List<DataSummons> AllList
    {
        // A new list is built from the dictionary's values on every get.
        get { return Dic.Values.ToList(); }
    }

    /// <summary>
    /// Stays int.MinValue when the table has no rows.
    /// </summary>
    private int m_MaxSummonsID = int.MinValue;
    public int maxSummonsID
    {
        get { return m_MaxSummonsID; }
    }
    
    protected override void Init()
    {
        for (int i = 0, iMax = Data.Length; i < iMax; i++)
        {   
            Dic.Add(Data[i].ID, Data[i]);
            if(m_MaxSummonsID < Data[i].ID)
            {
                m_MaxSummonsID = Data[i].ID;
            }
        }

        Data = null;
    }

    public DataSummons Find(int _id)
    {
        return Dic.ContainsKey(_id) ? Dic[_id] : null;
    }

    public int GetSkillInfo( int ID )
    {
        // This lookup and GetReinforceEXP both return 0 for an unknown ID.
        DataSummons kindData = Find(ID);
        if (kindData == null)
            return 0;
        return kindData.SkillInfo;
    }

    public int GetReinforceEXP( int ID )
    {
        DataSummons kindData = Find(ID);
        if (kindData == null)
            return 0;
        return kindData.ReinforceEXP;
    }


    public string GetStrRank(int rank)
    {
        // 7 SSS 6 SS 5 S 4 A 3 B 2 C 1 D 
        switch (rank)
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

    //기운 레벨을 기리고 현재, 다음 기운량을 파악 한다.
    public void GetSkillValue(float skillPoint, out float prevPoint, out float nextPoint)
    {
        // Takes the skill-up row for the truncated points. With points 150, NeedSkillExp 100 and
        // TotalSkillUPEXP 300, prevPoint is 50 and nextPoint is 200.
        DataSkillUpLevel skillData = TableSkillUpLevel.Instance.FindByExp((int)skillPoint);
        prevPoint = skillPoint - skillData.NeedSkillExp;
        nextPoint = skillData.TotalSkillUPEXP - skillData.NeedSkillExp;
    }

    /// <summary>
    /// Each stat is its base plus growth in hundredths per level, truncated, then scaled by the
    /// reinforce row's percentage and truncated again. HP 1000, StatMulti_HP 250 and Level 10 give
    /// 1025, and a reinforce StatMulti_HP of 110 then gives 1127. An unknown KindID leaves all four
    /// stats at 0.
    /// </summary>
    public void CalcStat(
        int KindID,
        short Level,
        int Reinforce,
        byte MaxReinforce,
        eCharacterKind CharKindID,
        out int HP,
        out int ATK,
        out int DEF,
        out int CRI)
    {
        HP = 0;
        ATK = 0;
        DEF = 0;
        CRI = 0;

        DataSummons kindData = Find(KindID);
        if (kindData != null)
        {
            HP = (int)((float)kindData.HP + ((float)kindData.StatMulti_HP / 100.0f) * Level);
            ATK = (int)((float)kindData.ATK + ((float)kindData.StatMulti_ATK / 100.0f) * Level);
            DEF = (int)((float)kindData.DEF + ((float)kindData.StatMulti_DEF / 100.0f) * Level);
            CRI = (int)((float)kindData.CRI + ((float)kindData.StatMulti_CRI / 100.0f) * Level);

            // The reinforce row comes from the summon's Rank and the accumulated Reinforce
            // experience through TableReinforce.GetInfo.
            var reinforceData = TableReinforce.Instance.GetInfo(kindData.Rank, Reinforce);
            if (reinforceData != null)
            {
                HP = (int)(HP * reinforceData.StatMulti_HP / 100.0f);
                ATK = (int)(ATK * reinforceData.StatMulti_ATK / 100.0f);
                DEF = (int)(DEF * reinforceData.StatMulti_DEF / 100.0f);
                CRI = (int)(CRI * reinforceData.StatMulti_CRI / 100.0f);
            }
        }
    }

    // 진화 테이블 수정시 확인요망
    
    private class DataEvolve
    {
        public int tableID;
        public int tableRank;
        /// <summary>
        /// 0 means no predecessor; set by SearchRankEvolveInfo from the previous rank's nextID
        /// links.
        /// </summary>
        public int prevID;
        /// <summary>
        /// Copied from NextSummonsID; 0 or tableID itself ends the chain in GetNextInfo.
        /// </summary>
        public int nextID;
    }

    // NextSummonsID 맴버 바탕으로 작성된 임시 테이블
    Dictionary<int, DataEvolve> m_evolveInfo = new Dictionary<int, DataEvolve>();

    /// <summary>
    /// Keyed by chain root ID; the same list objects are shared with m_evolveElementTable and
    /// m_allEvolveTable.
    /// </summary>
    Dictionary<int, List<int>> m_evolveIDTable = new Dictionary<int, List<int>>();
    Dictionary<eElement, List<List<int>>> m_evolveElementTable = new Dictionary<eElement, List<List<int>>>();
    List<List<int>> m_allEvolveTable = new List<List<int>>();
    /// <summary>
    /// Does its work once. The m_evolveInfo guard also returns early when GetEvolveInfo, called
    /// from the loop below, calls back into this method. Ranks go from 1 to 7 in order because each
    /// rank looks up its predecessors among the rank-1 entries already added.
    /// </summary>
    private void OnEvolveTableDataSave()
    {
        if (m_evolveInfo.Count > 0)
            return;

        // 모든 등급 검사
        for (int i = 1; i <= 7; i++)
        {
            SearchRankEvolveInfo(i);
        }


        // 전체 리스트 완료 되었을때
        if (m_evolveIDTable.Count > 0)
            return;

        // 진화 최소 정보 바탕으로 전체 리스트 초기화
        DataEvolve[] firstValue = Array.FindAll(m_evolveInfo.Values.ToArray(), (x) => {
            // A root has no predecessor, has a successor and has a non-None element, so
            // single-stage summons start no chain.
            if (x.prevID == 0)
            {
                DataSummons dataSummon = Find(x.tableID);

                if (x.prevID == 0 && x.nextID == 0)
                    return false;

                eElement element = (eElement)dataSummon.Element;
                if (element == eElement.None)
                    return false;

                return true;
            }

            return false;
        });

        for (int i = 0; i < firstValue.Length; i++)
        {
            // The root's chain list is added to the ID table, its element group and the all-chains
            // list as one shared object.
            int ID = firstValue[i].tableID;
            // idTable
            m_evolveIDTable.Add(ID, GetEvolveInfo(ID));

            // element
            eElement element = (eElement)TableSummons.Instance.Find(ID).Element;
            if (m_evolveElementTable.ContainsKey(element) == false)
            {
                m_evolveElementTable.Add(element, new List<List<int>>());
            }
            m_evolveElementTable[element].Add(m_evolveIDTable[ID]);

            // all
            m_allEvolveTable.Add(m_evolveIDTable[ID]);
        }        
    }

    //해당 몬스터볼만 검색한다.
    private void SearchRankEvolveInfo(int rank)
    {
        // 해당랭크의 몬스터볼만 존재
        List<DataSummons> summon = Dic.Values.ToList().FindAll(delegate (DataSummons x)
        {
            return x.Rank == rank;
        });

        for (int i = 0; i < summon.Count; i++)
        {
            DataEvolve newData = new DataEvolve();
            newData.tableID = summon[i].ID;
            newData.tableRank = summon[i].Rank;

            // 가장 작은 랭크일때(한번이라도 진화를 했었는지 체크.)
            if (rank <= 1)
            {
                // Rank 1 summons never have a predecessor.
                newData.prevID = 0;
            }
            else
            {
                // previD = NextSummonsID 가 자기 자신인것을 검색
                try
                {
                    // The predecessor is the rank-1 entry whose nextID is this summon. When none
                    // exists, Find returns null, reading tableID throws, and the catch sets prevID
                    // to 0.
                    List<DataEvolve> evolveData = m_evolveInfo.Values.ToList().FindAll(delegate (DataEvolve x)
                    {
                        return x.tableRank == rank - 1;
                    });
                    int prevID = evolveData.Find(delegate (DataEvolve x)
                    {
                        return x.nextID == summon[i].ID;
                    }).tableID;

                    newData.prevID = prevID;
                }
                catch
                {
                    newData.prevID = 0;
                }
            }

            newData.nextID = summon[i].NextSummonsID;

            m_evolveInfo.Add(newData.tableID, newData);
        }            
    }

    // 회귀함수 입력 ID가 참조하는 ID를 날매김
    private List<int> GetPrevInfo(int ID)
    {
        // Recurses back through prevID, prepending each ancestor. For a chain 10, 20, 30,
        // GetPrevInfo(30) is [10, 20]; the ID itself is excluded and a root gives null.
        DataEvolve data;
        if (!m_evolveInfo.TryGetValue(ID, out data))
            return null;

        if (data.prevID == 0)
            return null;

        List<int> newData = new List<int>();
        newData.Add(data.prevID);
        try
        {
            if (GetPrevInfo(newData[0]) != null)
                newData.InsertRange(0, GetPrevInfo(newData[0]));
        }
        catch (Exception ex)
        {
            return null;
        }

        return newData;
    }

    // 회귀함수 입력 ID가 참조하는 ID 오름차순 정렬
    private List<int> GetNextInfo(int ID)
    {
        // Recurses forward through nextID, appending each successor: GetNextInfo(10) on the same
        // chain is [20, 30]. A self-link or 0 stops it.
        DataEvolve data;
        if (!m_evolveInfo.TryGetValue(ID, out data))
            return null;

        if (data.nextID == 0 || data.tableID == data.nextID)
            return null;

        List<int> newData = new List<int>();
        newData.Add(data.nextID);
        try
        {
            if (GetNextInfo(newData[0]) != null)
                newData.AddRange(GetNextInfo(newData[0]));
        }
        catch (Exception ex)
        {
            return null;
        }

        return newData;
    }

    //해당 ID가 가르키는 진화 정보
    public List<int> GetEvolveInfo(int ID)
    {
        // Builds the predecessors, then the ID, then the successors, so GetEvolveInfo(20) is [10,
        // 20, 30]; an ID absent from the evolution info gives null.
        OnEvolveTableDataSave();

        // ID가 가르키는 진화 정보.
        DataEvolve data;
        if (!m_evolveInfo.TryGetValue(ID, out data))
            return null;

        //현재 ID가 참조하고 있는 이전 Id.
        List<int> previous = null;

        // 이후 얻어지는 Id.
        List<int> next = null;

        List<int> newData = new List<int>();
        // 회귀함수가 모두 실행 되어 있을때 제작
        try
        {
            previous = GetPrevInfo(ID);
            next = GetNextInfo(ID);
        }
        catch (Exception ex)
        {
            return null;
        }

        newData.Add(ID);

        if (previous != null)
            newData.InsertRange(0, previous);

        if (next != null)
            newData.AddRange(next);

        return newData;
    }

    


    // 해당 앨리먼트가 가진 테이블들
    public List<List<int>> GetEvolveList(eElement element)
    {
        // The lists returned are the cached ones, so a caller that changes them changes later
        // results; an element with no chains gives null.
        OnEvolveTableDataSave();

        if (eElement.None == element)
        {
            return null;
        }

        // Reinforce (7, the library's Common tab) returns every chain regardless of element.
        if (eElement.Reinforce == element)
        {
            return m_allEvolveTable;
        }

        List<List<int>> elementList = null;
        if (m_evolveElementTable.TryGetValue(element, out elementList))
        {
            return elementList;
        }

        return null;
    }
}
