using UnityEngine;

/// <summary>
/// Holds the limited-time shop list and its "no data" placeholder.
/// </summary>
public class Container_LimitStore : MonoBehaviour {
	public LimitStoreScrollView m_ScrollView;
	public GameObject m_goContainer_NoData;
	private Coroutine m_FillRoutine;

	public eLocalLanguage m_LocalLanguage {get;set;}

	void Awake()
	{
	}

	/// <summary>
	/// 상점 리스트 데이터 셋팅 해주는 function
	/// </summary>
	public void SetData()
	{
		if(m_ScrollView == null)
			return;

		// Any pending fill is stopped before a new one starts. The language in use is recorded so
		// that a change can be noticed later.
		if(m_FillRoutine != null)
			StopCoroutine(m_FillRoutine);
		m_FillRoutine = StartCoroutine(m_ScrollView.SetData());
		m_LocalLanguage = LocalizeArdor.m_eNowLanguage;
	}

	/// <summary>
	/// 내용물 유무 보여주기
	/// </summary>
	/// <param name="active"></param>
	public void NoHaveLimitStoreData(bool active)
	{
		NGUITools.SetActive(m_goContainer_NoData, active);
	}

	/// <summary>
	/// 현재 리스트중인  count
	/// </summary>
	public int CountData()
	{
		return m_ScrollView.CountListStoreLuckPack();
	}

}
