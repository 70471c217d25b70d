/*
 * Evolution page of the library, with one toggle per element tab. The lists for the chosen element
 * come from GetEvolveList on the summon table, are sorted, and are shown through a recycling wrap
 * content. A toggle change sets the element title and calls ReflashState, which reloads the list
 * and, on a full refresh, resets the scroll position. OnEvolveItem fills each visible row from the
 * sorted list.
 */
using UnityEngine;
using System.Collections.Generic;

using ZenriMex;

public class NHWindow_Library_Evolution : MonoBehaviour
{
	//------------------------------------------------------------------
	public enum eTapType
	{
		E_TAP_NONE			= 0,
		E_TAP_ELMENT_WATER,
		E_TAP_ELMENT_FIRE,
		E_TAP_ELMENT_WIND,
		E_TAP_ELMENT_EARTH,
		E_TAP_ELMENT_DARK,
		E_TAP_ELMENT_LIGHT,
		E_TAP_ELMENT_COMMON,

		// end
		E_TAP_MAX,

		// default
		E_TAP_DEFAULT		= E_TAP_ELMENT_FIRE
	}
	/// <summary>
	/// Starts on the fire tab; Awake also resets it to E_TAP_DEFAULT, which is the same value.
	/// </summary>
	eTapType					tapType		= eTapType.E_TAP_ELMENT_FIRE;

	/// <summary>
	/// Each inner list comes from GetEvolveList. Sorting uses its first entry as a summon table ID
	/// and its Count as a tie-break.
	/// </summary>
	List <List <int> > m_loadedTableEvolve		= new List<List<int>>();
	/// <summary>
	/// Caches the evolve component per itemID so that recycled rows skip GetComponent.
	/// </summary>
	Dictionary<int, NHGUIItem_Library_Evolve>	m_loadedSEvolveIcon;

	public UIToggle[] uitoggle;
	public UILabel uiLabElement;
	public UIScrollView uiScvIdentified;
	public UIGrid uiGridIdentified;
	public NHWarpContent uiWrapContent;
	public GameObject uiGoPrefab;
	//------------------------------------------------------------------

	void Awake()
	{
		for (int elemType = 0, endElemType = uitoggle.Length; elemType < endElemType; ++elemType)
		{
			// The index is copied so each closure keeps its own toggle number instead of sharing
			// the loop variable.
			int index = elemType;
            EventDelegate.Add(uitoggle[elemType].onChange, () =>
            {
                if (uitoggle[index].value)
                {
                    // Toggle i maps to tab i + 1 because E_TAP_NONE holds 0, so toggle 0 is water
                    // and toggle 1 is fire.
                    tapType = (eTapType)(index + 1);

                    switch (tapType)
                    {
						case eTapType.E_TAP_ELMENT_WATER:
                            uiLabElement.text = TextLoader.Get(eCommon.LIBRARY_EVOLUTIONTITLE_WATER);
                            break;
						case eTapType.E_TAP_ELMENT_FIRE:
                            uiLabElement.text = TextLoader.Get(eCommon.LIBRARY_EVOLUTIONTITLE_FIRE);
                            break;
						case eTapType.E_TAP_ELMENT_WIND:
                            uiLabElement.text = TextLoader.Get(eCommon.LIBRARY_EVOLUTIONTITLE_WIND);
                            break;
						case eTapType.E_TAP_ELMENT_EARTH:
                            uiLabElement.text = TextLoader.Get(eCommon.LIBRARY_EVOLUTIONTITLE_EARTH);
                            break;
						case eTapType.E_TAP_ELMENT_DARK:
                            uiLabElement.text = TextLoader.Get(eCommon.LIBRARY_EVOLUTIONTITLE_DARK);
                            break;
						case eTapType.E_TAP_ELMENT_LIGHT:
                            uiLabElement.text = TextLoader.Get(eCommon.LIBRARY_EVOLUTIONTITLE_LIGHT);
                            break;
						case eTapType.E_TAP_ELMENT_COMMON:
                            uiLabElement.text = TextLoader.Get(eCommon.LIBRARY_EVOLUTIONTITLE_ALL);
                            break;
                    }

                    ReflashState();
                }
            });

			tapType = eTapType.E_TAP_DEFAULT;
		}
	}

	void OnEnable()
	{
		if (uitoggle.Length > 0)
		{
			// This is the reverse mapping: the default fire tab, value 2, selects toggle 1.
			uitoggle[(int)tapType - 1].value = true;
		}

		ReflashState();
	}

	void InitTableSummonList()
	{
		// The tab's number is cast straight to eElement, so fire passes 2.
		eElement elemType = (eElement)tapType;

		m_loadedTableEvolve = TableData<TableSummons, DataSummons>.Instance.GetEvolveList(elemType);

		// 정렬작업
		m_loadedTableEvolve.Sort((x, y) =>
		{
			DataSummons dataX = TableData<TableSummons, DataSummons>.Instance.Find(x[0]);
			DataSummons dataY = TableData<TableSummons, DataSummons>.Instance.Find(y[0]);

			// Element
			if(dataX.Element < dataY.Element)
				return -1;
			if (dataX.Element > dataY.Element)
				return 1;

			// Rank;
			if (dataX.Rank < dataY.Rank)
				return -1;
			if (dataX.Rank > dataY.Rank)
				return 1;

			if (x.Count < y.Count)
				return -1;
			if (x.Count > y.Count)
				return 1;

			if (dataX.ID > dataY.ID)
				return -1;
			if (dataX.ID < dataY.ID)
				return 1;

			return 0;
		});

		// 생성
		uiWrapContent.SetNHWrapContent(uiGoPrefab, m_loadedTableEvolve.Count, (t, itemID, listID) => { OnEvolveItem(t, itemID, listID); });
	}
	void InitSummonList()
	{
		eElement tempElem = (eElement)tapType;

		List<List<int>> tempEvolve = TableData<TableSummons, DataSummons>.Instance.GetEvolveList(tempElem);
	}

	// 데이터 갱신
	private void ReflashState(bool _onlyBody = false)
	{
		InitTableSummonList();

		// Only a full refresh resets the scroll view; the list itself is reloaded either way.
		if (_onlyBody == false)
		{
			uiScvIdentified.ResetPosition();
		}
	}

	// 진화 테이블 불러오기
	private void OnEvolveItem(Transform t, int itemID, int listID)
	{
		if (m_loadedSEvolveIcon == null)
			m_loadedSEvolveIcon = new Dictionary<int, NHGUIItem_Library_Evolve>();

		NHGUIItem_Library_Evolve icon = null;

		// A transform not seen before is added under its itemID, and later calls reuse the cached
		// component.
		if (m_loadedSEvolveIcon.TryGetValue(itemID, out icon) == false)
		{
			m_loadedSEvolveIcon.Add(itemID, t.GetComponent<NHGUIItem_Library_Evolve>());
			icon = m_loadedSEvolveIcon[itemID];
		}

		// 소환수 진화 정보 설정
		icon.SetEvolveInfo(m_loadedTableEvolve[listID]);

		// 소환수 아이콘 갱신
		icon.ReflashState(true);
	}
	//------------------------------------------------------------------
}
