/*
 * Runs the town's fold-out top menu: it plays open and close clips, sends each menu button to a
 * town UI state, and keeps "new" badge sprites in step with NewmarkMgr. The open flag decides
 * which badges get refreshed. While the menu is open, the separate Quest, Achievements and Mail
 * badges are refreshed; while it is closed, the single combined badge is refreshed. Mission,
 * battle and store badges are refreshed separately through NewMarkUpdateNotSide. The static
 * instance is set in Awake, or on first access it is taken from the town button manager.
 */
using System.Collections.Generic;

using UnityEngine;

public class InTownTopDownMenu : MonoBehaviour
{
  /// <summary>
  /// Values run from Quest = 0 up to Store = 8 in declaration order.
  /// </summary>
  public enum eNewMenuGroup : int
  {
    Quest = 0,
    Chanllenge,
    Dictionary,
    Event,
    Post,
    Friend,
    Mission,
    Battle,
    Store,
  }

  public Animation  m_MenuAnim;
  public AnimationClip m_OpenClip;
  public AnimationClip m_CloseClip;

  public UIButton  m_OpenBtn;
  public UIButton m_CloseBtn;

  public UISprite m_NewEquip;
  public UISprite m_NewAll;

  public UISprite m_NewQuest;
  public UISprite m_NewChallenge;
  public UISprite m_NewSumDic;
  public UISprite m_NewEvent;
  public UISprite m_NewPost;
  public UISprite m_NewFriend;

  //Top Side x
  public UISprite m_NewMission;
  public UISprite m_NewBattle;
  public UISprite m_StoreEvent;

  /// <summary>
  /// False until OpenMenuFunc runs. It guards the clips so each one plays only on a real change of
  /// state.
  /// </summary>
  bool m_bOpen = false;

  static InTownTopDownMenu m_Instance;
  /// <summary>
  /// If Awake has not set the instance, the getter takes the one held by the town button manager
  /// and hides every badge once. When Awake ran first, that hiding step is skipped.
  /// </summary>
  public static InTownTopDownMenu Instance
  {
    get
    {
      if (m_Instance == null)
      {
        m_Instance = UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownMenus;

        NGUITools.SetActive(m_Instance.m_NewEquip.gameObject, false);
        NGUITools.SetActive(m_Instance.m_NewAll.gameObject, false);

        NGUITools.SetActive(m_Instance.m_NewQuest.gameObject, false);
        NGUITools.SetActive(m_Instance.m_NewChallenge.gameObject, false);
        NGUITools.SetActive(m_Instance.m_NewSumDic.gameObject, false);
        NGUITools.SetActive(m_Instance.m_NewEvent.gameObject, false);
        NGUITools.SetActive(m_Instance.m_NewPost.gameObject, false);
        NGUITools.SetActive(m_Instance.m_NewFriend.gameObject, false);

        NGUITools.SetActive(m_Instance.m_NewMission.gameObject, false);
        NGUITools.SetActive(m_Instance.m_NewBattle.gameObject, false);
        NGUITools.SetActive(m_Instance.m_StoreEvent.gameObject, false);
      }

      return m_Instance;
    }
  }

