/*
 * Shop popup that lists purchasable currency packages by tab. ShowWindow picks a setter for each
 * EnumCreditType. The crown setter loads m_VCInfo from the VC table once and reuses it, while the
 * gold, token and ticket setters clear m_InAppInfo and refill it from in-app table groups. Each
 * setter ends in a list builder that reuses pooled icons from loadedInAppIcons and adds grid
 * children only when the pool is shorter than the data. The cancellation button opens the policy
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class NHPopup_StoreCredit : NHGUIPopup<NHPopup_StoreCredit>
{
	public enum EnumCreditType								// 탭 종류
	{
		E_TYPE_CROWN,										// 크라운
		E_TYPE_GOLD,										// 골드
		E_TYPE_ETC_TOKEN,									// 마나토큰,주문서등(인덱스는 서버로부터 받음)
		E_TYPE_ETC_TICKET,									// 티켓(상개와 같은 스트링에서 처리 후 뿌림)
		/// <summary>
		/// ShowWindow has no case for E_TYPE_MAX, so passing it leaves the list and title
		/// unchanged.
		/// </summary>
		E_TYPE_MAX
	}
	public const string POPUP_NAME = "Popup_StoreCrown";

	#region Inspector fields

	public UILabel uiLabTitle;
	public UIScrollView uiScvIdentified;
	public UIGrid uiGridIdentified;
	public GameObject uiGoIconPrefab;

	public UIButton uiButtonCancellation;

	#endregion
	#region Override of MonoBehaviour

	/// <summary>
	/// Icon pool shared by both list builders; items are reused across tabs rather than destroyed.
	/// </summary>
	private List<NHGUIItem_StoreCreditList>			loadedInAppIcons	= new List<NHGUIItem_StoreCreditList>();
	private List<DataINAPTable>						m_InAppInfo			= new List<DataINAPTable>();
	private List<DataVC>							m_VCInfo			= new List<DataVC>();

	protected void Awake()
	{
		base.Awake();

		// 이벤트 핸들러 등록
		NHCommonUtils.SetEventHandler(NHCommonUtils.Safe(uiButtonCancellation).onClick, delegate() { NHHiveAPI.ShowPolicy(); });
	}

	void ShowWindow(EnumCreditType eTabType)
	{
		switch (eTabType)
		{
			case EnumCreditType.E_TYPE_CROWN:
				SetInAppCrwon();
				break;
			case EnumCreditType.E_TYPE_GOLD:
				SetInAppGold();
				break;
			case EnumCreditType.E_TYPE_ETC_TOKEN:
				SetInAppToken();
				break;
			case EnumCreditType.E_TYPE_ETC_TICKET:
				SetInAppTicket();
				break;
		}
	}

	private void SetInAppCrwon()
	{
		// Loaded only while the list is empty, so the crown data is read from the table once per
		// popup instance.
		if (m_VCInfo.Count == 0)
		{
			m_VCInfo = TableData<TableVC, DataVC>.Instance.GetTotalVC();

		}

		if( uiLabTitle != null )
		{
			uiLabTitle.text = TextLoader.Get( eCommon.SHOP_BUY_CROWNTITLE );
		}

		DataVCListSet();
	}

	private void SetInAppGold()
	{
		// 그라운드 구매와 공용되는게 있어 처리가 어려움.
		{
			m_InAppInfo.Clear();

			if( uiLabTitle != null )
			{
				uiLabTitle.text = TextLoader.Get( eCommon.SHOP_BUY_GOLDTITLE );
			}
			
			// Because the list was cleared just above, this branch runs every time the tab opens
			// and always rebuilds from the table.
			if( m_InAppInfo.Count == 0 )
			{
				
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.Crown2Gold );
			}

			DataINAPListSet();
		}
	}

	private void SetInAppToken()
	{
		// 그라운드 구매와 공용되는게 있어 처리가 어려움.
		{
			m_InAppInfo.Clear();

			if( uiLabTitle != null )
			{
				uiLabTitle.text = TextLoader.Get( eCommon.SHOP_BUY_TOKENTICKETTITLE );
			}
			
			// The five groups are appended in this order, and that order becomes the on-screen
			// order.
			if( m_InAppInfo.Count == 0 )
			{
				// 마나토큰
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.Mana );

				// 티켓
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.Ticket );

				// 소화 주문서
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.ResScroll );

				// 파티 소화 주문서
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.PartyResSCroll );

				// 포션
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.Potion );
			}

			DataINAPListSet();
		}
	}

	/// <summary>
	/// Loads the same five groups in the same order as the token tab; only the title text differs.
	/// </summary>
	private void SetInAppTicket()
	{
		// 그라운드 구매와 공용되는게 있어 처리가 어려움.
		{
			m_InAppInfo.Clear();

			if( uiLabTitle != null )
			{
				uiLabTitle.text = TextLoader.Get( eCommon.SHOP_BUY_TICKETTOKENTITLE );
			}
			
			if( m_InAppInfo.Count == 0 )
			{
				// 마나토큰
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.Mana );

				// 티켓
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.Ticket );

				// 소화 주문서
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.ResScroll );

				// 파티 소화 주문서
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.PartyResSCroll );

				// 포션
				DataINAPTableListSet( ref m_InAppInfo, ZenriMex.eCDGroup.Potion );
			}

			DataINAPListSet();
		}
	}
	#endregion
	#region  Comand Method

	private void DataVCListSet()
	{
		// Every pooled icon is hidden first, so icons past the new count stay hidden. For example,
		// after an 8-item tab, opening a 5-item tab leaves icons 5 to 7 hidden.
		loadedInAppIcons.ForEach(x => x.cachedGameObject.SetActive(false));

		NHGUIItem_StoreCreditList	item = null;

		for (int i = 0, max = m_VCInfo.Count; i < max; ++i)
		{
			if (loadedInAppIcons.Count <= i)
			{
				item = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoIconPrefab).GetComponent<NHGUIItem_StoreCreditList>();
				// New icons are named after the prefab with a zero-based index suffix, in the form
				// "prefabName_3".
				item.gameObject.name = string.Format("{0}_{1}", uiGoIconPrefab.name, i);
				loadedInAppIcons.Add(item);
			}
			else
			{
				item = loadedInAppIcons[i];
			}

			if (m_VCInfo.Count > i)
			{
				item.SetItemInfo(m_VCInfo[i]);
				item.ReflashState(true);
				item.cachedGameObject.SetActive(true);
			}
			else
			{
				item.cachedGameObject.SetActive(false);
			}
		}


		// The grid is laid out again after the activation changes, and the scroll view is reset to
		// its start position.
		uiGridIdentified.Reposition();
		uiScvIdentified.ResetPosition();
	}

	private void DataINAPListSet()
	{
		loadedInAppIcons.ForEach(x => x.cachedGameObject.SetActive(false));

		NHGUIItem_StoreCreditList	item = null;

		for (int i = 0, max = m_InAppInfo.Count; i < max; ++i)
		{
			if (loadedInAppIcons.Count <= i)
			{
				item = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoIconPrefab).GetComponent<NHGUIItem_StoreCreditList>();
				item.gameObject.name = string.Format("{0}_{1}", uiGoIconPrefab.name, i);
				loadedInAppIcons.Add(item);
			}
			else
			{
				item = loadedInAppIcons[i];
			}

			if (m_InAppInfo.Count > i)
			{
				item.SetItemInfo(m_InAppInfo[ i ]);
				item.ReflashState(true);
				item.cachedGameObject.SetActive(true);
			}
			else
			{
				item.cachedGameObject.SetActive(false);
			}
		}


		uiGridIdentified.Reposition();
		uiScvIdentified.ResetPosition();
	}

	/// <summary>
	/// Appends the group's entries in table order without clearing, so callers decide both the
	/// reset and the group order.
	/// </summary>
	private void DataINAPTableListSet( ref List<DataINAPTable> _list, ZenriMex.eCDGroup _cdDroup )
	{
		DataINAPTable[] infos = TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup( _cdDroup );
		for( int i=0, max = infos.Length; i<max; ++i )
		{
			_list.Add( infos[ i ] );
		}
	}
	#endregion
}
