/*
 * Shows a summon reward from its table entry. SetRewardIcon finds the summon by id. ReflashState
 * then fills the face icon, the element and skill labels, the rank label and the frame colour from
 * that entry. With no entry, the labels are hidden and emptied and the face icon uses id 0.
 */
using UnityEngine;

public class NHGUIItem_RewardSummonIcon : Item_RewardBase 
{
	public UIButton uiBtn;
	public UILabel uiLabRank;
	public GameObject uiFaceIconAnchor;
	public UILabel uiLabElement;
	public UILabel uiLabSkill;
	public UISprite uiSprFrame;
	public Color[] rankColor;
	public Color defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	GameObject			m_thisGameObject;
	IconPackage			m_uiFaceIconPackge;
	ZenriMex.Summons 	instInfo = null;
	DataSummons			info = null;

	void Awake()
	{
		if( null == m_thisGameObject )
			m_thisGameObject = this.gameObject;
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
		// The face package is loaded once under the anchor and reused on later refreshes.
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
			uiLabRank.gameObject.SetActive(null != info ? 0 < info.Rank : false);
			// Rank R is shown as R-1, so rank 4 reads "3". The label is hidden when the rank is
			// zero or below.
			uiLabRank.text = null != info ? (info.Rank-1).ToString() : string.Empty;
		}

		// Set Frame Color
		if( null != uiSprFrame ) 
		{
			// A positive rank R takes rankColor[R-1]. Any other rank, or a missing entry, gives
			// defaultColor.
			if( null != info )
				uiSprFrame.color = 0 >= info.Rank
					? defaultColor
					: rankColor[info.Rank-1];
			else
				uiSprFrame.color = defaultColor;
		}
	}
}
