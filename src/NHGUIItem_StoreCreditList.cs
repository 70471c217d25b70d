/*
 * Renders one store credit row from either an in-app table entry or a DataVC entry, and runs its
 * purchase. Each SetItemInfo overload clears the other source, so ReflashState draws only one of
 * them, and ReflashState must run after SetItemInfo. The buy button starts DoPurchase as a
 * coroutine. In-app entries are checked against the user's cash, confirmed, then sent to the
 * server. DataVC entries are confirmed, then passed to the platform in-app purchase by product id.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class NHGUIItem_StoreCreditList : MonoBehaviour
{
	public GameObject uiGoEventMark;
	public GameObject uiGoAnchor;

	IconPackage m_uiIirc;

	//basic
	public UILabel uiLabelTitle;            //조각 : : 가넷 x14(보유:10)
	public UILabel uiLabBonus;
	public UILabel uiLabCount;
	public UILabel uiLabValue;
	public UIButton uiButtonDoit;           //구매하기

	//goods
	public GameObject goCash;
	public GameObject goGold;			

	GameObject m_thisGameObject;
	/// <summary>
	/// This is filled in Awake, so it returns null before Awake runs.
	/// </summary>
	public GameObject cachedGameObject
	{
		get
		{
			return m_thisGameObject;
		}
	}

	DataINAPTable m_uiInAppData;
	DataVC m_uiVCData;

	void Awake()
	{
		if (uiButtonDoit != null)
		{
			// DoPurchase runs inside a coroutine wrapper and stops it through cr.Stop in each
			// branch that handles data.
			NHCommonUtils.SetEventHandler(uiButtonDoit.onClick,
				NHCommonUtils.Subroutine( this, DoPurchase ).Start
			);
		}

		if( null == m_thisGameObject ) { m_thisGameObject = this.gameObject; }
	}

	//Store Credit에서 사용될데이터
	public void SetItemInfo( DataINAPTable _table )
	{
		m_uiInAppData = _table;
		m_uiVCData = null;
	}

	public void SetItemInfo( DataVC _table)
	{
		m_uiInAppData = null;
		m_uiVCData = _table;
	}

	public void ReflashState(bool _onlyBody = true)
	{
		// The icon package is loaded once and reused; a CD_GROUP not listed below leaves the icon
		// as it was.
		if (null == m_uiIirc)
		{
			m_uiIirc = IconPackage.Load(uiGoAnchor, string.Empty);
		}
		if (m_uiInAppData != null)
		{
			if( uiLabelTitle != null )
			{
				uiLabelTitle.text = TextLoader.Get( Files.InAP, m_uiInAppData.CD_CODE );
			}

			switch( m_uiInAppData.CD_GROUP )
			{
			case eCDGroup.Mana:
				m_uiIirc.SetIcon( IconPackage.eIconType.Store_Token, m_uiInAppData.CD_VL );
				break;
			case eCDGroup.Ticket:
				m_uiIirc.SetIcon( IconPackage.eIconType.Store_Ticket, m_uiInAppData.CD_VL );
				break;
			case eCDGroup.ResScroll:
				m_uiIirc.SetIcon( IconPackage.eIconType.Reward_StackItem, 1 );
				break;
			case eCDGroup.PartyResSCroll:
				m_uiIirc.SetIcon( IconPackage.eIconType.Reward_StackItem, 2 );
				break;
			case eCDGroup.Potion:
				m_uiIirc.SetIcon( IconPackage.eIconType.Reward_StackItem, 3 );
				break;
            case eCDGroup.Crown2Gold:
				m_uiIirc.SetIcon( IconPackage.eIconType.Store_Gold, m_uiInAppData.CD_VL );
                break;
			}
			

			if (uiGoEventMark != null)
			{
				uiGoEventMark.SetActive(false);
			}

			if( uiLabCount != null )
			{
				uiLabCount.text = string.Format( "{0:n0}", m_uiInAppData.CD_VL );
			}
			if( uiLabBonus != null )
			{
				uiLabBonus.text = string.Empty;
			}
			if( uiLabValue != null )
			{
				// Cash 구매만 할 수 있다.
				uiLabValue.text = string.Format( "{0:n0}", m_uiInAppData.CD_Pay );
			}

			// Both currency markers are hidden first, so that at most one is turned back on by
			// CD_TYPE below.
			if (goCash != null)
			{
				goCash.SetActive(false);
			}
			if (goGold != null)
			{
				goGold.SetActive(false);
			}

			switch (m_uiInAppData.CD_TYPE)
			{
			case DataINAPTable.eCDType.Cash:
				NGUITools.SetActive(goCash, true);
				break;
			case DataINAPTable.eCDType.Gold:
				NGUITools.SetActive(goGold, true);
				break;
			}
		}

		if (m_uiVCData != null)
		{
			if( uiLabelTitle != null )
			{
				uiLabelTitle.text = TextLoader.Get( eCommon.SHOP_BUY_CROWNITEMTITLE, m_uiVCData.VC);
			}
			
			m_uiIirc.SetIcon( IconPackage.eIconType.Store_Crown,m_uiVCData.VC );

			if (uiGoEventMark != null)
			{
				uiGoEventMark.SetActive(false);
			}

			if( uiLabCount != null )
			{
				// The count includes the bonus; for example, VC 100 with VC_BNC 20 shows 120.
				uiLabCount.text = string.Format( "{0:n0}", ( m_uiVCData.VC + m_uiVCData.VC_BNC ) );
			}
			if( uiLabBonus != null )
			{
				//(Bonus +n)
				uiLabBonus.text = m_uiVCData.VC_BNC != 0 ? NHCommonUtils.Fmt("Bonus +{0}", NHCommonUtils.ToStringCurrency(m_uiVCData.VC_BNC)) : string.Empty;
			}
			if( uiLabValue != null )
			{
				uiLabValue.text = GetVCString( m_uiVCData );
			}

			if (goCash != null)
			{
				goCash.SetActive(false);
			}
			if (goGold != null)
			{
				goGold.SetActive(false);
			}
		}
	}

	private void OnClickIcon()
	{
	}
	
	string GetVCString( DataVC vc )
	{
		string strVCText = string.Empty;
		string curString = string.Empty;
		
		VCInfo info = VCMgr.Instance.GetInfo( vc.purchase_pid );
		if( info != null )
		{
			float price = info.m_Price;
			
			// Whole prices use N0 and other prices use N2; with comma grouping, 1000 gives 1,000
			// and 4.99 gives 4.99.
			if(( price - Mathf.FloorToInt(price) ) == 0 )
				strVCText = price.ToString("N0");
			else
				strVCText = price.ToString("N2");	
			
			if(info.m_CurrencyCode == "KR" || info.m_CurrencyCode == "KRW" )
			{
				// For KR or KRW, a tenth is added and grouping is dropped: 1000 becomes 1100,
				// returned as KRW1100 because the code is put in front without a space. With no
				// VCInfo, both parts are empty.
				float tax = price / 10.0f;
				price += tax;
				
				strVCText = string.Format( "{0:F0}", price );
			}
			
			curString = info.m_CurrencyCode;
		}
		
		return NHCommonUtils.Fmt("{0}{1}", curString, strVCText);
	}

	IEnumerator DoPurchase( NHCoroutine cr)
	{
		if (m_uiInAppData != null)
		{
			User user = ArdorServer.MyUser;

			// Too little cash shows a shortage message and ends without asking the user.
			if (m_uiInAppData.CD_Pay > user.Cash)
			{
				yield return NHGUIPopup<NHPopup_SimpleMessage>.ShowModal(TextLoader.Get(eCommon.GLOBAL_CASHSHORTAGE));
				cr.Stop();
				yield break;
			}
			// The flag is set only by the OK callback, so cancelling the dialog skips the request.
			bool continuePurchase = false;
			yield return NHGUIPopup<NHPopup_YesNo>.Action
				.ShowModal(NHCommonUtils.Fmt(TextLoader.Get(eCommon.SHOP_BUYPOPUP_ASKDESC), TextLoader.Get( Files.InAP, m_uiInAppData.CD_CODE )),
				           TextLoader.Get(eCommon.SHOP_BUYPOPUP_ASKTITLE),
				           TextLoader.Get(eCommon.SHOP_BUYPOPUP_ASKBUTTON),
				           TextLoader.Get(eCommon.SHOP_BUYPOPUP_CANCLEBUTTON))
				.OnOK(() =>
				      {
					      continuePurchase = true;
				      }).YieldObject;
			
			if (continuePurchase)
			{
				// Only a response with ErrorCode.None marks the global event dirty.
				yield return NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_BuyStackItem>("C2S_BuyStackItem", m_uiInAppData.cdCode)
					.Invoke((parameters, errCode) =>
				{
					if (errCode == ErrorCode.None)
					{
						NHGlobalEvent.SetDirty(true);
					}
				});
			}

			// Ending here keeps the DataVC branch from also running.
			cr.Stop();
			yield break;
		}

		if (m_uiVCData != null)
		{
			bool continuePurchase = false;
			yield return NHGUIPopup<NHPopup_YesNo>.Action
				.ShowModal(NHCommonUtils.Fmt(TextLoader.Get(eCommon.SHOP_BUYPOPUP_ASKDESC), TextLoader.Get( eCommon.SHOP_BUY_CROWNITEMTITLE, m_uiVCData.VC )),
				TextLoader.Get(eCommon.SHOP_BUYPOPUP_ASKTITLE),
				TextLoader.Get(eCommon.SHOP_BUYPOPUP_ASKBUTTON),
				TextLoader.Get(eCommon.SHOP_BUYPOPUP_CANCLEBUTTON))
				.OnOK(() =>
				{
					continuePurchase = true;
				}).YieldObject;
			
			if (continuePurchase)
			{
				// This path sends no server request; the purchase goes to NHHiveAPI with
				// purchase_pid.
				NHHiveAPI.Inapp.Purchase( m_uiVCData.purchase_pid );
			}
			
			cr.Stop();
			yield break;
		}
	}
}
