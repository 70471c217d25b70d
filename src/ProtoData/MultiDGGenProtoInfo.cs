/*
 * Data holder for one dungeon generation entry: floor, scene name, dungeon and generation IDs, an
 * attribute, a monster strength value, and monster pools in three groups of three plus keep and
 * boss lists. It contains no parsing or lookup code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProtoData
{
    public class MultiDGGenProtoInfo
    {
        public byte m_Floor;
        public string m_SceanName;
        public byte m_DungeonID;
        public byte m_GenID;
        public byte m_Attribute;
        /// <summary>
        /// Starts at 1, while the other numeric fields start at 0.
        /// </summary>
        public int m_MobStrong = 1;

        public List<int> m_MonList1_1 = new List<int>();
        public List<int> m_MonList1_2 = new List<int>();
        public List<int> m_MonList1_3 = new List<int>();

        public List<int> m_MonList2_1 = new List<int>();
        public List<int> m_MonList2_2 = new List<int>();
        public List<int> m_MonList2_3 = new List<int>();

        public List<int> m_MonList3_1 = new List<int>();
        public List<int> m_MonList3_2 = new List<int>();
        public List<int> m_MonList3_3 = new List<int>();

        public List<int> m_KeepList = new List<int>();
        public List<int> m_BossList = new List<int>();

        /// <summary>
        /// Field initializers have already created every list, so none is null after construction.
        /// </summary>
        public MultiDGGenProtoInfo()
        {
        }
    }
}
