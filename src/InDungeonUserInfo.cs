/*
 * Drives the user part of the dungeon entry panel: item stock counts, character tabs, per-class
 * deck previews and boost toggles with their total gold cost. SetUserInfo saves the boost choices
 * kept in cPersistData, runs Init to rebuild icons and reset toggles and prices, then restores
 * those choices. Every toggle change goes through BuyStackItem, which sums prices, mirrors the
 * picks into m_BitToggle and cPersistData, and updates the total. The shop buttons keep the view's
 * close callback, close the view and switch the town UI to a store tab.
 */
using System;
using System.Text;
using ZenriMex;
using UnityEngine;
using System.Collections;

public class InDungeonUserInfo : MonoBehaviour {
	[Serializable]
	public struct StackInfo
	{
		[HideInInspector]
		public UISprite m_TapSprite;
		public UIToggle m_Tap;
		public UISprite m_Icon;
		public UILabel m_Info;
		public UILabel m_Value;
		public int m_Amount;
	}

	public UILabel m_PotionTxt;
	public UILabel m_ScrollTxt;
	public UILabel m_PartySTxt;
	public Action m_CurAction;
	[HideInInspector]
	public InDungeonView m_View;
	public UIToggle[] m_Tap;

	public GameObject SummonIcon;
	public UIWidget m_DeckWidget;
	TownInvenSummonIcon[] m_DeckSummon;
	public float[] m_DeckHeight;

	public StackInfo[]	m_StackInfo;
	public UILabel			m_TotalAmount;
	[HideInInspector]
	public int BoostTotalAmount { get; private set; }
	StringBuilder m_txt = new StringBuilder();
	BitArray m_BitToggle = new BitArray(5,false);

	ulong m_SelcetOID = 0;


	/// <summary>
	/// Bit i holds stack toggle i, so with toggles 0 and 2 on the byte is 1 + 4 = 5. One byte holds
	/// the array only while it has at most eight bits.
	/// </summary>
	public byte BitToggle {
		get {
			byte[] b = new byte[1];
			m_BitToggle.CopyTo(b,0);
			return b[0];
		}
	}

	void Init(){
		m_PotionTxt.text = string.Empty;
		m_ScrollTxt.text = string.Empty;
		m_PartySTxt.text = string.Empty;

		// The five deck icons are created once and kept, and later calls only hide the deck
		// widget. Slot i sits at x = -228 + 114i, so the slots run -228, -114, 0, 114, 228 around
		// the widget centre.
		if(m_DeckSummon == null){
			m_DeckSummon = new TownInvenSummonIcon[5];
			for (byte i = 0; i < m_DeckSummon.Length; i++) {
				m_DeckSummon[i] = (NGUITools.AddChild(m_DeckWidget.gameObject,SummonIcon).GetComponent<TownInvenSummonIcon>());
				m_DeckSummon[i].transform.localPosition = new Vector3(-228 + ( i * 114) , -22, 0 );
				m_DeckSummon[i].SummonIconSet(null);
			}
		}
		NGUITools.SetActive(m_DeckWidget.gameObject,false);

		if(m_BitToggle == null){
			m_BitToggle = new BitArray(m_StackInfo.Length,false);
		}
		m_BitToggle.SetAll(false);
		for (byte i = 0; i < m_StackInfo.Length; i++) {
			UIToggle tap = m_StackInfo[i].m_Tap;
			// EventDelegate.Set replaces the toggle's handlers, so repeated Init calls do not add
			// BuyStackItem more than once.
			EventDelegate.Set(tap.onChange,BuyStackItem);

			m_StackInfo[i].m_Tap.startsActive = false;
			m_StackInfo[i].m_Tap.value = false;
			m_StackInfo[i].m_Tap.Set(false);
			// Prices are fetched by casting the slot index to eTogleItem, so the m_StackInfo order
			// must follow that enum.
			m_StackInfo[i].m_Amount = ProtoData.InGamePriceProto.GetTogleItemPrice((eTogleItem)i);
			m_StackInfo[i].m_Value.text = string.Format("{0:n0}",m_StackInfo[i].m_Amount);
			if(m_StackInfo[i].m_TapSprite == null){
				m_StackInfo[i].m_TapSprite = m_StackInfo[i].m_Tap.GetComponent<UISprite>();
			}
		}
		// These are reset after the loop, overriding any total written by change handlers while
		// the toggles were being cleared.
		m_TotalAmount.text = "0";
		BoostTotalAmount = 0;
	}

