/*
 * Caches paged evaluation entries per summons kind. Each kind keeps the last reported highest page
 * number and a dictionary from page number to the array received for it. GetEavluate returns null
 * for any kind or page not held, and the average covers only the pages currently in memory.
 */
using System;
using System.Collections.Generic;

namespace ZenriMex
{
	/// <summary>
	/// 평가하기.
	/// </summary>
	public class Evaluate
	{
		public class EvaluateSummon
		{
			public int m_nPageMaxID;									//최대 페이지
			public Dictionary<int,EvaluateInfo[]> m_Page;	//DB 페이지;

		}


		Dictionary<int,EvaluateSummon> m_Evaluate = new Dictionary<int, EvaluateSummon> ();	//소환수 별.
		public int PageViewCount=10;

		public Evaluate ()
		{

		}


		public void SetEvaluate(int kindID, int pageNo, int pageMaxID, EvaluateInfo[] evaluate)
		{
			if (m_Evaluate.ContainsKey (kindID) == false) {
				EvaluateSummon sum = new EvaluateSummon ();
				sum.m_nPageMaxID=0;
				sum.m_Page = new Dictionary<int,EvaluateInfo[]>();
				m_Evaluate.Add(kindID,sum);
								                       
			}
			EvaluateSummon value = m_Evaluate [kindID];
			value.m_nPageMaxID = pageMaxID;
			if(value.m_Page.ContainsKey(pageNo)==false)
				value.m_Page.Add(pageNo,evaluate);
			else
			{
				// The old array is cleared in place before it is replaced, so a caller still
				// holding it sees its elements reset.
				Array.Clear( value.m_Page[pageNo],0,value.m_Page[pageNo].Length);
				value.m_Page[pageNo] = evaluate;
			}
		}
		public EvaluateInfo[] GetEavluate(int kindID, int pageNo)
		{
			if (m_Evaluate.ContainsKey (kindID)==false || m_Evaluate[kindID].m_Page.ContainsKey(pageNo) == false) {
				return null;
			}
			return m_Evaluate [kindID].m_Page [pageNo];
		}
		// 그 페이지를 지운다 (다시 받기 전에)
		public void OnPageClear(int kindID, int pageNo)
		{
			if (m_Evaluate.ContainsKey (kindID))
				m_Evaluate[kindID].m_Page.Remove(pageNo);
		}

		// 받아 둔 평가들의 평균 점수, 없으면 0
		public float GetEvaluateAverage(int kindID)
		{
			if (m_Evaluate.ContainsKey (kindID) == false)
				return 0f;

			int sum = 0, count = 0;
			foreach (EvaluateInfo[] page in m_Evaluate[kindID].m_Page.Values)
			{
				if (page == null)
					continue;
				foreach (EvaluateInfo info in page)
				{
					sum += info.Score;
					count++;
				}
			}
			// For example, pages holding scores 3, 5 and 4 give 12/3 = 4; with no entries the
			// result is 0 instead of a division by zero.
			return (count == 0) ? 0f : (float)sum / count;
		}

		public int MaxPageNo(int kindID)
		{
			
			if (m_Evaluate.ContainsKey (kindID) == false)
				return -1;
			// -1 marks a kind never set; otherwise this is the pageMaxID from the most recent
			// SetEvaluate.
			return m_Evaluate[kindID].m_nPageMaxID;
		}
	}

}
