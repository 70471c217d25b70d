/*
 * Attribute that tags one class with a single eMissionType value, kept in m_MType.
 */
using System;





namespace ZenriMex {
    [AttributeUsage (AttributeTargets.Class, AllowMultiple=false)]
    public sealed class MissionAttr : Attribute {
        public eMissionType m_MType;
        public MissionAttr(eMissionType MType)
        {
            m_MType = MType;
        }
    }
}
