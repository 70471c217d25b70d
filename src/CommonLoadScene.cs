/*
 * Fills a loading-screen panel with one summon's details. SetSummonInfo always runs Init first,
 * which resets the cycle animation and gives every sprite under the UIRoot the loading atlas. It
 * then looks up the summon's proto data by KindID and returns early if there is none, leaving that
 * reset state. Otherwise it sets the title and description, drives the cycle animations from
 * reinforce points and ranks, and toggles the skill, element, critical-style, class and leader
 * icons.
 */
using UnityEngine;
using System;
using ProtoData;
using System.Text;

public class CommonLoadScene : MonoBehaviour {
	
	public InDetailSummonCycle m_Cycle;

	public UILabel TitleT;
	public UILabel InfoT;

	public UIWidget[] m_Widget;

	public UISprite m_SkillIcon;
	public UISprite[] m_ClassIcon;
	public UISprite m_ClassParent;
	public UISprite[] m_StyleIcon;
	public UISprite m_ElementIcon;
	public UISprite m_LeaderIcon;
	public GameObject m_Icons;


	private StringBuilder m_txt = new StringBuilder();

	/// <summary>
	/// Puts the cycle animation in its zero state so a failed lookup in SetSummonInfo still leaves
	/// a consistent panel.
	/// </summary>
	void Init() {
		m_Cycle.Init();
		m_Cycle.SetDecoAnim( 0, 0, false);
		m_Cycle.SetCloseAnim( 0, false);

		UIAtlas atlas = SingletonDontD<UIDataMgr>.Instance.GetUILoadingAtlas();

		Transform root = transform.GetComponentInParent<UIRoot>().transform;

		//Icon은 보여지지 않는 것일지라도 모두 로드함. ( NGUI 특성상 )
		UISprite[] sprits = root.GetComponentsInChildren<UISprite>(true);

		// Includes inactive sprites, so icons shown later already use the loading atlas.
		foreach( UISprite sprite in sprits )
				sprite.atlas = atlas;

	
	}

	public void SetSummonInfo( ZenriMex.Summons summon ) {

		Init();

		ProtoData.SummonsProtoInfo summonsInfo = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);
	
		if ( summonsInfo == null )
			return;
		
		TitleT.text = summonsInfo.Name;
		InfoT.text = summonsInfo.DescFull;

		// Converted to int, then divided by ten with integer division, so 35 reinforce points give
		// rank 3.
		int rank = System.Convert.ToInt32(summon.ReinforcePoint) / 10 ;
		int fullReinforce = summon.fullReinforce;

		m_Cycle.SetDecoAnim( rank, fullReinforce, false );
		m_Cycle.SetOnAnim( rank, false, false);
		// The close animation uses the proto rank plus two, so proto rank 3 plays close step 5.
		m_Cycle.SetCloseAnim( summonsInfo.Rank+2, false );

		m_Cycle.SetRankAnim( summon.Rank, false );
		m_Cycle.SetStarAnim( summon.Rank, false );



		for(byte i=0; i<m_Widget.Length; i++)
			NGUITools.SetActive( m_Widget[i].gameObject, false);

		string name , frame;
		CommFunc.SkillIconNGUIData(summon.KindID, summon.skillLevel, ref m_SkillIcon, out name, out frame);

		//Element
		int rank2 = (int)summonsInfo.Rank;
		int element = (int)summonsInfo.Element;

		// Only values 1 to 6 choose a sprite name, and 7 or more hides the icon.
		if (element<7)
		{			
			NGUITools.SetActive( m_ElementIcon.gameObject, true);
			if (element==1)	{ m_ElementIcon.spriteName = "icon_type_water"; }
			if (element==2)	{ m_ElementIcon.spriteName = "icon_type_fire"; }
			if (element==3)	{ m_ElementIcon.spriteName = "icon_type_wind"; }
			if (element==4)	{ m_ElementIcon.spriteName = "icon_type_land"; }
			if (element==5)	{ m_ElementIcon.spriteName = "icon_type_dark"; }
			if (element==6)	{ m_ElementIcon.spriteName = "icon_type_light"; }
		}
		else
		{
			NGUITools.SetActive( m_ElementIcon.gameObject, false);//엘리먼트가 안 붙을때
		}

		//Critical
		for(byte i=0; i<m_StyleIcon.Length; i++)
			NGUITools.SetActive( m_StyleIcon[i].gameObject, false);
		
		// CriChance is 1-based, so CriChance 2 shows m_StyleIcon[1] after all style icons were
		// hidden.
		NGUITools.SetActive( m_StyleIcon[(int)(summonsInfo.CriChance-1)].gameObject, true);

		//class Parent
		NGUITools.SetActive( m_ClassParent.gameObject, true);



		// Types 1 to 3 show only the class icon at index Type-1. Type 4 hides the whole parent.
		// Higher types keep the parent visible with its class icons unchanged.
		if (summonsInfo.Type<4)
		{
			for(byte i=0; i<m_ClassIcon.Length; i++)
			{
				NGUITools.SetActive( m_ClassIcon[i].gameObject, false);
				if (i==summonsInfo.Type-1)
				{
					NGUITools.SetActive( m_ClassIcon[i].gameObject, true);
				}
			}
		}
		if (summonsInfo.Type==4)//4는 광역
		{
			NGUITools.SetActive( m_ClassParent.gameObject, false);
		}

		// With the class parent hidden, the remaining icon group moves 23 units to the left.
		if (m_ClassParent.cachedGameObject.activeSelf==true)
			m_Icons.transform.localPosition = Vector3.zero;
		else
			m_Icons.transform.localPosition = new Vector3(-23,0,0);
		//Leader Skill
		if (summonsInfo.LeaderSkill>0)
			NGUITools.SetActive( m_LeaderIcon.gameObject, true);
		else
			NGUITools.SetActive( m_LeaderIcon.gameObject, false);

	}
}
