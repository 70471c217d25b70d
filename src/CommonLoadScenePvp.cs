/*
 * Fills the two-player PVP loading screen. SetPvpLoading first clears every UserSet entry, so
 * ClientMode.None leaves a blank panel and a length of 0. In other modes SetMine fills entry 0
 * from the local user and SetTarget fills entry 1 from the chosen opponent. After that it plays
 * the load animation, returns its length and spawns the loading effect. In each entry, summon
 * slots 0, 1 and 2 belong to Fighter, Wizard and Archer.
 */
using UnityEngine;
using System;
using ZenriMex;

public class CommonLoadScenePvp : MonoBehaviour {
	
	[Serializable]
	public struct UserSet {
		public UILabel m_uLevel;
		public UILabel m_uName;
		public UISprite m_LadderIcon;
		public UILabel m_LadderInfo;
		public CommonLoadScenePvpSummonItem[] m_SummonIcon; // 0:Fighter,1:Wizard,2:Archer
	}
	
	/// <summary>
	/// SetMine reads index 0 and SetTarget reads index 1.
	/// </summary>
	public UserSet[] m_UserSet;
	
	public Animation m_LoadAnim;
	
	public void SetPvpLoading(out float length){

		// Runs before the mode check, so a panel skipped in None mode is still cleared.
		InIt ();
		length = 0;
		
		if( ClientMode.None == ZenriMexMgr.ModeID){
			return;	
		}
			
		SetMine ();
		SetTarget ();
		
		length = m_LoadAnim.clip.length;
		m_LoadAnim.PlayQueued(m_LoadAnim.clip.name, QueueMode.PlayNow);
		GameObject FX = SingletonDontD<UIDataMgr>.Instance.GetUIParticle("FX_UI_Loading_PVP");
		Instantiate(FX, transform.position, Quaternion.identity);
	}
	
	void InIt()
	{
		for( byte i=0 ; i<m_UserSet.Length ; ++i )
		{
			m_UserSet[i].m_uLevel.text = string.Empty;
			m_UserSet[i].m_uName.text = string.Empty;
			m_UserSet[i].m_LadderIcon.spriteName = string.Empty ;
			m_UserSet[i].m_LadderInfo.text = string.Empty;
			
			for( byte j=0 ; j<m_UserSet[i].m_SummonIcon.Length ; ++j )
			{
				// Chartype -1 makes the item hide its parts and stop.
				m_UserSet[i].m_SummonIcon[j].SetSummonIcon ( -1 , -1 ) ;
			}
		}
	}
	
	void SetMine()
	{
		// UserSet is a struct, so this is a copy. Its fields are component references, so text set
		// through it still reaches the shared UI objects.
		UserSet mine = m_UserSet[0];
		
		User myUser = ZenriMexMgr.MyUser;
		PVPInfo pvpInfo = myUser.pvpInfo;
		// Each class's character is found by KindID, and its summon goes into the slot index for
		// that class.
		Character cFirst = myUser.Characters.Find(x => x.KindID == eCharacterKind.Fighter);
		Character cSecond = myUser.Characters.Find(x => x.KindID == eCharacterKind.Wizard);
		Character cThird = myUser.Characters.Find(x => x.KindID == eCharacterKind.Archer);
		
		mine.m_uName.text = myUser.Name;

		mine.m_LadderInfo.text = pvpInfo.score.ToString();

		// Non-Pro leagues show the first summon of the normal deck, and Pro shows the first of the
		// PVP deck. An empty deck slot leaves that icon cleared.
		if (pvpInfo.leagueType != ePVPLeagueType.Pro)
		{
			if (cFirst.summonsDeck.GetSummons(0)!=null) { mine.m_SummonIcon[0].SetSummonIcon ( 0 , cFirst.summonsDeck.GetSummons(0).KindID ) ;}
			if (cSecond.summonsDeck.GetSummons(0)!=null) { mine.m_SummonIcon[1].SetSummonIcon ( 1 , cSecond.summonsDeck.GetSummons(0).KindID ) ;}
			if (cThird.summonsDeck.GetSummons(0)!=null) { mine.m_SummonIcon[2].SetSummonIcon ( 2 , cThird.summonsDeck.GetSummons(0).KindID ) ;}
		}
		else
		{
			if (cFirst.PVPsummonsDeck.GetSummons(0)!=null) { mine.m_SummonIcon[0].SetSummonIcon ( 0 , cFirst.PVPsummonsDeck.GetSummons(0).KindID ) ;}
			if (cSecond.PVPsummonsDeck.GetSummons(0)!=null) { mine.m_SummonIcon[1].SetSummonIcon ( 1 , cSecond.PVPsummonsDeck.GetSummons(0).KindID ) ;}
			if (cThird.PVPsummonsDeck.GetSummons(0)!=null) { mine.m_SummonIcon[2].SetSummonIcon ( 2 , cThird.PVPsummonsDeck.GetSummons(0).KindID ) ;}
		}
	}
	
	void SetTarget()
	{
		UserSet target = m_UserSet[1];
		
		User myUser = ZenriMexMgr.MyUser;
		PVPInfo pvpInfo = myUser.pvpInfo;
		// The opponent's summary is fetched by the stored target OID.
		PVPBaseUserInfo Battleinfo = pvpInfo.GetTargetBaseInfo(pvpInfo.PvpTargetOID);
		
		target.m_uName.text = Battleinfo.m_Name;
		target.m_LadderInfo.text = Battleinfo.m_Score.ToString();

		// Summon IDs go in without a null check. SetSummonIcon returns early when no proto exists
		// for the ID.
		target.m_SummonIcon[0].SetSummonIcon(0, Battleinfo.m_FighterSummon);
		target.m_SummonIcon[1].SetSummonIcon(1, Battleinfo.m_WizardSummon);
		target.m_SummonIcon[2].SetSummonIcon(2, Battleinfo.m_ArcherSummon);
	}

}
