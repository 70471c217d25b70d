/*
 * Fills and shows the results panel at the end of a dungeon. Start caches the reward data and the
 * next-step panel from the same GameObject, so it must run before Init or ActivePannel. Init
 * stores the base experience and gold, shows experience and deck icons, and passes the act number
 * to the next-step panel. ActivePannel fills one reward slot per reward entry and adds gold
 * rewards to the gold total. The exit button hands off to the next-step panel.
 */
using ZenriMex;
using UnityEngine;
using ProtoData;
using System.Collections.Generic;

class ResultGUI : MonoBehaviour
{
	#region Value
	public UIPanel m_ResultPanel = null;
	public UISprite[] m_RewardSpr = new UISprite[5];
	public UISprite[] m_DeckSpr = new UISprite[4];

	public UIAtlas m_SummonsIconAtlas = null;

	public UILabel[] m_ExpLable = new UILabel[4];
	public UILabel[] m_GoldLable = new UILabel[4];

	RewardGamer m_RewardGamer = null;
	
	int m_AddExp = 0;
	int m_AddGold = 0;

	NextStepGUI m_NextStepGUI = null;
	#endregion
	
	#region UIFunc
	void Start()
	{
		m_RewardGamer = gameObject.GetComponent<RewardGamer>();
		m_NextStepGUI = gameObject.GetComponent<NextStepGUI>();
	}
	
	public void Init( int AddExp, int AddGold, short ActNo )
	{
		m_AddExp = AddExp;
		m_AddGold = AddGold;

		string formatString = "#,#,#";
		
		m_ExpLable[0].text = m_AddExp.ToString ( formatString );
		// The second label shows 140 percent, using integer division. For example, 250 gives 350,
		// and 7 gives 9.
		int defaultExpRate = (m_AddExp * 140) / 100;
		m_ExpLable[1].text = defaultExpRate.ToString ( formatString );
		
		List<Summons> summonsList = ZenriMexMgr.MyUser.MainDeck.SummonSlot;
		for(int i = 0; i < summonsList.Count; i++)
		{
			if(summonsList[i] != null)
			{
				SummonsProtoInfo info = SummonsProto.GetSummonsInfo(summonsList[i].KindID);
				// Only the sprite name is set, so these slots use the atlas assigned to them.
				m_DeckSpr[i].spriteName = info.File1;
			}
		}

		m_NextStepGUI.SetActNo(ActNo);
	}

	public void ActivePannel()
	{

		m_ResultPanel.gameObject.active = true;
		
		// Reward i goes into reward slot i, so there can be at most five rewards. Item rewards
		// leave their slot as it is.
		for( int i = 0; i < m_RewardGamer.RewardTypeList.Count; i++ )
		{
			int rewardValue = m_RewardGamer.RewardValueList[i];
			
			switch( (eRewardType)m_RewardGamer.RewardTypeList[i] )
			{
			case eRewardType.Summons:
				SummonsProtoInfo sInfo = SummonsProto.GetSummonsInfo( rewardValue );
				if(sInfo != null)
				{
					UISprite icon = m_RewardSpr[i].transform.GetChild(0).gameObject.GetComponent<UISprite>();
					icon.spriteName = sInfo.File1;
					icon.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = "[" + sInfo.Rank + "성" + SummonsProto.GetTypeString(rewardValue) + "]";
					icon.transform.GetChild(1).gameObject.GetComponent<UILabel>().text = sInfo.Name;
	                m_RewardSpr[i].gameObject.active = true;
				}
				break;
			case eRewardType.Item:
				break;
			case eRewardType.Gold:
				UISprite gold = m_RewardSpr[i].transform.GetChild(0).gameObject.GetComponent<UISprite>();
				gold.spriteName = "item_00019_dummy";
				gold.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = "[GOLD]";
				gold.transform.GetChild(1).gameObject.GetComponent<UILabel>().text = rewardValue.ToString();
                m_RewardSpr[i].gameObject.active = true;
                
                // Gold rewards are added on top of the base gold from Init, so Init must come
                // first.
                m_AddGold += rewardValue;
				break;
			}
		}
		
		// Totals of 1000 or more are grouped by thousands. For example, 12345 prints as "12,345",
		// while 500 uses "0" and prints as "500".
		string formatString = "0,0,0";
		
		if(m_AddGold < 1000)
		{
			formatString = "0";
		}
		m_GoldLable[0].text = m_AddGold.ToString ( formatString );
		// Like experience, the bonus gold label is 140 percent with integer division. For example,
		// 1000 gives 1400.
		int defaultGoldRate = (m_AddGold * 140) / 100;
		m_GoldLable[1].text = defaultGoldRate.ToString ( formatString );
	}
	#endregion
	
	#region Button Event
	public void OnExitBtn()
	{
		m_ResultPanel.gameObject.active = false;
		m_NextStepGUI.m_NextSteGUIPanel.gameObject.active = true;
	}
	#endregion
}
