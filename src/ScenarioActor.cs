/*
 * Drives a scripted-scene character on top of an RVO movement controller. A move starts with
 * SetAddSpeed, which marks the actor moving and raises the controller's speed. The controller's
 * arrival callback, wired in Awake, runs OnTargetReached: it removes the extra speed, finishes the
 * pending PlayMaker action and blends back to Idle. While the actor is not moving, Update turns it
 * toward an optional look target. Talk-driven and scripted animation requests share two lock
 * flags, so a listed set of clips cannot be cut off by talk.
 */
using UnityEngine;

[RequireComponent(typeof(ArdorRVOController))]
public class ScenarioActor : MonoBehaviour
{
    protected HeadHud headHud;
    public  HeadHud HeadHud { get { return headHud; } }

    protected NHScenarioActorHeadUpInfo headUpInfo;
    /// <summary>
    /// Name, quest mark and emoticon over the actor; null until InitHeadUpInfo has run.
    /// </summary>
    public NHScenarioActorHeadUpInfo HeadUpInfo { get { return headUpInfo; } }

    [HideInInspector]
    public Vector3 m_MoveTargetPos;
    [HideInInspector]
    public GameObject m_LookTarget;

    /// <summary>
    /// Set by SetAddSpeed and cleared by OnTargetReached; while it is true, Update ignores the look
    /// target.
    /// </summary>
    [HideInInspector]
    public bool m_bMoving;
    private   ArdorRVOController m_rvoController;
    public ArdorRVOController rvoController { get { return m_rvoController; } } 

    public Vector3 CenterPosition 
    {
        get { return m_rvoController != null ? m_rvoController.CenterPosition : transform.position; }
    }

    /// <summary>
    /// The action that OnTargetReached finishes when the controller reports arrival.
    /// </summary>
    protected HutongGames.PlayMaker.FsmStateAction m_FsmAction = null;
    /// <summary>
    /// Extra speed given to the controller for the current move, kept so that OnTargetReached can
    /// subtract the same amount.
    /// </summary>
    protected float m_AddSpeed = 0.0f;
    /// <summary>
    /// Set when one of the listed scripted clips plays. While it is set, talk requests in both play
    /// methods are ignored, until a non-talk PlayAnimationByName call clears it.
    /// </summary>
    protected bool m_bDontSkipAnimByAnim;
    /// <summary>
    /// Set when talk plays a clip other than Talk or Idle. It blocks further talk requests in
    /// PlayAnimationByName until a later call resets it.
    /// </summary>
    protected bool m_bDontSkipAnimByTalk;

    protected GameObject m_Shadow;

	public Transform m_HeadPos = null;

    private PlayMakerFSM           m_EffectFSM = null;
    private HutongGames.PlayMaker.FsmString m_EffectFSMStr = null;

    public void SetFsmStateAction(HutongGames.PlayMaker.FsmStateAction action)
    {
        m_FsmAction = action;
    }