	public void SetUserInfo(Boolean bSingle = true){
		// Saved choices are copied first, since each restoring Set fires BuyStackItem, which
		// rewrites them.
		bool[] savedBoost = new bool[m_StackInfo.Length];
		// In party mode savedBoost stays all false, and the toggles are disabled and drawn at half
		// alpha.
		for (byte i = 0; bSingle && i < savedBoost.Length; i++) {
			savedBoost[i] = cPersistData.Instance.m_BoostStackItem[i];
		}
		Init ();

		User user = ZenriMexMgr.MyUser;



		for (byte i = 0; i < m_StackInfo.Length; i++) {
			m_StackInfo[i].m_Tap.enabled = bSingle;
			if(bSingle){
				m_StackInfo[i].m_TapSprite.color = new Color(1f,1f,1f,1f);
				m_StackInfo[i].m_Tap.Set(savedBoost[i]);
			}
			else{
				m_StackInfo[i].m_TapSprite.color = new Color(1f,1f,1f,0.5f);
			}
		}

		// The main character's tab is picked only while no OID is stored, so only the first call
		// selects it.
		if(m_SelcetOID == 0){
			m_SelcetOID = user.MainCharacter.OID;
			switch (user.MainCharacter.KindID) {
			case eCharacterKind.Fighter:
				m_Tap[0].value = true;
				break;
			case eCharacterKind.Wizard:
				m_Tap[1].value = true;
				break;
			case eCharacterKind.Archer:
				m_Tap[2].value = true;
				break;
			}
		}

		m_PotionTxt.text = Convert.ToString(user.stackItem.Potion);
		m_ScrollTxt.text = Convert.ToString(user.stackItem.ResScroll);
		m_PartySTxt.text = Convert.ToString(user.stackItem.PartyResScroll);		
	}

