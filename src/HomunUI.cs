/*
 * Drives the homunculus screen: a deck tab with five deck slots and a scrolling banner list, and a
 * collection tab with an icon grid that also offers inventory expansion. Start builds a fixed pool
 * of 50 banners and 50 icons once, and later refreshes only toggle and refill them. Changes arrive
 * through GlobalData.Instance.bUpdateSummon, polled in Update, which re-sorts the inventory and
 * redraws the list, the stat labels and the deck. Selecting a banner shows stat arrows on each
 * filled deck slot, and a later deck slot tap sends an equip, swap or unequip request to the
 * server.
 */
using ZenriMex;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ProtoData;

public class HomunUI : MonoBehaviour
{
	public GameObject homunUI;
	public GameObject formDeck;
	public GameObject collection;
	public GameObject homunTapBtns;
	public GameObject summonDetail;

	public UIButton formDeckBtn;
	public UIButton collectionBtn;
	public UIButton itemBtn;
	public TweenPosition homunLeftTweenPos;
	public TweenPosition homunRightTweenPos;

	public GameObject summonBannerGrid;
	public GameObject summonBanner;
	public GameObject summonIconGrid;
	public GameObject summonIcon;

	public UILabel levelLabel;
	public UILabel costLabel;
	public UILabel hpLabel;
	public UILabel attackLabel;
	public UILabel defenceLabel;
	public UILabel luckLabel;
	public UILabel criticalLabel;
	public UILabel magicChanceLabel;
	public UISlider expGague;

	public UILabel sortLabel;
	/// <summary>
	/// Sort key from 0 to 4, read by SetSummonSort and cycled by OnClickSummonSort.
	/// </summary>
	byte sortState = 0;
	public UILabel deckLabel;

	Dictionary<ulong, Summons> sortSummonsMap;
	
	/// <summary>
	/// Index of the selected banner or icon, or -1 when none; banners and icons share this one
	/// value.
	/// </summary>
	int selectedSummonIdx = -1;
	
	public CommonPopup popup;
	/// <summary>
	/// Pool size and layout spacing: banners step 105 units down, and icons sit in a six-column
	/// grid 150 units apart.
	/// </summary>
	int summonCntFull = 50;
	float summonInvenGap = -105;
	float summonIconHorizontal = 150;
	float summonIconVertical = -150;
	
	List<SummonBannerInfo> summonBannerList = new List<SummonBannerInfo>();
	List<SummonIconInfo> summonIconList = new List<SummonIconInfo>();
	public SummonDeckInfo[] summonDecks;
	public SummonDetailInfo summonDetailInfo;

	/// <summary>
	/// Deck number sent with every equip, swap and unequip request; it is always 0.
	/// </summary>
	private byte nowDecks
	{
		get
		{
			return 0;
		}
	}

	Dictionary<ulong, Summons> mDicSummons;	
	int summonCnt = 0;
	int summonCntNow = 0;

	StringBuilder strBuilder = new StringBuilder();

	void Start()
	{
		summonCnt = ZenriMexMgr.MyUser.SummonInven.summonsCount;
		summonCntNow = ZenriMexMgr.MyUser.SummonInven.InvenCnt;
		for(int i = 0; i < summonCntFull; ++i)
		{
			SummonBannerInfo banner = NGUITools.AddChild(summonBannerGrid.gameObject, summonBanner.gameObject).GetComponent<SummonBannerInfo>();
			// If a prefab lacks its component, Start returns at once, and the inventory, stats and
			// deck are never filled.
			if(!banner)
				return;
			
			summonBannerList.Add(banner);
			summonBannerList[i].homunUI = this;
			summonBannerList[i].transform.localScale = new Vector3(1f, 1f, 1f);
			summonBannerList[i].transform.localPosition = new Vector3(0, summonInvenGap*i, 0);
			// Banners past the owned-summon count stay in the pool but hidden, so a refresh can
			// show them again without instantiating.
			if(summonCnt <= i)
				summonBannerList[i].gameObject.SetActive(false);
			
			GameObject goReward = Instantiate(summonIcon, Vector3.zero, Quaternion.identity) as GameObject;
			SummonIconInfo icon = goReward.GetComponent<SummonIconInfo>();
			if(!icon)
				return;
			
			summonIconList.Add(icon);
			summonIconList[i].homunUI = this;
			summonIconList[i].transform.parent = this.summonIconGrid.transform;
			summonIconList[i].transform.localScale = new Vector3(1f, 1f, 1f);
			// Icon i sits at column i%6 and row i/6, so i = 7 lands at (150, -150).
			summonIconList[i].transform.localPosition = new Vector3(summonIconHorizontal*(i%6), summonIconVertical*(i/6), 0);
		}
		
		this.SetSummonInven(summonCnt);
		this.SetStatData();
		this.SetSummonDeck();
		
		itemBtn.isEnabled = false;
	}
	
