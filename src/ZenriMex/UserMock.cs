/*
 * Builds an offline test user from fixed values. The constructor fills in user info and adds three
 * characters with OIDs 1 to 3, one summons and thirty items. It then equips summons OIDs 1 to 5
 * into slots 0 to 4 of the PVE deck for each character. Helpers let a test pick the main
 * character, look characters up by class, and add and equip a new summons whose OID comes from a
 * counter.
 */
using System;

namespace ZenriMex
{
    public class UserMock : User
    {
        /// <summary>
        /// Next OID that MakeOID hands out; the first call returns 10000 and leaves 10001.
        /// </summary>
        ulong m_GenOID = 10000;
        public UserMock()
        {
            UserInfo userinfo = new UserInfo();
            userinfo.m_Cash = 12345;
            // Experience is set to the table value for level 70.
            userinfo.m_Exp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(70);
            userinfo.m_FPoint = 54321;
            userinfo.m_FreeGachaTimeTick = DateTime.Now.Ticks;
            userinfo.m_GemstoneInvenCnt = 50;
            userinfo.m_Gold = 10;
            userinfo.m_InvenCnt = 50;
            userinfo.m_MainChaOID = 1;
            userinfo.m_MainSummonsOID = 1;
            userinfo.m_Mana = 100;
            userinfo.m_ManaAddTimeTick = DateTime.Now.Ticks;
            userinfo.m_Name = "UserMock";
            userinfo.m_OID = 1;
            userinfo.m_SummonMileage = 0;
            userinfo.m_SummonsInvenCnt = 50;
            userinfo.m_Ticket = 50;
            userinfo.m_FailSaveRate = 0;
            userinfo.m_CommonEventSave = 0;
            userinfo.m_CommonEventSaveTimeTick = ServerTime.Now.Ticks;
            userinfo.TutorialAccept = new byte[15];
            userinfo.TutorialComplete = new byte[15];

            SetUserInfo(userinfo);

            // Declared without new, so both fields must be set before the first AddCharacter call
            // compiles. Kinds go in the order 1, 3, 2 against OIDs 1, 2, 3.
            CharacterInfo cha;
            cha.m_KindID = 1;
            cha.m_OID = 1;
            AddCharacter(cha);

            cha.m_KindID = 3;
            cha.m_OID = 2;
            AddCharacter(cha);

            cha.m_KindID = 2;
            cha.m_OID = 3;
            AddCharacter(cha);

            // Runs once, adding summons OID 25315 with level 1, kind 326 and skill level 1.
            for (int i=0; i < 1; ++i)
            {
                AddNewSummons((ulong)(25315 + i), 1, 326, 1);
            }

            ItemInfo[] items = new ItemInfo[30];
            for (int i = 0; i < items.Length; ++i)
            {
                items[i] = new ItemInfo();
                // The ref alias writes into the array slot itself, giving kinds 5 to 34 and OIDs
                // 2562841 to 2562870.
                ref ItemInfo item = ref items[i];
                item.m_KindID = i+5;
                item.m_OID = (ulong)i + 2562841;
            }

            AddItem(items);

            for (int i = 0; i < 5; ++i)
            {
                Character fighter = GetCharacter(1);
                Character archer = GetCharacter(2);
                Character wizard = GetCharacter(3);
                // The first argument is a ulong, so this resolves to the OID-based EquipSummons
                // overload rather than the byte-slot overload below.
                EquipSummons((ulong)(i + 1), fighter.OID, (byte)(i), eDeckType.PVE);
                EquipSummons((ulong)(i + 1), archer.OID, (byte)(i), eDeckType.PVE);
                EquipSummons((ulong)(i + 1), wizard.OID, (byte)(i), eDeckType.PVE);
            }
        }

        void AddNewSummons(ulong oid, int level, int kindID, int SkillLv)
        {
            SummonsInfo smInfo;
            // The level is converted to experience through the user level table.
            smInfo.m_Exp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(level);

            smInfo.m_GemSlot = 255;
            smInfo.m_Intimacy = 0;
            smInfo.m_KindID = kindID;
            smInfo.m_MaxReinforce = 0;
            smInfo.m_OID = oid;
            smInfo.m_Reinforce = 0;
            // SkillLv is shifted down by one, so skill level 1 becomes index 0.
            smInfo.m_SkillUpPoint = TableData<TableSummonsSkillup, DataSummonsSkillup>.Instance.ConverToSkillPoint(SkillLv - 1);
            AddSummons(smInfo);
        }

        public void SetMainCharacter(eCharacterKind kind)
        {
            switch (kind)
            {
                case eCharacterKind.Fighter:
                    // Fighter, Archer and Wizard map to 1, 2 and 3; any other kind does nothing.
                    SelectMainCharater(1);
                    break;
                case eCharacterKind.Archer:
                    SelectMainCharater(2);
                    break;
                case eCharacterKind.Wizard:
                    SelectMainCharater(3);
                    break;
                default:
                    break;
            }
        }
        
        public void EquipSummons(byte SlotNo, int SummonsID, int Level, int SkillLv, eDeckType DeckType = eDeckType.PVE)
        {
            // Each call creates a new summons with the next counter OID. It empties the requested
            // slot in MainDeck for PVE, or in PVPDeck for any other deck type, then equips the new
            // summons to the current main character.
            ulong summonsOID = MakeOID();
            AddNewSummons(summonsOID, Level, SummonsID, SkillLv);

            if (DeckType == eDeckType.PVE)
            {
                Summons sm = MainDeck.GetSummons(SlotNo);
                if (sm != null)
                {
                    MainDeck.UnEquipSummons(sm.OID);
                }
            }
            else
            {
                Summons sm = PVPDeck.GetSummons(SlotNo);
                if (sm != null)
                {
                    PVPDeck.UnEquipSummons(sm.OID);
                }
            }

            EquipSummons(summonsOID, MainCharacter.OID, SlotNo, DeckType);
        }

        public Character GetCharacterByKind(eCharacterKind kind)
        {
            switch (kind)
            {
                case eCharacterKind.Fighter:
                    return GetCharacter(1);
                case eCharacterKind.Archer:
                    return GetCharacter(2);
                case eCharacterKind.Wizard:
                    return GetCharacter(3);
                default:
                    // Kinds outside the three classes return null.
                    return null;
            }
        }

        public ulong MakeOID()
        {
            return m_GenOID++;
        }
    }
}