  //==========================================================
  void Awake()
  {
    m_Instance = this;

    // m_bOpen is still false here, so no clip plays and only the badges are refreshed.
    CloseMenuFunc();
  }
  //==========================================================
  void OnDestory()
  {
    m_Instance = null;
  }
  //==========================================================
  public void NewMarkUpdate( ZenriMex.eNewmarkType type = ZenriMex.eNewmarkType.End )
  {
    // A specific type refreshes its own badge, but only for Quest, Achievements or Mail, and then
    // always refreshes the combined badge. For example, Mail updates m_NewPost and m_NewAll, while
    // any other type updates just m_NewAll.
    if( type != ZenriMex.eNewmarkType.End )
    {
      switch( type )
      {
      case ZenriMex.eNewmarkType.Quest:
        NGUITools.SetActive( m_NewQuest.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.Quest ) );
        break;
      case ZenriMex.eNewmarkType.Achievements:
        NGUITools.SetActive( m_NewChallenge.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.Achievements ) );
        break;
      case ZenriMex.eNewmarkType.Mail:
        NGUITools.SetActive( m_NewPost.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.Mail ) );
        break;
      }

      NGUITools.SetActive( m_NewAll.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.LeftSideUI ) );
    }
    else
    {
      // End means refresh everything that applies. The equip badge is always refreshed, then the
      // separate badges if the menu is open or the combined badge if it is closed. The group not
      // refreshed keeps its last state.
      NGUITools.SetActive( m_NewEquip.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.EquipMenu ) );

      if( m_bOpen == true )
      {
        NGUITools.SetActive( m_NewQuest.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.Quest ) );
        NGUITools.SetActive( m_NewChallenge.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.Achievements ) );
        NGUITools.SetActive( m_NewPost.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.Mail ) );
      }
      else
      {
        NGUITools.SetActive( m_NewAll.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark( ZenriMex.eNewmarkType.LeftSideUI ) );
      }
    }
  }
  //==========================================================
  public void NewMarkUpdateNotSide( ZenriMex.eNewmarkType type = ZenriMex.eNewmarkType.End )
  {
    // Types other than Mission, Battle, LStore and End return at once. End refreshes all three of
    // these badges.
    switch( type )
    {
    case ZenriMex.eNewmarkType.Mission:
    case ZenriMex.eNewmarkType.Battle:
    case ZenriMex.eNewmarkType.LStore:
    case ZenriMex.eNewmarkType.End:
      break;
     default:
      return;
    }

    switch (type)
    {
      case ZenriMex.eNewmarkType.Mission:
        NGUITools.SetActive(m_NewMission.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark(ZenriMex.eNewmarkType.Mission)); 
        break;
      case ZenriMex.eNewmarkType.Battle:
        NGUITools.SetActive(m_NewBattle.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark(ZenriMex.eNewmarkType.Battle)); 
        break;
      case ZenriMex.eNewmarkType.LStore:
        NGUITools.SetActive(m_StoreEvent.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark(ZenriMex.eNewmarkType.LStore)); 
        break;
      case ZenriMex.eNewmarkType.End:
        NGUITools.SetActive(m_NewMission.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark(ZenriMex.eNewmarkType.Mission)); 
        NGUITools.SetActive(m_NewBattle.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark(ZenriMex.eNewmarkType.Battle));
        NGUITools.SetActive(m_StoreEvent.gameObject, ZenriMex.NewmarkMgr.IsOnNewMark(ZenriMex.eNewmarkType.LStore));
        break;
    }
  }
  //==========================================================
  public void OpenMenuFunc()
  {
    // Calling this while the menu is already open plays no clip but still refreshes the badges.
    if( m_bOpen == false ) ActiveAnimation.Play( m_MenuAnim, m_OpenClip.name, AnimationOrTween.Direction.Forward );

    m_bOpen = true;

    NewMarkUpdate( ZenriMex.eNewmarkType.End );
  }
  //==========================================================
  public void CloseMenuFunc()
  {
    if( m_bOpen == true ) ActiveAnimation.Play( m_MenuAnim, m_CloseClip.name, AnimationOrTween.Direction.Forward );

    m_bOpen = false;

    NewMarkUpdate( ZenriMex.eNewmarkType.End );
  }
  //==========================================================
  public void GoToQuest()
  {
    UIStateMachine.StaticUIMachine.TownUI.CheageMenuState( eUIState.TW_Quest, null, null );
  }
  //==========================================================
  public void GoToChallenge()
  {
    UIStateMachine.StaticUIMachine.TownUI.CheageMenuState( eUIState.TW_SumBook, null, null );
  }
  //==========================================================
  public void GoToSumDic()
  {
    UIStateMachine.StaticUIMachine.TownUI.CheageMenuState( eUIState.TW_Library, null, null );
  }
  //==========================================================
  public void GoToEvent()
  {
  }
  //==========================================================
  public void GoToPost()
  {
    UIStateMachine.StaticUIMachine.TownUI.CheageMenuState( eUIState.TW_Post, null, null );
  }
  //==========================================================
  public void GoToFriend()
  {
    UIStateMachine.StaticUIMachine.TownUI.CheageMenuState( eUIState.TW_FRIEND, null, null );
  }
  //==========================================================
  public void GoToSumMgr()
  {
    UIStateMachine.StaticUIMachine.TownUI.CheageMenuState( eUIState.TW_SummonMgr, null, null );
  }
  //==========================================================
  public void GoToCharMgr()
  {
    // Resets the character screen's start position to 0 before opening it.
    UIStateMachine.StaticUIMachine.TownUI.CharMgrSPos = 0;
    UIStateMachine.StaticUIMachine.TownUI.CheageMenuState( eUIState.TW_Character, null, null );
  }
  //==========================================================
}
