/*
 * Groups where-package rows by Group so GetWhereList can return all entries of one group, or null
 * for an unknown group. IsGotoDungeon decides entry from the current user's cleared-act record:
 * scenario games depend on progress at the given difficulty, the listed weekly, boss, PvE and PvP
 * types are always allowed, and every other type is refused.
 */
#region
using System.Collections.Generic;
using ZenriMex;
#endregion

public class TableWherePackage : TableData<TableWherePackage, DataWherePackage>
{
    private Dictionary<int, List<DataWherePackage>> DIC = new Dictionary<int, List<DataWherePackage>>();

    protected override void Init()
    {
        DataWherePackage data = null;
        for(int i = 0, max = Data.Length; max > i; ++i)
        {
            data = Data[i];
            if(false == DIC.ContainsKey(data.Group))
            {
                DIC.Add(data.Group, new List<DataWherePackage>());
            }

            DIC[data.Group].Add(data);
        }

        Data = null;
    }

    #region Func
    // 던전 리스트 얻기
    public List<DataWherePackage> GetWhereList(int whereID)
    {
        List<DataWherePackage> list = null;
        if(DIC.TryGetValue(whereID, out list))
            return list;
        return null;
    }

    // 던전 입장 가능 여부 체크
    public bool IsGotoDungeon(eGameOpenType type, eGameDifficultyType defficulty, int id)
    {
        User user = ArdorServer.MyUser;
        ClearedAct clearInfo = user.clearedAct;
        switch(type)
        {
            case eGameOpenType.ScenarioGame:
                int ClearActNo = clearInfo.GetScenarioActNo(defficulty);
                // A dungeon opens up to one act past the last cleared: with act 2 cleared, IDs 3
                // and below return true.
                return ClearActNo + 1 >= id;

            case eGameOpenType.Week:// 시련의 탑, 주간 로테이션 보상
            case eGameOpenType.BossGame: // 용사의 신전 < Deplicate >
            case eGameOpenType.PVE:	// 지하 감옥 < Deplicate-Act >
            case eGameOpenType.PVP: // 결투장 < Deplicate-Act >
                return true;
        }

        // Any type not listed above is refused.
        return false;
    }

    #endregion Func
}
