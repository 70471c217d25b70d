/*
 * Fills and closes a popup that shows two purchase entries and a row of bonus item slots for a
 * limited store sale. Awake registers SetItemPopup as handler 76 in deleCall, and ShowWindow runs
 * the handler chosen by its type argument. SetItemPopup copies the two entries' icons and names,
 * resolves the sale item by ID, and fills the bonus slots either with that item or with randomly
 * drawn sale entries.
 */
using System;
using UnityEngine;

using ProtoData;

public class Container_LimitStoreGacha : GUIPopupWindow
{
	public UISprite m_usBuy01;
	public UISprite m_usBuy02;
	public UISprite[] m_usBonus;
	public UILabel m_ulTitle;

	public UILabel m_ulBuy01;
	public UILabel m_ulBuy02;
	public UILabel[] m_ulBonus;

	System.Random m_Ran = new System.Random();
	int[] m_RanIdx = new int[4];

	/// <summary>
	/// Groups the title label, icon sprite and name label of one purchase entry; SetItemPopup reads
	/// only their text, atlas and sprite name.
	/// </summary>
	public struct sItemInfo
	{
		public UILabel m_ulTitle;
		public UISprite m_usIcon;
		public UILabel m_ulName;
		public sItemInfo(UISprite icon, UILabel name, UILabel title)
		{
			m_ulTitle = title;
			m_usIcon = icon;
			m_ulName = name;
		}
	};

	// Use this for initialization
	protected void Awake()
	{
        if (UIStateMachine.StaticUIMachine == null)
        {
            return;
        }

        // Slot 76 is the type that ShowWindow must receive for this popup setup to run.
        deleCall[76] = SetItemPopup;

        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvnet_Child.transform, transform);
	}

	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		base.ShowWindow();
		// For type 76, arg1 is the sale ID and arg2 and arg3 are sItemInfo values.
		deleCall[type](arg1, arg2, arg3);
	}

	public void SetItemPopup(object param1 = null, object param2 = null, object param3 = null)
	{
		// These casts unbox sItemInfo values and throw if other types are passed.
		sItemInfo Buy01 = (sItemInfo)param2;
		sItemInfo Buy02 = (sItemInfo)param3;

		// Buy01, Buy02 정보 설정.
		m_usBuy01.atlas = Buy01.m_usIcon.atlas;
		m_usBuy01.spriteName = Buy01.m_usIcon.spriteName;

		m_ulBuy01.text = Buy01.m_ulName.text;

		m_usBuy02.atlas = Buy02.m_usIcon.atlas;
		m_usBuy02.spriteName = Buy02.m_usIcon.spriteName;

		m_ulBuy02.text = Buy02.m_ulName.text;
		
		m_ulTitle.text = Buy01.m_ulTitle.text;

		int id = Convert.ToInt32(param1);
		Event_LStore_Sell.EventLStoreSell sellInfo = Event_LStore_Sell.GetEventLStoreSell(id);

		string sellName = Event_LStore_Sell.GetEventLStoreSellText(id).m_LStore_Item_Name.Replace(@"\n", Environment.NewLine);
		string sprA;
		string altName;
		string spriteName;
		UIAtlas atlas = new UIAtlas();
		string sDesc;
		// Resolves the sale's reward type and value into a sprite name (sprA) and an atlas through
		// the out parameters.
		CommFunc.SummonItemEtcNGUIDataInfo(sellInfo.m_LStore_RWD_Type, sellInfo.m_ID_VL, out sprA, out altName, out spriteName, out atlas, out sDesc);

		// 아틀라스정보가 없으면 처리하지 않는다.
		if (atlas == null || m_ulBonus.Length == 0)
			return;

		// 전부 기본 아이템 셋팅 한다.
		m_ulBonus[0].text = sellName;
		m_usBonus[0].atlas = atlas;
		m_usBonus[0].spriteName = sprA;

		// 예상 보석1 한정 아이템 이미지 일때 모두 아이템 셋팅.
		if (m_usBuy01.spriteName.Contains("Icon_GoldStore") && m_usBonus[0].spriteName.Contains("Icon_GoldStore"))
		{
			for (int i = 1; i < m_ulBonus.Length; ++i)
			{
				m_ulBonus[i].text = sellName;
				m_usBonus[i].atlas = atlas;
				m_usBonus[i].spriteName = sprA;
			}
		}
		else
		{
			// 기본 아이템을 뺀 나머지 돌린다.
			for (int i = 0; i < m_RanIdx.Length; ++i)
			{
				// Next(1, 100) gives an ID from 1 to 99. The four draws fill slots 1 to 4, and the
				// i + 1 check skips draws past the last slot.
				int nRan = m_Ran.Next(1, 100);

				Event_LStore_Sell.EventLStoreSell sellInfoF = Event_LStore_Sell.GetEventLStoreSell(nRan);

				string sellNameF = Event_LStore_Sell.GetEventLStoreSellText(nRan).m_LStore_Item_Name.Replace(@"\n", Environment.NewLine);
				string sprAF;
				string altNameF;
				string spriteNameF;
				UIAtlas atlasF = new UIAtlas();
				string sDescF;
				CommFunc.SummonItemEtcNGUIDataInfo(sellInfoF.m_LStore_RWD_Type, sellInfoF.m_ID_VL, out sprAF, out altNameF, out spriteNameF, out atlasF, out sDescF);

				// A drawn entry without an atlas or sprite falls back to the sale item for that
				// slot.
				if (atlasF == null || string.IsNullOrEmpty(sprAF))
				{
					if (i + 1 < m_ulBonus.Length)
					{
						// 테이블에 없는 이펙트를 사용할 경우 기본 보석으로 대체.
						m_ulBonus[i + 1].text = sellName;
						m_usBonus[i + 1].atlas = atlas;
						m_usBonus[i + 1].spriteName = sprA;
					}
				}
				else
				{
					if (i + 1 < m_ulBonus.Length)
					{
						m_ulBonus[i + 1].text = sellNameF;
						m_usBonus[i + 1].atlas = atlasF;
						m_usBonus[i + 1].spriteName = sprAF;
					}
				}
			}			
		}
	}

	// 확인
	public void OkBtnFunc()
	{
		CloseFunc();
	}

	/// <summary>
	/// Hides the fade overlay, hides the window and removes this popup from the state machine's
	/// path. The state machine steps are skipped when none exists.
	/// </summary>
	void CloseFunc()
	{
		if (UIStateMachine.StaticUIMachine != null)
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);
		}

		HideWindow();

		if (UIStateMachine.StaticUIMachine != null)
		{
			UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		}
	}
}
