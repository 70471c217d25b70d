/*
 * Shows the current guerrilla event boss for one difficulty: its name, summon icon and localized
 * attribute. It also shows a remaining-time label that refreshes every second. SetGuerillaInfo
 * resolves the boss from the persisted event info, and the TickCounter coroutine, started on each
 * OnEnable, rebuilds the countdown until the event end tick is 0.
 */
using UnityEngine;
using System.Collections;

public class InDungeonGuerillaInfo : MonoBehaviour {

	public UILabel m_Time;
	public UILabel m_BossName;
	public UILabel m_Attribute;
	public TownInvenSummonIcon m_Icon;

	long m_EndTick;
	System.Text.StringBuilder m_txt = new System.Text.StringBuilder();


	/// <summary>
	/// A Normal difficulty uses the event's EasyID and any other value uses HardID. Boss events
	/// read a boss group, and multi events read the multi dungeon generator. If the event is
	/// neither type, monsterNo stays 0 and that id is looked up.
	/// </summary>
	public void SetGuerillaInfo(ZenriMex.eGameDifficultyType levelType)
	{
		Init();

		cPersistData.GurelliaInfo gurella = cPersistData.Instance.m_GurelliaEventInfo;
		int monsterNo = 0;
		if( gurella.Info.Type == ZenriMex.eGameOpenType.GuerillaBoss ) {
			if(levelType == ZenriMex.eGameDifficultyType.Normal) {
				// Only the first boss in the group supplies the monster shown.
				ProtoData.BossBTLInfo boss = ProtoData.BossBTLProto.GetBossGroupInfo(gurella.Info.EasyID)[0];
				monsterNo = boss.m_Monster1No;
			}
			else {
				ProtoData.BossBTLInfo boss = ProtoData.BossBTLProto.GetBossGroupInfo(gurella.Info.HardID)[0];
				monsterNo = boss.m_Monster1No;
			}
		}
		
		if( gurella.Info.Type == ZenriMex.eGameOpenType.GuerillaMulti ) {
			if(levelType == ZenriMex.eGameDifficultyType.Normal) {
				monsterNo = ProtoData.MultiDGGenProto.GetBossMonsterID(gurella.Info.EasyID);
			}
			else {
				monsterNo = ProtoData.MultiDGGenProto.GetBossMonsterID(gurella.Info.HardID);
			}
		}

		ProtoData.MonsterProtoInfo monster = ProtoData.MonsterProto.GetMosterInfo(monsterNo);
		ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(monster.m_SummonsNum);

		m_EndTick = gurella.Info.EndDateTick;
		m_BossName.text = monster.m_MonName;
		m_Icon.SummonIconProtoSet(summons);

		m_txt.Remove(0, m_txt.Length);
		
		// Element values 1 to 6 map to the attribute strings. Any other value leaves the buffer
		// empty, so the attribute label is blank.
		switch(summons.Element)
		{
		case 1:
			m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("ATTRIBUTE"), LocalizeArdor.GetUIString("WATER"));
			break;
		case 2:
			m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("ATTRIBUTE"), LocalizeArdor.GetUIString("FIRE"));
			break;
		case 3:
			m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("ATTRIBUTE"), LocalizeArdor.GetUIString("WIND"));
			break;
		case 4:
			m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("ATTRIBUTE"), LocalizeArdor.GetUIString("LAND"));
			break;
		case 5:
			m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("ATTRIBUTE"), LocalizeArdor.GetUIString("DARK"));
			break;
		case 6:
			m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("ATTRIBUTE"), LocalizeArdor.GetUIString("LIGHT"));
			break;
		}

		m_Attribute.text = m_txt.ToString();
	}

	void OnEnable()
	{
		StartCoroutine("TickCounter");
	}

	/// <summary>
	/// Reads the end tick from persisted data on each pass rather than from m_EndTick, so a changed
	/// event end shows up within a second. The loop exits only when that tick becomes 0.
	/// </summary>
	IEnumerator TickCounter()
	{
		while( true )
		{
			if(cPersistData.Instance.m_GurelliaEventInfo.Info.EndDateTick == 0)
				break;
			
			// The difference in ticks becomes a TimeSpan. For example, 1 day, 2 hours and 30
			// minutes left shows those three numbers, each followed by its localized unit.
			long _tick = cPersistData.Instance.m_GurelliaEventInfo.Info.EndDateTick - ZenriMex.ServerTime.Now.Ticks;
			System.TimeSpan remainT = new System.TimeSpan(_tick);
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("{0} : {1}{2} {3}{4} {5}{6}", LocalizeArdor.GetUIString("UI_REMAIN_TIME")
				, remainT.Days, LocalizeArdor.GetUIString("TIME_DAY_UNIT"), remainT.Hours, LocalizeArdor.GetUIString("TIME_HOUR_UNIT"), remainT.Minutes, LocalizeArdor.GetUIString("TIME_MINUTE_UNIT"));
			m_Time.text = m_txt.ToString();

			yield return new WaitForSeconds(1f);
		}
	}

	void Init()
	{
		m_Time.text = string.Empty;
		m_BossName.text = string.Empty;
		m_Attribute.text = string.Empty;
		m_Icon.SummonIconSet(null, -1, false);
	}

	void BossInfoView(int idx)
	{

	}
}
