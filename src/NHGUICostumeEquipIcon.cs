/*
 * Shows a costume item slot, where an item's table entry drives the rank sprites, frame tint, item
 * icon and one stat label. SetCostumeIcon or a global event calls ReflashState. ReflashState first
 * resets the widgets through Init, then fills them through BaseInfo when an item ID is set. In
 * client mode None, the inspector value LacalIdx supplies the item ID and no event is subscribed.
 */
using UnityEngine;
using ZenriMex;

public class NHGUICostumeEquipIcon : MonoBehaviour {
	public UIWidget		uiFaceIconAnchor;
	public UILabel		uiLabInfo;
	public UISprite		uiSprInfo;
	public UISprite		uiSprSelect;
	public UISprite[]	uiSprRank;
	public UISprite		uiSprFrame;
	public Color[]		_rankColor;
	
	private int					nLoadFaceID;
	private	int					itemBaseID;
	private	ulong				itemUniqueOID;
	
	public	int			LacalIdx;

	/// <summary>
	/// A null item zeroes both IDs, so the refresh leaves every widget hidden or blank.
	/// </summary>
	public void SetCostumeIcon( Item _item ) {
		if(null == _item) {
			itemBaseID = 0;
			itemUniqueOID = 0;
		}else{
			itemBaseID = _item.KindID;
			itemUniqueOID = _item.OID;
		}

		ReflashState();
	}
		
	void OnEnable() {
		// Subscribing is skipped here, and OnDisable skips removal under the same test, so Add and
		// Remove stay paired.
		if(ClientMode.None == ZenriMexMgr.ModeID) {
			itemBaseID = LacalIdx;
			ReflashState(true);
			return;
		}
		NHGlobalEvent.Add(ReflashState);
	}

	void OnDisable() {
		if(ClientMode.None == ZenriMexMgr.ModeID) {
			return;
		}
		NHGlobalEvent.Remove(ReflashState);
	}

	/// <summary>
	/// Returns every widget to the empty look, so nothing from a previous item remains when the
	/// next one has a lower grade or another option.
	/// </summary>
	void Init() {
		NGUITools.SetActive(uiFaceIconAnchor.cachedGameObject, false);
		for(int i = 0, max = uiSprRank.Length; i < max; ++i) {
			NGUITools.SetActive(uiSprRank[i].cachedGameObject, false);
		}
		if(null != uiLabInfo) {
			uiLabInfo.text = string.Empty;
		}
		if(null != uiSprInfo) {
			NGUITools.SetActive(uiSprInfo.cachedGameObject, false);
		}
		
		if(null != uiSprFrame) {
			uiSprFrame.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}

	}
	
	void ReflashState(bool _onlybody = true) {
		Init();
		if(0 == itemUniqueOID) {
			// 미착용시 노멀등급 아이템을 표시한다.
			if(0 != itemBaseID) {
				BaseInfo(itemBaseID);
			}	
		}else{
			User user = ArdorServer.MyUser;
			Inventory itemInven = user.ItemInven;
			Item itemByOID = itemInven.FindItem(itemUniqueOID);
			BaseInfo(itemBaseID);
		}
	}
	
	void BaseInfo(int _idx) {
		DataItem dataItem = TableData<TableItem, DataItem>.Instance.Find(_idx);
		
		// Rank sprite 0 is turned on together with the sprite indexed by grade, e.g. grade 2 shows
		// sprites 0 and 2. Frame colors are 1-based: grade 3 with five colors uses _rankColor[2],
		// and a grade above the array length falls back to white.
		if(uiSprRank.Length > 0) {
			NGUITools.SetActive(uiSprRank[0].cachedGameObject, true);
			NGUITools.SetActive(uiSprRank[dataItem.m_Grade].cachedGameObject, true);

			if(null != uiSprFrame) {
				uiSprFrame.color = (_rankColor.Length < dataItem.m_Grade) ? new Color(1.0f, 1.0f, 1.0f, 1.0f) : _rankColor[dataItem.m_Grade - 1];
			}
		}

		// Init hid the anchor: it shows again on every refresh; only the icon is reloaded when the item
		// changes, avoiding a rebuild on every refresh.
		NGUITools.SetActive(uiFaceIconAnchor.cachedGameObject, true);
		if(nLoadFaceID != dataItem.m_ID) {
			IconPackage iconPackage = uiFaceIconAnchor.GetComponentInChildren<IconPackage>();
			
			if(null == iconPackage) {
				iconPackage = IconPackage.Load(uiFaceIconAnchor.gameObject, string.Empty);
			}
			
			iconPackage.SetIcon(IconPackage.eIconType.Item, dataItem.m_ID);
			
			nLoadFaceID = dataItem.m_ID; 
		}
		
		if(null != uiLabInfo) {
			// Only the four listed options write text, e.g. ATK with value 15 gives "ATK + 15";
			// any other option leaves the label empty from Init.
			switch(dataItem.ITEM_OPTION_1) {
			case eItemOption.ATK :
				uiLabInfo.text = NHCommonUtils.Fmt("ATK + {0}", dataItem.OPTION_1_VL);
				break;

			case eItemOption.DEF :
				uiLabInfo.text = NHCommonUtils.Fmt("DEF + {0}", dataItem.OPTION_1_VL);
				break;

			case eItemOption.HP :
				uiLabInfo.text = NHCommonUtils.Fmt("HP + {0}", dataItem.OPTION_1_VL);
				break;

			case eItemOption.LUC :
				uiLabInfo.text = NHCommonUtils.Fmt("LUC + {0}", dataItem.OPTION_1_VL);
				break;
			}				
		}
					
		if(null != uiSprInfo) {
			NGUITools.SetActive(uiSprInfo.cachedGameObject, true);
		}
	}
}
