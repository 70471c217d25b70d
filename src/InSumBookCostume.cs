/// <summary>
/// Shows the costume-reward quests in a scrolling book page, split into an All tab and one tab per
/// class. SetCostumeTask must run first: Init caches the book container and quest manager, hooks
/// every category toggle to CategoryFunc and selects tab 0. CategoryFunc records the chosen tab in
/// m_eCostumeTask, filters the quest table by reward, and hands the list to the container for a
/// full layout. SetCostumeUpdate later reads that recorded tab to re-filter and refresh the same
/// content.
/// </summary>
public class InSumBookCostume : UnityEngine.MonoBehaviour
{
	enum eCostumeTask //탭
	{
		All,
		Fighter,
		Wizard,
		Archer
	};

	/// <summary>
	/// Only CategoryFunc sets this, and SetCostumeUpdate reads it to pick which filter to rerun, so
	/// it stays at All until a tab is picked.
	/// </summary>
	eCostumeTask m_eCostumeTask;

	public UIToggle[] CategoryTaps;
	public UnityEngine.Animation[] CategoryAnim;
	public UnityEngine.GameObject ScrollObject;
	public UIScrollView Scroll;
	public UIGrid Grid;

	Container_SumBook m_BookMgr = null;
	ZenriMex.QuestMgr m_questMgr = null;

	int m_nTopID = 0;
	int m_nBottomID = 0;

	System.Collections.Generic.List<ZenriMex.Achievements> m_AchieveList = null;
	/// <summary>
	/// Holds the last list handed to the container on a tab change, rebuilt from the whole quest
	/// table each time rather than edited in place.
	/// </summary>
	System.Collections.Generic.List<ProtoData.AQListProtoInfo> m_AQList = null;

	public void SetCostumeTask() //부를것
	{
		Init();
	}

	/// <summary>
	/// Refresh path: reruns the current tab's filter and passes the result to SetWarpContentUpdate,
	/// which is not given the scroll widgets again. It needs SetCostumeTask to have run, because
	/// m_BookMgr is only assigned in Init.
	/// </summary>
	public void SetCostumeUpdate()
	{
		switch (m_eCostumeTask)
		{
		case eCostumeTask.All:
			// This is the same filter as AllCostumeTask. A quest is kept only if its reward record
			// exists, the reward is an Item, and that item exists with one of the three costume
			// types.
			var A = ProtoData.AQListProto.AllAQList.FindAll(x =>
			{
				var RwdInfo = ProtoData.RWDListProto.GetInfo(x.m_RewarID);
				if (RwdInfo == null) return false;
				if (RwdInfo.m_Type == ZenriMex.eRewardType.Item)
				{
					var ItemInfo = ProtoData.ItemProto.GetItemInfo(RwdInfo.m_VLID);
					if (ItemInfo == null) return false;
					switch ((ZenriMex.eItemType)ItemInfo.m_Type)
					{
					case ZenriMex.eItemType.Costume_Fighter:
					case ZenriMex.eItemType.Costume_Wizard:
					case ZenriMex.eItemType.Costume_Archer:
						return true;
					default:
						return false;
					}
				}
				return false;
			});
			m_AQList = A;
			m_BookMgr.SetWarpContentUpdate(m_AQList);
			break;
		case eCostumeTask.Wizard:
			m_BookMgr.SetWarpContentUpdate(GetAQList(ZenriMex.eItemType.Costume_Wizard));
			break;
		case eCostumeTask.Archer:
			m_BookMgr.SetWarpContentUpdate(GetAQList(ZenriMex.eItemType.Costume_Archer));
			break;
		case eCostumeTask.Fighter:
			m_BookMgr.SetWarpContentUpdate(GetAQList(ZenriMex.eItemType.Costume_Fighter));
			break;
		}
	}

	void Init()
	{
		// The container is taken from the UI state on top of the stack, so this page must be set
		// up while that screen is the top entry; once cached, later calls keep the first one
		// found.
		if (m_BookMgr == null) m_BookMgr = UIStateMachine.StackPeek().GetComponent<Container_SumBook>();

		if (m_questMgr == null)
		{
			var UserInfo = ZenriMex.ZenriMexMgr.MyUser;
			m_questMgr = UserInfo.questMgr;
		}

		// EventDelegate.Set replaces the toggle's handler list instead of adding to it, so calling
		// SetCostumeTask again does not register CategoryFunc twice.
		for (byte i = 0; i < CategoryTaps.Length; i++)
		{
			CategoryTaps[i].startsActive = false;
			EventDelegate.Set(CategoryTaps[i].onChange, CategoryFunc);
		}

		// Forces the All tab on, then calls CategoryFunc directly so the first list is built as
		// the page opens.
		CategoryTaps[0].value = true;
		CategoryFunc();
	}

