/*
 * Base for quests that carry a flag telling whether they were loaded from the database, and that
 * can drop their linked missions.
 */
namespace ZenriMex
{
    public abstract class NoneDBWriteQuest : Quest
    {
        bool m_bDBLoaded = false;

        public bool isDBLoaded
        {
            get { return m_bDBLoaded; }
            set { m_bDBLoaded = value; }
        }

        public NoneDBWriteQuest(ulong OID, int QuestID, bool DBLoaded)
            : base(OID, QuestID)
        {
            m_bDBLoaded = DBLoaded;
        }

        public void ClearMission() { m_MissionList.Clear(); }

    }
}
