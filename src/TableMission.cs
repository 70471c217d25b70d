/*
 * Loads missions by ID and turns each of the four semicolon-separated option strings into an int
 * list on the row itself. TableMainQuest creates this table before it reads missions, because it
 * needs the converted m_Option1 values.
 */
using System.Collections.Generic;

public class TableMission : TableData<TableMission, DataMission>
{
    private Dictionary<int, DataMission> Dic = new Dictionary<int, DataMission>();
    protected override void Init()
    {
        for (int i = 0, iMax = Data.Length; iMax > i; ++i)
        {
            ConverToList(Data[i].Option_1, Data[i].m_Option1);
            ConverToList(Data[i].Option_2, Data[i].m_Option2);
            ConverToList(Data[i].Option_3, Data[i].m_Option3);
            ConverToList(Data[i].Option_4, Data[i].m_Option4);
            // A repeated mission ID throws here.
            Dic.Add(Data[i].ID, Data[i]);
        }
        Data = null;
    }

    #region Func
    public DataMission Find(int _id)
    {
        return Dic.ContainsKey(_id) ? Dic[_id] : null;
    }

    /// <summary>
    /// 세미콜론으로 구분되있는 것을 1차원 배열로 변경
    /// </summary>
    private void ConverToList(string str, List<int> list)
    {
        // Example: "3;0;;7" splits into "3", "0", "", "7"; the empty piece and the 0 are skipped,
        // so 3 and 7 are added.
        string[] convertList = str.Split(new char[] {';'});

        for (int i = 0, iMax = convertList.Length; iMax > i; ++i)
        {
            if (string.Empty != convertList[i])												
            {
                // Convert.ToInt32 throws FormatException on a piece that is not a number.
                int item = System.Convert.ToInt32(convertList[i]);
                if (0 != item)
                    list.Add(item);
            }
        }
    }
    #endregion Func
}