	void Update()
	{
		if(GlobalData.Instance.bUpdateSummon)
		{
			// The flag is cleared before the refresh, so one request causes exactly one refresh.
			GlobalData.Instance.bUpdateSummon = false;
			
			UpdateSummonData();
			TownMgr.Instance.SetUserStat();
		}
	}
	
	void UpdateSummonData()
	{
		summonCnt = ZenriMexMgr.MyUser.SummonInven.summonsCount;
		summonCntNow = ZenriMexMgr.MyUser.SummonInven.InvenCnt;
		// Loops to InvenCnt, stopping at the end of the prebuilt slot pool.
		for(int i = 0; i < ZenriMexMgr.MyUser.SummonInven.InvenCnt && i < summonBannerList.Count && i < summonIconList.Count; ++i)
		{
			// Slots past the summon count hide their banner and reset their icon to the empty
			// placeholder; slots at or beyond InvenCnt are not touched here.
			if(summonCnt <= i)
			{
				summonBannerList[i].gameObject.SetActive(false);
				summonIconList[i].Init();
			}
			else
				summonBannerList[i].gameObject.SetActive(true);
		}
		
		this.SetSummonInven(summonCnt);
		this.SetStatData();
		this.SetSummonDeck();
	}

	public void SetVisible(bool bVisible)
	{
		if(bVisible)
		{
			homunUI.SetActive(true);
			homunTapBtns.SetActive(true);
			homunLeftTweenPos.ResetToBeginning();
			homunRightTweenPos.ResetToBeginning();
			homunLeftTweenPos.enabled = true;
			homunRightTweenPos.enabled = true;
			
			this.OnClickFormDeckBtn();

			// Reopening the screen drops any banner highlight left from the last visit.
			if(selectedSummonIdx > -1)
				summonBannerList[selectedSummonIdx].selected.gameObject.SetActive(false);
			selectedSummonIdx = -1;
		}
		else
		{
			homunUI.SetActive(false);
			homunTapBtns.SetActive(false);
		}
	}

	public void OnClickFormDeckBtn()
	{
		this.formDeckBtn.isEnabled = false;
		this.formDeck.SetActive(true);
		this.collectionBtn.isEnabled = true;
		this.collection.SetActive(false);
	}

	public void OnClickCollectionBtn()
	{
		this.formDeckBtn.isEnabled = true;
		this.formDeck.SetActive(false);
		this.collectionBtn.isEnabled = false;
		this.collection.SetActive(true);
	}
	
	public void OnClickItemBtn()
	{
	}
	
	void SetSummonInven(int count)
	{
		List<Summons> list = ZenriMexMgr.MyUser.SummonInven.summonsList;
		// The list is reordered in place by the current sortState before slots are filled, so slot
		// i shows the i-th summon in sort order.
		SetSummonSort(ref list);
		for(int i = 0; i < summonCntFull; ++i)
		{
			// Slots below the summon count get a summon, and slots at or past InvenCnt become buy
			// slots; slots in between keep their current look. With 10 summons and InvenCnt 30,
			// slots 0 to 9 are filled and 30 to 49 become buy slots.
			if(i < summonCnt)
			{
				SetSummonDataByInfo(i, list[i]);
			}
			else if(summonCntNow-1 < i)
			{
				SetSummonDataByBuyInfo(i);
			}
		}
	}

	void SetSummonDataByBuyInfo(int idx)
	{
		// idx -1 marks a buy slot, and SummonIconInfo routes a tap on it to OnClickSummonIconSell.
		summonIconList[idx].idx = -1;
		summonIconList[idx].icon.spriteName = "Homon_list_lock_02";
		summonIconList[idx].levelLabel.text = "Buy Icon";
	}

	void SetSummonDataByInfo(int idx, Summons summon)
	{
	}

	string GetSummonKindName(byte idx)
	{
		//1~16
		switch(idx)
		{
		case 1:				return "주신";
		case 2:				return "여신";
		case 3:				return "마신";
		case 4:				return "용";
		case 5:				return "천사";
		case 6:				return "악마";
		case 7:				return "황도";
		case 8:				return "환수";
		case 9:				return "요정";
		case 10:			return "마왕";
		case 11:			return "요괴";
		case 12:			return "정령";
		case 13:			return "영웅";
		case 14:			return "수인";
		case 15:			return "야수";
		case 16:			return "방랑";
		default:							return string.Empty;
		}
	}
	
