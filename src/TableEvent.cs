/*
 * Loads the event table and indexes it three ways: by ID, by each trigger an event lists and by
 * event type. Init has each DataEvent parse its trigger and check text before reading Triggers,
 * then sorts every trigger and type list by ascending ID, so callers get events in ID order. Data
 * is cleared afterwards, so every lookup goes through the dictionaries. Lookups for an unknown
 * trigger or type return null, except Length, which needs the type to exist.
 */
using System.Collections.Generic;
using ZenriMex;

/// <summary>
/// 이벤트 테이블
/// </summary>
public class TableEvent : TableData<TableEvent, DataEvent>
{
    #region Variabel
    private Dictionary<int, DataEvent> Dic = new Dictionary<int, DataEvent>();
    private Dictionary<DataEvent.eTrigger, List<DataEvent>> DicWithTrigger = new Dictionary<DataEvent.eTrigger, List<DataEvent>>();
    private Dictionary<DataEvent.eType, List<DataEvent>> DicWithType = new Dictionary<DataEvent.eType, List<DataEvent>>();
    #endregion Variabel

    #region Override
    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Init()
    {
        for (int i = 0, iMax = Data.Length; iMax > i; ++i)
        {
            DataEvent newData = Data[i];
            // Must run before Triggers is read below, since it fills Triggers from the Trigger
            // text; an event listing two triggers ends up in both trigger lists.
            newData.Initialize();
            // A repeated event ID throws here.
            Dic.Add(newData.ID, newData);

            // 트리거 데이터
            for (int j = 0, jMax = newData.Triggers.Length; jMax > j; ++j)
            {
                if (false == DicWithTrigger.ContainsKey(newData.Triggers[j]))
                    DicWithTrigger.Add(newData.Triggers[j], new List<DataEvent>());

                DicWithTrigger[newData.Triggers[j]].Add(newData);
            }

            // 타입 데이터
            if (false == DicWithType.ContainsKey(newData.Type))
                DicWithType.Add(newData.Type, new List<DataEvent>());

            DicWithType[newData.Type].Add(newData);
        }

        foreach (var events in DicWithTrigger.Values)
        {
            // Sorts by ascending ID, e.g. 30, 10, 20 becomes 10, 20, 30; IDs are unique because
            // the Add above throws on duplicates.
            events.Sort((a, b) =>
            {
                return a.ID == b.ID ? 0 : a.ID > b.ID ? 1 : -1;
            });
        }

        foreach (var events in DicWithType.Values)
        {
            events.Sort((a, b) =>
            {
                return a.ID == b.ID ? 0 : a.ID > b.ID ? 1 : -1;
            });
        }

        Data = null;
    }
    #endregion Override

    #region Func Get
    /// <summary>
    /// Indexes the dictionary directly, so a type with no events throws KeyNotFoundException
    /// instead of returning 0.
    /// </summary>
    public int Length(DataEvent.eType eType)
    {
        return DicWithType[eType].Count;
    }

    /// <summary>
    /// 이벤트 트리거 데이터
    /// </summary>
    /// <param name="eTriggerType">업데이트 트리거</param>
    public List<DataEvent> GetEvents(DataEvent.eTrigger eTriggerType)
    {
        // Returns null, not an empty list, when no event uses this trigger.
        if (false == DicWithTrigger.ContainsKey(eTriggerType))
            return null;

        return DicWithTrigger[eTriggerType];
    }

    /// <summary>
    /// 이벤트 타입 데이터
    /// </summary>
    /// <param name="eType">이벤트 타입</param>
    public List<DataEvent> GetEvents(DataEvent.eType eType)
    {
        if (false == DicWithType.ContainsKey(eType))
            return null;

        return DicWithType[eType];
    }

    /// <summary>
    /// 아이디로 데이터 검색
    /// </summary>
    /// <param name="_id">ID</param>
    public DataEvent FindFromID(int _id)
    {
        // Returns null for an unknown ID.
        return Dic.ContainsKey(_id) ? Dic[_id] : null;
    }
    #endregion Func
}
