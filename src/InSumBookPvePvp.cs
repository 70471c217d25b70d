/*
 * Shows achievement/quest entries whose type is PVPPVE in a scrolling list, filtering the full AQ
 * list and passing the result to the container's shared warp-content builder. SetPvePve resolves
 * the container first; SetPvePveUpdate skips that step, so it relies on an earlier SetPvePve.
 */
using System.Collections.Generic;
using UnityEngine;

public class InSumBookPvePvp : MonoBehaviour
{
	Container_SumBook m_BookMgr;

	public GameObject ScrollObject;
	public UIScrollView Scroll;
	public UIGrid Grid;
	ZenriMex.QuestMgr m_questMgr;

	int m_nTopID;
	int m_nBottomID;
	int m_BeforeSelect = -1;
	bool[] m_tabLoad = new bool[4];

	List<ZenriMex.Achievements> m_AchieveList;
	List<ProtoData.AQListProtoInfo> m_AQList;

	public void SetPvePve()
	{
		this.Init();
		// Entries whose ID has no AQ info are dropped along with entries of other types.
		var AQ = ProtoData.AQListProto.AllAQList.FindAll(x =>
		{
			var AQInfo = ProtoData.AQListProto.GetInfo(x.m_ID);
			if (AQInfo == null)
			{
				return false;
			}

			if (AQInfo.m_AQType == ProtoData.eAQType.PVPPVE)
			{
				return true;
			}

			return false;
		});
		
		m_AQList = AQ;
		m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
	}

	public void SetPvePveUpdate()
	{
		var AQ = ProtoData.AQListProto.AllAQList.FindAll(x =>
		{
			var AQInfo = ProtoData.AQListProto.GetInfo(x.m_ID);
			if (AQInfo == null)
			{
				return false;
			}

			if (AQInfo.m_AQType == ProtoData.eAQType.PVPPVE)
			{
				return true;
			}

			return false;
		});

		m_AQList = AQ;
		m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
	}

	void Init()
	{
		if (m_BookMgr == null)
		{
			// Resolves the container from the top of the UI stack and caches the current user's
			// quest manager, once each.
			m_BookMgr = UIStateMachine.StackPeek().GetComponent<Container_SumBook>();
		}

		if (m_questMgr == null)
		{
			ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
			m_questMgr = user.questMgr;
		}
	}
}
