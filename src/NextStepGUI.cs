/*
 * Runs the panel shown after a dungeon reward, where the player picks the town or the next
 * dungeon. Start wires the party toggles and fills in the PvE stats and deck icons. ResultGUI
 * calls SetActNo to describe the next act. The two buttons send the exit request with a flag that
 * picks the destination. UpdateDeck refreshes the deck icons and turns every party toggle off.
 */
using ZenriMex;
using UnityEngine;
using ProtoData;
using System.Collections.Generic;

public class NextStepGUI : MonoBehaviour {
	#region Values
	public UIPanel m_NextSteGUIPanel = null;

	public UILabel m_HPLable = null;
	public UILabel m_ATKLable = null;
	public UILabel m_DEFLable = null;
	public UILabel m_LUCLable = null;

	public UISprite m_NextActSpr = null;
	/// <summary>
	/// Deck slots are indexed by the main deck's slot index, so the deck must not have more than
	/// six slots.
	/// </summary>
	public UISprite[] m_DeckSpr = new UISprite[6];

	public UIToggle[] m_PartySelectBtn = new UIToggle[4];
	/// <summary>
	/// Filled in Start from each toggle's child named "Selected".
	/// </summary>
	UISprite[] m_PartySelectSprite = new UISprite[4];
	#endregion

	#region UIFunc
	void Start()
	{
		for(int i = 0; i < m_PartySelectBtn.Length; i++)
		{
			// Each toggle calls SetDeckChoice when it changes. Its "Selected" sprite is added to
			// the toggle's activate list, so the sprite shows and hides with the toggle.
			EventDelegate.Add(m_PartySelectBtn[i].onChange, SetDeckChoice);
			m_PartySelectSprite[i] = m_PartySelectBtn[i].transform.FindChild("Selected").GetComponent<UISprite>();
			m_PartySelectBtn[i].GetComponent<UIToggledComponents>().activate.Add(m_PartySelectSprite[i]);

			if(ZenriMexMgr.MyUser != null)
			{
				m_PartySelectBtn[i].value = true;
			}
			else
			{
				m_PartySelectBtn[i].value = false;
			}
		}

		if ( ZenriMexMgr.MyUser != null )
		{
			UserStatInfo myStatInfo = ZenriMexMgr.MyUser.ToCharacterStatInfo( eDeckType.PVE );
			// With this format, digits are grouped by thousands, and a value of 0 prints as an
			// empty string. For example, 12345 gives "12,345".
			string formatString = "#,#,#";
			m_HPLable.text = myStatInfo.m_HP.r.ToString( formatString );
			m_ATKLable.text = myStatInfo.m_ATK.r.ToString( formatString );
			m_DEFLable.text = myStatInfo.m_DEF.r.ToString( formatString );
			m_LUCLable.text = myStatInfo.m_LUC.r.ToString( formatString );
			
			List<Summons> summonsList = ZenriMexMgr.MyUser.MainDeck.SummonSlot;
			for(int i = 0; i < summonsList.Count; i++)
			{
				if(summonsList[i] != null)
				{
					SummonsProtoInfo info = SummonsProto.GetSummonsInfo(summonsList[i].KindID);
					// FileAtlasIdx1 counts from 1, so 1 picks the first entry in the town's summon
					// icon atlases. Empty slots keep their current sprite here.
					m_DeckSpr[i].atlas = TownMgr.Instance.summonIconAtlas[info.FileAtlasIdx1 - 1];
					m_DeckSpr[i].spriteName = info.File1;
				}
			}
		}
	}
	#endregion
	
	#region Button Events
	public void OnToTownBtn()
	{
		// Sends false to go back to town. The next-dungeon button sends true.
		ArdorServerCaller.Instance.C2S_ExitRewardMode(false);
	}
	
	public void OnNextDungeonBtn()
	{
		ArdorServerCaller.Instance.C2S_ExitRewardMode(true);
	}
	#endregion