	void SetStatData()
	{
		User user = ZenriMexMgr.MyUser;
		// Stat labels show the PVE deck stat totals, while the level comes from the user.
		UserStatInfo m_userStatInfo = user.ToCharacterStatInfo(eDeckType.PVE);
		levelLabel.text = user.Level.ToString();
		hpLabel.text = m_userStatInfo.m_HP.ToString();
		attackLabel.text = m_userStatInfo.m_ATK.ToString();
		defenceLabel.text = m_userStatInfo.m_DEF.ToString();
		luckLabel.text = m_userStatInfo.m_LUC.ToString();
	}

	void SetSummonDeck()
	{
		byte i = 0;
		SummonsDeck deck = ZenriMexMgr.MyUser.MainDeck;
		// Deck slots 0 to 4 follow the main deck, so summonDecks needs at least five entries.
		for(i = 0; i < 5; ++i)
		{
			Summons summon = deck.GetSummons(i);
			if(summon != null)
			{
				summonDecks[i].summon = summon;

				SummonsProtoInfo infoSummons = SummonsProto.GetSummonsInfo(summon.KindID);

				// FileAtlasIdx1 is 1-based, hence the -1 when indexing the atlas array.
				summonDecks[i].icon.atlas = TownMgr.Instance.summonIconAtlas[infoSummons.FileAtlasIdx1-1];
				summonDecks[i].icon.spriteName = infoSummons.File1;
			}
			else
			{
				// An empty slot clears its summon, so comparison and tap handling treat the slot
				// as free.
				this.summonDecks[i].summon = null;
				this.summonDecks[i].icon.spriteName = "homunculus_0000_icon";
			}
		}

		this.deckLabel.text = ZenriMexMgr.MyUser.GetDeckLabel();
	}

	public void OnClickSummonBanner(int idx)
	{
		// Tapping a different banner moves the highlight and recomputes the arrows; tapping the
		// selected banner again deselects it and hides all arrows.
		if(selectedSummonIdx != idx)
		{
			if(selectedSummonIdx > -1)
				summonBannerList[selectedSummonIdx].selected.gameObject.SetActive(false);
			
			selectedSummonIdx = idx;
			summonBannerList[selectedSummonIdx].selected.gameObject.SetActive(true);
			
			CompareDeckSummons(summonBannerList[selectedSummonIdx].summon);
		}
		else
		{
			summonBannerList[idx].selected.gameObject.SetActive(false);
			ClearCompareSetting();
			selectedSummonIdx = -1;
		}
	}
	
	public void OnClickSummonIcon(int idx)
	{
		selectedSummonIdx = idx;
		Summons summon = summonIconList[idx].summon;
		SummonsProtoInfo grProto = SummonsProto.GetSummonsInfo(summon.KindID);

		summonDetail.SetActive(true);
		summonDetailInfo.SummonsName.text = grProto.Name;
		strBuilder.Length = 0;
		strBuilder.Append(summon.Level);
		strBuilder.Append("/");
		strBuilder.Append(grProto.BaseMaxLv);
		summonDetailInfo.attribute.spriteName = GetElementFileName(grProto.Element);
		summonDetailInfo.costLabel.text = grProto.Cost.ToString();
		summonDetailInfo.kindLabel.text = GetSummonKindName(grProto.Type);

		// The gauge shows progress toward the next level: Exp 50 against 200 needed for level+1 at
		// this rank gives 0.25.
		summonDetailInfo.exp.value = (float)summon.Exp/SummonsLevelProto.GetExp(grProto.Rank, (short)(summon.Level+1));
		summonDetailInfo.hpLabel.text = summon.HP.ToString();
		summonDetailInfo.atkLabel.text = summon.ATK.ToString();
		summonDetailInfo.defLabel.text = summon.DEF.ToString();
		summonDetailInfo.lucLabel.text = summon.LUC.ToString();

		summonDetailInfo.illust.atlas = TownMgr.Instance.summonIllurAtlas[grProto.FileAtlasIdx5-1];
		
		summonDetailInfo.limitBtn.isEnabled = true;
		
		summonDetailInfo.levelBtn.isEnabled = false;
		
		// Equipped summons cannot be sold from the detail view.
		if(summon.bEquiped)
			summonDetailInfo.sellBtn.isEnabled = false;
		else
			summonDetailInfo.sellBtn.isEnabled = true;
	}

	string GetElementFileName(byte idx)
	{
		// Element IDs 1 to 6 map to icon sprite names; other values give an empty string.
		switch (idx)
		{
		case 1:				return "icon_element_05";
		case 2:				return "icon_element_06";
		case 3:				return "icon_element_03";
		case 4:				return "icon_element_04";
		case 5:				return "icon_element_01";
		case 6:				return "icon_element_02";
		default:							return string.Empty;
		}
	}
	
