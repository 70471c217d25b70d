/*
 * Keeps town NPC rows in a list in file order and answers every query by linear search over it:
 * all NPCs of a town, the NPC with an ID, or the NPC whose GameObjectName matches. Find returns
 * the first match in file order. GetStrNPCName resolves an object name to the speaker's name text.
 */
using System.Collections.Generic;
using ZenriMex;

/// <summary>
/// 메인,서브 퀘스트 아이콘 형태 타입
/// </summary>
public class TableQuestTownNPC : TableData<TableQuestTownNPC, DataQuestTownNPC>
{
    private Dictionary<string, eQuestIcon> questDic;

    private Dictionary<eTownType, eQuestIcon> townDic;

    public enum eQuestIcon : int
    {
        NONE = 0,
        MAIN_EX = 1,
        MAIN_Q = 2,
        SUB_EX = 3,
        SUB_Q = 4,
    }

    private List<DataQuestTownNPC> npcList = new List<DataQuestTownNPC>();

    protected override void Init()
    {
        DataQuestTownNPC data = null;
        for (int i = 0, max = Data.Length; i < max; ++i)
        {
            data = Data[i];
            npcList.Add(data);
        }

        Data = null;
    }

    public List<DataQuestTownNPC> GetTownNpcInfo(eTownType townType)
    {
        // Returns a new list, empty when the town has no NPCs.
        return npcList.FindAll(x => x.TownType == townType);
    }

    public DataQuestTownNPC Find(int _id)
    {
        return npcList.Find(x => x.ID == _id);
    }

    public DataQuestTownNPC Find(string objectName)
    {
        return npcList.Find(x => x.GameObjectName == objectName);
    }

    /// <summary>
    /// Returns an empty string when no NPC has that object name.
    /// </summary>
    public string GetStrNPCName(string objectName)
    {
        DataQuestTownNPC rt = Find(objectName);
        if (rt == null)
            return string.Empty;

        return rt.GetStrName();
    }
}
