/*
 * Orders dungeon generation rows by ascending m_Floor, treating equal floors as equal. Each act's
 * rows are sorted with it, so list position follows floor.
 */
namespace ProtoData
{
    #region MultiDGInfoCompare

    using System.Collections.Generic;

    internal class MultiDGInfoCompare : IComparer<MultiDGGenProtoInfo>
    {
        public int Compare(ProtoData.MultiDGGenProtoInfo Info1, ProtoData.MultiDGGenProtoInfo Info2)
        {
            if (Info1.m_Floor < Info2.m_Floor) return -1;
            if (Info1.m_Floor == Info2.m_Floor) return 0;
            if (Info1.m_Floor > Info2.m_Floor) return 1;
            return 0;
        }
    }
    #endregion
}
