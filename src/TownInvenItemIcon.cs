/*
 * Fills one general inventory cell from an Item and can mark whether the main character may equip
 * it. ItemIconSet runs Init to clear the widgets and build six star clones once. It then picks an
 * atlas by item type and writes level, stars, option text and set-item background. Finally it
 * calls EquipFunc for the equip on/off markers and restarts TickCounter, which updates the
 * remaining-days label every second. ItemIconUpdate applies ItemEquipCheck slot by slot and shows
 * the first refusal text on a given icon's mask.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;
using UnityEngine;

public class TownInvenItemIcon : MonoBehaviour {
	public Item item;
	public UISprite Icon, Info, select, putOn, mask;
	public UILabel maskText, optionText;
	public UILabel m_Lv, m_Tier;

	private UIDragScrollView dragItem;
	private UIScrollView scrollView;
	private bool bDown = false;
	private bool bScroll = false;
	public TownInven.VoidClickFunc clickFunc;
	public TownInven.VoidClickFuncParam clickFuncParam;
	
	public int idx = -1;
	
	public UISprite[] StarIcons;
	/// <summary>
	/// Runtime copies of StarIcons[0] that ItemIconSet positions; the serialized StarIcons stay
	/// hidden.
	/// </summary>
	private List<UISprite> m_StarIcons = new List<UISprite>(); 

	/// <summary>
	/// Each on/off array is indexed 0 for "not equipped" and 1 for "equipped" by EquipFunc, so a
	/// non-empty array needs two entries.
	/// </summary>
	public UIWidget[] m_SenarioOnOff;
	public UIWidget[] m_ArenaOnOff;
	public UIWidget[] m_EquipOnOff;
	private StringBuilder m_OptionTxt = new StringBuilder();

	public UISprite[] m_BgGroup;
	public GameObject m_newMark;
	public GameObject m_LimitMark;
	private UISprite m_LimitSprite;
	public UILabel m_TickCount;
	private StringBuilder m_txt = new StringBuilder();
	private int m_DayCount = 0;

	private void OnEnable() {
		StopCoroutine("TickCounter");
		StartCoroutine("TickCounter");
	}
	private void Start()
	{
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if (dragItem != null)
		{
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
		}
	}

	// Update is called once per frame
	void Update () {
		if (scrollView == null)
			return;

		if (bDown)
		{
			if (scrollView.currentMomentum != Vector3.zero)
			{
				bScroll = true;
			}
		}
	}

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			bDown = true;
		}
		else if (!isDown)
		{
			bDown = false;
			if (bScroll)
			{
				bScroll = false;
				return;
			}
		}
	}

	void OnClick()
	{
		// clickFunc wins when both callbacks are set; clickFuncParam receives this cell instead of
		// idx.
		if (clickFunc != null)
			clickFunc(idx);
		else if(clickFuncParam != null)
			clickFuncParam(this);
	}
	

	public void Init(int idx) {
		this.idx = idx;
		item = null;		
		Icon.atlas = null;
		if(optionText != null) {
			optionText.text = string.Empty;
		}
		if (Info != null)
		{
			Info.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
			Info.spriteName = "bg_itemListState";

			Info.gameObject.SetActive(false);
			if (!string.IsNullOrEmpty(string.Empty))
			{
				Info.gameObject.SetActive(false);
				if(optionText != null) {
					optionText.text = string.Empty;
				}
			}
		}

		for(byte i = 0; i < StarIcons.Length; ++i) {
			NGUITools.SetActive(StarIcons[i].gameObject, false);
		}
		// Clones are made only while the list is empty, so repeated Init calls reuse the same six
		// children.
		if((StarIcons.Length > 0) && ( 0 == m_StarIcons.Count)) {
			for(byte i = 0; i < 6; ++i) {
				m_StarIcons.Add(NGUITools.AddChild(gameObject, StarIcons[0].gameObject).GetComponent<UISprite>());
			}
		}
		for(byte i = 0; i < m_StarIcons.Count; ++i) {
			NGUITools.SetActive(m_StarIcons[i].gameObject, false);
		}

		if (select != null)
			select.gameObject.SetActive(false);
		if (putOn != null)
			putOn.gameObject.SetActive(false);

		if(m_SenarioOnOff != null) {
			for(byte i = 0; i < m_SenarioOnOff.Length; ++i) {
				NGUITools.SetActive(m_SenarioOnOff[i].gameObject, false);
			}
		}

		if(m_ArenaOnOff != null) {
			for(byte i = 0; i < m_ArenaOnOff.Length; ++i) {
				NGUITools.SetActive(m_ArenaOnOff[i].gameObject, false);
			}
		}
		if(m_EquipOnOff != null) {
			for(byte i = 0; i < m_EquipOnOff.Length; ++i) {
				NGUITools.SetActive(m_EquipOnOff[i].gameObject, false);
			}
		}

		if (m_newMark != null) {
			NGUITools.SetActive(m_newMark, false);			
		}

		if(m_LimitMark != null) {
			if(m_LimitSprite == null) {
				m_LimitSprite = m_LimitMark.GetComponent<UISprite>();
				m_LimitSprite.atlas = SingletonDontD<UIDataMgr>.Instance.GetCostumeAtlas(16);
			}
			NGUITools.SetActive(m_LimitMark, false);
		}
		if(mask != null)
			NGUITools.SetActive(mask.gameObject, false);
		if(m_TickCount != null) {
			m_TickCount.text = string.Empty;
		}
		if(m_Lv != null) {
			m_Lv.text = string.Empty;
		}
		if(m_Tier != null) {
			m_Tier.text = string.Empty;
		}

		// With several backgrounds only the first stays enabled; a single background keeps its
		// current state.
		if(m_BgGroup.Length > 1) {
			for(byte i = 0; i < m_BgGroup.Length; ++i) {
				m_BgGroup[i].enabled = false;
			}
			m_BgGroup[0].enabled = true;
		}

	}

	void EquipFunc()
	{
		// Returning here leaves every on/off marker hidden, as Init set them.
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		if (item == null)
			return;

		User user = ZenriMexMgr.MyUser;
		// Convert.ToByte(bool) gives 0 or 1, which is used directly as the on/off array index.
		byte eqValue_Senario = System.Convert.ToByte(item.EquipedChaOID != 0);
		byte eqValue_PVP = System.Convert.ToByte(item.PVPEquipedChaOID != 0);

		if( m_SenarioOnOff != null && m_SenarioOnOff.Length > 0)
		{
			NGUITools.SetActive(m_SenarioOnOff[eqValue_Senario].gameObject, true);
		}

		if( m_ArenaOnOff != null && m_ArenaOnOff.Length > 0)
		{
			NGUITools.SetActive(m_ArenaOnOff[eqValue_PVP].gameObject, true);
		}

		if( m_EquipOnOff != null && m_EquipOnOff.Length > 0)
		{
			// Equipped in the scenario deck only: scenario marker [1], arena marker [0], combined
			// marker [1].
			NGUITools.SetActive(m_EquipOnOff[System.Convert.ToByte(eqValue_Senario > 0 || eqValue_PVP > 0)].gameObject, true);
		}
	}

	public void ItemIconSet(Item item, int idx = -1, string defaultT = "")
	{
        if (item != null)
		{
			Init(idx);

			this.idx = idx;
			this.item = item;
            ItemProtoInfo info = ItemProto.GetItemInfo(item.KindID);
            if (info == null)
                return;

            // Costume types use the numbered costume atlas from the icon name; the other branches
            // use fixed atlases, with the item atlas as fallback.
            if (item.ItemType == eItemType.Costume_Wizard || item.ItemType == eItemType.Costume_Fighter || item.ItemType == eItemType.Costume_Archer) 
			{
				string[] name = info.m_IconName.Split('_');
				int atlasNo = System.Convert.ToInt32(name[3]);
				Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetCostumeAtlas(atlasNo);
			}
            else if (item.ItemType == eItemType.Quest)
            {
                Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetQuestAtlas();
            }
            else if (item.ItemType == eItemType.SkillOrb)
            {
                Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetLimitStoreAtlas();
            }
            else if (item.ItemType == eItemType.MercuryStack)
            {
                Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetMercuryAtlas();
            }
            else
            {
                Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
            }
			

            Icon.spriteName = info.m_IconName;

			if(m_Lv != null) {
				m_Lv.text = "Lv." + info.m_ItemLv;
			}


			if(m_StarIcons.Count > 0)
			{
				// Position uses the grade capped at 6, matching the six clones: grade 7 gives posX
				// = -48 + 8 = -40 and stars from -40 to 40.
				byte lv = (info.m_Grade < 7) ? info.m_Grade : System.Convert.ToByte(6);
				float posX = lv % 2 == 0 ?
							lv / 2 * -16 + 8 :
							lv / 2 * -16;

				for (byte i = 0; i < m_StarIcons.Count; i++) 
				{
					NGUITools.SetActive(m_StarIcons[i].gameObject, false);
					if (i < info.m_Grade)
					{
						if(info.m_Grade >= 7)
						{
							m_StarIcons[i].spriteName = "icon_star_summon2";
						}
						else
						{
							m_StarIcons[i].spriteName = "icon_star_summon";
						}

						NGUITools.SetActive(m_StarIcons[i].gameObject, true);
						m_StarIcons[i].transform.localPosition = new Vector3(posX + (i * 16), StarIcons[0].transform.localPosition.y, 0);
					}
				}

			}

			if (Info != null)
			{
				Info.gameObject.SetActive(true);
			}

			if (optionText != null)
			{
				m_OptionTxt.Remove(0, m_OptionTxt.Length);
				switch (item.optionType)
				{
					case eItemOption.ATK:
						m_OptionTxt.AppendFormat("{0} + {1}", LocalizeArdor.GetUIString("ATK", "UI_ST"), item.AtkValue);
						break;
					case eItemOption.DEF:
						m_OptionTxt.AppendFormat("{0} + {1}", LocalizeArdor.GetUIString("DEF", "UI_ST"), item.DefValue);
						break;
					case eItemOption.HP:
						m_OptionTxt.AppendFormat("{0} + {1}", LocalizeArdor.GetUIString("HP", "UI_ST"), item.HpValue);
						break;
					case eItemOption.LUC:
						m_OptionTxt.AppendFormat("{0} + {1}", LocalizeArdor.GetUIString("LUC", "UI_ST"), item.LucValue);
						break;
					default:
						m_OptionTxt.Append(string.Empty);
						break;
				}

				optionText.text = m_OptionTxt.ToString();
			}

			if (select != null)
				select.gameObject.SetActive(false);
			if (putOn != null)
				putOn.gameObject.SetActive(false);


			if (m_BgGroup.Length > 0)
			{
				for (byte idx2 = 0; idx2 < m_BgGroup.Length; ++idx2)
				{
					m_BgGroup[0].enabled = false;
				}

				// Set items get the second background, or a green tint when only one exists; other
				// items get the first background, or white.
				if (item.SetItemID > 0)
				{
					if (m_BgGroup.Length == 1)
					{
						m_BgGroup[0].enabled = true;
						m_BgGroup[0].color = new Color(0.42745098f, 1.0f, 0.09411765f, 1f);
					}
					else
					{
						m_BgGroup[1].enabled = true;
					}
				}
				else
				{
					if (m_BgGroup.Length == 1)
					{
						m_BgGroup[0].enabled = true;
						m_BgGroup[0].color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						m_BgGroup[0].enabled = true;
					}
				}
			}
		}
		else {
			Init(idx);
		}
		// Runs for null items too, where it returns right away and leaves the markers hidden.
		EquipFunc();

		if(gameObject.activeSelf) {
			StopCoroutine("TickCounter");
			StartCoroutine("TickCounter");
		}
	}

	public void NewMarkUpdate() {
		if (m_newMark != null) {
			NGUITools.SetActive(m_newMark, false);
		}
		if (item == null)
			return;

		if (m_newMark != null) {
			NGUITools.SetActive(m_newMark, NewmarkMgr.isNewItem(item.OID));
		}
	}

	IEnumerator TickCounter() {
		m_DayCount = 0;		

		if(m_TickCount != null) {
			m_TickCount.text = string.Empty;
		}
		else {
			yield break;
		}		
		while(true) {
			if(item == null) {
				yield return new WaitForSeconds(1f);
			}

			if(item != null) {
				m_DayCount = item.expireRemainDays;
			}

			if(m_DayCount > 0) {
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat("{0}{1}", m_DayCount, LocalizeArdor.GetUIString("TIME_DAY_UNIT_FULL", "UI_ST"));
			}
			else {
				if(m_LimitMark != null) {
					NGUITools.SetActive(m_LimitMark, false);
				}
				if(m_TickCount != null) {
					m_TickCount.text = string.Empty;
				}
				yield break;
			}

			if(m_LimitMark != null) {
				NGUITools.SetActive(m_LimitMark, true);
			}
			if(m_TickCount != null) {
				m_TickCount.text = m_txt.ToString();
			}
			yield return new WaitForSeconds(1f);			
		}
	}

	/// <summary>
	/// Works on the passed icon rather than this one. It hides the mask, then for slots 0 to 6
	/// checks only the slots the user cannot fill under the PVE deck. The first non-empty message
	/// from ItemEquipCheck shows the mask with that text and stops the loop.
	/// </summary>
	void ItemIconUpdate(TownInvenItemIcon _icon)
	{
		User user = ZenriMexMgr.MyUser;
		Character character = ZenriMexMgr.MyUser.MainCharacter;

		NGUITools.SetActive(_icon.mask.gameObject, false);

		if (_icon.item == null)
			return;

		Item item = _icon.item as Item;
		//========================================
		// 장착 가능 마스크
		for (byte i = 0; i < 7; i++)
		{
			if (user.IsEnableItemEquip(item.OID, character.OID, i, eDeckType.PVE))
				continue;

			string errorMsg = ItemEquipCheck(item, i);
			if (!string.IsNullOrEmpty(errorMsg))
			{
				NGUITools.SetActive(_icon.mask.gameObject, true);
				_icon.maskText.text = errorMsg;
				break;
			}
		}
	}

    /// <summary>
    /// Returns a refusal text for this item in the given slot, or an empty string when nothing
    /// refuses it. It checks the job for weapon, armor and sub-weapon types, the level for slot 6
    /// and up, and slot availability for accessories.
    /// </summary>
    private string ItemEquipCheck(Item item, byte slotNm)
    {
        // m_txt is shared with TickCounter; each user clears it and copies ToString before
        // yielding or returning.
        if (m_txt == null)
            m_txt = new StringBuilder();

        m_txt.Remove(0, m_txt.Length);
		User user = ZenriMexMgr.MyUser;
		Character character = user.MainCharacter;

		eCharacterrEquipSlot cSlotNm = (eCharacterrEquipSlot)slotNm;
		switch (cSlotNm)
		{
			case eCharacterrEquipSlot.Weapon:
				switch (item.ItemType)
				{
					case eItemType.Sword:
						if (character.KindID != eCharacterKind.Fighter)
						{
							// A Sword on a Wizard with EquipLevel 30 yields "<fighter job
							// text>\n-Lv.30-".
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
					case eItemType.Staff:
						if (character.KindID != eCharacterKind.Wizard)
						{
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
					case eItemType.Bow:
						if (character.KindID != eCharacterKind.Archer)
						{
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
				}
				break;
			case eCharacterrEquipSlot.Armor:
				switch (item.ItemType)
				{
					case eItemType.Armor:
						if (character.KindID != eCharacterKind.Fighter)
						{
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
					case eItemType.Robe:
						if (character.KindID != eCharacterKind.Wizard)
						{
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
					case eItemType.LeatherArmor:
						if (character.KindID != eCharacterKind.Archer)
						{
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
				}
				break;

			case eCharacterrEquipSlot.SubWeapon:
				switch (item.ItemType)
				{
					case eItemType.Shield:
						if (character.KindID != eCharacterKind.Fighter)
						{
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
					case eItemType.MagicNote:
						if (character.KindID != eCharacterKind.Wizard)
						{
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
					case eItemType.Quiver:
						if (character.KindID != eCharacterKind.Archer)
						{
							m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
							return m_txt.ToString();
						}
						break;
				}
				break;
		}

		// Within the 0 to 6 range from ItemIconUpdate, only slot 6 reaches this level check.
		if (slotNm >= 6 && item.EquipLevel > user.Level)
		{
			m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("NOT_EQUIP_INFO_0", "UI_ST"), item.EquipLevel);
			return m_txt.ToString();
		}

		// 목걸이, 링, 어링
		if ((item.ItemType == eItemType.Ring || item.ItemType == eItemType.Erring || item.ItemType == eItemType.Necklace))
		{
			eCharacterrEquipSlot slotT = eCharacterrEquipSlot.End;
			switch (item.ItemType)
			{
				case eItemType.Ring:
					slotT = eCharacterrEquipSlot.Ring;
					break;
				case eItemType.Erring:
					slotT = eCharacterrEquipSlot.Erring;
					break;
				case eItemType.Necklace:
					slotT = eCharacterrEquipSlot.Necklace;
					break;
			}

			// Accessories are checked against their own slot type, whatever slotNm was passed.
			bool enableT = character.IsEnableEquipItem(item, (byte)slotT, eDeckType.PVE);
			if (!enableT)
			{
                // An accessory already on this character is not reported as blocked.
                if (character.OID == item.EquipedChaOID)
                    return string.Empty;
                else
				    return LocalizeArdor.GetUIString("NOT_EQUIP_INFO_5", "UI_ST").Replace("\\n", "\n");
			}
		}

        return string.Empty;
	}
}
