/*
 * Singleton that owns the main camera's modes and its short-lived effects. Init registers one
 * instance per camera actor and per event, each keyed by its enum value. At most one actor is
 * current at a time, and CameraActorChange switches it by exiting the old one before entering the
 * new one. Events are tracked as bit flags in m_eCamEvent, and CamMgrUpdate runs the Update of
 * every flagged event before the current actor's Update. The Event* helpers pack values into
 * object arrays, set them on the registered event and restart it, while the remaining helpers
 * offer look-at, orbit-point and broadcast utilities.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public  class CameraMgr : SingletonUtil<CameraMgr>
{
	public enum eCameraActor
	{
		None,                 //기본
		BossIntro,            //보스등장
		BossClear,            //보스클리어
		BossFail,        	  //보스실패
		DungeonIntro,         //던전등장
		DungeonClear,         //던전클리어
		DungeonFail,		  //던전실패
		Skill_1,			  //스킬 1 바라보게 하기(User)
		Skill_2,			  //스킬 2 바라보게 하기(Boss)
		Skill_3,			  //스킬 3 바라보게 하기.(Trigger)
		Projectile,			  //원격 카메라 기본설정
		Projectile_1,		  //원격1 
		Projectile_2,		  //원격2
		Knockback,			  //넉백.
		TownChatShow,		  //마을 채팅 열림
		TownChatHide,		  //마을 채팅 닫힘
		TownZoomIn,			  //마을 줌인
		TownZoomOut,		  //마을 줌아웃
	}	

	/// <summary>
	/// EventMove 의 방향 (CameraEventMove.SetValue 의 stateID). Pulse 는 원래 자리로 돌아온다.
	/// </summary>
	public enum eEventMoveType : byte
	{
		Pulse = 0,
		Up,
		Down,
		Left,
		Right,
	}
		
	/// <summary>
	/// Bit flags None=1, Shake=2, Zoom=4, Move=8, so several can be active at once; None is a real
	/// bit, e.g. None|Shake = 3 updates both the None and Shake events.
	/// </summary>
	public enum eCameraEvent
	{
		None = 1,
		Shake = 2 << 0,
		Zoom  = 2 << 1,
		Move  = 2 << 2,
	}
		
	public eCameraActor m_eCamActor;
	public	eCameraEvent m_eCamEvent = eCameraEvent.None;
	
	Dictionary<eCameraEvent, CameraEventActor> m_CamEventActors = new Dictionary<eCameraEvent, CameraEventActor>();
	/// <summary>
	/// Set together with m_eCamActor, and only when a registered actor is found for the requested
	/// key.
	/// </summary>
	CameraActor m_CamActorNow;
	Dictionary<eCameraActor, CameraActor> m_CamActors = new Dictionary<eCameraActor, CameraActor>();
	
	public CameraControl ControlCam;
	public Camera MainCamera;
	public InGameSumVisual m_sumVisual;
	
	//현재 찍히는 SummonID
	public int m_nVisibleSumID = -1;
	public int m_nVisibleSkillLv = -1;
	
	#region PROPERTY
	public CameraActor CameraActor {
		get { return m_CamActorNow; }
	}

	/// <summary>
	/// Defaults to true while no actor is current.
	/// </summary>
	public bool ControlUpdate {
		get {
			if (m_CamActorNow == null)
				return true;
			return m_CamActorNow.ControlUpdate;
		}
	}

    public bool m_SingleCheck
    {
        get
        {
            // Returns false only when a client mode is set and the game is not a scenario game;
            // every other case returns true.
            if (ZenriMex.ZenriMexMgr.ModeID !=  ZenriMex.ClientMode.None)
            {
                // 싱글이면 그대로 리턴..
                if (ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.ScenarioGame)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return true;
        }
    }
	#endregion	

 	/// <summary>
 	/// Order matters: ControlCam is assigned before any actor is added, because SetMgr copies
 	/// mgr.ControlCam into each actor.
 	/// </summary>
 	public override void Init() {
		base.Init();
		MainCamera = Camera.main;
		ControlCam = MainCamera.GetComponent<CameraControl>();
		// The string must match the coroutine method's name exactly.
		StartCoroutine( "SumVisual_Init" );
		AddEvent(eCameraEvent.None  , new CameraEventNone());
		AddEvent(eCameraEvent.Shake , new CameraEventShake());
		AddEvent(eCameraEvent.Zoom  , new CameraEventZoom());
		AddEvent(eCameraEvent.Move  , new CameraEventMove());
		AddActor(eCameraActor.None            , new CameraActorNone());
		AddActor(eCameraActor.BossIntro       , new CameraActorBSIntro());
		AddActor(eCameraActor.BossClear       , new CameraActorBSClear());
		AddActor(eCameraActor.BossFail        , new CameraActorBSFail());
		AddActor(eCameraActor.DungeonIntro    , new CameraActorDGIntro());
		AddActor(eCameraActor.DungeonClear    , new CameraActorDGClear());
		AddActor(eCameraActor.DungeonFail	  , new CameraActorDGFail());
		
		AddActor(eCameraActor.Skill_1		  , new CameraActorSummonSkill_1());
		AddActor(eCameraActor.Skill_2		  , new CameraActorSummonSkill_2());
		AddActor(eCameraActor.Skill_3		  , new CameraActorSummonSkill_3());
		AddActor(eCameraActor.Projectile	  , new CameraActorProjectile());
		AddActor(eCameraActor.Projectile_1	  , new CameraActorProjectile_1());
		AddActor(eCameraActor.Projectile_2	  , new CameraActorProjectile_2());
		
		AddActor(eCameraActor.Knockback	  	  , new CameraActorKnockBack());
		AddActor(eCameraActor.TownChatShow	  , new CameraActorTownChatShow());
		AddActor(eCameraActor.TownChatHide	  , new CameraActorTownChatHide());
		AddActor(eCameraActor.TownZoomIn	  , new CameraActorTownZoomIn());
		AddActor(eCameraActor.TownZoomOut	  , new CameraActorTownZoomOut());
		
		CameraActorChange(eCameraActor.None);
	}
	
	public void CamMgrStart() {
	}
	
	/// <summary>
	/// Active events update first, then the current actor.
	/// </summary>
	public void CamMgrUpdate() {
		UpdateEvent();
		UpdateActor();
	}
	
	IEnumerator SumVisual_Init() {
	    // Town and PVP skip the summon visual lookup entirely, leaving m_sumVisual as it is.
	    if ( ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InTown || ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.PVP) {
			yield break;
		}
		
		if(m_sumVisual == null) {
			// Polls once per frame until the UI state machine exists and its GameUI supplies a
			// non-null SumVisual.
			while(true) {
				if(UIStateMachine.StaticUIMachine == null) {
					yield return null;
					continue;
				}
				if(UIStateMachine.StaticUIMachine.GameUI) {
					m_sumVisual = UIStateMachine.StaticUIMachine.GameUI.SumVisual;
				}
					
				if(m_sumVisual != null)
					break;
				yield return null;
			}	
		}
	}
		
	#region PUBLIC
	/// <summary>
	/// Only Skill_1-3, Projectile_1, Projectile_2, Knockback and None are accepted; any other key,
	/// including Projectile and the town keys, is ignored.
	/// </summary>
	public void SummonSkillChange( eCameraActor eKey , int summonIdx =-1 ,int skillLv = -1 )
	{
		if( (eKey == eCameraActor.Skill_1 || eKey == eCameraActor.Skill_2 ||
			 eKey == eCameraActor.Skill_3 || eKey == eCameraActor.Projectile_1 ||
			 eKey == eCameraActor.Projectile_2 ||  eKey == eCameraActor.Knockback ||
			 eKey == eCameraActor.None ) == false )
		{
			return;
		}		
		
		// Boss and dungeon intro, clear and fail modes cannot be interrupted by these skill camera
		// requests.
		if(m_eCamActor == eCameraActor.BossIntro || m_eCamActor == eCameraActor.BossClear ||
			m_eCamActor == eCameraActor.BossFail || m_eCamActor == eCameraActor.DungeonIntro ||
			m_eCamActor == eCameraActor.DungeonClear || m_eCamActor == eCameraActor.DungeonFail) {
			return;
		}
		
		// Summon and skill level are stored only for an index of 0 or more; e.g. Skill_1 with -1
		// keeps the previous values.
		if(summonIdx > -1) {
			m_nVisibleSumID = summonIdx;
			m_nVisibleSkillLv = skillLv;
		}
		
		
		// None and Knockback always overwrite both, so calling them with the defaults resets both
		// to -1.
		if(eKey == eCameraActor.None || eKey == eCameraActor.Knockback) {
			m_nVisibleSumID = summonIdx;
			m_nVisibleSkillLv = skillLv;
		}
		
		CameraActorChange(eKey);
	}
	
	/// <summary>
	/// Re-requesting the current key does nothing, and a key without a registered actor leaves the
	/// current mode untouched; otherwise the old actor exits before the new one enters with arg1
	/// and arg2.
	/// </summary>
	public void CameraActorChange(eCameraActor eKey, object arg1 = null, object arg2 = null) {
		if(m_eCamActor == eKey)
			return;
		CameraActor actor = GetActor(eKey);
		if(actor != null) {
			if(m_CamActorNow != null)
				m_CamActorNow.Exit();
			m_eCamActor = eKey;
			m_CamActorNow = actor;
			m_CamActorNow.Enter(arg1, arg2);
		}
	}
	
	public void EventShake(object[] value) {
		CameraEventShake temp = GetEvent(eCameraEvent.Shake) as CameraEventShake;
		// Expects byte, float, float, float in that order; unboxing throws InvalidCastException on
		// other boxed types, e.g. an int or a double.
		temp.SetValue((byte)value[0], (float)value[1], (float)value[2], (float)value[3]);
		// If the Shake flag is already set, the running shake is exited and then re-entered with
		// the new values, which restarts it.
		if( (m_eCamEvent & eCameraEvent.Shake ) != 0) {
			temp.Exit();
		}
		temp.Enter();
	}
	
	public void EventShakeStandard(byte _type, float _loopT, float _value) {
		byte type = _type;
		float loopT = _loopT;
		float Value = _value;
		// outRange is a tenth of the strength, e.g. value 2 gives 0.2.
		float outRange = _value * 0.1f;
		EventShake(new object[] {type ,loopT,Value, outRange});
	}
		
	public void EventZoom(object[] value) {
		CameraEventZoom temp = GetEvent(eCameraEvent.Zoom) as CameraEventZoom;
		// Expects float, float, bool, boxed as exactly those types.
		temp.SetValue( (float)value[0], (float)value[1],  (bool)value[2] );
		if( (m_eCamEvent & eCameraEvent.Zoom ) != 0 ) {
			temp.Exit();
		}
		temp.Enter();
	}
	
	public void EventZoomStandard(float loopT, float value, bool repair = false) {
		float loopType = loopT;
		// Target FOV is the default plus a scaled step, e.g. DefalutFOV 60, CameraFOVInOutValue 10
		// and value 0.5 give 65; value 0 gives the default itself.
		float zoomValue = ControlCam.DefalutFOV + ControlCam.CameraFOVInOutValue * value;
		bool isRepair = repair;
		EventZoom(new object[]{loopType, zoomValue, isRepair});
	}
	
	public void EventZoomClear() {
		// Targets DefalutFOV with 0.2 as loopT and repair off.
		EventZoomStandard(0.2f, 0.0f, false);
	}
		
	public void EventMove(object[] value) {
		CameraEventMove temp = GetEvent(eCameraEvent.Move) as CameraEventMove;
		// The first value is a direction byte as listed in eEventMoveType, followed by two floats.
		temp.SetValue( (byte)value[0], (float)value[1], (float)value[2]);
		if( (m_eCamEvent & eCameraEvent.Move ) != 0) {
			temp.Exit();
		}
		temp.Enter();
	}
	
	public void EndEvent(eCameraEvent eKey) {
		// Only calls Exit on the registered event; the flag in m_eCamEvent is not cleared here.
		CameraEventActor temp = GetEvent(eKey);
		if(temp != null) {
			temp.Exit();
		}
	}
	
	public void AddEventKey(eCameraEvent eKey) {
		m_eCamEvent |= eKey;
	}
	
	public void RemoveEventKey(eCameraEvent eKey) {
		// Clears the given bits; an empty set falls back to None, e.g. removing Shake from Shake
		// alone gives 0, which becomes None (1).
		m_eCamEvent = m_eCamEvent & ~(eKey);
		if((int)m_eCamEvent == 0)
			m_eCamEvent = eCameraEvent.None;
	}
	
	public void SmootLookAt(Vector3 targetPos, float t) {
		Vector3 targetVec = targetPos - ControlCam.m_Trans.position;
		Quaternion look = Quaternion.LookRotation(targetVec, Vector3.up);
		// Turns a fraction t of the way toward facing targetPos; Slerp clamps t to 0..1, so 1
		// snaps straight to the target.
		ControlCam.m_Trans.rotation = Quaternion.Slerp(ControlCam.m_Trans.localRotation, look, t);
	}
	
	/// <summary>
	/// Returns targetPos rotated by angle degrees about axis through point, moving nothing; e.g.
	/// (1,0,0) around the origin on the up axis by 90 gives (0,0,-1).
	/// </summary>
	public Vector3 RotateAround(Vector3 targetPos, Vector3 point, Vector3 axis, float angle) {
		Quaternion rot = Quaternion.AngleAxis(angle, axis);
		Vector3 dif = targetPos - point;
		dif = rot * dif;
		dif = point + dif;
		return dif;
	}
	
	public void Broadcast(string funcName) {
		// Searches the scene for active Actor components on every call; DontRequireReceiver lets
		// objects lacking funcName pass without error.
		Actor[] allActors = FindObjectsOfType(typeof(Actor)) as Actor[];
		for(int i = 0, cnt = allActors.Length; i < cnt; ++i) {
			allActors[i].SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion	
	
	#region PRIVATE
	
	#region Actor
	//============= Actor =============//
	protected CameraActor GetActor(eCameraActor eKey) {
		CameraActor actor = null;
		if(m_CamActors.TryGetValue(eKey,out actor))
			return actor;
		return null;
	}
	
	/// <summary>
	/// Remove then Add replaces an earlier registration for the same key instead of throwing on the
	/// duplicate.
	/// </summary>
	protected void AddActor(eCameraActor eKey, CameraActor actor) {
		m_CamActors.Remove(eKey);
		m_CamActors.Add(eKey,actor);
		m_CamActors[eKey].SetMgr(this);
	}
	
	protected void UpdateActor() {
		if(m_CamActorNow != null)
			m_CamActorNow.Update(); 
	}	
	#endregion
	
	#region Event
	//============= Event =============//
	CameraEventActor GetEvent(eCameraEvent eKey) {
		CameraEventActor temp = null;
		if(m_CamEventActors.TryGetValue(eKey, out temp))
			return temp;
		return null;
	}
	
	void AddEvent(eCameraEvent eKey, CameraEventActor actor) {
		m_CamEventActors.Remove(eKey);
		m_CamEventActors.Add(eKey,actor);
		m_CamEventActors[eKey].SetMgr(this);
	}
	
	/// <summary>
	/// Each set flag runs its event's Update in the fixed order None, Shake, Zoom, Move; GetEvent
	/// is not null-checked, so every flag needs an event registered, as Init provides.
	/// </summary>
	void UpdateEvent() {
		if( (m_eCamEvent & eCameraEvent.None) != 0 )
			GetEvent(eCameraEvent.None).Update();
		
		if( (m_eCamEvent & eCameraEvent.Shake) != 0 )
			GetEvent(eCameraEvent.Shake).Update();
		
		if( (m_eCamEvent & eCameraEvent.Zoom) != 0 )
			GetEvent(eCameraEvent.Zoom).Update();
		
		if( (m_eCamEvent & eCameraEvent.Move) != 0 )
			GetEvent(eCameraEvent.Move).Update();
	}	
	#endregion
	
	#endregion
}
