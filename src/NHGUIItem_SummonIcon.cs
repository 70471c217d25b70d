/*
 * Summon icon that can be filled from a friend recommendation, an owned summon instance, a table
 * entry, or nothing. The SetSummonInfo overloads store the table entry and click callback, enable
 * the BoxCollider only when a callback exists, and name the GameObject after the entry's
 * IconPrefab or "Empty". SetRewardIcon only replaces the entry and clears the instance.
 * ReflashState must run afterwards to draw. It resets the level, reinforce, selection and
 * friendship widgets to defaults, then overrides them from the instance or, for a friend's summon,
 * from the recommendation.
 */
using UnityEngine;
using ZenriMex;

public class NHGUIItem_SummonIcon : Item_RewardBase 
{
	public UIButton uiBtn;
	public UILabel uiLabLevel;
	public UILabel uiLabReinforce;
	public UILabel uiLabRank;
	public UISprite uiSprFriendShipIcon;
	public UISprite uiSprSelect;
	public GameObject uiFaceIconAnchor;
	public UILabel uiLabElement;
	public UILabel uiLabSkill;
	public UISprite uiSprFrame;
	public Color[] rankColor;
	public Color defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	GameObject m_thisGameObject;
	IconPackage m_uiFaceIconPackge;
	IconPackage m_uiElementIconPackge;
	IconPackage m_uiActiveSkillIconPackge;

	private System.Action<NHGUIItem_SummonIcon> actionFunc;
	private RecommendFriendInfo recommendInfo = null;
	private ZenriMex.Summons instInfo = null;
	private DataSummons info = null;

	/// <summary>
	/// True once an owned instance has been stored. ReflashState uses it to prefer instance values
	/// over recommendation values.
	/// </summary>
	public bool IsInstSummons { get { return null != instInfo;} }
	public ZenriMex.Summons GetSummons { get { return instInfo;} }
	/// <summary>
	/// Hides the inherited member with a lazily cached gameObject, so it works even before Awake
	/// has run.
	/// </summary>
	public new GameObject cachedGameObject
	{ get{ if( null == m_thisGameObject )
				m_thisGameObject = this.gameObject;
			return m_thisGameObject; } }

	/// <summary>
	/// Table id of the shown summon, or 0 when no entry is set.
	/// </summary>
	public int Kind_ID { get { return null != info ? info.ID : 0; } }

	void Awake()
	{
		if (null != uiBtn) {
			EventDelegate.Set (uiBtn.onClick, OnClickItem);
		}

		if( null == m_thisGameObject )
			m_thisGameObject = this.gameObject;
	}

	public void SetSummonInfo(RecommendFriendInfo _summon , System.Action<NHGUIItem_SummonIcon> _callback = null)
	{
		info = TableData<TableSummons, DataSummons>.Instance.Find(_summon.m_SummonsID);
		recommendInfo = _summon;
		actionFunc = _callback;

		// With NGUI, the collider is what receives clicks, so an icon without a handler ignores
		// them.
		BoxCollider coll = GetComponent<BoxCollider>();
		if( null != coll )
			coll.enabled = (null != _callback);

		if (null != info)
			gameObject.name = info.IconPrefab;
	}

	public void SetSummonInfo(ZenriMex.Summons _summon , System.Action<NHGUIItem_SummonIcon> _callback = null)
	{
		// The table entry comes from the instance itself rather than from a table lookup.
		info = _summon.tableData;
		instInfo = _summon;
		actionFunc = _callback;

		BoxCollider coll = GetComponent<BoxCollider>();
		if( null != coll )
			coll.enabled = (null != _callback);

		gameObject.name = info.IconPrefab;
	}

	public void SetSummonInfo(DataSummons _dataSummon, System.Action<NHGUIItem_SummonIcon> _callback = null)
	{
		instInfo = null;
		info = _dataSummon;
		actionFunc = _callback;

		BoxCollider coll = GetComponent<BoxCollider>();
		if( null != coll )
			coll.enabled = (null != _callback);

		if (null != info)
			gameObject.name = info.IconPrefab;
	}

