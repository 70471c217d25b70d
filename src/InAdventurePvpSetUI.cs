/*
 * Drives the PvP preparation screen as a UI state: class tabs, five summon slots, and the costume
 * and item slots of the main character. SetPvp clears every slot, resets the tabs to match the
 * main character and runs TapFunc once. UpdatePvp fills the slots from the main deck and main
 * character and is called separately. Picking another tab makes TapFunc show the loading overlay
 * and ask the server to switch the main character.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ZenriMex;

public class InAdventurePvpSetUI : UIStateActor
{
    public UIToggle[] m_Tap;
    public TownInvenSummonIcon[] m_SummonSlots;
    public TownInvenItemCostumeIcon m_CostumeSlot;
    public TownInvenItemIcon[] m_ItemSlots;

    /// <summary>
    /// OID of the main character, read when the tabs were last reset.
    /// </summary>
    ulong m_CharacterOID;

    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        base.EnterState(key, arg1, arg2);
    }
    public override void ExitState()
    {
        base.ExitState();
    }

    public override void UpdateState()
    {
    }

    public void SetPvp()
    {
        Init();
        TapInit();
        TapFunc();
    }

    public void UpdatePvp()
    {
        DeckSet();
        ItemSet();
    }

    void Init()
    {
        for (byte i = 0; i < m_SummonSlots.Length; ++i)
        {
            // Every slot is emptied first; DeckSet later fills it through the same call with data.
            m_SummonSlots[i].SummonIconSet(null, i, false);
        }
        m_CostumeSlot.CostumeIconSet(null, 0);
        for (byte i = 0; i < m_ItemSlots.Length; ++i)
        {
            m_ItemSlots[i].ItemIconSet(null, i, string.Empty);
        }
    }

    void TapInit()
    {
        // 혹시 Tap이 필드 OID의 Tap과 연동이 되어서 강제로 꺼줌
        for (byte i = 0; i < m_Tap.Length; ++i)
        {
            // EventDelegate.Set replaces earlier handlers, so repeated SetPvp calls don't stack
            // TapFunc on a tab.
            EventDelegate.Set(m_Tap[i].onChange, TapFunc);
            m_Tap[i].startsActive = false;
            m_Tap[i].value = false;
            m_Tap[i].Set(false);
        }

        // Without a client mode there is no user to read, so the first tab is chosen by default.
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            m_Tap[0].value = true;
        }
        else
        {
            User user = ZenriMexMgr.MyUser;
            m_CharacterOID = user.MainCharacter.OID;

            switch (user.MainCharacter.KindID)
            {
                case eCharacterKind.Fighter:
                    m_Tap[0].value = true;
                    break;
                case eCharacterKind.Wizard:
                    m_Tap[1].value = true;
                    break;
                case eCharacterKind.Archer:
                    m_Tap[2].value = true;
                    break;
            }

        }
    }

    void TapFunc()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        UInt64 selectOID = 0;
        User user = ZenriMexMgr.MyUser;
        Character[] chars = new Character[user.CharacterMaps.Count];
        user.CharacterMaps.Values.CopyTo(chars, 0);
        for (byte i = 0; i < m_Tap.Length; i++)
        {
            if (!m_Tap[i].value)
                continue;

            // Tab i stands for the kind whose value is i + 1. Continue moves on to the next tab,
            // so a later toggled tab overwrites selectOID.
            switch ((eCharacterKind)(i + 1))
            {
                case eCharacterKind.Fighter:
                    {
                        selectOID = FindOID(chars, eCharacterKind.Fighter);
                        continue;
                    } 
                case eCharacterKind.Wizard:
                    {
                        selectOID = FindOID(chars, eCharacterKind.Wizard);
                        continue;
                    } 
                case eCharacterKind.Archer:
                    {
                        selectOID = FindOID(chars, eCharacterKind.Archer);
                        continue;
                    } 
            }
        }

        // 0 means the user has no character of that kind, and the current main character needs no
        // request.
        if (selectOID != user.MainCharacter.OID && selectOID != 0)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
            ArdorServerCaller.Instance.C2S_SelectCharacter(selectOID);
        }
    }

    private static UInt64 FindOID(Character[] chars, eCharacterKind kind)
    {
        Character found = Array.Find(chars, x => x.KindID == kind);
        // Returns the OID of the first matching character, or 0 when the user has none of that
        // kind.
        return found != null ? found.OID : 0;
    }

    void DeckSet()
    {
        SummonsDeck deck = ZenriMexMgr.MyUser.MainDeck;
        if (deck != null)
        {
            // Exactly five deck slots are read, so m_SummonSlots needs at least five entries; with
            // no deck, all five are shown empty.
            for (byte i = 0; i < 5; ++i)
            {
                m_SummonSlots[i].SummonIconSet(deck.GetSummons(i), i, false);
            }
        }
        else
        {
            for (byte i = 0; i < 5; ++i)
            {
                m_SummonSlots[i].SummonIconSet(null, i, false);
            }
        }
    }
    void ItemSet()
    {
        Character character = ZenriMexMgr.MyUser.MainCharacter;
        if (character != null)
        {
            // Equip slot 0 holds the costume and slot i + 1 feeds item slot i; with four item
            // slots, indices 1 to 4 are read, so ItemEquipSlots needs m_ItemSlots.Length + 1
            // entries.
            m_CostumeSlot.CostumeIconSet(character.ItemEquipSlots[0], -1);
            for (byte i = 0; i < m_ItemSlots.Length; ++i)
            {
                m_ItemSlots[i].ItemIconSet(character.ItemEquipSlots[i+1], i, string.Empty);
            }
        }
        else
        {
            m_CostumeSlot.CostumeIconSet(null, -1);
            for (byte i = 0; i < m_ItemSlots.Length; ++i)
            {
                m_ItemSlots[i].ItemIconSet(null, i, string.Empty);
            }
        }
    }
}