	public void OnClickSummonIconSell()
	{
		// Yes sends the inventory expansion request; No sets no callback.
		popup.yesCallback = ArdorServerCaller.Instance.C2S_BuySummonsInven;
		popup.noCallback = null;
		popup.DualForm("인벤을 늘리시겠습니까? \n (최대 54개 입니다.) ", "구입", "취소");
	}
	
	void ClearCompareSetting()
	{
		for(byte i = 0; i < 5; ++i)
		{
			summonDecks[i].SetHpActive(false);
			summonDecks[i].SetAtkActive(false);
			summonDecks[i].SetDefActive(false);
			summonDecks[i].SetLucActive(false);
		}
	}
	
	void CompareDeckSummons(Summons summon)
	{
		for(byte i = 0; i < 5; ++i)
		{
			if(summonDecks[i].summon != null)
			{
				CompareDeckSummon(summon, i);
			}
		}
	}
	
	void CompareDeckSummon(Summons summon, byte i)
	{
		// For each stat, the arrow is hidden when the values are equal. Otherwise it points up
		// when the selected summon is higher than the deck one and down when lower, so HP 120
		// against 100 shows up.
		if(summon.HP == summonDecks[i].summon.HP)
			summonDecks[i].SetHpActive(false);
		else
		{
			summonDecks[i].SetHpActive(true);
			if(summon.HP > summonDecks[i].summon.HP)
				summonDecks[i].hpCompare.spriteName = "icon_up_01";
			else
				summonDecks[i].hpCompare.spriteName = "icon_down_01";
		}
		
		if(summon.ATK == summonDecks[i].summon.ATK)
			summonDecks[i].SetAtkActive(false);
		else
		{
			summonDecks[i].SetAtkActive(true);
			if(summon.ATK > summonDecks[i].summon.ATK)
				summonDecks[i].atkCompare.spriteName = "icon_up_01";
			else
				summonDecks[i].atkCompare.spriteName = "icon_down_01";
		}
		
		if(summon.DEF == summonDecks[i].summon.DEF)
			summonDecks[i].SetDefActive(false);
		else
		{
			summonDecks[i].SetDefActive(true);
			if(summon.DEF > summonDecks[i].summon.DEF)
				summonDecks[i].defCompare.spriteName = "icon_up_01";
			else
				summonDecks[i].defCompare.spriteName = "icon_down_01";
		}
		
		if(summon.LUC == summonDecks[i].summon.LUC)
			summonDecks[i].SetLucActive(false);
		else
		{
			summonDecks[i].SetLucActive(true);
			if(summon.LUC > summonDecks[i].summon.LUC)
				summonDecks[i].lucCompare.spriteName = "icon_up_01";
			else
				summonDecks[i].lucCompare.spriteName = "icon_down_01";
		}
	}
	
	public void OnClickDeck(byte idx)
	{
		// With a selection, the tapped slot gets the selected summon: swapped in if the slot is
		// filled, equipped if it is empty. The selection and arrows clear right after sending,
		// without waiting for a reply.
		if(selectedSummonIdx > -1)
		{
			// A kind already present in any of the five slots blocks the move and shows a message
			// popup.
			if(CheckSameSummonInDeck())
			{
				
				TownMgr.popup.SingleForm("같은 호문클루스를 팀에 2명이상 배치할 수 없습니다.", "확인");
				return;
			}
			
			if(summonDecks[idx].summon != null)
				ArdorServerCaller.Instance.C2S_SwapSummons(
					summonBannerList[selectedSummonIdx].summon.OID, summonDecks[idx].summon.OID, nowDecks,  idx, eDeckType.PVE);
			else
				ArdorServerCaller.Instance.C2S_EquipSummons(
					summonBannerList[selectedSummonIdx].summon.OID, nowDecks, idx, eDeckType.PVE);
			
			summonBannerList[selectedSummonIdx].selected.gameObject.SetActive(false);
			ClearCompareSetting();
			selectedSummonIdx = -1;
		}
		else
		{
			// Without a selection, tapping a filled slot unequips it, unless it holds the last
			// summon in the main deck.
			if(summonDecks[idx].summon != null)
			{
				if(ZenriMexMgr.MyUser.MainDeck.GetSummmonCount() == 1)
				{
					TownMgr.popup.SingleForm("팀에서 마지막 남은 호문클루스는 해제할 수 없습니다.", "확인");
					return;
				}

				ArdorServerCaller.Instance.C2S_UnEquipSummons(summonDecks[idx].summon.OID, nowDecks, idx, eDeckType.PVE);
			}
		}
	}
	