	/// <summary>
	/// Describes the act after ActNo. For example, ActNo 3 looks up the dungeon type of act 4 and
	/// shows "Act 4". The code relies on the child order: child 0 is the act title, 1 the name, 3
	/// the report title and 4 the report text. Dungeon types other than the three listed keep the
	/// previous sprite and texts.
	/// </summary>
	public void SetActNo(short ActNo)
	{
		switch((GameDungeonType)DungeonGenerateProto.GetDungeonType((short)(ActNo + 1)))
		{
		case GameDungeonType.Forest:
			m_NextActSpr.spriteName = "button_dungeon_04";
			m_NextActSpr.transform.GetChild(1).gameObject.GetComponent<UILabel>().text = "무지개 숲";
			m_NextActSpr.transform.GetChild(3).gameObject.GetComponent<UILabel>().text = "탐험가의 보고서 - 무지개 숲";
			m_NextActSpr.transform.GetChild(4).gameObject.GetComponent<UILabel>().text = "슬라임, 티백,하피,실프 등의 하급 호문클루스와\n3성급 미노타우르스, 마녀 데네브 등이 보스로 등장 한다.\n귀여워 보이는 호문 클루스들이지만 만만하게 봤다가는 큰 코를 다치게 될 것이다.\n특히 미노타우르스의 피가 50%이하가 되면,매우 주의해야 한다.\n\n- 탐험가 \"쉬베르노므\" 의 보고서 중에서";
			break;
		case GameDungeonType.Fire:
			m_NextActSpr.spriteName = "button_dungeon_06";
			m_NextActSpr.transform.GetChild(1).gameObject.GetComponent<UILabel>().text = "불의 땅";
			m_NextActSpr.transform.GetChild(3).gameObject.GetComponent<UILabel>().text = "탐험가의 보고서 - 불의 땅";
			m_NextActSpr.transform.GetChild(4).gameObject.GetComponent<UILabel>().text = "티백, 하피,실프, 슬라임 등의 하급 호문클루스와\n3성급 미노타우르스, 마녀 데네브 등이 보스로 등장 한다.\n작열하는 용암 대지를 지나 액트 32에서 만난 \"5성급 바알\"에게 사랑하는 많은 수의 호문을 잃고 되돌아 왔다.\n다시 한번 그녀에게 도전할 기회가 올까?\n\n- 마법사 \"미란도리사\"의 모험일기 중에서";
			break;
		case GameDungeonType.Wind:
			m_NextActSpr.spriteName = "button_dungeon_05";
			m_NextActSpr.transform.GetChild(1).gameObject.GetComponent<UILabel>().text = "태풍푸우우우";
			m_NextActSpr.transform.GetChild(3).gameObject.GetComponent<UILabel>().text = "탐험가의 보고서 - 태풍이 분다이";
			m_NextActSpr.transform.GetChild(4).gameObject.GetComponent<UILabel>().text = "슬라임, 티백,하피,싶르 등의 하급 호문클루스와\n3성급 미노타우르스, 인프 등이 보스로 등장 한다.\n귀여워 보이는 호문 클루스들이지만 만만하게 봤다가는\n큰 코를 다치게 될 것이다.\n특히 미노타우르스의 피가 50%이하가 되면,매우 주의해야 한다.\n\n- 탐험가 \"쉬베르노므\" 의 보고서 중에서";
			break;
		}
		m_NextActSpr.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = "Act " + (ActNo + 1);
	}

	public void SetDeckChoice()
	{
		for(int i = 0; i < m_PartySelectBtn.Length; i++)
		{
			if(m_PartySelectBtn[i].value == true)
			{
			}
		}
	}
	
	/// <summary>
	/// Unlike Start, empty slots here get a placeholder icon name, and the atlas is left unchanged.
	/// </summary>
	public void UpdateDeck()
	{
		List<Summons> summonList = ZenriMexMgr.MyUser.MainDeck.SummonSlot;

		for(int i = 0; i < summonList.Count; i++)
		{

			if(summonList[i] != null)
			{
				SummonsProtoInfo info = SummonsProto.GetSummonsInfo(summonList[i].KindID);
				m_DeckSpr[i].atlas = TownMgr.Instance.summonIconAtlas[info.FileAtlasIdx1 - 1];
				m_DeckSpr[i].spriteName = info.File1;
			}
			else
			{
				m_DeckSpr[i].spriteName = "homunculus_0000_icon";
			}
		}
		

		for(int i = 0, count = m_PartySelectBtn.Length; i < count; i++)
		{
			m_PartySelectBtn[i].value = false;
		}
	}
}
