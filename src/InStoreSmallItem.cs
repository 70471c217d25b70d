/*
 * Displays one store entry and forwards taps on it. Init finds the store container if none is set
 * and resets every label, icon and group to empty or hidden. SetBuyItem then loads the in-app
 * table row for a code, picks the icon from the item group, shows the icon for the price currency
 * and writes the price, allowing for a shop sale event or for inventory-expansion scaling.
 * OnDrawFunc later calls back with the entry type and code, or with the PID for VC entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ProtoData;
using UnityEngine;
using ZenriMex;

public class InStoreSmallItem : MonoBehaviour
{
	[HideInInspector]
	public Container_Store m_storeMgr;
	public int m_Code;
	public string m_PID;

	/// <summary>
	/// Decides the callback OnDrawFunc uses: VC entries go to m_VCFunc with m_PID, and all others
	/// go to m_BuyFunc with m_Code.
	/// </summary>
	public enum eStoreItem
	{
		InApp = 0, 
		VC, 
		CPI,
	}
	public eStoreItem m_eItem;
	
	[Serializable]
	public struct SaleGroup
	{
		public GameObject m_Parent;
		public UILabel m_Sale;
	}
	public SaleGroup m_saleGroup;

	[Serializable]
	public struct BounsGroup
	{
		public GameObject m_Parent;
		public UILabel m_Bonus;
	}
	public BounsGroup m_bonusGroup;

	public UILabel m_TitleTxt;
	public UISprite m_InfoIcon;

	public UILabel m_PriceTxt;
	public UILabel m_PriceInAppTxt;
	public UISprite m_PriceCashIcon;
	public UISprite m_PriceGoldIcon;
	public UISprite[] m_CashIcons;

	public GameObject m_CPIGroup;
	public UILabel m_CPIText;

	public ProtoData.INAPTableProto.InApprotoInfo m_InAppInfo;
	public ProtoData.VCProto.VCProtoInfo m_VCInfo;

	/// <summary>
	/// Reused text buffer, emptied with Remove(0, Length) before each use.
	/// </summary>
	StringBuilder m_txt = new StringBuilder();

	private Action<eStoreItem, int> m_BuyFunc;
	private Action<eStoreItem, string> m_VCFunc;

	void Init()
	{
		// Takes the Container_Store on the top UI stack entry only when no store manager is set.
		if (m_storeMgr == null && UIStateMachine.StaticUIMachine != null)
		{
			m_storeMgr = UIStateMachine.StackPeek().GetComponent<Container_Store>();
		}

		NGUITools.SetActive(m_saleGroup.m_Parent, false);
		m_saleGroup.m_Sale.text = string.Empty;

		m_TitleTxt.text = string.Empty;
		m_InfoIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();

		NGUITools.SetActive(m_InfoIcon.gameObject, false);
		for (byte i = 0; i < m_CashIcons.Length; i++)
		{
			NGUITools.SetActive(m_CashIcons[i].gameObject, false);
		}

		m_PriceCashIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
		m_PriceGoldIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
		NGUITools.SetActive(m_PriceCashIcon.gameObject, false);
		NGUITools.SetActive(m_PriceGoldIcon.gameObject, false);
		m_PriceTxt.text = string.Empty;
		m_PriceInAppTxt.text = string.Empty;
		NGUITools.SetActive(m_PriceTxt.gameObject, false);
		NGUITools.SetActive(m_PriceInAppTxt.gameObject, false);

		m_CPIText.text = string.Empty;
		NGUITools.SetActive(m_CPIGroup, false);

		// The bonus group is optional in the prefab, so it is reset only when present.
		if (m_bonusGroup.m_Parent != null)
		{
			NGUITools.SetActive(m_bonusGroup.m_Parent, false);
			m_bonusGroup.m_Bonus.text = string.Empty;
		}
	}

	public void SetBuyItem(int _Code, Action<eStoreItem, int> _buyFunc)
	{
		// Negative codes are ignored; the lookup converts the code with Convert.ToByte, which
		// throws OverflowException above 255.
		if (_Code < 0) return;
		Init();

		m_Code = _Code;
		m_eItem = eStoreItem.InApp;
		m_InAppInfo = ProtoData.INAPTableProto.GetInfo(Convert.ToByte(m_Code));
		m_VCInfo = null;
		m_BuyFunc = _buyFunc;

		// Replaces the item atlas set by Init, because the group icons below come from the store
		// atlas.
		m_InfoIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();

		m_TitleTxt.text = m_InAppInfo.m_CDName;
		NGUITools.SetActive(m_InfoIcon.gameObject, true);

		switch (m_InAppInfo.m_CDGroup)
		{
			case eCDGroup.Potion:
				m_InfoIcon.spriteName = "item_portion02";
				break;
			case eCDGroup.ResScroll:
				m_InfoIcon.spriteName = "Icon_RScroll01";
				break;
			case eCDGroup.PartyResSCroll:
				m_InfoIcon.spriteName = "Icon_RScroll02";
				break;
			case eCDGroup.Mana:
				m_InfoIcon.spriteName = "item_token";
				break;
			case eCDGroup.Ticket:
				m_InfoIcon.spriteName = "item_tickets";
				break;
			case eCDGroup.BuySummonInven:
				m_InfoIcon.spriteName = "Icon_AddInven01";
				break;
			case eCDGroup.BuyItemInven:
				m_InfoIcon.spriteName = "Icon_AddInven02";
				break;
			case eCDGroup.Crown2Gold:
				// Gold packs 23 to 31 pair onto five icons, e.g. 25 and 26 both use
				// Icon_GoldStore02.
				switch (m_InAppInfo.m_CDCode)
				{
					case 23: m_InfoIcon.spriteName = "Icon_GoldStore01"; break;
					case 24: m_InfoIcon.spriteName = "Icon_GoldStore01"; break;
					case 25: m_InfoIcon.spriteName = "Icon_GoldStore02"; break;
					case 26: m_InfoIcon.spriteName = "Icon_GoldStore02"; break;
					case 27: m_InfoIcon.spriteName = "Icon_GoldStore03"; break;
					case 28: m_InfoIcon.spriteName = "Icon_GoldStore03"; break;
					case 29: m_InfoIcon.spriteName = "Icon_GoldStore04"; break;
					case 30: m_InfoIcon.spriteName = "Icon_GoldStore04"; break;
					case 31: m_InfoIcon.spriteName = "Icon_GoldStore05"; break;
				}
				// The bonus line is the bonus amount followed by two localized UI strings.
				if (m_InAppInfo.m_CDVL_Bouns > 0 && m_bonusGroup.m_Parent != null)
				{
					m_txt.Remove(0, m_txt.Length);
					m_txt.AppendFormat("{0}{1} {2}", m_InAppInfo.m_CDVL_Bouns, LocalizeArdor.GetUIString("STORE_GOLD", "UI_ST"), LocalizeArdor.GetUIString("ADD_GIVE", "UI_ST"));
					m_bonusGroup.m_Bonus.text = m_txt.ToString();

					NGUITools.SetActive(m_bonusGroup.m_Parent, true);
				}
				break;
			default:
				m_InfoIcon.spriteName = string.Empty;
				break;
		}

		// Cash and Gold show their currency icon; FPoint shows the price without an icon.
		switch (m_InAppInfo.m_CDType)
		{
			case INAPTableProto.eCDType.Cash:
				NGUITools.SetActive(m_PriceCashIcon.gameObject, true);
				break;
			case INAPTableProto.eCDType.FPoint:
				break;
			case INAPTableProto.eCDType.Gold:
				NGUITools.SetActive(m_PriceGoldIcon.gameObject, true);
				break;
		}
		NGUITools.SetActive(m_PriceTxt.gameObject, true);

		User myUser = ZenriMexMgr.MyUser;

		EventList elist = myUser.evnetList;
		ZenriMex.EventInfo einfo;
		// Created up front because GetEventInfo takes it by ref; only the returned flag is used
		// here.
		einfo = new ZenriMex.EventInfo();

		m_txt.Remove(0, m_txt.Length);

		bool eventCheck = elist.GetEventInfo(eEventType.ShopSale, ref einfo);

		// The sale price is shown only while a ShopSale event is active, the sale price is above
		// 0, and the item is not an inventory expansion.
		if (eventCheck && m_InAppInfo.m_CDPay_Sale > 0 && m_InAppInfo.m_CDGroup != eCDGroup.BuySummonInven && m_InAppInfo.m_CDGroup != eCDGroup.BuyItemInven)
		{
			// In NGUI markup [FF0000] colours the text red and [s] strikes it through, so 1000 on
			// sale for 800 shows a red struck 1,000 followed by -> 800.
			m_txt.AppendFormat(@"[FF0000][s]{0}[/s][-] -> {1}", string.Format("{0:n0}", m_InAppInfo.m_CDPay), string.Format("{0:n0}", m_InAppInfo.m_CDPay_Sale));
			m_PriceTxt.text = m_txt.ToString();
		}
		else if (m_InAppInfo.m_CDGroup == eCDGroup.BuySummonInven)
		{
			// The price scales with the count returned for the cleared act, e.g. a base of 100
			// with a count of 3 shows 300.
			int nGoldPrice = m_InAppInfo.m_CDPay * myUser.SummonInven.GetInvenBuyCount(myUser.clearedAct.ClearActNo);
			m_PriceTxt.text = string.Format("{0:n0}", nGoldPrice);
		}
		else if (m_InAppInfo.m_CDGroup == eCDGroup.BuyItemInven)
		{
			int nGoldPrice = m_InAppInfo.m_CDPay * myUser.ItemInven.GetInvenBuyCount(myUser.clearedAct.ClearActNo);
			m_PriceTxt.text = string.Format("{0:n0}", nGoldPrice);
		}
		else
		{
			m_PriceTxt.text = string.Format("{0:n0}", m_InAppInfo.m_CDPay);
		}
	}

	/// <summary>
	/// Tap handler; does nothing when the matching callback is null.
	/// </summary>
	public void OnDrawFunc()
	{
		if (m_eItem == eStoreItem.VC)
		{
			if (m_VCFunc != null)
			{
				m_VCFunc(eStoreItem.VC, m_PID);
			}

			return;
		}

		if (m_BuyFunc != null)
		{
			m_BuyFunc(m_eItem, m_Code);
		}
	}

	public void SetItem(int _Code, Action<int> _drawFunc)
	{
	}
}
