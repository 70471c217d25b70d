/*
 * Drives one card of the limited-time store. SetData paints the good's name, purchase limit, up to
 * two main reward icons, up to six bonus icons, the store end date, the remaining buy count and
 * the price. The card talks to its scroll view through SendMessage: it first asks the view to
 * write the bonus panel's open state into refField, then acts on that answer. Buying goes through
 * a confirmation popup whose confirm callback sends the purchase and records the store ID in
 * cStoreManager. The scroll view later matches that ID and calls OnChangeBuyCount, which
 * decrements the shown count and pushes the updated good back to cStoreManager.
 */
using System;
using ProtoData;
using ZenriMex;
using UnityEngine;

public class LimitStoreLuckPack : MonoBehaviour
{
	public static readonly int MaxMainItemCount = 2;
	public static readonly int MaxBonusItemCount = 6;

	public ZenriMex.LimitedShopGood MyLimitedShopGood { get; set; }

	public UILabel ulName;
	public UILabel ulCountDeco;

	public UILabel ulIcon1Label;
	public UILabel ulIcon2Label;

	public UILabel[] ulBonusIconLabel;

	public UILabel ulTime;
	public UILabel ulCount;

	/// <summary>Price는 원래 int 이지만, 현재 UILabel을 쓰고 있기 때문에 어쩔 수 없이 string으로 했음. int로 하지 말것.</summary>
	public UILabel ulPrice;

	public UISprite usIcon1;
	public UISprite usIcon2;
	public UISprite[] usBonusIcon;
	public GameObject goOpenBonus;
	public GameObject goCloseBonus;

	public GameObject eventReceiver;

	//상점 부모.
	public Container_Store rootParent;
	//서버에서 받은 정보에서 보내는 공통 아이콘 번호
	//(서버에서 보내주지 않고 클라이언트에서 직접 가지고 있으면서 보여줘야하는 아이콘은 
	//자체적으로 String으로 가지고 있는다.)
	//[0] : 첫번재 아이템
	//[1] : 두번재 아이템
	public int[] iIconId = new int[LimitStoreLuckPack.MaxMainItemCount];

	//서버에서 받은 정보에서 보내는 보너스 아이콘 번호
	//(서버에서 보내주지 않고 클라이언트에서 직접 가지고 있으면서 보여줘야하는 아이콘은 
	//자체적으로 String으로 가지고 있는다.)
	public int[] iBonusIconId = new int[LimitStoreLuckPack.MaxBonusItemCount];

	//UI에서 `구매하기'버튼을 눌렀을때 나오는 팝업에 전달하는 구조체.
	private CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();

	public sRefField refField = new sRefField(false);		//다음 패널이 활성되어 있는지 여부를 판단하기 위해 레퍼런스 값을 넘긴다....

	void Awake()
	{
	}

