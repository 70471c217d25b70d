using UnityEngine;

/// <summary>
/// 인퀘스트의 아이템 개체들.
/// </summary>
public class InQuestNpcItem : MonoBehaviour {

	public delegate void VoidFunc(int idx);
	
	public delegate void VoidNameFunc(string npcName);
	// NPC 스테이트
	public	enum eRECV_STATE{
		// NONE
		NONE		=0,
		// 신규.
		NEW,
		// 완료.
		COMPLETE,
	};
	
	private eRECV_STATE		m_eState;

	/// <summary>
	/// The value -1 means no slot is assigned; OnClick passes it on as is.
	/// </summary>
	[HideInInspector]
	public int 	idx = -1;
	// NPC 이름. 영문 윗주 X
	public string m_npcName;
	// NPC 이름 라벨
	public UILabel	NPCName;
	// NPC 이미지.
	public UITexture	NPCIllust;

	// NPC SUB 퀘스트 표시 알람
	public	UISprite[]	SubAlramIcon;
	// NPC Main 퀘스트 표시 알람
	public	UISprite[]  MainAlramIcon;
	
	// 아이템 아이콘 클릭시 이동 기능 구현이 되어있음으로 현재의 위치를 중앙으로 위치 시키기 위해 찾아놓음.
	UICenterOnChild 	m_centerMove;

	public	VoidFunc		clickFunc;

	public	VoidNameFunc	clickNameFunc;

	public Container_Quest	quest;

	public	ScenarioActor	scenarioActor;
	
	Material		m_NPCMat;

	public void SetInitNPC(ScenarioActor actor)
	{
		// All alert icons are hidden first so that only the state set later is shown.
		for(byte i = 0 ; i < MainAlramIcon.Length; ++i)
		{
			NGUITools.SetActive(MainAlramIcon[i].gameObject ,false);
		}
		for(byte i = 0 ; i < SubAlramIcon.Length; ++i)
		{
			NGUITools.SetActive(SubAlramIcon[i].gameObject ,false);
		}

		// NPC 정보 셋팅.
		// NGUI 는 텍스쳐함수가 WRAP 만 되있음으로 별개로 적용.
		if(NPCIllust.material == null)
		{
			NPCIllust.material		= SingletonDontD<UIDataMgr>.Instance.GetNewNGUIMastMaterial();
		}

		// Both textures are looked up under the atlas name for the actor, and the mask adds the
		// "_a" suffix.
		NPCIllust.material.SetTexture("_MainTex", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(ProtoData.NPCProto.GetAtlasName(actor.name)));
		NPCIllust.material.SetTexture("_Mask", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(ProtoData.NPCProto.GetAtlasName(actor.name) + "_a", true));


		m_npcName			= actor.name;
		NPCName.text		= ProtoData.NPCProto.GetNPCName(actor.name);

		scenarioActor 		= actor;
	}
	
	// 메인 퀘스트 헐이 되었는가?
	public	void	SetMainQuest(eRECV_STATE state, ScenarioActor actor = null)
	{
		for(byte i = 0 ; i < MainAlramIcon.Length; ++i)
		{
			NGUITools.SetActive(MainAlramIcon[i].gameObject ,false);
		}
		for(byte i = 0 ; i < SubAlramIcon.Length; ++i)
		{
			NGUITools.SetActive(SubAlramIcon[i].gameObject ,false);
		}

		if(actor != null)
		scenarioActor 		= actor;

		// Only NONE resets the stored state; NEW and COMPLETE change the icons without writing
		// m_eState.
		if(state == eRECV_STATE.NONE)
		{
			m_eState = eRECV_STATE.NONE;
			return ;
		}

		if(state == eRECV_STATE.NEW)
		{
			// Index 0 is the new icon and index 1 the complete icon, so each alert array needs at
			// least two entries.
			NGUITools.SetActive(MainAlramIcon[0].gameObject ,true);
		}

		if(state == eRECV_STATE.COMPLETE)
		{
			NGUITools.SetActive(MainAlramIcon[1].gameObject ,true);
		}
	}
	
	// SUB 퀘스트가 신규이며, 이전의 상태가 없을 경우. (UP)
	public void SetNewSubQ(eRECV_STATE state)
	{
		// The first sub-quest state wins: once m_eState is no longer NONE, later NEW or COMPLETE
		// calls are ignored until a NONE reset.
		if(m_eState != eRECV_STATE.NONE)
			return ;
		
		m_eState = eRECV_STATE.NEW;
		
		SetSubQuest(state);
	}
	
	// SUB 퀘스트가 완료이며, 이전의 상태가 없을 경우. (UP)
	public void SetCompleteSubQ(eRECV_STATE state)
	{
		if(m_eState != eRECV_STATE.NONE)
			return ;
		
		m_eState = eRECV_STATE.COMPLETE;
		
		SetSubQuest(state);
	}
	
	public void SetSubQuest(eRECV_STATE state, ScenarioActor actor = null){

		for(byte i = 0 ; i < MainAlramIcon.Length; ++i)
		{
			NGUITools.SetActive(MainAlramIcon[i].gameObject ,false);
		}
		for(byte i = 0 ; i < SubAlramIcon.Length; ++i)
		{
			NGUITools.SetActive(SubAlramIcon[i].gameObject ,false);
		}

		if(actor != null)
			scenarioActor	= actor;
		
		if(state == eRECV_STATE.NONE)
		{
			m_eState = eRECV_STATE.NONE;
			return ;
		}

		if(state == eRECV_STATE.NEW)
		{
			NGUITools.SetActive(SubAlramIcon[0].gameObject ,true);
		}

		if(state == eRECV_STATE.COMPLETE)
		{
			NGUITools.SetActive(SubAlramIcon[1].gameObject ,true);
		}
	}
	
	public	void	DelIllMaskMat()
	{
		if(NPCIllust != null && NPCIllust.material != null)
			NPCIllust.material = null;
	}
	
	void SetItem(){

		if(m_centerMove == null)
		{
			m_centerMove 	= NGUITools.FindInParents<UICenterOnChild>(gameObject);
		}
		
		m_centerMove.CenterOn(transform);
	}
	/// <summary>
	/// This is the public form of SetItem and centers the scroll view on this entry.
	/// </summary>
	public void moveFunc()
	{
		if(m_centerMove == null)
		{
			m_centerMove 	= NGUITools.FindInParents<UICenterOnChild>(gameObject);
		}
		
		m_centerMove.CenterOn(transform);
	}
	void OnClick()
	{
		if(clickFunc != null)
			clickFunc(idx);
		
		SetItem();
	}

}