	public void CharacterTapFunc(){
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;
		ulong OID = 0;
		Character found = null;
		User user = ZenriMexMgr.MyUser;
		Character[] chars = new Character[user.CharacterMaps.Count];
		user.CharacterMaps.Values.CopyTo(chars,0);
		// Tab i maps to character kind i + 1. If several tabs are on, the last one wins.
		for (byte i = 0; i < m_Tap.Length; i++) {
			if(m_Tap[i].value){
				switch((eCharacterKind)(byte)(i+1)){
				case eCharacterKind.Fighter:
					found = Array.Find(chars,x=>x.KindID == eCharacterKind.Fighter);
					break;
				case eCharacterKind.Wizard:
					found = Array.Find(chars,x=>x.KindID == eCharacterKind.Wizard);
					break;
				case eCharacterKind.Archer:
					found = Array.Find(chars,x=>x.KindID == eCharacterKind.Archer);
					break;
				}
			}
		}
		if(found != null)
			OID = found.OID;
		// A select request is sent only when the picked character exists and differs from the main
		// one. The loading overlay shown here is hidden by Update once bTownUIUpdate is raised.
		if(OID != user.MainCharacter.OID && OID != 0){
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject,true);
			ArdorServerCaller.Instance.C2S_SelectCharacter(OID);
		}
	}

	void Update(){
		if(GlobalData.Instance.bTownUIUpdate)
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject,false);
			GlobalData.Instance.bTownUIUpdate = false;
		}
	}

	/// <summary>
	/// Fills the five icons from deck slots 0 to 4 and moves the widget to the height stored for
	/// this class: index 0 here, 1 for Wizard, 2 for Archer.
	/// </summary>
	public void FighterDeck(){
		User user = ZenriMexMgr.MyUser;
		Character fighter = user.Characters.Find(x=>x.KindID == eCharacterKind.Fighter);
		SummonsDeck deck = fighter.summonsDeck;
		for (byte i = 0; i < m_DeckSummon.Length; i++) {
			m_DeckSummon[i].SummonIconSet(deck.GetSummons(i));
		}
		m_DeckWidget.transform.localPosition = new Vector3(0,m_DeckHeight[0],0);
		NGUITools.SetActive(m_DeckWidget.gameObject,true);
	}
	public void WizardDeck(){
		User user = ZenriMexMgr.MyUser;
		Character wizard = user.Characters.Find(x=>x.KindID == eCharacterKind.Wizard);
		SummonsDeck deck = wizard.summonsDeck;
		for (byte i = 0; i < m_DeckSummon.Length; i++) {
			m_DeckSummon[i].SummonIconSet(deck.GetSummons(i));
		}
		m_DeckWidget.transform.localPosition = new Vector3(0,m_DeckHeight[1],0);
		NGUITools.SetActive(m_DeckWidget.gameObject,true);
	}
	public void ArcherDeck(){
		User user = ZenriMexMgr.MyUser;
		Character archer = user.Characters.Find(x=>x.KindID == eCharacterKind.Archer);
		SummonsDeck deck = archer.summonsDeck;

		for (byte i = 0; i < m_DeckSummon.Length; i++) {
			m_DeckSummon[i].SummonIconSet(deck.GetSummons(i));
		}
		m_DeckWidget.transform.localPosition = new Vector3(0,m_DeckHeight[2],0);
		NGUITools.SetActive(m_DeckWidget.gameObject,true);
		
	}

	public void HideDeck(){
		NGUITools.SetActive(m_DeckWidget.gameObject,false);
	}

	/// <summary>
	/// Each toggle's price is added when it is on, so prices 100 and 300 give 400. With 350 gold
	/// the label becomes [FF0000]400[-], which is NGUI's red colour markup. BoostTotalAmount stores
	/// the total whatever the gold.
	/// </summary>
	void BuyStackItem(){
		int TotalAmount = 0;
		for (byte i = 0; i < m_StackInfo.Length; i++) {
			UIToggle tap = m_StackInfo[i].m_Tap;
			int Amount = m_StackInfo[i].m_Amount;
			if(tap.value){
				TotalAmount += Amount;
				m_BitToggle.Set(i,true);
				cPersistData.Instance.m_BoostStackItem[i] = true;
			}
			else {
				m_BitToggle.Set(i,false);
				cPersistData.Instance.m_BoostStackItem[i] = false;
			}
		}

		// With no client mode the gold check is skipped and the total is shown plain.
		if(ZenriMexMgr.ModeID == ClientMode.None){
			m_TotalAmount.text = string.Format("{0:n0}",TotalAmount);
		}	
		else{
			User user = ZenriMexMgr.MyUser;
			if(user.Gold < TotalAmount){
				m_txt.Length = 0;
				m_txt.AppendFormat("[FF0000]{0}[-]",string.Format("{0:n0}",TotalAmount));
				m_TotalAmount.text = m_txt.ToString();
			}
			else {
				m_TotalAmount.text = string.Format("{0:n0}",TotalAmount);
			}
		}

		BoostTotalAmount = TotalAmount;
	}

	/// <summary>
	/// Clears the persisted choices, so the next SetUserInfo restores every boost toggle as off.
	/// </summary>
	public void BuyStackItemEnable()
	{
		for (byte i = 0; i < cPersistData.Instance.m_BoostStackItem.Length; i++) 
		{
			cPersistData.Instance.m_BoostStackItem[i] = false;
		}
	}

	/// <summary>
	/// The dungeon-store flag is set, and the view's close callback is kept in m_CurAction before
	/// CloseFunc runs. The town UI then moves to the gold tab of the store.
	/// </summary>
	public void GotoGoldShop(){
		UIStateMachine.StaticUIMachine.TownUI.m_bDungeonStoreSet = true;
		if(m_View.m_CloseFunc != null){
			m_CurAction = m_View.m_CloseFunc;
		}
		m_View.CloseFunc();

		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.Gold;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store);
	}

	public void GotoTicketShop(){
		UIStateMachine.StaticUIMachine.TownUI.m_bDungeonStoreSet = true;
		if(m_View.m_CloseFunc != null){
			m_CurAction = m_View.m_CloseFunc;
		}
		m_View.CloseFunc();

		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.TokenTicket;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store);
	}
	public void GotoItemShop(){
		UIStateMachine.StaticUIMachine.TownUI.m_bDungeonStoreSet = true;
		if(m_View.m_CloseFunc != null){
			m_CurAction = m_View.m_CloseFunc;
		}
		m_View.CloseFunc();

		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.Item;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store);
	}
}
