/*
 * Fills a guerrilla-dungeon popup with a boss's portrait, name, element and skill, fills
 * per-difficulty reward slots, and then hands off to a party-room view. Init runs first in most
 * entry points: it creates the InWorldPartyRoom child once, clears every label and icon, and
 * rewires the difficulty toggles. SetGuerillaDgOwner then chains monster, summon and boss-skill
 * prototype lookups to fill the boss panel. It stores the chosen difficulty in cPersistData
 * through CategoryFunc and replays the child tweens. The team, join and invite methods forward to
 * the shared party room, and OkFunc closes this popup and opens that room.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;

public class InTownGuerillaDG : MonoBehaviour
{
  //========================================================================
  [Serializable]
  public struct BossInfo
  {
    public UILabel              Title;
    public TownInvenSummonIcon  SummonIcon;
    /// <summary>
    /// Indexed by the monster element minus one, so element 3 lights entry 2.
    /// </summary>
    public UISprite[]           AttriSprite;
    public UILabel              AttriTxt;
    public UILabel              SkillTxt;
    public UILabel              TextInfo_1;
    public UILabel              TextInfo_2;
  }
  public BossInfo m_BossInfo;
  //========================================================================
  [Serializable]
  public struct ETC_Icon
  {
    public GameObject Parent;
    public UISprite   Icon;
    public UILabel    Info;
  }
  [Serializable]
  public struct RewardInfo
  {
    public TownInvenSummonIcon  SummonIcon;
    public TownInvenItemIcon    ItemIcon;
    public ETC_Icon             ETCIcon;
    public UILabel              RewardTxt;
    public UISprite             NoneSprite;
  }
  [Serializable]
  public struct LevelInfo
  {
    public UIToggle     Toggle;
    public UILabel      PossibleTicket;
    /// <summary>
    /// RewardSet fills these slots in order, so there must be at least as many entries as the
    /// reward ID array given for that level.
    /// </summary>
    public RewardInfo[] Rewards;      
  }
  /// <summary>
  /// Init selects entry 0 by default and CategoryFunc reads entries 0 and 1 directly, treating them
  /// as the Easy and Normal tabs.
  /// </summary>
  public LevelInfo[] m_LevelInfo;
  public GameObject PartyRoomObj;
  //========================================================================
  UITweener[] m_tweener;
  /// <summary>
  /// Created once by Init under the common popup root and shared by every later call. InviteWait,
  /// InviteCancel and OkFunc need an earlier Init call to have set it.
  /// </summary>
  InWorldPartyRoom  m_PartyRoom;
  /// <summary>
  /// Scratch buffer that is cleared before each use, so text from one label never carries into the
  /// next.
  /// </summary>
  StringBuilder txt = new StringBuilder();
  //========================================================================

  //========================================================================
  public void SetGuerillaDgOwner()
  {
    NGUITools.SetActive(this.gameObject, true);
    Init();

    cPersistData.GurelliaInfo CurEventInfo = UIStateMachine.StaticUIMachine.TownUI.GurelliaEventInfo;

    int MonID = 0;

    switch (CurEventInfo.Info.Type)
    {
      case eGameOpenType.BossGame:
      default:
        break;
      case eGameOpenType.Week:
        break;
    }

    // The lookups chain. The monster row gives the summon number for the portrait and its own ID
    // for the boss skill. That skill's first active skill supplies the skill name and description.
    MonsterProtoInfo MonsterInfo  = MonsterProto.GetMosterInfo(MonID);
    SummonsProtoInfo SummonsInfo  = SummonsProto.GetSummonsInfo(MonsterInfo.m_SummonsNum);
    BossSkillInfo    BossSkill    = BossSkillProto.GetBossSkillInfo(MonsterInfo.m_ID, 1);
    SkillProtoInfo   SummonSkill  = SummonsSkillProto.GetInfo(BossSkill.m_ActiveSkill1);

    m_BossInfo.SummonIcon.SummonIconProtoSet(SummonsInfo);
    m_BossInfo.Title.text = MonsterInfo.m_MonName;

    // Elements 1 to 6 map to localized element names, and any other value leaves the label empty
    // as Init set it. A positive element also shows the matching AttriSprite entry.
    switch (MonsterInfo.m_MonElement)
    {
      case 1:   m_BossInfo.AttriTxt.text = LocalizeArdor.GetUIString("WATER", "UI_ST");   break;
      case 2:   m_BossInfo.AttriTxt.text = LocalizeArdor.GetUIString("FIRE", "UI_ST");    break;
      case 3:   m_BossInfo.AttriTxt.text = LocalizeArdor.GetUIString("WIND", "UI_ST");    break;
      case 4:   m_BossInfo.AttriTxt.text = LocalizeArdor.GetUIString("LAND", "UI_ST");    break;
      case 5:   m_BossInfo.AttriTxt.text = LocalizeArdor.GetUIString("DARK", "UI_ST");    break;
      case 6:   m_BossInfo.AttriTxt.text = LocalizeArdor.GetUIString("LIGHT", "UI_ST");   break;
      default:
        break;
    }

    //속성 표시
    if (MonsterInfo.m_MonElement > 0)
      NGUITools.SetActive(m_BossInfo.AttriSprite[MonsterInfo.m_MonElement - 1].gameObject, true);

    m_BossInfo.SkillTxt.text = SummonSkill.m_Name;
    m_BossInfo.TextInfo_1.text = SummonSkill.m_Desc;
    m_BossInfo.TextInfo_2.text = MonsterInfo.m_MonDescST;

    // Writes the currently toggled difficulty into the persisted event info, which matches the
    // first tab that Init has just selected.
    CategoryFunc(); 

    // Resets every tween to its start before playing forward, so reopening the popup replays the
    // intro from the beginning.
    TweenEnable();
    TweenPlay();
  }
  //========================================================================
  public void TeamInfo(Team team = null)
  {
    // Init resets the boss panel and creates the party room on first use, so this can be called
    // before SetGuerillaDgOwner.
    Init();

    //=====================================================
    if (team != null && team.isOwner == true)
    {
      // A null team is handled like a non-owner. Only a non-null team whose isOwner flag is set
      // gets the owner layout before the team data is applied.
      m_PartyRoom.OnwerSet();
    }
    else
    {
      m_PartyRoom.NotOwerSet();
    }

    m_PartyRoom.TeamInfo(team);
  }
  //========================================================================
  public void JoinGurillaDg()
  {
    Init();

    m_PartyRoom.JoinMemberSet();
  }
  //========================================================================
  public void InviteWait(string name, byte slotNo)
  {
    // Unlike the methods above, this does not run Init itself and relies on m_PartyRoom existing
    // already.
    m_PartyRoom.InviteWait(name, slotNo);
  }
  //========================================================================
  public void InviteCancel(string name)
  {
    m_PartyRoom.InviteCancel(name);
  }
  //========================================================================


  //========================================================================
  private void RewardSet(LevelInfo _info, int needTicket, int remainCount, int[] _Reward)
  {
    User user = ZenriMexMgr.MyUser;

    int count = (int)(user.mana.CurTicket / needTicket);    

    txt.Remove(0, txt.Length);
    // A remainCount of 255 or more prints a dash, zero or less prints 0, and anything else prints
    // the count. For example, needTicket 3 with remainCount 300 formats GUERILLA_NEEDTICKET with 3
    // and "-".
    if (remainCount >= 255)
    {
      txt.AppendFormat(LocalizeArdor.GetUIString("GUERILLA_NEEDTICKET", "UI_ST"), needTicket, "-");
    }
    else if (remainCount <= 0)
    {
      txt.AppendFormat(LocalizeArdor.GetUIString("GUERILLA_NEEDTICKET", "UI_ST"), needTicket, 0);
    }
    else
    {
      txt.AppendFormat(LocalizeArdor.GetUIString("GUERILLA_NEEDTICKET", "UI_ST"), needTicket, remainCount);
    }

    _info.PossibleTicket.text = txt.ToString();


    // Walks the reward IDs by index into _info.Rewards, so Rewards must be at least as long as
    // _Reward.
    for (byte slotId = 0; slotId < _Reward.Length; ++slotId)
    {
      TownInvenSummonIcon SummonsIcon = _info.Rewards[slotId].SummonIcon;
      TownInvenItemIcon   ItemIcon    = _info.Rewards[slotId].ItemIcon;

      ETC_Icon            ETCIcon     = _info.Rewards[slotId].ETCIcon;
      UILabel             rewardTxt   = _info.Rewards[slotId].RewardTxt;
      UISprite            noneSprtie  = _info.Rewards[slotId].NoneSprite;

      RWDListProtoInfo    RewardInfo  = RWDListProto.GetInfo(_Reward[slotId]);
      // A reward ID with no prototype row stops the whole loop, and the remaining slots keep the
      // hidden icons and blank text that Init left.
      if (RewardInfo == null) return;

      //=====================================================
      if (RewardInfo.m_Type == eRewardType.Item)    //아이템
      {
        // For item rewards, m_VLID is the item prototype ID. A new Item built from it feeds the
        // icon, and the short description becomes the slot text.
        ProtoData.ItemProtoInfo itemProtoInfo  = ItemProto.GetItemInfo((int)RewardInfo.m_VLID);
        ZenriMex.Item           item      = new Item(new ItemInfo() { m_KindID = itemProtoInfo.m_ID});

        ItemIcon.ItemIconSet(item);
        rewardTxt.text = itemProtoInfo.m_desc_Short;
        NGUITools.SetActive(ItemIcon.gameObject, true);
      }
      else if (RewardInfo.m_Type == eRewardType.Summons)      //소환수
      {
        // Summon rewards use m_VLID as the summon prototype ID in the same way.
        ProtoData.SummonsProtoInfo summonsProtoInfo  = SummonsProto.GetSummonsInfo((int)RewardInfo.m_VLID);
        ZenriMex.Summons           summons      = new Summons(new SummonsInfo() { m_KindID = summonsProtoInfo.ID});

        SummonsIcon.SummonIconSet(summons, -1, true);
        rewardTxt.text = summonsProtoInfo.DescShort;
        NGUITools.SetActive(SummonsIcon.gameObject, true);
      }
      else      //etc 타입
      {
        //설정
        txt.Remove(0, txt.Length);
        // Every other type uses a generic icon from the item atlas, captioned with m_Count. The
        // slot text is the localized type name, then the count, then the QUEST_REWARDTXT suffix;
        // Gold with count 500 gives GOLD, 500 and that suffix. Because txt was just cleared, a
        // type not matched below leaves the text empty and the sprite name unchanged.
        ETCIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
        ETCIcon.Info.text = RewardInfo.m_Count.ToString();

        switch (RewardInfo.m_Type)
        {
          case eRewardType.Cash:            ETCIcon.Icon.spriteName = "icon_cash";          txt.AppendFormat(LocalizeArdor.GetUIString("CASH", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);          break;
          case eRewardType.Gold:            ETCIcon.Icon.spriteName = "item_gold01";        txt.AppendFormat(LocalizeArdor.GetUIString("GOLD", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);          break;
          case eRewardType.Ticket:          ETCIcon.Icon.spriteName = "item_tickets";       txt.AppendFormat(LocalizeArdor.GetUIString("TICKET", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);        break;
          case eRewardType.Mana:            ETCIcon.Icon.spriteName = "item_token";         txt.AppendFormat(LocalizeArdor.GetUIString("MANA", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);          break;          
          case eRewardType.ExpMulti:        ETCIcon.Icon.spriteName = "icon_buff_exp";      txt.AppendFormat(LocalizeArdor.GetUIString("EXP_MULTI", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);     break;
          case eRewardType.GoldMulti:       ETCIcon.Icon.spriteName = "icon_buff_gold";     txt.AppendFormat(LocalizeArdor.GetUIString("GOLD_MULTI", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);    break;
          case eRewardType.StackItem:       
          {
            // For stack items, m_VLID is read as an eStackItemType rather than a prototype ID. An
            // unlisted stack type leaves the slot text empty.
            switch ((eStackItemType)RewardInfo.m_VLID)
            {
              case eStackItemType.Potion:           ETCIcon.Icon.spriteName = "item_portion02";     txt.AppendFormat(LocalizeArdor.GetUIString("POTION", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);  break;
              case eStackItemType.ResScroll:        ETCIcon.Icon.spriteName = "Icon_RScroll01";     txt.AppendFormat(LocalizeArdor.GetUIString("RESSCROLL", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);   break;
              case eStackItemType.PartyResScroll:   ETCIcon.Icon.spriteName = "Icon_RScroll02";     txt.AppendFormat(LocalizeArdor.GetUIString("PARTY_RESSCROLL", "UI_ST") + "{0}" + LocalizeArdor.GetUIString("QUEST_REWARDTXT", "UI_ST"), RewardInfo.m_Count);   break;

            }
          }   break;
        }

        rewardTxt.text = txt.ToString();
        NGUITools.SetActive(ETCIcon.Parent, true);
      }
    }    
  }
  //========================================================================

  //========================================================================
  void Init()
  {
    // The party room is built only on the first call and starts hidden; later calls reuse it.
    if (m_PartyRoom == null)
    {      
      m_PartyRoom = (NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootPopupCommon.gameObject, PartyRoomObj)).GetComponent<InWorldPartyRoom>();
      NGUITools.SetActive(m_PartyRoom.gameObject, false);
    }

    // Clears the boss panel, so values from an earlier boss never show through when a lookup or
    // the element switch sets nothing.
    m_BossInfo.SummonIcon.SummonIconSet(null);
    m_BossInfo.Title.text = string.Empty;
    m_BossInfo.AttriTxt.text = string.Empty;
    m_BossInfo.SkillTxt.text = string.Empty;
    m_BossInfo.TextInfo_1.text = string.Empty;
    m_BossInfo.TextInfo_2.text = string.Empty;    

    for (byte i = 0; i < m_BossInfo.AttriSprite.Length; ++i)
      NGUITools.SetActive(m_BossInfo.AttriSprite[i].gameObject, false);    

    // Returns every reward slot to its empty state: all three icon kinds hidden, the none sprite
    // shown and the text blank. RewardSet only reveals what it fills.
    for (byte i = 0; i < m_LevelInfo.Length; ++i)
    {
      m_LevelInfo[i].PossibleTicket.text = string.Empty;

      for (byte j = 0; j < m_LevelInfo[i].Rewards.Length; ++j)
      {
        TownInvenSummonIcon SummonsIcon = m_LevelInfo[i].Rewards[j].SummonIcon;
        TownInvenItemIcon   ItemIcon    = m_LevelInfo[i].Rewards[j].ItemIcon;
        ETC_Icon            ETCIcon     = m_LevelInfo[i].Rewards[j].ETCIcon;
        UILabel             rewardTxt   = m_LevelInfo[i].Rewards[j].RewardTxt;
        UISprite            noneSprtie  = m_LevelInfo[i].Rewards[j].NoneSprite;

        NGUITools.SetActive(SummonsIcon.gameObject, false);
        NGUITools.SetActive(ItemIcon.gameObject, false);
        NGUITools.SetActive(ETCIcon.Parent, false);
        
        NGUITools.SetActive(noneSprtie.gameObject, true);
        rewardTxt.text = string.Empty;
      }

      // EventDelegate.Set replaces the toggle's onChange list instead of adding to it, so repeated
      // Init calls keep a single CategoryFunc handler.
      m_LevelInfo[ i ].Toggle.startsActive = false;
      EventDelegate.Set( m_LevelInfo[ i ].Toggle.onChange, CategoryFunc );
    }
    // Selects the first tab by default, which needs at least one level entry. The town fade
    // overlay is switched on here, and CloseFunc switches it off again.
    m_LevelInfo[ 0 ].Toggle.value = true;
    NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.FadeEvent.gameObject, true);
  }
  //========================================================================
  void CategoryFunc()
  {
    //Easy    
    if( m_LevelInfo[ 0 ].Toggle.value )
    {
      // Checked in order: Easy if its toggle is on, otherwise Normal if that one is on. With
      // neither on, the stored level type stays as it was. Reading entry 1 needs at least two
      // level entries.
      cPersistData.Instance.m_GurelliaEventInfo.LevelType = eGameDifficultyType.Easy;
    }//if
    //Normal
    else if( m_LevelInfo[ 1 ].Toggle.value )
    {
      cPersistData.Instance.m_GurelliaEventInfo.LevelType = eGameDifficultyType.Normal;
    }//else if
  }
  //========================================================================
  void TweenEnable()
  {
    if (m_tweener == null)
    {
      // Passing true includes inactive children. The array is cached after the first call, so
      // tweens added later are not picked up.
      m_tweener = GetComponentsInChildren<UITweener>(true);
    }

    for (byte i = 0; i < m_tweener.Length; ++i)
    {
      m_tweener[i].ResetToBeginning();
    }
  }
  //========================================================================
  void TweenPlay()
  {
    if (m_tweener == null)
    {
      m_tweener = GetComponentsInChildren<UITweener>(true);
    }

    for (byte i = 0; i < m_tweener.Length; ++i)
    {
      m_tweener[i].PlayForward();
    }
  }
  //========================================================================

  //========================================================================
  public void OkFunc()
  {
    // Hides this popup and switches to the party room's guerrilla setup. Unlike CloseFunc, this
    // leaves the fade overlay on.
    NGUITools.SetActive(this.gameObject, false);
    m_PartyRoom.SetGuerillaPartyRoom();
  }
  //========================================================================
  public void CloseFunc()
  {
    NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.FadeEvent.gameObject, false);
    NGUITools.SetActive(this.gameObject, false);
  }
  //========================================================================
}