	bool CheckSameSummonInDeck()
	{
		// Matches on KindID rather than OID, so two copies of one kind count as the same.
		int kind = summonBannerList[selectedSummonIdx].summon.KindID;
		for(int i = 0; i < 5; ++i)
		{
			if(summonDecks[i].summon != null && kind == summonDecks[i].summon.KindID)
				return true;
		}
		
		return false;
	}
	
	//Sell
	public void OnClickSellSummon()
	{
		// Sells the icon at selectedSummonIdx, then closes the detail view, which also resets the
		// selection.
		ArdorServerCaller.Instance.C2S_SellSummons(summonIconList[selectedSummonIdx].summon.OID);
		OnClickCancelSummonDetail();
	}
	
	//Cancel
	public void OnClickCancelSummonDetail()
	{
		summonDetail.SetActive(false);
		selectedSummonIdx = -1;
	}
	
	public void OnClickSummonDeckSwapBtn()
	{
		byte deckId = nowDecks;
		deckId++;
		if(deckId == 4)
			deckId = 0;

		ClearCompareSetting();
	}
	
	public void OnClickSummonSort()
	{
		// Cycles 0 through 4 and back to 0; setting the flag makes the next Update re-sort and
		// redraw.
		sortState++;
		if(sortState > 4)
			sortState = 0;
		
		GlobalData.Instance.bUpdateSummon = true;
	}

	void SetSummonSort(ref List<Summons> list)
	{
		// Each case sorts descending on its main key, then on fallbacks. Rank order uses Rank,
		// KindID, Level; level order uses Level, Rank, KindID; the rest use cost, ATK or DEF, then
		// KindID and Level. A final check returns -1, putting x first, when x is equipped and y is
		// not.
		switch(sortState)
		{
		case 0:
			sortLabel.text = "랭킹순";
			list.Sort((x, y) =>
              {
				int t = y.Rank.CompareTo(x.Rank);
				if( t != 0 )
					return t;
				
				t = y.KindID.CompareTo(x.KindID);
				if( t != 0 )
					return t;
				
				t = y.Level.CompareTo(x.Level);
				if( t != 0 )
					return t;
				
				if( !y.bEquiped && x.bEquiped )
					return -1;
				
				return 0;
			});
			break;
			
		case 1:
			sortLabel.text = "레벨순";
			list.Sort((x, y) =>
              {
				int t = y.Level.CompareTo(x.Level);
				if (t != 0)
					return t;
				
				t = y.Rank.CompareTo(x.Rank);
				if( t != 0 )
					return t;
				
				t = y.KindID.CompareTo(x.KindID);
				if (t != 0)
					return t;
				
				if( !y.bEquiped && x.bEquiped )
					return -1;
				
				return 0;
			});
			break;

		case 2:
			sortLabel.text = "Cost순";
			list.Sort((x, y) =>
              {
				// Cost is not read from Summons here; it comes from each kind's proto entry.
				SummonsProtoInfo infoX = SummonsProto.GetSummonsInfo(x.KindID);
				SummonsProtoInfo infoY = SummonsProto.GetSummonsInfo(y.KindID);

				int t = infoY.Cost.CompareTo(infoX.Cost);
				if (t != 0)
					return t;
				
				t = y.KindID.CompareTo(x.KindID);
				if( t != 0 )
					return t;
				
				t = y.Level.CompareTo(x.Level);
				if (t != 0)
					return t;
				
				if( !y.bEquiped && x.bEquiped )
					return -1;
					
				return 0;
			});
			break;

		case 3:
			sortLabel.text = "공격순";
			list.Sort((x, y) =>
              {
				int t = y.ATK.CompareTo(x.ATK);
				if (t != 0)
					return t;
				
				t = y.KindID.CompareTo(x.KindID);
				if( t != 0 )
					return t;
				
				t = y.Level.CompareTo(x.Level);
				if (t != 0)
					return t;
				
				if( !y.bEquiped && x.bEquiped )
					return -1;
				
				return 0;
			});
			break;


		case 4:
			sortLabel.text = "방어순";
			list.Sort((x, y) =>
              {
				int t = y.DEF.CompareTo(x.DEF);
				if (t != 0)
					return t;
				
				t = y.KindID.CompareTo(x.KindID);
				if( t != 0 )
					return t;
				
				t = y.Level.CompareTo(x.Level);
				if (t != 0)
					return t;
				
				if( !y.bEquiped && x.bEquiped )
					return -1;
				
				return 0;
			});
			break;
		}
	}
}
