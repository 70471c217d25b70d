/*
 * Collects summon icons picked for sale into a pooled grid, shows their total price and, once the
 * player confirms, sends a sell request to the server. AddSellItem goes through the static
 * instance stored in Awake to AddItem, which either reuses a hidden icon or instantiates one from
 * the prefab. Clicking a shown icon calls RemoveItem, which hides it and passes its summon to the
 * callback saved by the latest AddItem. OnPrice and OnSellFunc both gather the OIDs of icons that
 * hold a summon and ask the user object for the price. OnDisable clears and hides every icon, so
 * the next opening starts empty.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NHPopup_SummonSell : NHGUIPopup<NHPopup_SummonSell>
{
	public UILabel uiLabPrice;
	public UIButton uiBittonSell;

	public UIScrollView uiScvIdentified;
	public UIGrid uiGridIdentified;
	public GameObject uiGoPrefabs;
	/// <summary>
	/// Pool of icons: inactive entries are free slots for AddItem to reuse, so the list only grows.
	/// </summary>
	private List<NHGUIItem_SummonIconLong> m_uiSellIcon = new List<NHGUIItem_SummonIconLong>();
	/// <summary>
	/// Holds the callback from the most recent AddItem call; RemoveItem hands each removed summon
	/// to it.
	/// </summary>
	private Action<Summons> m_uiInvAddFunc;

	public UILabel uiLabEmpty;

	private static NHPopup_SummonSell m_instance;
	
	protected void Awake()
	{
		base.Awake();
		// AddSellItem returns without doing anything until this instance has been stored.
		m_instance = this;
		if(uiBittonSell != null)
		{
			EventDelegate.Set(uiBittonSell.onClick,()=>OnSellFunc());
		}
	}

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
		m_uiSellIcon.ForEach(x=>		{ x.SetSummonInfo(p=>{},eDeckType.None);x.cachedGameObject.SetActive(false); });
	}

	
	void ShowWindow()
	{
		uiLabPrice.text = string.Empty;
		OnPrice();
	}
	
	void RemoveItem(NHGUIItem_SummonIconLong item)
	{
		NHGUIItem_SummonIconLong target = null;
		// Only icons that still hold a summon can match, because cleared icons fail IsInstSummons;
		// the last match by OID is the one hidden.
		int index = m_uiSellIcon.FindLastIndex(x => x.IsInstSummons && x.GetSummons.OID == item.GetSummons.OID);

		if (index > -1)
		{
			if (m_uiInvAddFunc != null)
				m_uiInvAddFunc(item.GetSummons);

			target = m_uiSellIcon[index];
			target.SetSummonInfo(p => { },eDeckType.None );
			target.cachedGameObject.SetActive(false);
		}
		OnPrice();

		uiGridIdentified.Reposition();
		uiScvIdentified.ResetPosition();
	}
	
	void AddItem(NHGUIItem_SummonIconLong item, Action<Summons> InvAddfunc)
	{
		NHGUIItem_SummonIconLong target = null;
		// Reuses the first hidden icon: with three pooled icons where only the second is hidden,
		// index 1 is refilled and no new child is created.
		int index = m_uiSellIcon.FindIndex(x => x.cachedGameObject.activeSelf == false);

		if (index > -1)
		{
			target = m_uiSellIcon[index];
			target.SetSummonInfo(item.GetSummons, RemoveItem, eDeckType.None);
			target.ReflashState(true);
			target.cachedGameObject.SetActive(true);
		}
		else
		{
			target = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoPrefabs).GetComponent<NHGUIItem_SummonIconLong>();
			target.SetSummonInfo(item.GetSummons, RemoveItem, eDeckType.None);
			target.ReflashState(true);
			target.cachedGameObject.SetActive(true);
			m_uiSellIcon.Add(target);
		}
		OnPrice();


		uiGridIdentified.Reposition();
		uiScvIdentified.ResetPosition();
		m_uiInvAddFunc = InvAddfunc;
	}
	
	void OnSellFunc()
	{
		User _user = ArdorServer.MyUser;
		int price = 0;

		List<UInt64> _soids = new List<ulong>();
		m_uiSellIcon.ForEach(x =>{
			if (x.IsInstSummons)
				_soids.Add(x.GetSummons.OID);
		});

		if (_soids.Count == 0)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(new object[] { TextLoader.Get(eCommon.SUMMON_SELL_UNUSUALSUMMON) });
			return;
		}

		// The total comes back through the out parameter and is shown in the confirm dialog.
		_user.isEnableSummonSell(_soids.ToArray(), out price);
		
		NHGUIPopup<NHPopup_SellConfirm>.Show((reply) => {
			if(reply == PopupReply.Ok)
			{
				NHNet.Request("C2S_SellSummonAll", new object[] { _soids.ToArray() })
				.OnReceived((s2cPacket, parameters) =>
				{
					if (s2cPacket == S2CMethodPacketID._S2C_SellSummonAll)
					{
						OnOK();
						NHGlobalEvent.SetDirty(false);
						NHGUIPopup<NHPopup_SimpleMessage>.Show(new object[] { TextLoader.Get(eCommon.SUMMON_SELL_COMPLETE) });
						// Stop ends the wait on this request; any other packet returns Continue so
						// listening goes on.
						return NHNet.eWait.Stop;
					}
                    return NHNet.eWait.Continue;
				});
			}
		}, TextLoader.Get(eCommon.SUMMON_SELL_SELLDESC), TextLoader.Get(eCommon.SUMMON_SELL_SELLTITLE), price);

	}
	
	void OnPrice()
	{
		User _user = ArdorServer.MyUser;
		int price = 0;

		List<UInt64> _soids = new List<ulong>();
		m_uiSellIcon.ForEach(x =>{
			if (x.IsInstSummons)
				_soids.Add(x.GetSummons.OID);
		});

		uiLabEmpty.cachedGameObject.SetActive(_soids.Count == 0);
		if (_soids.Count == 0)
		{
			uiLabPrice.text = string.Empty;
			return;
		}

		_user.isEnableSummonSell(_soids.ToArray(), out price);

		// The n0 format adds group separators and drops decimals, so 12345 becomes "12,345" under
		// a culture that uses commas.
		uiLabPrice.text = string.Format( "{0:n0}",price);

	}
	public static void AddSellItem(NHGUIItem_SummonIconLong item, Action<Summons> InvAddfunc)
	{
		if (m_instance == null)
			return;
		m_instance.AddItem(item, InvAddfunc);
	}
}
