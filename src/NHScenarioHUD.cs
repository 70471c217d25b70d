/*
 * Adds two in-game widgets to the scenario HUD: a friend summon skill panel and a party info
 * panel. The friend summon panel is created hidden in Awake and shown by InitFriendSummonSkill.
 * The party info panel is created by LoadPartyUserInfo and filled by InitPartyUserInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class NHScenarioHUD : NHGameHUD
{
	public GameObject 	uiFriendSummonSkillAnchor;
	public GameObject   uiFriendSummonSkillPrefab;
	protected NHGUIItem_InGameFriendSummonSkill uiFriendSummonSkill;
	
	public GameObject	uiPartyUserInfoAnchor;
	public GameObject	uiPartyUserInfoPrefab;
	protected NHGUIInGamePartyInfo uiPartyInfo;
	
	protected override void Awake()
	{
		base.Awake();
		
		if(uiFriendSummonSkillAnchor != null && uiFriendSummonSkillPrefab != null)
		{
			GameObject go = NGUITools.AddChild(uiFriendSummonSkillAnchor, uiFriendSummonSkillPrefab);
			if(go != null)
			{
				go.name = string.Format("{0}", uiFriendSummonSkillPrefab.name);
				uiFriendSummonSkill = go.GetComponent<NHGUIItem_InGameFriendSummonSkill>();
				// The widget stays hidden until InitFriendSummonSkill activates and initialises
				// it.
				go.SetActive(false);
			}
		}
	}
	
	public void InitFriendSummonSkill(CharacterControl owner, SkillMgr skillManager, string friendName)
	{
		if(uiFriendSummonSkill != null)
		{
			uiFriendSummonSkill.gameObject.SetActive(true);
			// The maxHP passed to the widget is the fixed value 5, not read from owner or
			// skillManager.
			int maxHP = 5;
			uiFriendSummonSkill.Init(owner, skillManager, maxHP, friendName);
		}
	}
	
	public void LoadPartyUserInfo()
	{
		if(uiPartyUserInfoAnchor != null && uiPartyUserInfoPrefab != null)
		{
			// Each call adds another child under the anchor, and uiPartyInfo keeps only the latest
			// one.
			GameObject go = NGUITools.AddChild(uiPartyUserInfoAnchor, uiPartyUserInfoPrefab);
			if(go != null)
			{
				uiPartyInfo = go.GetComponent<NHGUIInGamePartyInfo>();
			}
		}
	}
	
	public void InitPartyUserInfo(List<CharacterControl> characters)
	{
		// Does nothing until LoadPartyUserInfo has created the widget.
		if(uiPartyInfo != null)
		{
			uiPartyInfo.SetPartyUser(characters);
		}
	}
}
