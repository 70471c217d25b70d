/*
 * Holds one localized name and description per act number, read from the MultiDG_ST table and
 * copied into MultiDungeonInfo rows.
 */
namespace ProtoData
{

    /// <summary>
    /// 다국어 텍스트
    /// </summary>
    public class MultiDungeonTxt
    {
        #region Data
        public int m_ID;
        public string m_Name;
        public string m_Desc;
        #endregion

        #region Method
        #endregion
    }
}
