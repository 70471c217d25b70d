/*
 * Shows the buy-slots entry for either the summon or the item inventory, chosen by uieInvMode.
 * While enabled, it registers ReflashState with NHGlobalEvent and refreshes itself at once. The
 * refresh hides the entry at 150 owned slots, otherwise shows the slot text, the price (in red
 * when cash is short) and a cash icon. A buy checks cash against the last computed price, sends
 * C2S_BuyStackItem, and on the reply shows a success popup and marks the global event dirty.
 */
using System;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_InvenPlus : MonoBehaviour
{
	public enum InvenMode { SummonInv, ItemInv }
	public InvenMode uieInvMode;

	public UILabel uiLabCount;
	public UILabel uiLabPrice;
	public GameObject uiGoAnchor;
	
	private IconPackage m_uiPricePackage;
    public UIButton uiButtonBuy;

	private int price;

	void Awake()
	{
		if (uiButtonBuy != null)
        {
            EventDelegate.Set(uiButtonBuy.onClick, () => { OnInvenSlotBuy(); });
        }
	}

	void OnEnable()
	{
		NHGlobalEvent.Add(ReflashState);
		ReflashState(true);
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	void ReflashState(bool _onlyBody)
	{
		var user = ArdorServer.MyUser;
		int curInvenCount = 0;
		DataINAPTable remotePay = null;

		switch (uieInvMode)
		{
			case InvenMode.SummonInv:
				curInvenCount = user.SummonInven.InvenCnt;
				// Only the first entry of the mode's in-app group is used for the per-purchase
				// cost.
				remotePay = TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(eCDGroup.BuySummonInven)[0];
				break;
			case InvenMode.ItemInv:
				curInvenCount = user.ItemInven.invenCount;
				remotePay = TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(eCDGroup.BuyItemInven)[0];
				break;
		}

		// Reaching 150 slots deactivates this entry's own GameObject, which also runs OnDisable
		// and unregisters the refresh.
		if (150 <= curInvenCount)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);

		if (null != uiLabCount)
		{
			uiLabCount.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHARACTER_INVENTORY_BUYSLOT), 5);
		}

		if (null != uiLabPrice)
		{
			// The price scales with the buy count for the cleared act: CD_Pay 100 with a count of
			// 3 gives 300. It is computed only when uiLabPrice is assigned.
			price = uieInvMode == InvenMode.SummonInv ?
				remotePay.CD_Pay * user.SummonInven.GetInvenBuyCount(user.clearedAct.ClearActNo) :
				remotePay.CD_Pay * user.ItemInven.GetInvenBuyCount(user.clearedAct.ClearActNo);
			uiLabPrice.text = user.Cash < price ?
				NHCommonUtils.Fmt("[FF0000]{0}[-]", string.Format("{0:n0}", price)) :
				string.Format("{0:n0}", price);
		}

		// The price icon is attached once, on the first refresh, and reused after that.
		if (null == m_uiPricePackage)
		{
			m_uiPricePackage = NHCommonUtils.AttachIconPackage(uiGoAnchor, "price");
		}
		m_uiPricePackage.SetIcon(IconPackage.eIconType.Reward_Cash, 0);
	}

	void OnInvenSlotBuy()
	{
		User user = ArdorServer.MyUser;
		// This uses the price stored by the last ReflashState, not a fresh calculation.
		if (price > user.Cash)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_CASHSHORTAGE));
			return;
		}

		// The byte argument is chosen by mode: 22 for the summon inventory and 21 for the item
		// inventory.
		var request = NHNet.Request("C2S_BuyStackItem", Convert.ToByte(uieInvMode == InvenMode.SummonInv ? 22 : 21));

		request.OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
		{
			switch (SRFCID)
			{
				case S2CMethodPacketID._S2C_BuyStackItem:
					{
						NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_INVENTORY_BUYSUCCESS));
						NHGlobalEvent.SetDirty(true);
						break;
					}

				// Other packets return Continue so the request keeps waiting for the buy reply.
				// The buy reply returns Stop and ends the wait.
				default: return NHNet.eWait.Continue;
			}

			return NHNet.eWait.Stop;
		});
	}

}