    void Awake()
    {
        m_rvoController = GetComponent<ArdorRVOController>();
        // The controller's arrival at its destination ends the move begun by SetAddSpeed.
        m_rvoController.fnTargetReached = OnTargetReached;

        m_EffectFSM = GetComponent<PlayMakerFSM>();
        if (m_EffectFSM != null)
        {
            // AnimationTriger writes this FSM variable before sending its event.
            m_EffectFSMStr = m_EffectFSM.FsmVariables.FindFsmString("Triger Name");
        }

        headHud = GetComponent<HeadHud>();

        // Scans direct children only; if several are named ENEMY_SHADOW, the last one is kept.
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).name == "ENEMY_SHADOW")
                m_Shadow = transform.GetChild(i).gameObject;
        }

		// Points the head HUD at the head transform only when one is assigned in the inspector.
		if (m_HeadPos != null)
		{
			headHud.TargetPos = m_HeadPos;
		}
    }

    void Start()
    {
        // In town, a zero radius and zero neighbours switch off local avoidance for this actor;
        // other modes keep the controller's settings.
        if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.InTown)
            return; 

        m_rvoController.Radius = 0.0f;
        m_rvoController.MaxNeighbours = 0; 
    }

    void OnDestroy()
    {
        Destroy(HeadHud.Hud);
    }

    void Update()
    {
        // Only while idle; during a move the look target is ignored.
        if (!m_bMoving && m_LookTarget != null)
        {
            RotateTowards(m_LookTarget.transform.position - transform.position);
        }   
    }

    public void AnimationTriger(string TrigerName)
    {
        if (m_EffectFSM != null)
        {
            m_EffectFSMStr.Value = TrigerName;
            m_EffectFSM.SendEvent("On Anim Triger");
        }
    }

    public void ActiveShadow(bool bActive)
    {
        if(m_Shadow != null)
            m_Shadow.SetActive(bActive);
    }

    public void RotateTowards(Vector3 dir)
    {
        Quaternion cur = transform.rotation;
        Quaternion target = Quaternion.LookRotation(dir);

        if (cur == target)
            return;

        // The Slerp factor is turningSpeed times frame time, so each frame closes that fraction of
        // the remaining angle. For example, a speed of 5 at 0.02 s covers 10% per frame, so the
        // turn eases out.
        cur = Quaternion.Slerp(cur, target, rvoController.turningSpeed * Time.deltaTime);

        // Pitch and roll are zeroed so that the actor only yaws, even when the look target is
        // above or below it.
        Vector3 _euler = cur.eulerAngles;
        _euler.z = _euler.x = 0f;
        cur = Quaternion.Euler(_euler);
        
        transform.rotation = cur;
    }

    public void SetLookTarget(GameObject obj)
    {
        m_LookTarget = obj;
    }

    /// <summary>
    /// Undoes SetAddSpeed: clears the moving flag, finishes the pending action, removes the same
    /// extra speed and blends to Idle.
    /// </summary>
    public void OnTargetReached()
    {
        m_bMoving = false;
        m_FsmAction.Finish();
        m_rvoController.AddSpeed(-m_AddSpeed);
        animation.CrossFade("Idle");
    }

    /// <summary>
    /// Talk requests (byTalk) are dropped while either lock is set. Any call that gets past that
    /// check clears the talk lock. Non-talk calls also clear the animation lock before the clip
    /// name may set it again.
    /// </summary>
    public void PlayAnimationByName(string AnimName, bool bBlend, bool byTalk = false)
    {
        AnimationClip clip = animation.GetClip(AnimName);
        if (clip != null)
        {
            if (byTalk)
            {
                if (m_bDontSkipAnimByAnim || m_bDontSkipAnimByTalk)
                    return;
            } 

            m_bDontSkipAnimByTalk = false;

            if (byTalk == false && m_bDontSkipAnimByAnim)
                m_bDontSkipAnimByAnim = false;

            if (byTalk && AnimName != "Talk" && AnimName != "Idle")
                m_bDontSkipAnimByTalk = true;

            // These clips lock out talk requests until the next non-talk call to this method.
            if (AnimName == "FIGHTER_6" || AnimName == "FIGHTER_4" || AnimName == "ARCHER_3" || AnimName == "WIZARD_3" || AnimName == "FLAME_5" || AnimName == "FLAME_6" || AnimName == "Ending_05_01"
                  || AnimName == "PROFESSOR_5" || AnimName == "JUSTINA_7" || AnimName == "WATERPRIEST_5" || AnimName == "JUSTINA_6" || AnimName == "JUSTINA_8" || AnimName == "Ending_05_02")
                m_bDontSkipAnimByAnim = true;

            if (AnimName == "Run")
            {
                AnimationState state = animation[AnimName];
                // Run playback scales with movement speed: at Speed 6 and baseSpeed 4, the clip
                // plays at 1.5x.
                state.speed = rvoController.Speed / rvoController.baseSpeed;
            }

            if (bBlend)
                animation.CrossFade(AnimName);
            else
                animation.Play(AnimName);
        }
    }

    /// <summary>
    /// Plays a clip for talk even when the talk lock is set, and clears that lock. Only the
    /// scripted-clip lock blocks it, and unlike PlayAnimationByName it does not check that the clip
    /// exists.
    /// </summary>
    public void PlayAnimCompelByTalk(string AnimName, bool bBlend)
    {
        if (m_bDontSkipAnimByAnim)
            return;

        m_bDontSkipAnimByTalk = false;

        if (bBlend)
            animation.CrossFade(AnimName);
        else
            animation.Play(AnimName);
    }

    /// <summary>
    /// Creates the head-up info GUI from prefab under anchor (the UI root), following this actor.
    /// </summary>
    public void InitHeadUpInfo(GameObject anchor, GameObject prefab)
    {
        // An existing component in the children is reused, so repeated calls do not add a second
        // one.
        if (headUpInfo == null)
            headUpInfo = GetComponentInChildren<NHScenarioActorHeadUpInfo>();
        if (headUpInfo == null)
        {
            // It sits on its own child (at the head when set), which the GUI follows.
            GameObject go = new GameObject("HeadUpInfo");
            go.transform.parent = (m_HeadPos != null) ? m_HeadPos : transform;
            go.transform.localPosition = Vector3.zero;
            headUpInfo = go.AddComponent<NHScenarioActorHeadUpInfo>();
        }

        headUpInfo.CreateGUI(anchor, prefab);
    }

    public void SetScenarioHud()
    {
        if (headHud) headHud.SetScenarioHud();  
    }

    /// <summary>
    /// Begins a move. OnTargetReached later subtracts the stored amount and clears the moving flag.
    /// </summary>
    public void SetAddSpeed(float addSpeed)
    {
        m_bMoving = true;
        m_AddSpeed = addSpeed;
        m_rvoController.AddSpeed(m_AddSpeed);
    }
}
