/*
 * Groups reinforce rows by unit rank, keeping each rank's rows in table order, and derives grades
 * and experience thresholds from their MaxReinforceEXP values. GetInfo and GetGrade walk a rank's
 * rows directly. The accumulation methods first fill m_DicAccumulate for that rank through
 * ReadAccumulationExp and reuse the cached totals afterwards. Every public method indexes Dic by
 * rank, so a rank with no rows throws KeyNotFoundException.
 */
using ZenriMex;
using UnityEngine;
using System.Collections.Generic;
using System;

public class TableReinforce : TableData<TableReinforce, DataReinforce>
{
    // 강화 레벨
    private Dictionary<int, List<DataReinforce>> Dic = new Dictionary<int, List<DataReinforce>>();

    /// <summary>
    /// Per rank, entry k-1 holds the summed MaxReinforceEXP of the first k rows: rows of 100, 200
    /// and 300 give [100, 300].
    /// </summary>
    private Dictionary<int, List<int>> m_DicAccumulate = new Dictionary<int, List<int>>();

    /// <summary>
    /// 라이프 사이클중에 데이터를 초기 세팅 한다.
    /// </summary>
    protected override void Init()
    {
        for (int i = 0, iMax = Data.Length; i < iMax; i++)
        {
            int rank = Data[i].Rank;

            if (Dic.ContainsKey(rank) == false)
            { Dic[rank] = new List<DataReinforce>(); }

            Dic[rank].Add(Data[i]);
        }

        Data = null;
    }
        
    public DataReinforce GetInfo( byte rank, int reinforceExp )
    {
        // Returns the first row whose running total exceeds reinforceExp, or the last row once exp
        // reaches the full total. With rows 100, 200 and 300, exp 150 stops at the second row
        // (total 300).
        List<DataReinforce> list = Dic[rank];
        int total = 0;
        DataReinforce info = null;

        foreach (var curData in list)
        {
            total += curData.MaxReinforceEXP;
            info = curData;

            if (total > reinforceExp)
            { break; }
        }
        
        return info;
    }

    private void ReadAccumulationExp(byte rank)
    {
        // Totals are built once per rank and kept for the life of the table.
        if (m_DicAccumulate.ContainsKey(rank) == false)
        {
            m_DicAccumulate[rank] = new List<int>();

            List<DataReinforce> dataReinforces = Dic[rank];

            // 0 강은 전체 경험치 필요량에서 포함 하지 않는다.
            for (int idx = 1; idx < dataReinforces.Count; ++idx)
            {
                // Each entry is summed from the start again, so n rows yield n-1 entries and the
                // last row's own experience is never counted.
                int total = 0;

                for (int directIdx = 0; directIdx < idx; ++directIdx)
                {
                    total += dataReinforces[directIdx].MaxReinforceEXP;
                }

                m_DicAccumulate[rank].Add(total);
            }
        }
    }
    public int GetAccumulationExp(byte rank, byte grade)
    {
        // The loop returns entry grade-1, the experience needed to reach that grade. With [100,
        // 300], grade 2 gives 300, and grade 0 or a grade past the list gives 0.
        this.ReadAccumulationExp(rank);
        List<int> accumulationExp = m_DicAccumulate[rank];

        int max = accumulationExp.Count - 1;
        int min = 0;

        for (int i = max; i >= min; --i)
        {
            if (grade - 1 == i)
            {
                return accumulationExp[i];
            }
        }

        
        return 0;
    }

    public int GetFindAccumulationExp(byte rank, Predicate<float> match = null, bool findLast = false)
    {
        // Cached totals are passed to match as floats. A null match or no hit returns 0, and
        // findLast searches from the highest total down.
        this.ReadAccumulationExp(rank);

        if (findLast == false)
        {
            for (int i = 0; i < m_DicAccumulate[rank].Count; ++i)
            {
                if (match != null && match(m_DicAccumulate[rank][i]))
                {
                    return m_DicAccumulate[rank][i];
                }
            }
        }
        else
        {
            for (int i = m_DicAccumulate[rank].Count - 1; i >= 0; --i)
            {
                if (match != null && match(m_DicAccumulate[rank][i]))
                {
                    return m_DicAccumulate[rank][i];
                }
            }
        }

        return 0;
    }


