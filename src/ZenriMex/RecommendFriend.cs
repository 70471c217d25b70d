/*
 * Recommended friend that can always be sent friend points and can be played with once.
 * SetPlayWithTime marks it used, and ToInfo saves that flag along with the friend's name, login
 * time and summon data.
 */
namespace ZenriMex
{
    public class RecommendFriend : Friend
    {
        bool m_isUsed;
        /// <summary>
        /// When built from server info the friend starts unused; the save-info constructor restores
        /// the used flag.
        /// </summary>
        public RecommendFriend(RecommendFriendInfo info) : base(new BaseFriendInfo(info)) { }
        public RecommendFriend(RecommendFriendSaveInfo info) : base(new BaseFriendInfo(info)) 
        {
            m_isUsed = info.m_isUsed;
        }

        public override bool isSendFPoint
        {
            get { return true; }
        }

        public override bool isPlayWith
        {
            get { return !m_isUsed; }
        }

        public RecommendFriendSaveInfo ToInfo()
        {
            RecommendFriendSaveInfo info = new RecommendFriendSaveInfo();
            info.m_isUsed = m_isUsed;
            info.m_FriendOID = (long)OID;
            info.m_LoginTimeTick = m_LoginTime.Ticks;
            info.m_Name = m_Name;
            info.m_SummonsExp = m_FriendSummons.Exp;
            info.m_SummonsID = m_FriendSummons.KindID;
            info.m_SummonsReinforce = m_FriendSummons.ReinforceLevel;
            info.m_SummonsSkillUp = m_FriendSummons.skillLevel;
            info.m_isUsed = m_isUsed;

            return info;
        }

        public override  void SetPlayWithTime(long UpdateTimeTikc)
        {
            m_isUsed = true;
        }
    }
}
