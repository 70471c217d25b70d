/// <summary>
/// 서버-클라 공용 타입 또는 서버 프로토콜 타입과 클라 타입간의 변환 타입
/// </summary>
public class NHConvert
{
  #region 서버-클라 인원 타입 변환

  /// <summary>
  /// 서버 게임 난이도 NULL부터 값이 시작하는 문제로 -1을 해서 리턴
  /// </summary>
  public static int ToGameDifficultyIndex(ZenriMex.eGameDifficultyType type)
  {
    // The byte cast keeps only the low eight bits, and the subtraction then runs in int. So a
    // value of 1 gives index 0, and a value of 0 gives -1 instead of wrapping around.
    return (byte)type - 1;
  }
  #endregion


  #region 컨텐츠 타입 변환 (서버-클라)

  /// <summary>
  /// 서버 게임 타입 변환 (BaseScenarioGame)
  /// </summary>
  public static eBaseScenarioGame ToBaseScenarioGameType(ZenriMex.eGameOpenType type, ZenriMex.eGameDifficultyType diff)
  {
    // Stays Invalid for every open type the switch does not list, including None.
    eBaseScenarioGame eType = eBaseScenarioGame.Invalid;

    switch (type)
    {
      case ZenriMex.eGameOpenType.ScenarioGame: eType = eBaseScenarioGame.ScenarioGame; break;
      // The same Week open type splits by difficulty. Easy gives the single GoldDungeon, and every
      // other difficulty gives GoldDungeonMulti.
      case ZenriMex.eGameOpenType.Week: eType = diff == ZenriMex.eGameDifficultyType.Easy ? eBaseScenarioGame.GoldDungeon : eBaseScenarioGame.GoldDungeonMulti; break;
      case ZenriMex.eGameOpenType.PVE: eType = eBaseScenarioGame.PVE; break;
      case ZenriMex.eGameOpenType.GuerillaMulti: eType = eBaseScenarioGame.GuerrillaGame; break;
    }

    return eType;
  }

  /// <summary>
  /// 서버 게임 타입 변환 (BaseBossGame)
  /// </summary>
  public static eBaseBossGame ToBaseBossGameType(ZenriMex.eGameOpenType type, ZenriMex.eGameDifficultyType diffType)
  {
    // Stays Invalid for any open type other than BossGame and GuerillaBoss, so scenario-side types
    // such as Week fall through here.
    eBaseBossGame bossType = eBaseBossGame.Invalid;

    switch (type)
    {
      // Easy gives SingleRaid and every other difficulty gives MultiRaid. A raid coming from
      // ToMultiGameOpenType therefore lands on MultiRaid unless Easy is passed.
      case ZenriMex.eGameOpenType.BossGame:   bossType = (diffType == ZenriMex.eGameDifficultyType.Easy) ? eBaseBossGame.SingleRaid : eBaseBossGame.MultiRaid; break;
      case ZenriMex.eGameOpenType.GuerillaBoss:   bossType = eBaseBossGame.Guerrilla; 	break;
    }

    return bossType;
  }

  /// <summary>
  /// 멀티 게임 타입 변환 (Week, BossGame)
  /// </summary>
  public static ZenriMex.eGameOpenType ToMultiGameOpenType(DataCoopDGOpenTime.EnumMultiDGType eDGType)
  {
      // The two multi dungeon kinds are turned into open types, which ToBaseScenarioGameType
      // (Week) or ToBaseBossGameType (BossGame) then split by difficulty.
      switch ( eDGType ) {
          case DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_GOLD : return ZenriMex.eGameOpenType.Week;
          case DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_RAID : return ZenriMex.eGameOpenType.BossGame;
      }

      // Any other multi type yields None. Neither converter has a case for None, so both turn it
      // into Invalid.
      return ZenriMex.eGameOpenType.None;
  }

  /// <summary>
  /// 서버 리워드 타입 변환
  /// </summary>
  public static IconPackage.eIconType ToIconType(ZenriMex.eRewardType _eType)
    {
        // Most reward types map to a Reward_ icon, but Summons maps to Summon_Face and Item maps
        // to the plain Item icon. Unlisted types fall to InValid.
        switch (_eType)
        {
            case ZenriMex.eRewardType.Gold: return IconPackage.eIconType.Reward_Gold;                    
            case ZenriMex.eRewardType.Mana: return IconPackage.eIconType.Reward_Mana;                    
            case ZenriMex.eRewardType.Ticket: return IconPackage.eIconType.Reward_Ticket;                   
            case ZenriMex.eRewardType.Cash: return IconPackage.eIconType.Reward_Cash;                           
            case ZenriMex.eRewardType.Summons: return IconPackage.eIconType.Summon_Face;                 
            case ZenriMex.eRewardType.Item: return IconPackage.eIconType.Item;
            case ZenriMex.eRewardType.StackItem: return IconPackage.eIconType.Reward_StackItem;
            case ZenriMex.eRewardType.SummonsTkt : return IconPackage.eIconType.Reward_SummonsTkt;
            case ZenriMex.eRewardType.ItemTkt: return IconPackage.eIconType.Reward_ItemTkt;
            case ZenriMex.eRewardType.Heart: return IconPackage.eIconType.Reward_Heart;
            default: return IconPackage.eIconType.InValid;
        }
  }

    /// <summary>
  /// 서버 퀘스트 마크 타입 변환
  /// </summary>
  public static eQuestMark ToQuestMarkType(NHIndicator.eIndicatorType type)
  {
    // Only the four main and sub quest receive and reward indicators have a mark. Every other
    // indicator type returns Invalid.
    eQuestMark eType = eQuestMark.Invalid;

    switch (type)
    {
      case NHIndicator.eIndicatorType.MainQuest_Receive :  eType = eQuestMark.MainQuestReceive;  break;
      case NHIndicator.eIndicatorType.MainQuest_Reward :   eType = eQuestMark.MainQuestReward;   break;
      case NHIndicator.eIndicatorType.SubQuest_Receive :   eType = eQuestMark.SubQuestReceive;   break;
      case NHIndicator.eIndicatorType.SubQuest_Reward :    eType = eQuestMark.SubQuestReward;    break;
    }

    return eType;
  }

  #endregion
}
