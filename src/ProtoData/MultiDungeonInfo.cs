namespace ProtoData
{
    #region MultiDungeonInfo
    /// <summary>
    /// 멀티 던전
    /// </summary>
    public class MultiDungeonInfo
    {
        #region Data
        /// <summary>
        /// Sequential row number assigned while loading, starting at 1; it is not read from the
        /// file.
        /// </summary>
        public int m_ID;
        // 주차
        public int    m_WeekNo;

        // 유형
        public byte   m_Type;

        // 이벤트 넘버
        public int    m_ActNo;

        // 이벤트 이름
        public string m_ActNM;

        // 필요 행동력
        public int    m_NeedMP;

        // 필요 FPoint
        public int    m_FPoint;

        // 보상
        public int    m_Reward;

        // 속성 강화 이벤트 ID
        public int    m_ElementReinforceID;

        // 설명
        public string m_ActDesc;
        #endregion

        #region Method
        #endregion
    }

    #endregion
}
