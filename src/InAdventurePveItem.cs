/*
 * Renders one row of the PvE room scroll list and reacts to taps on it. SetPveItem turns a list
 * position into a room number relative to the player's current act. It then picks a look (locked,
 * new, reset, cleared or above current) and fills the caption, ticket cost, passive buff text and
 * friend info. A release that was not part of a scroll calls m_ClickFunc with the room number.
 * OnPveBtn shows a confirm popup whose battle button asks the server to create the PvE game.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;
using LitJson;
using ZenriMex;
using System;
using System.Linq;

public class InAdventurePveItem : MonoBehaviour 
{
    /// <summary>
    /// The values index m_ButtonPve, so that array must be ordered new 0, cleared 1, reset 2, upper
    /// 3.
    /// </summary>
    private enum BTN_TYPE
    {
		TYPE_NEW,				
        TYPE_CLEARED,     
		TYPE_RESET,				
		TYPE_UPPER,					
    }


	public GameObject m_LockObj;
	public GameObject m_OpenObj;
	public GameObject m_FriendObj;
	public GameObject m_FriendEmptyObj;
	public GameObject m_PveUpperBtn;
	public UIButton m_PveNewBtn;
	public UIButton m_PveResetBtn;
	public UIButton m_PveClearedBtn;	
	public UISprite m_BgUpper;
    public UISprite m_BgNew;
	public UISprite m_BgCleared;
	public UILabel m_LabelTitle;
	public UISprite m_Select;

	public InAdventurePveButton[] m_ButtonPve;
	public UILabel m_LabelBufInfo;

    public System.Action<int> m_ClickFunc;

	[HideInInspector]
	public int m_PveID;
	private UIDragScrollView dragItem;
	private UIScrollView scrollView;
	private bool bDown;
	private bool bScroll;

    /// <summary>
    /// Without a UIDragScrollView, scrollView stays null and Update never marks a scroll, so every
    /// release counts as a click.
    /// </summary>
    void Start()
    {
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if(dragItem != null)
		{
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;	
		}        
    }

	bool m_bCompleted = false;
    /// <summary>
    /// Must be set before SetPveItem runs, because it decides whether the current act shows the new
    /// button or the reset button.
    /// </summary>
    public bool isCompleted
    {
        get { return m_bCompleted; }
        set { m_bCompleted = value; }
    }

    /// <summary>
    /// Hides every state object and zeroes m_PveID, so each SetPveItem starts from a blank row.
    /// </summary>
    void Init()
	{
		NGUITools.SetActive(m_LockObj.gameObject, false);
		NGUITools.SetActive(m_OpenObj.gameObject, false);

		NGUITools.SetActive(m_FriendObj.gameObject, false);
		NGUITools.SetActive(m_FriendEmptyObj.gameObject, false);

		NGUITools.SetActive(m_PveNewBtn.gameObject, false);
		NGUITools.SetActive(m_PveClearedBtn.gameObject, false);

		NGUITools.SetActive(m_BgNew.gameObject, false);
		NGUITools.SetActive(m_BgCleared.gameObject, false);
		NGUITools.SetActive(m_BgUpper.gameObject, false);
		
		NGUITools.SetActive(m_Select.gameObject, false);
		NGUITools.SetActive(m_PveUpperBtn.gameObject, false);
		NGUITools.SetActive(m_PveResetBtn.gameObject, false);

		m_PveID = 0;
	}

	public void SetPveItem(int ListID)
	{
		Init();

		// List position 0 is drawn as a locked row with no room behind it.
		if (ListID == 0)
		{
			NGUITools.SetActive(m_LockObj.gameObject, true);
			NGUITools.SetActive(m_FriendEmptyObj.gameObject, true);
			return;
		}
		PVE myPve = ZenriMexMgr.MyUser.PVEInfo;
		PVERankingInfo rankInfo = myPve.MyPVERank;
		short killPveID = rankInfo.StageNo;

        int currentAct = PveGenProto.GetCurrentAct(killPveID);
        // Higher list positions give lower rooms: position 1 maps to currentAct +
        // m_OverScrollViewCount - 1, position 2 to one less, and so on.
        m_PveID = currentAct - ListID + InAdventurePveUI.m_OverScrollViewCount;

		// A row that maps to room 0 or below stays fully hidden.
		if (m_PveID <= 0)
		{
			return;
		}

		NGUITools.SetActive(m_OpenObj.gameObject, true);
		m_LabelTitle.text = string.Format(LocalizeArdor.GetUIString("UI_PVE_ROOM_TITLE", "UI_ST"), m_PveID);
		
		int btnType = 0;
		if (m_PveID == currentAct)
		{
			if (!isCompleted)
			{
				btnType = (int)BTN_TYPE.TYPE_NEW;
				NGUITools.SetActive(m_PveNewBtn.gameObject, true);		
				NGUITools.SetActive(m_BgNew.gameObject, true);
				m_ButtonPve[btnType].m_LabelBtn.text = LocalizeArdor.GetUIString("BUTTON_PVE_OPEN", "UI_ST");
			}
			else
			{
				btnType = (int)BTN_TYPE.TYPE_RESET;				
				NGUITools.SetActive(m_PveResetBtn.gameObject, true);
                NGUITools.SetActive(m_BgNew.gameObject, true);
				m_ButtonPve[btnType].m_LabelBtn.text = LocalizeArdor.GetUIString("UI_PVE_RESET_REWARD", "UI_ST");
			}
		}
		else if (m_PveID > currentAct)
		{
			btnType = (int)BTN_TYPE.TYPE_UPPER;
			NGUITools.SetActive(m_BgUpper.gameObject, true);
			NGUITools.SetActive(m_PveUpperBtn.gameObject, true);
		}
		else
		{
			btnType = (int)BTN_TYPE.TYPE_CLEARED;
			NGUITools.SetActive(m_PveClearedBtn.gameObject, true);
			NGUITools.SetActive(m_BgCleared.gameObject, true);
			m_ButtonPve[btnType].m_LabelBtn.text = LocalizeArdor.GetUIString("BUTTON_PVE_CLEARED", "UI_ST");
		}

		// Rooms above the current act have no caption or ticket cost to fill.
		if (btnType != (int)BTN_TYPE.TYPE_UPPER)
		{
			m_ButtonPve[btnType].m_LableBtnShadow.text = m_ButtonPve[btnType].m_LabelBtn.text;

			m_ButtonPve[btnType].m_LabelNeedTicketCnt.text = PveGenProto.GetPveProtoInfo(m_PveID).m_NeedMana.ToString();
		}

		m_LabelBufInfo.text = LocalizeArdor.GetUIString("UI_PVE_MON_PASSIVE_EMPTY", "UI_ST");
		if(PveGenProto.GetPveProtoInfo(m_PveID) != null)
		{
			short bufID = PveGenProto.GetPveProtoInfo(m_PveID).m_PvePassive;

			if(bufID != 0)
			{
				SummonsBFSKillInfo bufInfo = SummonsBFSkillProto.GetBFSkillInfo(bufID);
				if (bufInfo != null)
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					// A skill whose debuff type is End is treated as a buff and gets the buff
					// color prefix.
					if (SummonsBFSkillProto.GetDebuffType(bufID) == eDebuffType.End)
					{
						sb.Append(LocalizeArdor.GetUIString("UI_PVE_MON_PASSIVE_BUF_COLOR", "UI_ST"));
					}
					else
					{
						sb.Append(LocalizeArdor.GetUIString("UI_PVE_MON_PASSIVE_DEBUF_COLOR", "UI_ST"));
					}

					// The localized description stores line breaks as a literal backslash-n, which
					// is turned into real newlines here.
					sb.Append(string.Format(LocalizeArdor.GetUIString("UI_PVE_MON_PASSIVE_DESC", "UI_ST").Replace("\\n", "\n"), SummonsBFSkillProto.GetPassiveDesc(bufInfo.Type, bufInfo.TypeID, bufInfo.OptionVlu1, false)));
					m_LabelBufInfo.text = sb.ToString();
					sb.Remove(0, sb.Length);
					sb = null;
				}
			}
		}

		// The empty-friend placeholder stays on; OnFriendInfo then shows or hides the friend
		// object for this room.
		NGUITools.SetActive(m_FriendEmptyObj.gameObject, true);
		m_FriendObj.GetComponent<InAdventurePveFriendInfo>().OnFriendInfo((short)m_PveID);
	}

	public void OnPveBtn()
	{
		CommonPopUp.PopupSet popup = new CommonPopUp.PopupSet();
		popup.NullSet();
		popup.TitleText = LocalizeArdor.GetUIString("PVE_DUNGEON", "UI_ST");
		popup.RightText = LocalizeArdor.GetUIString("BATTLE", "UI_ST");
		popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
		popup.RightFunc = (CommonPopUp.VoidFunc)GoToPve;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.AppendFormat(LocalizeArdor.GetUIString("PVE_START_INFO", "UI_ST"), m_PveID);
        UIStateMachine.StaticUIMachine.TownUI.Popup.NormalPopupSet(popup, sb.ToString());
	}

    void GoToPve()
    {
		ArdorServerCaller.Instance.C2S_CreateGame((short)m_PveID, eGameOpenType.PVE, eGameDifficultyType.None, 0, 0);
    }

	void Update()
	{
		if(scrollView == null)
		{
			return;
		}

		// A press held while the scroll view has momentum is recorded as a drag.
		if (bDown && scrollView.currentMomentum != Vector3.zero)
		{
			bScroll = true;
		}
	}
	/// <summary>
	/// On release, a drag only clears its flag. Otherwise m_ClickFunc receives the room number,
	/// which is 0 for locked or hidden rows.
	/// </summary>
	void OnPress(bool isDown)
	{
		if(isDown)
		{
			bDown = true;			
		}
		else if (!isDown)
		{
			bDown = false;
			if(bScroll)
			{
				bScroll = false;
			}
			else
			{
				if (m_ClickFunc != null)
				{
					m_ClickFunc(m_PveID);
				}
			}
		}
	}
}
