/*
 * Shows the player's PvE summary: potion count, two stat values for the PvE deck, character tabs
 * and an optional popup of one character's five-summon deck. SetUserInfo is the entry point: it
 * runs Init, which builds the deck icons once and hides the deck, then syncs the tabs with the
 * main character and fills the labels. A tab change goes through CharacterTapFunc, which shows the
 * loading overlay and asks the server to switch character. Update later refreshes the stats and
 * hides that overlay once GlobalData.bTownUIUpdate is raised. The deck methods use the icons Init
 * creates, so SetUserInfo must run before any of them.
 */
using System.Collections.Generic;
using System.Text;
using System;

using UnityEngine;
using ZenriMex;

public class InAdventurePveUserInfo : MonoBehaviour
{
    public InAdventurePveUI m_pveView;
    public InAdventureWave m_waveView;
    public UILabel m_PotionTxt;
    public UIToggle[] m_Tap;
    public UILabel m_PowerfulValue;
    public UILabel m_ToughValue;
    public GameObject SummonIcon;
    public UIWidget m_DeckWidget;
    /// <summary>
    /// Five pooled deck icons, created on the first Init and reused by all three deck methods; null
    /// until then.
    /// </summary>
    TownInvenSummonIcon[] m_DeckSummon;
    public float[] m_DeckHeight;
    StringBuilder m_txt = new StringBuilder();
    
    /// <summary>
    /// OID of the character whose tab SetUserInfo last selected; it starts at 0, so the first call
    /// with a real character sets a tab.
    /// </summary>
    ulong m_SelcetOID;

    void Init()
    {
        m_PotionTxt.text = string.Empty;

        if (m_DeckSummon == null)
        {
            m_DeckSummon = new TownInvenSummonIcon[5];
            for (byte j = 0; j < m_DeckSummon.Length; ++j)
            {
                m_DeckSummon[j] = NGUITools.AddChild(m_DeckWidget.gameObject, SummonIcon).GetComponent<TownInvenSummonIcon>();
                // Icons are 114 units apart and centred on zero: j = 0 to 4 gives x = -228, -114,
                // 0, 114, 228.
                m_DeckSummon[j].transform.localPosition = new Vector3(-228.0f + j * 114.0f, -22.0f, 0.0f);
                m_DeckSummon[j].SummonIconSet();
            }
        }
        NGUITools.SetActive(m_DeckWidget.gameObject, false);
    }
    public void SetUserInfo()
    {
        Init();

        User user = ZenriMexMgr.MyUser;
        // Tabs are forced only when the main character has changed, so a tab the player picked is
        // not reset on every refresh.
        if(m_SelcetOID != user.MainCharacter.OID)
        {
            m_SelcetOID = user.MainCharacter.OID;
            switch(user.MainCharacter.KindID)
            {
                case eCharacterKind.Fighter:
                    // Tab indices 0, 1 and 2 stand for Fighter, Wizard and Archer;
                    // CharacterTapFunc reads them back as kind value i + 1, so the two mappings
                    // must stay in line.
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

        m_PotionTxt.text = Convert.ToString(user.stackItem.Potion);

        CharacterInfo();

    }
    public void CharacterTapFunc()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        UInt64 selectOID = 0;
        User user = ZenriMexMgr.MyUser;

        // Characters are copied to an array so Array.Find can search them; Find returns null for a
        // missing class, which then selects nothing.
        Character found = null;
        Character[] chars = new Character[user.CharacterMaps.Count];
        user.CharacterMaps.Values.CopyTo(chars, 0);

        // Every toggled tab is checked and a later one overwrites found; with only one tab on,
        // this picks that tab's class.
        for (byte i = 0; i < m_Tap.Length; i++)
        {
            if (!m_Tap[i].value)
                continue;

            switch ((eCharacterKind)(i + 1))
            {
                case eCharacterKind.Fighter:
                    {
                        found = Array.Find(chars, x => x.KindID == eCharacterKind.Fighter);
                    } break;
                case eCharacterKind.Wizard:
                    {
                        found = Array.Find(chars, x => x.KindID == eCharacterKind.Wizard);
                    } break;
                case eCharacterKind.Archer:
                    {
                        found = Array.Find(chars, x => x.KindID == eCharacterKind.Archer);
                    } break;
            }
        }
        if (found != null)
            selectOID = found.OID;

        // A request is sent only for a real character that is not already main; the overlay stays
        // up until Update sees bTownUIUpdate.
        if (selectOID != user.MainCharacter.OID && selectOID != 0)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
            ArdorServerCaller.Instance.C2S_SelectCharacter(selectOID);
        }
    }

