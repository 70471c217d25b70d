/*
 * Orders skill rows by ascending m_OepnLevel, treating equal levels as equal. Each kind's list is
 * sorted with it so that GetInfo can stop at the first row above the requested level.
 */
namespace ProtoData
{
    #region PCASkillProtoCompare

    using System.Collections.Generic;

    internal class PCASkillProtoCompare : IComparer<PCASKillProtoInfo>
    {
        public int Compare(ProtoData.PCASKillProtoInfo Info1, ProtoData.PCASKillProtoInfo Info2)
        {
            if (Info1.m_OepnLevel < Info2.m_OepnLevel) return -1;
            if (Info1.m_OepnLevel == Info2.m_OepnLevel) return 0;
            if (Info1.m_OepnLevel > Info2.m_OepnLevel) return 1;
            return 0;
        }
    }
    #endregion
}
