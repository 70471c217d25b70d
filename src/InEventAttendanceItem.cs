/*
 * Draws one day cell of the attendance board: the day number, a reward icon chosen by reward type,
 * and overlays for the past, empty and today states. The state setters reset the overlays through
 * Init, while SetToday adds its overlays on top and plays the cell's animation.
 */
using ZenriMex;
using ProtoData;
using System.Text;
using System;
using UnityEngine;

public class InEventAttendanceItem : MonoBehaviour
{
	[Serializable]
	public struct ETC_Icon
	{
		public GameObject Parent;

		public UISprite Icon;

		public UILabel Info;
	}

	private enum eState
	{
		None,
		Complete,
		Today
	}

	public UILabel m_Day;

	public UISprite m_Dis;

	public UISprite m_Seal;

	public UILabel m_Complete;

	public UILabel m_Today;

	public UISprite m_TodayBack;

	public InEventAttendanceItem.ETC_Icon etcIcon;

	public TownInvenSummonIcon summonIcon;

	public TownInvenItemIcon itemIcon;

	[HideInInspector]
	public InEventAttendance m_AttendanceMgr;

	private StringBuilder m_txt = new StringBuilder();

	private Animation m_Anim;

	/// <summary>
	/// Hides all overlays and icons and caches the Animation that SetToday needs, so a setter that
	/// calls Init must run before SetToday.
	/// </summary>
	private void Init()
	{
		NGUITools.SetActive(this.m_Dis.gameObject, false);
		NGUITools.SetActive(this.m_Seal.gameObject, false);
		NGUITools.SetActive(this.m_Complete.gameObject, false);
		NGUITools.SetActive(this.m_Today.gameObject, false);
		NGUITools.SetActive(this.m_TodayBack.gameObject, false);
		NGUITools.SetActive(this.etcIcon.Parent, false);
		NGUITools.SetActive(this.summonIcon.gameObject, false);
		NGUITools.SetActive(this.itemIcon.gameObject, false);
		if (this.m_Anim == null)
		{
			this.m_Anim = base.GetComponent<Animation>();
		}
	}

	public void SetReward(int idx, int _id)
	{
		// -1 means the day has no reward, and the day label is then left as it was.
		if (idx == -1)
		{
			return;
		}
		// _id is the zero-based slot, so slot 0 shows day 1.
		this.m_Day.text = (_id + 1).ToString();
		RWDListProtoInfo info = RWDListProto.GetInfo(idx);
		if (info.m_Type == eRewardType.Summons)
		{
			SummonsProtoInfo summonsInfo = SummonsProto.GetSummonsInfo(info.m_VLID);
			this.summonIcon.SummonIconProtoSet(summonsInfo, 0);
			NGUITools.SetActive(this.summonIcon.gameObject, true);
		}
		else if (info.m_Type == eRewardType.Item)
		{
			Item item = new Item(new ItemInfo
			{
				m_KindID = info.m_VLID
			});
			this.itemIcon.ItemIconSet(item, 0, string.Empty);
			NGUITools.SetActive(this.itemIcon.gameObject, true);
		}
		else
		{
			string text = string.Empty;
			string text2 = string.Empty;
			string text3 = string.Empty;
			UIAtlas uiatlas = null;
			string str = string.Empty;
			CommFunc.SummonItemEtcNGUIDataInfo(info.m_Type, info.m_VLID, out text, out text3, out text2, out uiatlas, out str);
			// Ticket rewards show the text returned by SummonItemEtcNGUIDataInfo; other types show
			// the count, so 3 becomes x3.
			if (info.m_Type == eRewardType.SummonsTkt || info.m_Type == eRewardType.ItemTkt)
			{
				this.etcIcon.Info.text = str;
			}
			else
			{
				this.m_txt.Remove(0, this.m_txt.Length);
				this.m_txt.AppendFormat("x{0}", info.m_Count);
				this.etcIcon.Info.text = this.m_txt.ToString();
			}
			this.etcIcon.Icon.atlas = uiatlas;
			this.etcIcon.Icon.spriteName = text;
			NGUITools.SetActive(this.etcIcon.Parent, true);
		}
	}

	public void SetComplete()
	{
		this.Init();
		NGUITools.SetActive(this.m_Seal.gameObject, true);
		NGUITools.SetActive(this.m_Complete.gameObject, true);
		NGUITools.SetActive(this.m_Today.gameObject, false);
	}

	public void SetToday()
	{
		// Init is not called, so overlays set earlier, such as m_Dis from SetEmptyToday, stay
		// shown under the seal.
		NGUITools.SetActive(this.m_Seal.gameObject, true);
		NGUITools.SetActive(this.m_Today.gameObject, true);
		NGUITools.SetActive(this.m_Complete.gameObject, false);
		NGUITools.SetActive(this.m_TodayBack.gameObject, true);
		// QueueMode.PlayNow starts the cell's default clip immediately.
		this.m_Anim.PlayQueued(this.m_Anim.clip.name, QueueMode.PlayNow);
	}

	public void SetEmpty()
	{
		this.Init();
		NGUITools.SetActive(this.m_Dis.gameObject, true);
	}

	public void SetEmptyToday()
	{
		this.Init();
		NGUITools.SetActive(this.m_Dis.gameObject, true);
		NGUITools.SetActive(this.m_TodayBack.gameObject, true);
	}

	private void OnClick()
	{
		// The board's own flags decide whether this click opens the reward popup.
		this.m_AttendanceMgr.OnCliceReward();
	}
}
