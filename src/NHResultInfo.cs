using UnityEngine;
using ZenriMex;

/// <summary>
/// Result of a finished game, shown by the result popup. The summon and reward arrays come
/// preallocated (one slot per deck summon, four reward slots); the game fills the slots.
/// </summary>
public class NHResultInfo
{
	public CharacterControl		owner;

	public string				guildName;
	public int					characterLevel;
	public string				characterName;
	public float				characterExpRate;
	public bool					characterLevelUp;
	public int					acquiredExp;
	public int					acquiredGold;
	/// <summary>Difficulty opened by this clear; None when nothing new opened.</summary>
	public eGameDifficultyType	nextDifficultyType = eGameDifficultyType.None;

	public NHResultSummonInfo[]	summonInfos = new NHResultSummonInfo[CSDefine.MAX_SUMMONSINDECK_CNT];
	public NHResultRewardInfo[]	rewardInfos = new NHResultRewardInfo[4];
}
