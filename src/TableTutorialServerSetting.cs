/*
 * Splits tutorial server settings by action type into two byte lists of TutorialIDs, one for
 * summon inventory extension and one for item inventory extension. The raw rows are dropped
 * afterward.
 */
using System.Collections.Generic;

public class TableTutorialServerSetting : TableData<TableTutorialServerSetting, DataTutorialServerSetting>
{
    List<byte> m_SummonInvenExtend = new List<byte>();
    List<byte> m_ItemInvenExtend = new List<byte>();
    public List<byte> SummonInvenExtend
    {
        get
        {
            // Returns the live list, not a copy.
            return m_SummonInvenExtend;
        }
    }

    public List<byte> ItemInvenExtend
    {
        get
        {
            return m_ItemInvenExtend;
        }
    }

    protected override void Init()
    {
        for(int i = 0, iCount = Data.Length; i < iCount; i++)
        {
            if( Data[i].ActionType == (int)DataTutorialServerSetting.eTutorialActionType.ExtendSummonsInvenSlot)
            {
                // The cast keeps only the low 8 bits in an unchecked context, so a TutorialID of
                // 300 becomes 44.
                m_SummonInvenExtend.Add((byte)Data[i].TutorialID);
            }
            else if (Data[i].ActionType == (int)DataTutorialServerSetting.eTutorialActionType.ExtendItemInvenSlot)
            {
                m_ItemInvenExtend.Add((byte)Data[i].TutorialID);
            }
        }

        Data = null;
    }
}
