/*
 * One PVP player panel: level, class face icon, leader element mark, buff icons, HP bar and a
 * briefly shown summon skill. SetPvpUserInfo resets the panel through Init, looks up the matching
 * player in PvpMgr and fills the fixed parts. Update then tracks that player's HP every frame.
 * SetSummonSkill shows the summon's icon and element, plays its animation and clears it when the
 * clip length has passed. Clicking the face icon moves the camera to a teammate or targets an
 * opponent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
	
public class InGamePvpUserInfo : MonoBehaviour {
	
	
	public UILabel 					m_ULv;
	public UISprite 				m_UIcon;
	public UISprite[]				m_ULeader;
	
	public UISprite[]				m_BuffIcon;
	
	public UISlider					m_UHp;
	public Animation				m_SummonAnim;
	public UILabel					m_SummonLv;
	public UILabel					m_SummonSkillLv;
	public UISprite					m_SummonIcon;
	public UISprite[]				m_SummonAttribute;
	
	public UIEventTrigger 			m_Trigger;
	public UIEventTrigger 			m_BuffTrigger;
	
	private ZenriMex.eCharacterKind	m_ePcType;
	private bool					m_bMyTeam;
	
	private CharacterControl		m_Owner;
	
	private System.Action<ulong>    m_TargetAction;
	
	public void SetPvpUserInfo(string _lv, ZenriMex.eCharacterKind _kindType, ZenriMex.eElement leaderElement, bool bMyteam, System.Action<ulong> _func = null)
	{
		Init();
		
		m_ULv.text = _lv;
		
		m_ePcType = _kindType;
		m_bMyTeam = bMyteam;
		
		// m_Owner drives the HP bar in Update, and while it is null the bar keeps the value 1 set
		// by Init.
		m_Owner = PvpMgr.Instance.GetPlayer(m_bMyTeam, (byte)m_ePcType);
		
		m_UIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetNPCFaceAtlas();
		switch(m_ePcType)
		{
		case ZenriMex.eCharacterKind.Fighter:

			m_UIcon.spriteName = "face_00";
			
			break;
		case ZenriMex.eCharacterKind.Wizard:

			m_UIcon.spriteName = "face_01";
			
			break;
		case ZenriMex.eCharacterKind.Archer:

			m_UIcon.spriteName = "face_02";
			
			break;
		default:
			break;
		}
		
		// Elements from 1 up map to leader icons from 0 up, so element 2 lights m_ULeader[1].
		// Element 0 uses the last icon.
		if( leaderElement != 0 )
		{
			NGUITools.SetActive(m_ULeader[((byte)leaderElement)-1].gameObject, true);			
		}
		else
		{
			NGUITools.SetActive(m_ULeader[m_ULeader.Length-1].gameObject, true);		
		}
		
		m_TargetAction = _func;
	}
	
	public void SetSummonSkill(int kindId)
	{
		SummonInit();
		ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(kindId);
		m_SummonIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
		m_SummonIcon.spriteName = info.File1;
		
		// Same 1-based mapping as the leader icons: element 1 shows m_SummonAttribute[0].
		NGUITools.SetActive(m_SummonAttribute[info.Element-1].gameObject, true);		
		
		
		NGUITools.SetActive(m_SummonAnim.gameObject, true);		
		m_SummonAnim.PlayQueued(m_SummonAnim.clip.name, QueueMode.PlayNow);
		// Hides the summon again through SummonInit once the clip has played out.
		StartCoroutine(SummonActiveHide(m_SummonAnim.clip.length));
	}
	
	public void SetBuffIconUpdate(CharacterControl _characterControl)
	{
		int index = 0;
		// Only non-passive buffs are shown, filling slots in order. The loop stops after six, so
		// m_BuffIcon needs at least six entries. Slots left over from earlier calls are
		// cleared after the loop.
		foreach(Buff buff in _characterControl.AllBuffList)
		{
			if(buff.IsPassiveBuf)
				continue;
		
			string _iconName = ProtoData.BuffSTProto.GetBuffIcon(buff.BuffType, buff.BufOptID);
			
			NGUITools.SetActive(m_BuffIcon[index].gameObject, true);
			
			m_BuffIcon[index].spriteName = _iconName;
			++index;
			if(index == 6)
				break;
		}
		
		for(int i = index; i < m_BuffIcon.Length; ++i)
		{
			NGUITools.SetActive(m_BuffIcon[i].gameObject, false);
		}
	}
	
	public void Init()
	{
		m_ULv.text = string.Empty;
		m_UIcon.spriteName = string.Empty;
		
		for(byte i = 0; i < m_ULeader.Length; ++i)
		{
			NGUITools.SetActive(m_ULeader[i].gameObject, false);			
		}
		
		for(byte i = 0; i < m_BuffIcon.Length; ++i)
		{
			NGUITools.SetActive(m_BuffIcon[i].gameObject, false);			
		}
		
		m_UHp.value = 1f;
		
		SummonInit();
		
		EventDelegate Delegate = new EventDelegate();
		
		// Handlers are bound by method name, so ClickIcon, BuffInfoOpen and BuffInfoClose must
		// keep these names.
		Delegate.Set( this, "ClickIcon");
		m_Trigger.onClick.Add(Delegate);
		
		Delegate = new EventDelegate();
		
		Delegate.Set( this, "BuffInfoOpen");
		m_BuffTrigger.onPress.Add(Delegate);
		
		Delegate = new EventDelegate();
		
		Delegate.Set( this, "BuffInfoClose");
		m_BuffTrigger.onRelease.Add(Delegate);
	}
	
	void SummonInit()
	{
		NGUITools.SetActive(m_SummonAnim.gameObject, false);
		m_SummonLv.text = string.Empty;
		m_SummonSkillLv.text = string.Empty;
		// Clearing the atlas leaves the summon icon blank until SetSummonSkill assigns a new one.
		m_SummonIcon.atlas = null;
		
		for(byte i = 0; i < m_SummonAttribute.Length; ++i)
		{
			NGUITools.SetActive(m_SummonAttribute[i].gameObject, false);
		}
	}
	
	IEnumerator SummonActiveHide(float _time)
	{
		yield return new WaitForSeconds(_time);
		
		SummonInit();
	}
	
	void BuffInfoOpen()
	{
		
	}
	
	void BuffInfoClose()
	{
		
	}
	
	void ClickIcon()
	{
		// Teammate icons move the camera and opponent icons set the target, both keyed by the
		// class value as a byte.
		if(m_bMyTeam)
		{
			PvpMgr.Instance.SetCameraTarget((byte)m_ePcType);

		}
		else
		{
			PvpMgr.Instance.SetTarget((byte)m_ePcType);
		}
	}
	
	
	void Update()
	{
		
		if(m_Owner != null)
		{
			// The bar is NowHP over HP, so 450 of 900 gives 0.5.
			m_UHp.value = (float)m_Owner.NowHP/(float)m_Owner.HP;
			
			// A dead player's bar is forced empty whatever NowHP reads.
			if(m_Owner.CurStateID == eActorStateID.Die)
				m_UHp.value = 0f;
		}
	}
}
