/*
 * Holds the summon OIDs and added cash for a friendship popup and shows that popup as a modal
 * until the player confirms it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

namespace ZenriMex
{
    /// <summary>
    /// '친밀도' 정보를 담고, 친밀도 팝업을 띄울수 있도록 정보 세팅함.
    /// </summary>

    public class IntimacyInfo 
    {
        public UInt64[] summonOID;
        public int AddedCash;

        public IntimacyInfo(UInt64[] _summonOID, int _AddedCach)
        {
            summonOID = _summonOID;
            AddedCash = _AddedCach;
        }

        public IEnumerator Show()
        {
            while(true)
            {
                // The popup is shown again after any reply other than Ok. Ok clears the user's
                // stored intimacy info and ends the coroutine.
                yield return NHGUIPopup<NHPopup_Friendship>.ShowModal(new object[] { summonOID, AddedCash });
                if (NHGUIPopup<NHPopup_Friendship>.lastReply == PopupReply.Ok)
                {
                    ArdorServer.MyUser.intimacyInfo = null;
                    yield break;
                }
            } 
            
        }

    }
}
