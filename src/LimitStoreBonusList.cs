/*
 * Fills a fixed row of up to fifteen bonus-reward icons from a list of store-sale IDs and opens a
 * detail popup when an icon is clicked. Awake binds each slot by child path, gives its icon a
 * collider sized to the sprite and clears any click handler. SetData then shows, hides or fills
 * each slot by its position in the list. It also installs click handlers that look the sale entry
 * up again when pressed.
 */
using System;
using System.Text.RegularExpressions;
using ZenriMex;
using UnityEngine;
using ProtoData;

/// <summary>
/// 보너스 아이콘이 나열되고 있는 패널
/// 자세한 내역은 기획서 참고.
/// </summary>
public class LimitStoreBonusList : MonoBehaviour
{
	public static readonly int MAX_ICON_CNT = 15;

	public GameObject eventReceiver;

	private UISprite[] usIcon = new UISprite[MAX_ICON_CNT];
	private UILabel[] ulLabel = new UILabel[MAX_ICON_CNT];
	
	void Awake()
	{
		string str = string.Empty;
		string strlabel = string.Empty;
		for (int i = 0; i < MAX_ICON_CNT; i++)
		{
			// Paths run from "Icon/Icon01" to "Icon/Icon15", with each label under its icon.
			str = "Icon/Icon" + string.Format("{0:00}", i + 1);
			strlabel = str + "/Label";
			this.usIcon[i] = this.transform.FindChild(str).GetComponent<UISprite>();
			this.ulLabel[i] = this.transform.FindChild(strlabel).GetComponent<UILabel>();
			BoxCollider bc = this.usIcon[i].gameObject.AddComponent<BoxCollider>();
			// The collider matches the sprite's pixel size so clicks register over the whole icon.
			bc.size = new Vector3(this.usIcon[i].width, this.usIcon[i].height, 1f);

			//전체 disable 처리... 
			UIEventListener.Get(this.usIcon[i].gameObject).onClick = null;
		}
	}

	/// <summary>
	/// A zero ID hides its slot. Slot i always shows bonusID[i].
	/// </summary>
	public void SetData(int[] bonusID)
	{
		int index = 0;
		for (; index < bonusID.Length; index++)
		{
			if (bonusID[index] == 0)
			{
				NGUITools.SetActive(this.usIcon[index].gameObject, false);
				continue;
			}

			if (!this.usIcon[index].gameObject.activeSelf)
			{
				NGUITools.SetActive(this.usIcon[index].gameObject, true);
			}
			
			string iconName;
			string ItemCategory;
			string extraInfo;
			UIAtlas atlas = null;
			string exp = string.Empty;

			ProtoData.Event_LStore_Sell.EventLStoreSell storeInfo = ProtoData.Event_LStore_Sell.GetEventLStoreSell(bonusID[index]);
			// Only atlas and iconName are used from this lookup. An entry with no atlas hides its
			// slot.
			CommFunc.SummonItemEtcNGUIDataInfo(storeInfo.m_LStore_RWD_Type, storeInfo.m_ID_VL, out iconName, out extraInfo, out ItemCategory, out atlas, out exp);
			if (atlas == null)
			{
				NGUITools.SetActive(this.usIcon[index].gameObject, false);
				continue;
			}
			
			this.usIcon[index].atlas = atlas;
			this.usIcon[index].spriteName = iconName;

			// Table text stores line breaks as a literal backslash-n, which is replaced here with
			// real newlines.
			this.ulLabel[index].text =  Event_LStore_Sell.GetEventLStoreSellText(bonusID[index]).m_LStore_Item_Name.Replace("\\n", Environment.NewLine);

			UIEventListener.Get(this.usIcon[index].gameObject).onClick = (GameObject objects) => 
			    {
					// The slot index comes from the digits in the clicked object's name, so
					// "Icon07" gives 6. It is not taken from index, which the closure would read
					// at its final value. The bonusID array is the one captured when SetData ran.
					var index2 = Convert.ToInt32(Regex.Replace(objects.name, @"\D", string.Empty)) - 1;
					
					var storeData = Event_LStore_Sell.GetEventLStoreSell(bonusID[index2]);
					switch(storeData.m_LStore_RWD_Type)
					{
					// Item rewards open the detail popup in mode 47 with an Item built from the
					// kind ID. Any other reward type uses mode 48 with the type, ID and value.
					case eRewardType.Item: var itemdata = new Item(new ItemInfo() {m_KindID = storeData.m_ID_VL});
						UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 47, itemdata);
						break;
					default: UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 48, storeData.m_LStore_RWD_Type, storeData.m_ID_VL, storeData.m_LStore_VL);
						break;
					}
			    };
		}

		// Hides slots from the end of the ID list up to the end.
		for (int i = index; i < MAX_ICON_CNT; i++)
		{
			if (this.usIcon[i].gameObject.activeSelf)
			{
				NGUITools.SetActive(this.usIcon[i].gameObject, false);
			}
		}

	}

	public void OnClick()
	{
	}

	/// <summary>
	/// 누를떄와 뗄떄.
	/// </summary>
	private void OnPress(bool isDown)
	{
	}

	private void OnDrag(Vector2 delta) {	}
}
