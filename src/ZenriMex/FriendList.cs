/*
 * Holds the player's friend data in memory: confirmed friends, requests in each direction,
 * recommended friends, and invite entries for Hive and Facebook. Server data comes in through
 * AddFrindList or AddFrined. Each entry is filed by its state, and InviteOK or RemoveFriend later
 * move or drop it by OID. The recommended list also lives in XMLDataMgr storage, so changes to it
 * are saved and it can be reloaded with LoadRecommendFriend. A daily timestamp decides when the
 * list is stale. The play-with choice is one stored OID, which is checked against the friend map
 * each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriMex
{
    public class FriendList
    {
        /// <summary>
        /// Set by AddRecommendFriend. Until then it holds DateTime.MinValue, so
        /// isReLoadRecommendFriend reports true before the first fetch.
        /// </summary>
        DateTime m_ReqRecommendFriend;
        /// <summary>
        /// A value of 0 means no play-with friend. SetPlayWithFriend writes it on success and
        /// resets it to 0 on failure.
        /// </summary>
        ulong m_PlayWithFriendOID;

        public short m_SNSInviteCount = 0;
        public string MyFacebookAppScopeId { set; get; }
        public int MyFacebookInviteCount { set; get; }

        public ulong[] friendOIDs
        {
            get
            {
                // ToArray returns a separate array, so callers can change the map while they
                // iterate this result.
                return m_FriendMap.Keys.ToArray();
            }
        }

        public int FriendCount
        {
            get
            {
                return m_FriendMap.Count;
            }
        }

        public int TotalCount
        {
            get
            {
                // If the maps change only through AddFrined, InviteOK and RemoveFriend, an OID
                // sits in at most one map, so this sum counts each person once.
                return
                    m_FriendMap.Count +
                    m_InvitedFriendMap.Count +
                    m_InviteToFriendMap.Count;
            }
        }
        public ulong playWithFriendOID
        {
            get
            {
                return m_PlayWithFriendOID;
            }
        }

        /// <summary>
        /// The three maps are keyed by friend OID: accepted friends, requests received (Invited)
        /// and requests sent (InviteTo), going by the states AddFrined files them under.
        /// </summary>
        Dictionary<ulong, Friend> m_FriendMap = new Dictionary<ulong, Friend>();
        Dictionary<ulong, Friend> m_InviteToFriendMap = new Dictionary<ulong, Friend>();
        Dictionary<ulong, Friend> m_InvitedFriendMap = new Dictionary<ulong, Friend>();
        /// <summary>
        /// Plain recommendation records in server order. recommendFrinds wraps each one in a cached
        /// RecommendFriend object.
        /// </summary>
        List<RecommendFriendInfo> m_RecommendFriends = new List<RecommendFriendInfo>();

        List<HiveInvite> m_HiveInviteFriends = new List<HiveInvite>();
        List<FacebookInvite> m_FaceInviteFriend = new List<FacebookInvite>();
        List<FacebookAskFromFriend> m_FacebookAskFromFriend = new List<FacebookAskFromFriend>();


        public Dictionary<ulong, Friend> NowFriends
        {
            get
            {
                return m_FriendMap;
            }
        }
        public Dictionary<ulong, Friend> InvitedFriends
        {
            get
            {
                return m_InvitedFriendMap;
            }
        }
        public Dictionary<ulong, Friend> InviteToFriends
        {
            get
            {
                return m_InviteToFriendMap;
            }
        }

        public List<HiveInvite> HiveInvitedFriend
        {
            get
            {
                return m_HiveInviteFriends;
            }
        }
        public List<FacebookInvite> FaceBookInvitedFriend
        {
            get
            {
                return m_FaceInviteFriend;
            }
        }
        public List<RecommendFriendInfo> RecommendFriend
        {
            get
            {
                return m_RecommendFriends;
            }
        }

        // 추천 친구 객체, 같은 OID 는 같은 객체로 둬서 같이 하기 여부가 남는다
        Dictionary<ulong, RecommendFriend> m_RecommendFriendObjs = new Dictionary<ulong, RecommendFriend>();

        public List<RecommendFriend> recommendFrinds
        {
            get
            {
                // A new list is built on every read, but the wrapped objects come from
                // m_RecommendFriendObjs. If one OID appears twice in m_RecommendFriends, both list
                // slots share the same object.
                List<RecommendFriend> list = new List<RecommendFriend>();
                foreach (RecommendFriendInfo info in m_RecommendFriends)
                {
                    RecommendFriend friend;
                    if (!m_RecommendFriendObjs.TryGetValue(info.m_FriendOID, out friend))
                    {
                        friend = new RecommendFriend(info);
                        m_RecommendFriendObjs.Add(info.m_FriendOID, friend);
                    }
                    list.Add(friend);
                }
                return list;
            }
        }

        // 추천 친구 중에서 찾는다, 없으면 null
        public Friend GetRecommendFriend(ulong FriendOID)
        {
            // Each call rebuilds the whole wrapped list and then searches it in order, so the cost
            // grows with the number of recommendations.
            return recommendFrinds.Find(x => x.OID == FriendOID);
        }


        public Summons playWithSummons
        {
            get
            {
                // A stored OID whose friend was since removed gives null, just like an OID of 0.
                Friend friend = GetFriend(m_PlayWithFriendOID);
                if (friend != null)
                    return friend.friendSummons;
                return null;
            }
        }

        public class HiveInvite
        {
            public string uid;
            public string vid;
            public string nickName;
            public string alias;
            public string url;
        }

        public class FacebookInvite
        {
            public string facebookID;
            public string nickName;
            public string url;
        }

        public struct FacebookAskFromFriend
        {
            public string name;
            public string appScopeId;
        }

        public bool isReLoadRecommendFriend
        {
            get
            {
                // The check uses strict greater-than. A fetch at 10:00 makes this true only after
                // 10:00 the next day, so exactly 24 hours still gives false.
                if ((ServerTime.Now - m_ReqRecommendFriend).Ticks > TimeSpan.TicksPerDay)
                {
                    return true;
                }
                return false;
            }
        }



        public void AddFrindList(BaseFriendInfo[] Infos)
        {
            for (int i = 0; i < Infos.Length; i++)
            {
                AddFrined(Infos[i]);
            }
        }

        public void SetOnline(ulong OID, bool bOnLine)
        {
            Friend tFriend;
            if (m_FriendMap.TryGetValue(OID, out tFriend))
            {
                tFriend.SetOnLine(bOnLine);
            }
        }

        public virtual void AddFrined(BaseFriendInfo Info)
        {
            // Any existing entry for the OID is removed first. Without this, the Dictionary.Add
            // calls below would throw when a known person's state changes, for example from
            // Invited to Friended.
            Friend tFriend = new Friend(Info);
            if (CanRemove(Info.m_FriendOID))
                RemoveFriend(Info.m_FriendOID);

            // A state other than these three leaves the person in no map, so an update with such a
            // state removes them.
            switch ((eFriendState)Info.m_State)
            {
                case eFriendState.Friended: m_FriendMap.Add(Info.m_FriendOID, tFriend); break;
                case eFriendState.Invited: m_InvitedFriendMap.Add(Info.m_FriendOID, tFriend); break;
                case eFriendState.InviteTo:
                    // Someone the player has sent a request to is taken off the recommended list,
                    // which is also saved again if it changes.
                    RemoveRecommentFriend(Info.m_FriendOID);
                    m_InviteToFriendMap.Add(Info.m_FriendOID, tFriend); break;
            }
        }

        public bool IsFriend(ulong FriendOID)
        {
            return m_FriendMap.ContainsKey(FriendOID);
        }

        // 이름으로 (채팅에서 고른 유저)
        public bool IsFriend(string FriendName)
        {
            // This is a linear scan of accepted friends only, using exact, case-sensitive string
            // equality. Pending requests don't count.
            foreach (Friend friend in m_FriendMap.Values)
            {
                if (friend.m_Name == FriendName)
                    return true;
            }
            return false;
        }

        public bool CanRemove(ulong FriendOID)
        {
            if (m_FriendMap.ContainsKey(FriendOID))
                return true;
            if (m_InvitedFriendMap.ContainsKey(FriendOID))
                return true;
            if (m_InviteToFriendMap.ContainsKey(FriendOID))
                return true;
            return false;
        }

        public void RemoveFriend(ulong FriendOID)
        {
            // Dictionary.Remove ignores missing keys, so the OID may be in any one of the maps or
            // in none of them.
            m_FriendMap.Remove(FriendOID);
            m_InvitedFriendMap.Remove(FriendOID);
            m_InviteToFriendMap.Remove(FriendOID);
        }

        public bool IsInvitedFriend(ulong FriendOID)
        {
            return m_InvitedFriendMap.ContainsKey(FriendOID);
        }

        public void InviteOK(ulong FriendOID)
        {
            Friend tFriend;
            if (m_InvitedFriendMap.TryGetValue(FriendOID, out tFriend))
            {
                // The remove before the add stops Dictionary.Add from throwing if the OID is
                // already a friend. The entry then moves out of the request map.
                m_FriendMap.Remove(FriendOID);
                m_FriendMap.Add(FriendOID, tFriend);
                m_InvitedFriendMap.Remove(FriendOID);
            }

            // Both request maps are checked, so this accepts a request in either direction. An OID
            // found in neither map changes nothing.
            if (m_InviteToFriendMap.TryGetValue(FriendOID, out tFriend))
            {
                m_FriendMap.Remove(FriendOID);
                m_FriendMap.Add(FriendOID, tFriend);
                m_InviteToFriendMap.Remove(FriendOID);
            }
        }

        public Friend GetFriend(ulong FriendOID)
        {
            Friend tFriend;
            if (m_FriendMap.TryGetValue(FriendOID, out tFriend))
                return tFriend;
            return null;
        }

        public Friend GetInviteToFriend(ulong FriendOID)
        {
            Friend tFriend;
            if (m_InviteToFriendMap.TryGetValue(FriendOID, out tFriend))
                return tFriend;
            return null;
        }

        public bool SetPlayWithFriend(ulong FriendOID)
        {
            Friend tFriend = GetFriend(FriendOID);
            // All three conditions are required. The friend must be accepted, flagged isPlayWith
            // and have a summons, because playWithSummons reads that summons later.
            if ((tFriend != null) && tFriend.isPlayWith && (tFriend.friendSummons != null))
            {
                m_PlayWithFriendOID = FriendOID;
                return true;
            }
            // A failed call clears any earlier choice instead of keeping it.
            m_PlayWithFriendOID = 0;
            return false;
        }

        public void AddRecommendFriend(RecommendFriendInfo[] Infos)
        {
            // New records are added to the end without checking for duplicate OIDs.
            m_RecommendFriends.AddRange(Infos);
            m_ReqRecommendFriend = ServerTime.Now;

            // Only this batch is passed to the save, unlike RemoveRecommentFriend, which passes
            // the whole remaining list.
            SingletonUtil<XMLDataMgr>.Instance.Save_RecommendFriend(Infos);
        }

        public void LoadRecommendFriend()
        {
            // The list is passed by ref, so the loader can fill or replace the field itself.
            SingletonUtil<XMLDataMgr>.Instance.Load_RecommendFriend(ref m_RecommendFriends);
        }

        public void RemoveRecommentFriend(ulong OID)
        {
            // Only the first record with this OID is removed. The save runs only when something
            // was actually removed.
            int Index = m_RecommendFriends.FindIndex(x => x.m_FriendOID == OID);
            if (Index > -1)
            {
                m_RecommendFriends.RemoveAt(Index);
                SingletonUtil<XMLDataMgr>.Instance.Save_RecommendFriend(m_RecommendFriends.ToArray());
            }
        }
        public void HiveInviteAdd(HiveInvite _invite)
        {
            // Entries with the same uid (CompareTo equal to 0) count as duplicates, so the first
            // one added wins and later ones are dropped.
            int Index = m_HiveInviteFriends.FindIndex(x => x.uid.CompareTo(_invite.uid) == 0);
            if (Index > -1)
                return;
            m_HiveInviteFriends.Add(_invite);
        }

        public void FaceBookInviteAdd(FacebookInvite _invite)
        {
            // Duplicates are found by facebookID the same way, keeping the first entry.
            int Index = m_FaceInviteFriend.FindIndex(x => x.facebookID.CompareTo(_invite.facebookID) == 0);
            if (Index > -1)
                return;
            m_FaceInviteFriend.Add(_invite);
        }

        public void FaceBookAskFromFriendAdd(FacebookAskFromFriend _ask)
        {
            // Requests from Facebook friends are deduplicated by display name, not by appScopeId.
            int Index = m_FacebookAskFromFriend.FindIndex(a => a.name.CompareTo(_ask.name) == 0);
            if (Index > -1)
                return;
            m_FacebookAskFromFriend.Add(_ask);
        }

        public void FaceBookInviteDialog() 
        {
            C2SModule.Error Error;
            // The key and value strings are passed through unchanged to the C2SModule SNS call.
            C2SModule.Parameter Para1 = new C2SModule.Parameter();
            Para1["service"] = "facebook";
            Para1["type"] = "inviteDialog";
            Para1["message"] = "hinehearts";

            // Failure is only logged. The caller gets no result and nothing is retried.
            if (C2SModule.Sns.Message(Para1, out Error) == false)
            {
                HiveModuleDelegate.Log("Invite Facebook Friend Failed :");
                HiveModuleDelegate.Log(Error);
            }
        }
    }
}
