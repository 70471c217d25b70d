/*
 * Fills a dungeon act panel with the boss for one act index and difficulty. The boss ID comes from
 * the act table, then its monster record, then its summons record, and these supply the name, icon
 * and element label. The index and difficulty are kept so SetActDetail can pass them on to the
 * detail panel, so SetSingleActInfo must run first. Until then, Init leaves them at -1 and None.
 */
using System.Text;
using ZenriMex;
using ProtoData;
using UnityEngine;

public class InDungeonSingleActInfo : MonoBehaviour
{
	public InDungeonSingleActDetail m_Detail;	
	public TownInvenSummonIcon m_Icon;
	public UILabel m_BossName;
	public UILabel m_Rank;
	public UILabel m_Attribute;

	private int m_nIDx;
	private eGameDifficultyType m_eDifficultyType;
	private StringBuilder m_txt = new StringBuilder();

	public void SetSingleActInfo(int idx,eGameDifficultyType eDifficultyType){

		Init();

		m_nIDx = idx;
		m_eDifficultyType = eDifficultyType;

		// Convert.ToInt16 throws OverflowException when idx lies outside the short range, after
		// Init has already cleared the panel.
		int nBossID = ActLockupProto.GetBossID( System.Convert.ToInt16(idx),eDifficultyType);
		MonsterProtoInfo MonsterInfo = MonsterProto.GetMosterInfo(nBossID);
		SummonsProtoInfo sInfo = SummonsProto.GetSummonsInfo(MonsterInfo.m_SummonsNum);


		m_BossName.text = MonsterInfo.m_MonName;
		m_Icon.SummonIconProtoSet(sInfo);

		// The builder is reused across calls, so it is emptied before the element text is built.
		m_txt.Remove(0,m_txt.Length);
		// Only these six elements produce text; any other value leaves the attribute label empty.
		switch (sInfo.Element) {
		case (byte)eElement.Water:
			m_txt.AppendFormat("{0} : {1}",LocalizeArdor.GetUIString("ATTRIBUTE","UI_ST") ,LocalizeArdor.GetUIString("WATER","UI_ST"));
			break;
		case (byte)eElement.Fire:
			m_txt.AppendFormat("{0} : {1}",LocalizeArdor.GetUIString("ATTRIBUTE","UI_ST") ,LocalizeArdor.GetUIString("FIRE","UI_ST"));
			break;
		case (byte)eElement.Wind:
			m_txt.AppendFormat("{0} : {1}",LocalizeArdor.GetUIString("ATTRIBUTE","UI_ST") ,LocalizeArdor.GetUIString("WIND","UI_ST"));
			break;
		case (byte)eElement.Earth:
			m_txt.AppendFormat("{0} : {1}",LocalizeArdor.GetUIString("ATTRIBUTE","UI_ST") ,LocalizeArdor.GetUIString("LAND","UI_ST"));
			break;
		case (byte)eElement.Dark:
			m_txt.AppendFormat("{0} : {1}",LocalizeArdor.GetUIString("ATTRIBUTE","UI_ST") ,LocalizeArdor.GetUIString("DARK","UI_ST"));
			break;
		case (byte)eElement.Light:
			m_txt.AppendFormat("{0} : {1}",LocalizeArdor.GetUIString("ATTRIBUTE","UI_ST") ,LocalizeArdor.GetUIString("LIGHT","UI_ST"));
			break;
		default:
			break;
		}
		m_Attribute.text = m_txt.ToString();

	}

	public void SetActDetail(){
		m_Detail.SetActDetail(m_nIDx,m_eDifficultyType);
	}

	private void BossInfoView(int idx){
		int nBossID = ActLockupProto.GetBossID( System.Convert.ToInt16(m_nIDx),m_eDifficultyType);
		MonsterProtoInfo MonsterInfo = MonsterProto.GetMosterInfo(nBossID);
		SummonsProtoInfo sInfo = SummonsProto.GetSummonsInfo(MonsterInfo.m_SummonsNum);
		// The popup receives a fresh Summons whose only set field is the boss's summons kind ID.
		Summons boss = new Summons(new SummonsInfo(){m_KindID = sInfo.ID});
		UIStateMachine.ShowPopup("InDetailSummon",UIStateMachine.StaticUIMachine
		                         .rootEvent.transform,12,boss);
	}


	private void Init(){
		NGUITools.SetActive(m_Detail.gameObject,false);
		m_Icon.SummonIconSet(null);
		m_BossName.text = string.Empty;
		m_Rank.text = string.Empty;
		m_Attribute.text = string.Empty;

		// These are the values SetActDetail forwards if it is called before SetSingleActInfo.
		m_nIDx = -1;
		m_eDifficultyType = eGameDifficultyType.None;
		m_Icon.clickFunc = null;
	}
}
