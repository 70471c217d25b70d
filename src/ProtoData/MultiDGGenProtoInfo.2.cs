/*
 * Holds one row of the MultiDGGen table, filled by MultiDGGenProto.ReadXml. The act number is not
 * stored here because it is the map key. The lists start empty and are only appended to, so a
 * column that is absent from the file leaves its list empty.
 */
namespace ProtoData
{
    using System.Collections.Generic;

    #region MultiDGGenProtoInfo
    /// <summary>
    /// 멀티 던전 생성 프로토
    /// </summary>
    public class MultiDGGenProtoInfo
    {
        #region Data
        // 난이도
        public byte m_Floor;

        // 몹 강도
        public int m_MobStrong;

        // 씬이름
        public string m_SceanName;

        // 미로 생성 아이디
        public byte m_DungeonID;

        // 미로 생성 옵션
        public byte m_GenID;

        // 미로 속성
        public byte m_Attribute;

        /// <summary>
        /// These are nine normal-monster lists in three groups of three. GetMonsterID draws from
        /// one list or pools a whole group, and GetMonsterIDList merges them all.
        /// </summary>
        public List<int> m_MonList1_1 = new List<int>();
        public List<int> m_MonList1_2 = new List<int>();
        public List<int> m_MonList1_3 = new List<int>();

        public List<int> m_MonList2_1 = new List<int>();
        public List<int> m_MonList2_2 = new List<int>();
        public List<int> m_MonList2_3 = new List<int>();

        public List<int> m_MonList3_1 = new List<int>();
        public List<int> m_MonList3_2 = new List<int>();
        public List<int> m_MonList3_3 = new List<int>();

        /// <summary>
        /// The keep list stays empty for rows without a keep column. GetBossMonsterID returns the
        /// first entry of the boss list.
        /// </summary>
        public List<int> m_KeepList = new List<int>();
        public List<int> m_BossList = new List<int>();

        #endregion

        #region Method
        #endregion
    }
    #endregion
}
