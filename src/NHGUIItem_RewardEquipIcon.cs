/*
 * Shows an equipment reward. SetRewardIcon looks the item up by id in the item table and clears
 * any instance data. ReflashState then draws the icon, grade label, frame colour, option text and
 * set and magic markers from that entry. Optional widgets are null-checked before use. When no
 * entry is found, the icon uses id 0 and the frame uses defaultColor.
 */
using UnityEngine;

public class NHGUIItem_RewardEquipIcon : Item_RewardBase 
{
	public UIButton uiBtn;
	public GameObject uiFaceIconAnchor;
	public UILabel uiLabRank;
	public UISprite uiSprRankBG;
	public UILabel uiLabState;
	public UISprite uiSprState;
	public UISprite uiSprFrame;
	public Color[] rankColor;
	public Color defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	// Set Info
	public UISprite uiSprSetInfo;
	public UISprite uiSprMagicInfo;

	private IconPackage m_uiFaceIconPackge;
	private GameObject m_thisGameObject;

	private System.Action<NHGUIItem_RewardEquipIcon> actionFunc;
	private ZenriMex.Item instInfo = null;
	private DataItem info = null;

	void Awake()
	{
		if (null != uiBtn) {
			// The click handler is bound once, at wake. OnClickItem forwards the click only when
			// actionFunc is set.
			EventDelegate.Set(uiBtn.onClick, OnClickItem);
		}

		if( null == m_thisGameObject )
			m_thisGameObject = this.gameObject;
	}

	public override void SetRewardIcon (ZenriMex.eRewardType _eType , int _id , int _count = 0, int _level = 0)
	{
		instInfo = null;
		info = TableData<TableItem, DataItem>.Instance.Find(_id);
	}

	public override void ReflashState (bool _onlyBody = true)
	{
		int iconId = null != info ? info.m_ID : 0;

		if( null == m_uiFaceIconPackge )
			m_uiFaceIconPackge = IconPackage.Load(uiFaceIconAnchor, string.Empty);
		m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Item, iconId);

		// Set Rank
		if( null != uiSprRankBG )
		{
			uiSprRankBG.cachedGameObject.SetActive(null != info ? 0 < info.m_Grade : false);
		}
		if( null != uiLabRank )
		{
			uiLabRank.cachedGameObject.SetActive(null != info ? 0 < info.m_Grade : false);
		}
		// The label shows the grade minus one, so grade 3 reads "2". Lines above hide it for
		// grades of zero or below.
		if( null != info && null != uiLabRank ) uiLabRank.text = (info.m_Grade-1).ToString();

		// Set Frame Color
		if( null != uiSprFrame ) 
		{
			// A grade of zero or below keeps defaultColor. A positive grade G picks
			// rankColor[G-1], so grade 1 uses the first entry.
			uiSprFrame.color = null != info 
				? 0 >= info.m_Grade
					? defaultColor
					: rankColor[info.m_Grade-1]
				: defaultColor;
		}

		// Set State Text
		if( null != uiSprState ) 
			uiSprState.cachedGameObject.SetActive(null != info);
		if( null != uiLabState ) 
		{
			uiSprState.cachedGameObject.SetActive(instInfo != null || info != null);
			if( instInfo != null || info != null ) 
			{
				int state = 0;
				// An instance's optionValue takes precedence over the table's OPTION_1_VL.
				if( instInfo != null ) state = instInfo.optionValue;
				else if( info != null ) state = info.OPTION_1_VL;
				uiLabState.text = string.Format("{0} + {1}", info.GetStrOptionType(), state);
			}
		}

		// Set Set Item Info
		if (null != uiSprSetInfo)
			uiSprSetInfo.alpha = null != info && 0 < info.m_SetItemID ? 1.0f : 0.01f;

		// Set Magic(COMMON) Item Info
		if( null != uiSprMagicInfo )
		{
			bool bIsCommon = null != info && (0 < info.m_OptionVl2 || 0 < info.m_OptionVl3);
			// Markers are faded to alpha 0.01 rather than deactivated. The magic marker shows only
			// for items outside any set (m_SetItemID 0) whose second or third option value is
			// above zero.
			uiSprMagicInfo.alpha = null == info || 0 != info.m_SetItemID || !bIsCommon? 0.01f : 1.0f; 
		}

		// If Equiped Item
		if( null == instInfo )
			return;
	}

	private void OnClickItem()
	{
		if( null == actionFunc )
			return;

		actionFunc(this);
	}
}