    public void FighterDeck()
    {
        User user = ZenriMexMgr.MyUser;
        // Precondition: the user owns a Fighter, since character is used on the next line without
        // a check.
        Character character = user.Characters.Find(x => x.KindID == eCharacterKind.Fighter);
        SummonsDeck deck = character.summonsDeck;
        // Deck slot i goes to icon i, covering the five icons built in Init.
        for (byte i = 0; i < m_DeckSummon.Length; ++i)
        {
            m_DeckSummon[i].SummonIconSet(deck.GetSummons(i));
        }
        // Each class has its own vertical offset: index 0 for Fighter, 1 for Wizard, 2 for Archer,
        // matching the tab order.
        m_DeckWidget.transform.localPosition = new Vector3(0, m_DeckHeight[0], 0);
        NGUITools.SetActive(m_DeckWidget.gameObject, true);
    }
    public void WizardDeck()
    {
        User user = ZenriMexMgr.MyUser;
        Character character = user.Characters.Find(x => x.KindID == eCharacterKind.Wizard);
        SummonsDeck deck = character.summonsDeck;
        for (byte i = 0; i < m_DeckSummon.Length; ++i)
        {
            m_DeckSummon[i].SummonIconSet(deck.GetSummons(i));
        }
        m_DeckWidget.transform.localPosition = new Vector3(0, m_DeckHeight[1], 0);
        NGUITools.SetActive(m_DeckWidget.gameObject, true);
    }
    public void ArcherDeck()
    {
        User user = ZenriMexMgr.MyUser;
        Character character = user.Characters.Find(x => x.KindID == eCharacterKind.Archer);
        SummonsDeck deck = character.summonsDeck;
        for (byte i = 0; i < m_DeckSummon.Length; ++i)
        {
            m_DeckSummon[i].SummonIconSet(deck.GetSummons(i));
        }
        m_DeckWidget.transform.localPosition = new Vector3(0, m_DeckHeight[2], 0);
        NGUITools.SetActive(m_DeckWidget.gameObject, true);
    }

    public void HideDeck()
    {
        NGUITools.SetActive(m_DeckWidget.gameObject, false);
    }
    public void GotoItemShop()
    {
        // Only the first assigned view is closed; m_pveView is used if both are set. The matching
        // flag is set on TownUI before the menu switches to the store.
        if (m_pveView)
        {
            m_pveView.GoToItemCloseFunc();
            UIStateMachine.StaticUIMachine.TownUI.m_bPVESet = true;
        }
        else if(m_waveView)
        {
            m_waveView.GoToItemCloseFunc();
            UIStateMachine.StaticUIMachine.TownUI.m_bWAVESet = true;
        }

        UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store);
    }

    void CharacterInfo()
    {
        User user = ZenriMexMgr.MyUser;

        UserStatInfo StatInfo = user.ToCharacterStatInfo(eDeckType.PVE);

        // n2 gives two decimals with group separators; for example 1234.5 becomes 1,234.50 in an
        // English culture.
        m_PowerfulValue.text = string.Format("{0:n2}", StatInfo.m_DPSPoint);
        m_ToughValue.text = string.Format("{0:n2}", StatInfo.m_DEFPoint);
    }

    void Update()
    {
        // Runs once each time the shared flag is raised: it refreshes the stats, hides the loading
        // overlay and clears the flag so later frames skip this.
        if (GlobalData.Instance.bTownUIUpdate)
        {
            CharacterInfo();

            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);

            GlobalData.Instance.bTownUIUpdate = false;
        }
    }
}