	//LimitStoreScrollView 에서 사용함.
	public void SetData(ZenriMex.LimitedShopGood item)
	{
		// Every SendMessage call in this class, the bonus panel queries and toggles, goes to this
		// object.
		this.eventReceiver = this.transform.parent.parent.gameObject;	//-> Grid 의 상위 상위 오브젝트 .

		this.MyLimitedShopGood = item;
		this.ulName.text = Event_LStore.GetEventLStoreText(item.StoreID).m_LStore_Name.Replace("\\n", Environment.NewLine);
		// The placeholder in the localized text is filled with the good's sell limit.
		this.ulCountDeco.text = string.Format(LocalizeArdor.GetUIString("UI_LIMITSTORE_COUNTDECO", "UI_ST"), item.SellLimit.ToString()).Replace("\\n", Environment.NewLine);
		string extSprite = string.Empty;
		//PRIMARY 아이템 삽입.
		
		#region PRIMARY
		if (item.GoodProtoID[0] > 0)
		{
			var primary = ProtoData.Event_LStore_Sell.GetEventLStoreSell(item.GoodProtoID[0]);
			// A missing main entry returns before the bonus icons, end date, count and price are
			// written, so those keep what the card showed before. The same holds for the second
			// entry below.
			if (primary == null) { return; }
			
			this.ulIcon1Label.text = Event_LStore_Sell.GetEventLStoreSellText(item.GoodProtoID[0]).m_LStore_Item_Name.Replace("\\n", Environment.NewLine);

			string iconName = string.Empty;
			string ItemCategory = string.Empty;
			string rarity = string.Empty;
			UIAtlas atlas = new UIAtlas();
			CommFunc.SummonItemEtcNGUIDataInfo(primary.m_LStore_RWD_Type, primary.m_ID_VL, out iconName, out rarity, out ItemCategory, out atlas, out extSprite);

			this.usIcon1.atlas = atlas;
			this.usIcon1.spriteName = iconName;
		}
		else
		{
			this.ulIcon1Label.text = string.Empty;
			this.usIcon1.spriteName = string.Empty;
		}
		#endregion

		#region SECONDARY
		if (item.GoodProtoID[1] > 0)
		{
			var secondary =  ProtoData.Event_LStore_Sell.GetEventLStoreSell(item.GoodProtoID[1]);
			if (secondary == null) { return; }
			this.ulIcon2Label.text = Event_LStore_Sell.GetEventLStoreSellText(item.GoodProtoID[1]).m_LStore_Item_Name.Replace("\\n", Environment.NewLine);

			string iconName = string.Empty;
			string ItemCategory = string.Empty;
			string rarity = string.Empty;
			UIAtlas atlas = new UIAtlas();
			CommFunc.SummonItemEtcNGUIDataInfo(secondary.m_LStore_RWD_Type, secondary.m_ID_VL, out iconName, out rarity, out ItemCategory, out atlas, out extSprite);

			this.usIcon2.atlas = atlas;
			this.usIcon2.spriteName = iconName;
		}
		else
		{
			this.ulIcon2Label.text = string.Empty;
			this.usIcon2.spriteName = string.Empty;
		}


		#endregion
		
		// Only the first six bonus IDs are used, and slots at or past BonusProtoID.Length are left
		// as they were.
		for (int i = 0; i < item.BonusProtoID.Length; i++)
		{
			if (i < LimitStoreLuckPack.MaxBonusItemCount)
			{
				if (item.BonusProtoID[i] != 0)
				{
					if (!this.usBonusIcon[i].gameObject.activeSelf)
					{
						NGUITools.SetActive(this.usBonusIcon[i].gameObject, true);
					}
			
					var bonus = Event_LStore_Sell.GetEventLStoreSell(item.BonusProtoID[i]);

					this.ulBonusIconLabel[i].text = Event_LStore_Sell.GetEventLStoreSellText(item.BonusProtoID[i]).m_LStore_Item_Name.Replace("\\n", Environment.NewLine);

					string iconName = string.Empty;
					string ItemCategory = string.Empty;
					string rarity = string.Empty;

					UIAtlas atlas = new UIAtlas();

					CommFunc.SummonItemEtcNGUIDataInfo(bonus.m_LStore_RWD_Type, bonus.m_ID_VL, out iconName, out rarity, out ItemCategory, out atlas, out extSprite);

					// With no atlas the slot stays active, showing its new label and its previous
					// sprite.
					if (atlas == null)
					{
						continue;
					}
			
					this.usBonusIcon[i].atlas = atlas;
					this.usBonusIcon[i].spriteName = iconName;
				}
				else
				{
					NGUITools.SetActive(this.usBonusIcon[i].gameObject, false);
				}
			}
		}

		// The date shown is the store-wide end time, formatted month/day, not a per-good value.
		this.ulTime.text =  string.Format(LocalizeArdor.GetUIString("UI_PACKSTORE_LIMIT_TIME", "UI_ST"), string.Format("{0:MM/dd}", cStoreManager.Instance.LimitStoreEndTime));
		// OnClickPurchase and OnChangeBuyCount later read the remaining count back from this label
		// text.
		this.ulCount.text = item.BuyCount.ToString();
		this.ulPrice.text = item.Price.ToString();
	}

	/// <summary>
	/// Copies only positive server IDs over the local ones, so zero means keep the local ID. For
	/// example, local {5, 7} and server {0, 9} give {5, 9}. myIconId must be at least as long as
	/// svrIconId.
	/// </summary>
	public void SetIconId(int[] myIconId, int[] svrIconId)
	{
		//(int)0의 경우에는 아무런 정보가 없음을 뜻함.
		for (int i = 0; i < svrIconId.Length; i++)
		{
			if (svrIconId[i] > 0)
			{
				myIconId[i] = svrIconId[i];
			}
		}
	}

	public int DiffSecondCount(DateTime Endtime, DateTime Starttime)
	{
		// Returns only the Hours component of the difference, so a gap of 1 day 3 hours gives 3.
		return Convert.ToInt32((Endtime - Starttime).Hours);
	}


