/// <summary>
/// Lists the quests whose reward record is of type Cash in a scrolling book page. SetCrown caches
/// the book container and quest manager, filters the quest table and has the container lay out the
/// list. SetCrownUpdate repeats the filter and layout without calling Init, so SetCrown must have
/// run first.
/// </summary>
public class InSumBookCrown : UnityEngine.MonoBehaviour
{
	int m_BeforeSelect = -1;

	bool[] m_tabLoad = new bool[4];

	public UnityEngine.GameObject ScrollObject;
	public UIScrollView Scroll;
	public UIGrid Grid;

	Container_SumBook m_BookMgr = null;
	ZenriMex.QuestMgr m_questMgr = null;

	int m_nTopID = 0;
	int m_nBottomID = 0;

	System.Collections.Generic.List<ZenriMex.Achievements> m_AchieveList = null;
	System.Collections.Generic.List<ProtoData.AQListProtoInfo> m_AQList = null;

	public void SetCrown()
	{
		Init();
		var A = ProtoData.AQListProto.AllAQList.FindAll(x =>
		{
			var RwdInfo = ProtoData.RWDListProto.GetInfo(x.m_RewarID);
			if (RwdInfo == null) return false;
			// Quests with a missing reward record are skipped, and any reward type other than Cash
			// is excluded.
			if (RwdInfo.m_Type == ZenriMex.eRewardType.Cash) return true;
			return false;
		});
		m_AQList = A;
		m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
	}

	public void SetCrownUpdate()
	{
		var A = ProtoData.AQListProto.AllAQList.FindAll(x =>
		{
			var RwdInfo = ProtoData.RWDListProto.GetInfo(x.m_RewarID);
			if (RwdInfo == null) return false;
			if (RwdInfo.m_Type == ZenriMex.eRewardType.Cash) return true;
			return false;
		});
		m_AQList = A;
		m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
	}

	void Init()
	{
		if (m_BookMgr == null) m_BookMgr = UIStateMachine.StackPeek().GetComponent<Container_SumBook>();

		if (m_questMgr == null)
		{
			var UserInfo = ZenriMex.ZenriMexMgr.MyUser;
			m_questMgr = UserInfo.questMgr;
		}
	}
}
