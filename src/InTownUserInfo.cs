/*
 * Fills the town's player panel: a face sprite by character class, the level, an experience bar
 * with percentage, and icons for five deck slots. UserInfoUpdate runs at Start and again whenever
 * it is called. It remembers the last level seen, so a later rise triggers the town level-up
 * effect and a head HUD refresh. When no client mode is set, it shows a fixed placeholder panel
 * instead.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class InTownUserInfo : MonoBehaviour
{
  //===========================================================
  public UISprite CharSprite;
  public UILabel  LevelLabel;
  public UISprite[] SummonSprite;
  public UISlider   ExpSlider;
  public UILabel    ExpPersent;
  //===========================================================

  InTownBtnMgr      m_townBtnMgr;

  int m_CurrentUserLv = 0;


  //===========================================================
  void Start()
  {
    UserInfoUpdate();
  }
  //===========================================================  
  IEnumerator TickCounter()
  {
    while (true)
    {
      
      yield return null;
    }
  }
  //===========================================================  
  public void UserInfoUpdate()
  {
    if (m_townBtnMgr == null)
      m_townBtnMgr = UIStateMachine.StaticUIMachine.TownUI.GetComponent<InTownBtnMgr>();


    //===========================================================
    if (ZenriMexMgr.ModeID != ClientMode.None)
    {
      User userInfo = ZenriMexMgr.MyUser;
      UserStatInfo stat = userInfo.ToCharacterStatInfo(eDeckType.PVE);

      //===========================================================
      CharSprite.atlas = SingletonDontD<UIDataMgr>.Instance.GetNPCFaceAtlas();
      // Only Fighter, Wizard and Archer map to a face; any other kind keeps the previous sprite
      // name.
      switch (userInfo.MainCharacter.KindID)
      {
        case eCharacterKind.Fighter: CharSprite.spriteName = "face_00"; break;
        case eCharacterKind.Wizard: CharSprite.spriteName = "face_01"; break;
        case eCharacterKind.Archer: CharSprite.spriteName = "face_02"; break;
      }
      //===========================================================
      LevelLabel.text = userInfo.Level.ToString();
      // Progress is the share of the way from this level's experience threshold to the next one.
      // With thresholds 1000 and 1500 and 1200 experience, the bar is 0.4 and the label reads
      // 40.00%.
      float currentExp    = (float)(ProtoData.UserLevelProto.GetLevelExp(userInfo.Level));
      float currentMaxExp = (float)(ProtoData.UserLevelProto.GetLevelExp(userInfo.Level + 1));
      float val = (userInfo.Exp - currentExp) / (currentMaxExp - currentExp);
      ExpSlider.value = val;
      ExpPersent.text = string.Format( "{0:n2}", val * 100 ) + "%";

      //===========================================================
      SummonsDeck deck = userInfo.MainDeck;

      // Five deck slots are read, so SummonSprite needs at least five entries. An empty slot
      // clears its atlas so no icon shows.
      for (byte i = 0; i < 5; ++i)
      {
        Summons summons = deck.GetSummons(i);

        if (summons != null)
        {
          ProtoData.SummonsProtoInfo summonsInfo = ProtoData.SummonsProto.GetSummonsInfo((int)summons.KindID);

          if (summonsInfo != null)
          {
            SummonSprite[i].atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(summonsInfo.ID);
            SummonSprite[i].spriteName = summonsInfo.File1;
          }
        }
        else
        {
          SummonSprite[i].atlas = null;
        }
      }
      //===========================================================
      //===========================================================

      //===========================================================
      if( m_CurrentUserLv <= 0 )
      {
        // The first call only records the level, so no level-up fires on opening. Later calls fire
        // it only when the level rises; a lower level is ignored.
        m_CurrentUserLv = userInfo.Level;
      }
      else
      if( m_CurrentUserLv < userInfo.Level )
      {
        m_CurrentUserLv = userInfo.Level;
        UIStateMachine.StaticUIMachine.TownUI.LvUpFunc( m_CurrentUserLv );
        ((Actor.ControlActor).GetComponent<CharacterControl>() as CharacterControl).HeadHud.HudUpdate( Actor.ControlActor );       
      }
      //===========================================================
    }
    else
    {
      CharSprite.spriteName = "face_00";
      LevelLabel.text = "Lv. 0";
      ExpSlider.value = 0;
      ExpPersent.text = string.Empty;

      // Only the first five IDs are read. A lookup that returns null clears that slot's atlas.
      int[] SummomsKindIDs = { 154, 167, 115, 205, 0, 0 };

      for( byte i = 0; i < 5; ++i )
      {
        ProtoData.SummonsProtoInfo summonsInfo = ProtoData.SummonsProto.GetSummonsInfo( SummomsKindIDs[ i ] );

        if( summonsInfo != null )
        {
          SummonSprite[ i ].atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas( summonsInfo.ID );
          SummonSprite[ i ].spriteName = summonsInfo.File1;
        }
        else
        {
          SummonSprite[ i ].atlas = null;
        }
      }
    }

    //===========================================================  
  }
  //===========================================================
}