    public byte GetAccumulateExpCalcGrade(byte rank, int exp)
    {
        // Returns the highest grade whose threshold exp has reached: with [100, 300], exp 250
        // gives 1, exp 300 gives 2 and exp 50 gives 0.
        this.ReadAccumulationExp(rank);
        List<int> accumulationExp = m_DicAccumulate[rank];

        int max = accumulationExp.Count - 1;
        int min = 0;

        for (int i = max; i >= min; --i)
        {
            if (exp >= accumulationExp[i])
            {
                return (byte)(i + 1);
            }
        }

        return 0;
    }
    

    /// <summary>
    /// x강 형식
    /// 2강 맥스 이런게 아니라 현재 경험지가 몇 강 정도 인지 파악 한다.
    /// </summary>
    /// <param name="rank">몬스터볼(유닛) 등급</param>
    /// <param name="reinforceExp">현재 누적된 경험치를</param>
    /// <returns>강</returns>
    public byte GetGrade( byte rank, short reinforceExp )
    {
        // Compares exp against each row's own MaxReinforceEXP, not a running total. Returns the
        // ReinforceGrade of the first row whose value exceeds it, else the last row's grade; an
        // empty list gives 0.
        byte reinforceGrade = 0;

        List<DataReinforce> dataReinforces = Dic[rank];

        foreach (DataReinforce dataReinforce in dataReinforces)
        {
            reinforceGrade = (byte)dataReinforce.ReinforceGrade;

            // Max 강화 경험치와 비교.
            if (dataReinforce.MaxReinforceEXP > reinforceExp)
            {
                break;
            }
        }

        return reinforceGrade;
    }



    ///<summary>
    /// 해당 등급에 최대 (숫자) 강화 포인트 
    /// 해당 순위의 강등급을 최대로 했을 경우
    ///</summary>
    public int GetfullReinforcePoint( byte rank)
    {
        // A row's value is added only if it exceeds the sum so far: rows 100, 200 and 300 add 100,
        // then 200, then skip 300, giving 300.
        int total = 0;

        List<DataReinforce> dataReinforces = Dic[rank];

        foreach (DataReinforce dataReinforce in dataReinforces)
        {
            if (dataReinforce.MaxReinforceEXP > total)
            {
                total += dataReinforce.MaxReinforceEXP;
            }
        }

        return total;
    }
    
    /// <summary>
    /// 해당 등급 최대 강화 갯수를 리턴 하는 함수. (오버강 단계가 넘어감에 따라 늘어난다.)
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public int GetFullOverReinforceGrade(byte rank)
    {
        var grade = Dic[rank];

        // Largest ReinforceGrade among the rank's rows, 0 if there are none.
        int maxGrade = 0;
        for (byte i = 0; i < grade.Count; i++)
        {
            if (maxGrade < grade[i].ReinforceGrade)
            {
                maxGrade = grade[i].ReinforceGrade;
            }
        }
        
        return maxGrade;
    }

    //최대 강화가 가능한지 확인하는 함수
    public bool isEnableMaxReinforce(byte rank, short curMaxReinforce)
    {
        List<DataReinforce> dataReinforces = Dic[rank];
        for(int i = 0, max = dataReinforces.Count; i < max; ++i)
        {
            // curMaxReinforce is halved with integer division, so 4 and 5 both match a row with
            // OverReinforceLevel 2.
            if(dataReinforces[i].OverReinforceLevel == curMaxReinforce / 2)
            {
                return true;
            }
        }

        return false;
    }
}
