using System.Collections.Generic;
using UnityEngine;

public class NHPopup_PveRankReward : NHGUIPopup<NHPopup_PveRankReward>
{
	public UIGrid uiGrid;
	public NHGUIItem_PveRankRewardList itemReward;
	public UIButton uiBtnClose;

	protected void Awake ()
	{
		base.Awake ();

		// The close button is optional, so wiring its click to OnCancel happens only when one is
		// assigned.
		if (null != uiBtnClose)
		{
			EventDelegate.Set (uiBtnClose.onClick, OnCancel);
		}
	}


	/// <summary>
	/// Holds the rows built for the grid; a non-empty list marks the list as already built.
	/// </summary>
	private List<NHGUIItem_PveRankRewardList> loadedRewardItems = new List<NHGUIItem_PveRankRewardList>();

	public static void	ShowPopup()
	{
		NHGUIPopup<NHPopup_PveRankReward>.Show ();
	}

	void	ShowWindow()
	{
		MakeRankRewardList ();
	}

	#region Grid List

	void	MakeRankRewardList()
	{
		// Reopening the popup reuses the existing rows instead of building duplicates.
		if(loadedRewardItems.Count > 0)
		{
			return;
		}

		// One row is made for each record in the reward table.
		int count = TableData<TablePVE_RWD,DataPVE_RWD>.Instance.DataCount();

		CommFunc.MakeScrollList<NHGUIItem_PveRankRewardList>( uiGrid, itemReward, loadedRewardItems, count, SetRankRewardItem );
	
	}

	void	SetRankRewardItem(NHGUIItem_PveRankRewardList item, int index )
	{
		// The row index is passed straight to Find to fetch that row's reward data.
		item.SetPveRankReward(TableData<TablePVE_RWD,DataPVE_RWD>.Instance.Find(index));
	}

	#endregion
}
