/*
 * Drives a character-select tab strip. On first show it checks the tab matching the main
 * character's kind. When tabs change, it finds an owned character of the checked tab's kind and,
 * if that is not the main character, shows the loading overlay and asks the server to switch.
 * Every entry point returns early while the client mode is None. SelectUpdate and
 * Passive_Info_Active use charMgr without looking it up, so SetSelect or an assignment must set it
 * first.
 */
using UnityEngine;
using System.Collections.Generic;


public class InCharMgrSelect : MonoBehaviour
{
    [HideInInspector]
    public Container_CharMgr charMgr;
    [HideInInspector]
    public TownInven Inven;
    public UIToggle[] SelectTaps;
    public PassiveInfo Passive_Info;

    /// <summary>
    /// Stays 0 until SetSelect first runs; nothing here resets it, so the tab preset happens only
    /// once.
    /// </summary>
    ulong m_SelcetOID = 0;
    public void SetSelect()
    {
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        if (charMgr == null)
            charMgr = UIStateMachine.StackPeek().GetComponent<Container_CharMgr>();

        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        if (m_SelcetOID == 0)
        {
            m_SelcetOID = user.MainCharacter.OID;

            // Tab order is index 0 Fighter, 1 Wizard, 2 Archer; any other kind checks no tab.
            switch (user.MainCharacter.KindID)
            {
                case ZenriMex.eCharacterKind.Fighter: SelectTaps[0].value = true; break;
                case ZenriMex.eCharacterKind.Wizard: SelectTaps[1].value = true; break;
                case ZenriMex.eCharacterKind.Archer: SelectTaps[2].value = true; break;
            }
        }

        Passive_Info_Active(false);
    }
    public void CharacterTapFunc()
    {
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        ulong SelectOID = 0;

        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        // The map values are copied out so Array.Find can search them.
        ZenriMex.Character[] charLst = new ZenriMex.Character[user.CharacterMaps.Count];
        user.CharacterMaps.Values.CopyTo(charLst, 0);

        for (byte i = 0; i < SelectTaps.Length; i++)
        {
            if (SelectTaps[i].value == true)
            {
                ZenriMex.Character found = null;
                // Index plus one is cast to a kind, so tab 0 is looked up as kind value 1; values
                // outside the three cases leave found null.
                switch ((ZenriMex.eCharacterKind)(byte)(i+1))
                {
                    // Array.Find returns null when the user owns no character of this kind, and
                    // the tab then resolves to no character.
                    case ZenriMex.eCharacterKind.Fighter: found = System.Array.Find(charLst, x => x.KindID == ZenriMex.eCharacterKind.Fighter); break;
                    case ZenriMex.eCharacterKind.Wizard: found = System.Array.Find(charLst, x => x.KindID == ZenriMex.eCharacterKind.Wizard); break;
                    case ZenriMex.eCharacterKind.Archer: found = System.Array.Find(charLst, x => x.KindID == ZenriMex.eCharacterKind.Archer); break;
                }
                // If several tabs are checked, the last one that resolves to a character wins.
                if (found != null)
                    SelectOID = found.OID;
            }
        }

        // Zero means no checked tab resolved to an owned character, so nothing is sent.
        if (SelectOID != user.MainCharacter.OID && SelectOID != 0)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
            ZenriMex.ArdorServerCaller.Instance.C2S_SelectCharacter(SelectOID);
        }
    }
    public void SelectUpdate()
    {
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;

        charMgr.SetCharacterInfo();
        Inven.InventorySet(TownInven.eInvenMode.Character, null, false);
        CharacterTapFunc();
    }

    public void Passive_Info_Active(bool enable)
    {
        NGUITools.SetActive(Passive_Info.Parent, enable);
        // The viewport camera is off while the passive panel shows, and on while it is hidden.
        charMgr.SetViewPortCam(!enable, null, null, 0f);
    }

    #region Sturct
    [System.Serializable]
    public struct PassiveInfo
    {
        public GameObject Parent;
        public UILabel Title;
        public UILabel Info;
    }
    #endregion
}
