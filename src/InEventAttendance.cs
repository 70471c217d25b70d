/*
 * Builds a 28-day attendance board and handles claiming today's reward. SetAttendance marks past
 * days complete and picks today's slot when the user has logged in. Clicking a day or closing the
 * board opens a reward popup once, and the popup's callback stamps today's slot and sends the
 * reward request.
 */
using ZenriMex;
using ProtoData;
using System;
using UnityEngine;

public class InEventAttendance : MonoBehaviour
{
	public GameObject ItemObject;

	private InEventAttendanceItem[] m_Item;

	private bool m_bLogin;

	private bool m_bRewardEnable;

	private bool m_bTodayAnim;

	private int m_nSelectID = -1;

	private int m_nRewardID = -1;

	private int m_nCount = -1;

	public void SetAttendance(int count, string rewardList, bool isLogin)
	{
		this.m_bLogin = isLogin;
		this.m_nSelectID = -1;
		this.m_nRewardID = -1;
		if (this.m_Item == null)
		{
			// Cells are made once, in 7 columns and 4 rows; for example, cell 9 sits at x -138, y
			// 63.
			this.m_Item = new InEventAttendanceItem[28];
			for (byte b = 0; b < (byte)this.m_Item.Length; b += 1)
			{
				this.m_Item[(int)b] = NGUITools.AddChild(base.gameObject, this.ItemObject).GetComponent<InEventAttendanceItem>();
				this.m_Item[(int)b].transform.localPosition = new Vector3(-418f + (float)(140 * ((int)b % 7)), 188f - (float)(125 * ((int)b / 7)), 0f);
			}
		}
		string[] array = rewardList.Split(new char[]
		{
			';'
		});
		// A list with no separator becomes 28 entries of -1, which SetReward skips.
		if (array.Length == 1)
		{
			Array.Resize<string>(ref array, this.m_Item.Length);
			for (byte b2 = 0; b2 < (byte)array.Length; b2 += 1)
			{
				array[(int)b2] = "-1";
			}
		}
		for (byte b3 = 0; b3 < (byte)this.m_Item.Length; b3 += 1)
		{
			if (b3 < count)
			{
				// Today's slot is the last counted day, and only when isLogin is set; its reward
				// ID is kept for the popup.
				if (b3 == count - 1 && isLogin)
				{
					this.m_nSelectID = (int)b3;
					this.m_nRewardID = Convert.ToInt32(array[(int)b3]);
					this.m_Item[(int)b3].SetEmptyToday();
				}
				else
				{
					this.m_Item[(int)b3].SetComplete();
				}
			}
			else
			{
				this.m_Item[(int)b3].SetEmpty();
			}
			this.m_Item[(int)b3].m_AttendanceMgr = this;
			// SetReward runs after the state calls above because those call Init, which hides
			// every reward icon.
			this.m_Item[(int)b3].SetReward(Convert.ToInt32(array[(int)b3]), (int)b3);
		}
		this.m_bRewardEnable = false;
		this.m_bTodayAnim = false;
	}

	public void OnCliceReward()
	{
		// m_bTodayAnim stops a second popup while the first is open, and m_bRewardEnable blocks
		// the popup after the reward is claimed.
		if (!this.m_bRewardEnable && !this.m_bTodayAnim && this.m_bLogin)
		{
			this.RewardPopupFunc();
			this.m_bTodayAnim = true;
		}
	}

	public void CloseBtnFunc()
	{
		if (!this.m_bRewardEnable && this.m_bLogin)
		{
			this.OnCliceReward();
		}
	}

	private void RewardPopupFunc()
	{
		if (this.m_nRewardID == -1)
		{
			return;
		}
		RWDListProtoInfo info = RWDListProto.GetInfo(this.m_nRewardID);
		eRewardType type = info.m_Type;
		switch (type)
		{
		case eRewardType.Summons:
			if (UIStateMachine.StaticUIMachine != null)
			{
				UIStateMachine.StaticUIMachine.Popup.QuestRewardSummon(info.m_VLID, new CommonPopUp.VoidFunc(this.SetTodayFunc));
			}
			break;
		case eRewardType.Item:
			if (UIStateMachine.StaticUIMachine != null)
			{
				UIStateMachine.StaticUIMachine.Popup.QuestRewardItem(info.m_VLID, new CommonPopUp.VoidFunc(this.SetTodayFunc));
			}
			break;
        default:
            if (UIStateMachine.StaticUIMachine != null)
            {
                UIStateMachine.StaticUIMachine.Popup.QuestRewardETC(type, info.m_VLID, info.m_Count, new CommonPopUp.VoidFunc(this.SetTodayFunc));
            }
            break;
        }
        // Without a state machine no popup is shown, so the callback runs at once.
        if (UIStateMachine.StaticUIMachine == null)
        {
            this.SetTodayFunc();
        }
		
	}

	private void SetTodayFunc()
	{
		// The stamp only plays on the first call, but the request is sent on each call.
		if (!this.m_bRewardEnable)
		{
			this.m_Item[this.m_nSelectID].SetToday();
		}
		this.m_bRewardEnable = true;
		ArdorServerCaller.Instance.C2S_AttendanceRewardReq();
	}
}
