namespace ProtoData
{
    #region PCASKillProtoInfo
    /// <summary>
    /// PC전용 스킬
    /// </summary>
    public class PCASKillProtoInfo
    {
        #region Data
        /// <summary>
        /// 오픈 레벨
        /// </summary>
        public short m_OepnLevel;

        /// <summary>
        /// 스킬 아이디
        /// </summary>
        public int m_SkillID;

        /// <summary>
        /// 버프 아이디 1
        /// </summary>
        public int m_BufID1;

        /// <summary>
        /// 버프 아이디 2
        /// </summary>
        public int m_BufID2;

        /// <summary>
        /// 스킬 쿨타임
        /// </summary>
        public int m_CoolTime;
        #endregion

        #region Method
        #endregion
    }
    #endregion 
}