	public void OnClickBonusStorePanel()
	{
		if (this.eventReceiver != null)
		{
			// The receiver fills refField synchronously, and EventOpenBonusStorePanel then reads
			// it to choose between opening and closing, so this order is required.
			this.eventReceiver.SendMessage("CheckOpendBonujsStorePanel", this.refField);
			this.eventReceiver.SendMessage("EventOpenBonusStorePanel", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Open shows the close arrow and hides the open arrow; closed does the reverse.
	/// </summary>
	public void OnOffArrow(bool open)
	{
		if (open)
		{
			NGUITools.SetActive(this.goOpenBonus, false);
			NGUITools.SetActive(this.goCloseBonus, true);
		}
		else
		{
			NGUITools.SetActive(this.goOpenBonus, true);
			NGUITools.SetActive(this.goCloseBonus, false);
		}
	}

	public void OnClickPurchase()
	{
		//LimitStoreScrollView 에서 데이터 가져옴.

		if (this.eventReceiver != null)
		{
			this.eventReceiver.SendMessage("CheckOpendBonujsStorePanel", this.refField);
		}

		// While the bonus panel is open, a purchase click only closes it and resets the arrow, and
		// no popup appears.
		if (this.refField.val)
		{
			this.eventReceiver.SendMessage("BonusStorePanel", false, SendMessageOptions.DontRequireReceiver);
			this.OnOffArrow(false);
		}
		else
		{
			this.popUpSet.NullSet();
			this.popUpSet.TitleText = LocalizeArdor.GetUIString("UI_LIMITSTORE_PURCHASE_ITEM_TITLE", "UI_ST");

			string popMessage = string.Empty;
			// There are three outcomes. Enough cash and stock gives a cancel/buy confirmation.
			// Enough cash but a count of zero gives a close-only notice. Too little cash offers a
			// move to the cash screen through rootParent.
			if (ZenriMexMgr.MyUser.Cash >= this.MyLimitedShopGood.Price)
			{
				// The count comes from the label text, which SetData and OnChangeBuyCount keep in
				// step.
				int currentBuyCount = Convert.ToInt32(this.ulCount.text);

				if (currentBuyCount > 0)
				{
					this.popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
					this.popUpSet.RightText = LocalizeArdor.GetUIString("UI_LIMITSTORE_PURCHASE_BTN", "UI_ST");
					this.popUpSet.RightFunc = this.OnPurchaseProcess;
					popMessage = LocalizeArdor.GetUIString("UI_LIMITSTORE_PURCHASE_ITEM", "UI_ST");
				}
				else
				{
					this.popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
					popMessage = LocalizeArdor.GetUIString("UI_LIMITSTORE_NODATA", "UI_ST");
				}
			}
			else
			{
				this.popUpSet.TitleText = LocalizeArdor.GetUIString("BUY_WANT_CASH_TITLE", "UI_ST");
				this.popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
				this.popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_MOVE", "UI_ST");
				this.popUpSet.RightFunc = this.rootParent.MoveCash;
				popMessage = LocalizeArdor.GetUIString("BUY_WANT_CASH_INFO", "UI_ST");
			}

			// Popup text uses literal backslash-n line breaks, converted here.
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.popUpSet, popMessage.Replace("\\n", "\n"));
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (this.eventReceiver != null)
		{
			// A fresh holder is used, so dragging leaves refField unchanged.
			sRefField isOpenBonusStore = new sRefField(false);
			this.eventReceiver.SendMessage("CheckOpendBonujsStorePanel", isOpenBonusStore);
			// Dragging the card closes an open bonus panel.
			if (isOpenBonusStore.val)
			{
				this.eventReceiver.SendMessage("BonusStorePanel", false, SendMessageOptions.DontRequireReceiver);
				this.OnOffArrow(false);
			}
		}
	}


	private void OnPurchaseProcess()
	{
		ArdorServerCaller.Instance.C2S_LShopBuy(this.MyLimitedShopGood.StoreID);
		// The stored ID lets the scroll view's ChangeStoreLuckPackBuyCount and ShowPopupResult
		// find this card again.
		cStoreManager.Instance.LimitStorePerchaseID = this.MyLimitedShopGood.StoreID;
	}
	
	public void OnChangeBuyCount()
	{
		//1개 차감후 버튼 텍스트로 바꿈
		int CurrentBuyCount = Convert.ToInt32(this.ulCount.text);
		// A count of zero does nothing, so this method never takes the count below zero.
		if (CurrentBuyCount > 0)
		{
			CurrentBuyCount--;

			// The good is read into a local, changed and assigned back through the property, so
			// the new count reaches MyLimitedShopGood even if the type is copied on read.
			var shopGood = this.MyLimitedShopGood;
			shopGood.BuyCount = Convert.ToByte(CurrentBuyCount);
			MyLimitedShopGood = shopGood;

			this.ulCount.text = CurrentBuyCount.ToString();

			//cStoreManager 에 갱신 처리 해줌.
			cStoreManager.Instance.SetDicLimitShopGood(this.MyLimitedShopGood);
		}
	}

	/// <summary>
	/// A class rather than a bool, so SendMessage passes a reference the receiver can write to; a
	/// boxed bool would carry the change nowhere.
	/// </summary>
	public class sRefField
	{
		public bool val;
		public sRefField(bool param) { this.val = param; }
	}
}