	public void SetSummonInfo(System.Action<NHGUIItem_SummonIcon> _callback = null)
	{
		// Both the entry and the instance are cleared, so ReflashState draws face icon id 0 with
		// its labels hidden.
		instInfo = null;
 		info = null;
		actionFunc = _callback;

		BoxCollider coll = GetComponent<BoxCollider>();
		if( null != coll )
			coll.enabled = (null != _callback);

		gameObject.name = "Empty";
	}

	public override void SetRewardIcon (ZenriMex.eRewardType _eType , int _id , int _count = 0, int _level = 0)
	{
		instInfo = null;
		info = TableData<TableSummons, DataSummons>.Instance.Find(_id);
	}

	public override void ReflashState (bool _onlyBody = true)
	{
		int iconId = null != info ? info.ID : 0;

		if( null == m_uiFaceIconPackge )
			m_uiFaceIconPackge = IconPackage.Load(uiFaceIconAnchor, "Face");
		m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Summon_Face , iconId);

		// Set Element Icon
		if( null != uiLabElement )
		{
			uiLabElement.gameObject.SetActive(null != info);
			uiLabElement.text = null != info ? info.GetStrElementIcon() : string.Empty;
		}

		// Set Skill Icon
		if( null != uiLabSkill )
		{
			uiLabSkill.gameObject.SetActive(null != info);
			uiLabSkill.text = null != info ? info.GetStrSkillIcon() : string.Empty;
		}

		// Set Rank
		if( null != uiLabRank )
		{
			// Rank R displays as R-1 and gives the frame rankColor[R-1]. A rank of zero or below
			// hides the label and uses defaultColor.
			uiLabRank.gameObject.SetActive(null != info ? 0 < info.Rank : false);
			uiLabRank.text = null != info ? (info.Rank-1).ToString() : string.Empty;
		}

		// Set Frame Color
		if( null != uiSprFrame ) 
		{
			if( null != info )
				uiSprFrame.color = 0 >= info.Rank
					? defaultColor
					: rankColor[info.Rank-1];
			else
				uiSprFrame.color = defaultColor;
		}

		// These defaults stay for a table-only summon: selection hidden, level "1", reinforce "0"
		// and friendship icon off.
		if( null != uiSprSelect )
			NGUITools.SetActive(uiSprSelect.cachedGameObject, false);

		if( null != uiLabLevel )
			uiLabLevel.text = "1";

		if( null != uiLabReinforce )
			uiLabReinforce.text = "0";

		if( null != uiSprFriendShipIcon )
			uiSprFriendShipIcon.gameObject.SetActive(false);

		// Inst Summon
		if (IsInstSummons)
		{
			if( null != uiLabLevel )
				uiLabLevel.text = string.Format(TextLoader.Get(eCommon.GLOBAL_LEVEL), instInfo.Level);
			if( null != uiLabReinforce )
				uiLabReinforce.text = string.Format("+{0}", instInfo.ReinforceLevel);
			if( null != uiSprFriendShipIcon )
				uiSprFriendShipIcon.gameObject.SetActive(100f <= instInfo.IntimacyPer);
		}
		else if (null != recommendInfo && 0 < recommendInfo.m_FriendOID && null != info)	// 친구의 소환수일 때만 (표의 소환수만 받은 아이콘은 recommendInfo 가 없다)
		{
			// For a friend's summon, the level is computed from its experience through the
			// user-level table. The reinforce value comes from its rank and accumulated reinforce
			// experience.
			if( null != uiLabLevel )
				uiLabLevel.text = string.Format(TextLoader.Get(eCommon.GLOBAL_LEVEL), TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(recommendInfo.m_SummonsExp));
			if( null != uiLabReinforce )
				uiLabReinforce.text = string.Format("+{0}", TableData<TableReinforce, DataReinforce>.Instance.GetAccumulateExpCalcGrade(info.Rank, recommendInfo.m_SummonsReinforce));
			if( null != uiSprFriendShipIcon )
				uiSprFriendShipIcon.gameObject.SetActive(false);
		}
	}

	private void OnClickItem()
	{
		// Does nothing without a callback. Otherwise it passes this icon, so the handler can read
		// Kind_ID or GetSummons.
		if( null == actionFunc )
			return;

		actionFunc(this);
	}
}