	void CategoryFunc()
	{
		// Every toggle whose value is true is handled. Tab indices map to 0 All, 1 Wizard, 2
		// Archer and 3 Fighter, which is not the enum's declaration order.
		for (byte i = 0; i < CategoryTaps.Length; i++)
		{
			if (CategoryTaps[i].value == true)
			{
				byte btn = (byte)i;
				switch (btn)
				{
				case 0:
					m_eCostumeTask = eCostumeTask.All; //요걸로 어떤걸 부를껀지 정함
					AllCostumeTask();
					break;
				case 1:
					m_eCostumeTask = eCostumeTask.Wizard;
					WizardCostumeTask();
					break;
				case 2:
					m_eCostumeTask = eCostumeTask.Archer;
					ArcherCostumeTask();
					break;
				case 3:
					m_eCostumeTask = eCostumeTask.Fighter;
					FighterCostumeTask();
					break;
				}

				// Plays the selected tab's own clip at once, so CategoryAnim needs an entry with a
				// clip at each tab index.
				CategoryAnim[i].PlayQueued(CategoryAnim[i].clip.name, UnityEngine.QueueMode.PlayNow);
			}
		}
	}

	void AllCostumeTask()
	{
		// For example, a quest whose reward is Gold, or an Item reward that is not a costume, is
		// dropped. A missing reward or item record also drops the quest instead of throwing.
		var A = ProtoData.AQListProto.AllAQList.FindAll(x =>
		{
			var RwdInfo = ProtoData.RWDListProto.GetInfo(x.m_RewarID);
			if (RwdInfo == null) return false;
			if (RwdInfo.m_Type == ZenriMex.eRewardType.Item)
			{
				var ItemInfo = ProtoData.ItemProto.GetItemInfo(RwdInfo.m_VLID);
				if (ItemInfo == null) return false;
				switch ((ZenriMex.eItemType)ItemInfo.m_Type)
				{
				case ZenriMex.eItemType.Costume_Fighter:
				case ZenriMex.eItemType.Costume_Wizard:
				case ZenriMex.eItemType.Costume_Archer:
					return true;
				default:
					return false;
				}
			}
			return false;
		});
		m_AQList = A;
		// SetWarpContent receives the scroll object, view and grid so the container can lay the
		// list out from scratch.
		m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
	}

    /// <summary>
    /// Returns a new list of quests whose Item reward has exactly the given item type; the list is
    /// empty, not null, when nothing matches.
    /// </summary>
    private System.Collections.Generic.List<ProtoData.AQListProtoInfo> GetAQList(ZenriMex.eItemType _type)
    {
        var A = ProtoData.AQListProto.AllAQList.FindAll(x =>
        {
            var RwdInfo = ProtoData.RWDListProto.GetInfo(x.m_RewarID);
            if (RwdInfo == null) return false;
            if (RwdInfo.m_Type == ZenriMex.eRewardType.Item)
            {
                var ItemInfo = ProtoData.ItemProto.GetItemInfo(RwdInfo.m_VLID);
                if (ItemInfo == null) return false;
                ZenriMex.eItemType _Type = (ZenriMex.eItemType)ItemInfo.m_Type;
                if (_type == _Type) return true;
            }
            return false;
        });
        return A;
    }

	void FighterCostumeTask()
	{
		m_AQList = GetAQList(ZenriMex.eItemType.Costume_Fighter);
		m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
	}

	void WizardCostumeTask()
	{
		m_AQList = GetAQList(ZenriMex.eItemType.Costume_Wizard);
		m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
	}

	void ArcherCostumeTask()
	{
		m_AQList = GetAQList(ZenriMex.eItemType.Costume_Archer);
		m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
	}

	void CostumeUpdate()
	{
		if (m_AchieveList == null) return;
			
		int i = m_nTopID;
		for (int _id = i; _id < m_BookMgr.GetTaskItem.Count + i; _id++)
		{
			int idx = m_BookMgr.GetTaskItem.FindIndex(x => x.idx == _id);
 			if (idx <= -1) continue;
 			if (m_BookMgr.GetTaskItem.Count > _id) m_BookMgr.UpdateItem(idx, _id);
		}
	}

	void AllCostumeUpdate()
	{
	}

	void FighterCostumeUpdate()
	{
	}

	void WizardCostumeUpdate()
	{
	}

	void ArcherCostumeUpdate()
	{
	}
}
