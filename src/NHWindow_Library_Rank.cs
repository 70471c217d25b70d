/*
 * Shows the collection list for one summon rank, chosen by a row of grade toggles. Each toggle's
 * change handler stores its index as the current tab and rebuilds the list. InitSummonList filters
 * the summons table to that rank and fills a reusable pool of icon items under the grid. It greys
 * out icons the user has not captured and shows a captured/total count. SortList then reorders the
 * pool, and tapping an icon opens a preview popup for that summon kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NHWindow_Library_Rank : MonoBehaviour
{
	/// <summary>
	/// Toggle indices map one-to-one onto these values, from D at 0 to SSS at 6; DEFAULT shares 0
	/// with E_TAP_RANK_D.
	/// </summary>
	public enum eTapType
	{
		NONE = -1,
		E_TAP_RANK_D,
		E_TAP_RANK_C,
		E_TAP_RANK_B,
		E_TAP_RANK_A,
		E_TAP_RANK_S,
		E_TAP_RANK_SS,
		E_TAP_RANK_SSS,
		MAX,
		DEFAULT = 0
	}

	private NHWindow_Library_Rank.eTapType tapType;

	public UIToggle[] uitoggleGrade;

	public UILabel uiLabGrade;

	public UIScrollView uiScvIdentified;

	public UIGrid uiGridIdentified;

	public GameObject uiGoPrefab;

	public UILabel uiLabCaptureCount;

	/// <summary>
	/// Pool of icon items kept across rebuilds, so switching tabs reuses existing children instead
	/// of instantiating new ones.
	/// </summary>
	private List<NHGUIItem_SummonIconLong> m_loadedSummonIcon = new List<NHGUIItem_SummonIconLong>();

	private void Awake()
	{
		int i = 0;
		int num = this.uitoggleGrade.Length;
		while (i < num)
		{
			// Copies the loop variable so each handler captures its own index rather than the
			// final value of i.
			int index = i;
			EventDelegate.Add(this.uitoggleGrade[i].onChange, delegate
			{
				// onChange fires for toggles turning off as well, so only the toggle being
				// switched on drives a rebuild.
				if (this.uitoggleGrade[index].value)
				{
					this.tapType = (NHWindow_Library_Rank.eTapType)index;
					this.ReflashState(false);
				}
			});
			i++;
		}
		this.tapType = NHWindow_Library_Rank.eTapType.E_TAP_RANK_D;
	}

	private void OnEnable()
	{
		if (this.uitoggleGrade.Length > 0)
		{
			// Switching the stored tab's toggle on runs its onChange handler as well as the direct
			// rebuild below.
			this.uitoggleGrade[(int)this.tapType].value = true;
		}
		this.ReflashState(false);
	}

	private void ReflashState(bool _onlyBody = false)
	{
		this.InitSummonList();
		this.uiGridIdentified.Reposition();
		if (!_onlyBody)
		{
			this.uiScvIdentified.ResetPosition();
		}
	}

	private void InitTableSummonList()
	{
		int num = (int)this.tapType;
	}

	private void InitSummonList()
	{
		// Table ranks start at 1 while tabs start at 0, so D (0) looks up rank 1 and SSS (6) looks
		// up rank 7.
		int tapRank = (int)(this.tapType + 1);
		this.uiLabGrade.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.LIBRARY_GRADETITLE), new object[]
		{
			TableData<TableSummons, DataSummons>.Instance.GetStrRank(tapRank)
		});
		List<DataSummons> allList = TableData<TableSummons, DataSummons>.Instance.AllList;
		List<DataSummons> list = allList.FindAll(delegate(DataSummons x)
		{
			// Only summons of the tab's rank are listed, and those whose Element is 0 or 7 are
			// left out.
			return x.Rank == tapRank && x.Element != 0 && x.Element != 7;
		});
		NHGUIItem_SummonIconLong nHGUIItem_SummonIconLong = null;
		ZenriMex.User myUser = ZenriMex.ArdorServer.MyUser;
		int num = 0;
		int i = 0;
		int count = list.Count;
		while (i < count)
		{
			// Reuses a pooled icon for this slot; past the pool's end, a new child is created,
			// named after the prefab plus its index, and added to the pool.
			if (this.m_loadedSummonIcon.Count > i)
			{
				nHGUIItem_SummonIconLong = this.m_loadedSummonIcon[i];
			}
			else
			{
				nHGUIItem_SummonIconLong = NGUITools.AddChild(this.uiGridIdentified.gameObject, this.uiGoPrefab).GetComponent<NHGUIItem_SummonIconLong>();
				nHGUIItem_SummonIconLong.gameObject.name = string.Format("{0}_{1}", this.uiGoPrefab.name, i);
				nHGUIItem_SummonIconLong.SetMode(NHGUIItem_SummonIconLong.eType.Info);
				this.m_loadedSummonIcon.Add(nHGUIItem_SummonIconLong);
			}
			if (list.Count > i)
			{
				nHGUIItem_SummonIconLong.SetSummonInfo(list[i], new Action<NHGUIItem_SummonIconLong>(this.OnClickItem), ZenriMex.eDeckType.Attack);
				nHGUIItem_SummonIconLong.ReflashState(true);
				nHGUIItem_SummonIconLong.cachedGameObject.SetActive(true);
				// Uncaptured summons are drawn disabled, and only captured ones add to the count
				// shown as "captured / total".
				nHGUIItem_SummonIconLong.DisableColor(!myUser.SummonInven.IsCaptureSummon(list[i].ID));
				num += ((!myUser.SummonInven.IsCaptureSummon(list[i].ID)) ? 0 : 1);
			}
			else
			{
				nHGUIItem_SummonIconLong.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param)
				{
				}, ZenriMex.eDeckType.Attack);
				nHGUIItem_SummonIconLong.ReflashState(true);
				nHGUIItem_SummonIconLong.DisableColor(false);
			}
			i++;
		}
		// Pooled icons beyond this rank's count are hidden rather than destroyed, so a later tab
		// with more entries can use them again.
		if (list.Count < this.m_loadedSummonIcon.Count)
		{
			int j = list.Count;
			int count2 = this.m_loadedSummonIcon.Count;
			while (j < count2)
			{
				nHGUIItem_SummonIconLong = this.m_loadedSummonIcon[j];
				nHGUIItem_SummonIconLong.cachedGameObject.SetActive(false);
				j++;
			}
		}
		this.SortList(true);
		this.uiLabCaptureCount.text = NHCommonUtils.Fmt("{0} / {1}", new object[]
		{
			num,
			list.Count
		});
	}

	private void SortList(bool up = true)
	{
		this.m_loadedSummonIcon.Sort(delegate(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y)
		{
			DataSummons dataSummonsTable = x.GetDataSummons;
			DataSummons dataSummonsTable2 = y.GetDataSummons;
			// Icons without summon data are ranked -1 and icons with data 1, so with up set the
			// empty ones sort first and the rest follow in ascending ID.
			int num = (dataSummonsTable == null) ? -1 : 1;
			int value = (dataSummonsTable2 == null) ? -1 : 1;
			if (up)
			{
				if (num.CompareTo(value) == 0)
				{
					return dataSummonsTable.ID.CompareTo(dataSummonsTable2.ID);
				}
				return num.CompareTo(value);
			}
			else
			{
				if (num.CompareTo(num) == 0)
				{
					return dataSummonsTable2.ID.CompareTo(dataSummonsTable.ID);
				}
				return num.CompareTo(value);
			}
		});
		int i = 0;
		int count = this.m_loadedSummonIcon.Count;
		while (i < count)
		{
			// Each icon is parented to the grid again in the sorted order.
			this.AttachTo(this.uiGridIdentified.gameObject, this.m_loadedSummonIcon[i]);
			i++;
		}
	}

	private void AttachTo(GameObject _parent, NHGUIItem_SummonIconLong _current)
	{
		GameObject gameObject = _parent;
		Transform cachedTransform = _current.cachedTransform;
		cachedTransform.parent = gameObject.transform;
	}

	private void OnClickItem(NHGUIItem_SummonIconLong _item)
	{
		// Icons that carry no summon data do nothing when tapped.
		if (_item.GetDataSummons == null)
		{
			return;
		}
		// Builds a summons object from just the kind ID and a gem slot of 1, so the preview shows
		// the base form of that kind.
		ZenriMex.Summons summon = new ZenriMex.Summons(new ZenriMex.SummonsInfo
		{
			m_GemSlot = 1,
			m_KindID = _item.GetDataSummons.ID
		});
		NHGUIPopup<NHPopup_SummonPreview>.Show(new object[]
		{
			summon,
			NHPopup_SummonPreview.eCallType.Book
		});
	}
}
