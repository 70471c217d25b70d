/*
 * Controls a summoned object attached to an owner actor. Animation events forward to PlayMaker
 * effect and sound FSMs, or start the owner's current skill state. On its first enable away from
 * town, if it sits off its parent's origin, it preloads the objects created by its FSMs, then
 * resets and deactivates. A cancel ends it either by playing the Gen clip backwards (SummonCancel)
 * or by spinning and rising away (SummonEnd). Both endings parent it back under the owner at zero
 * and deactivate it.
 */
using UnityEngine;
using System.Collections;

public class Summon : MonoBehaviour
{
    [HideInInspector]
    public Actor m_Owner;
    public Transform   m_SkillPos;

    [HideInInspector]
    public bool m_bCancel;
    /// <summary>
    /// Set by EnableCancelTrigger and cleared by Init.
    /// </summary>
    [HideInInspector]
    public bool m_bCheckCancel;

    /// <summary>
    /// Scale captured in Awake; SummonEnd caps growth against it and Init restores it.
    /// </summary>
    [HideInInspector]
    private Vector3 m_OldScale;

    private PlayMakerFSM           m_EffectFSM = null;
    private PlayMakerFSM           m_SoundFSM = null;
    private HutongGames.PlayMaker.FsmString m_EffectFSMStr = null;
    private HutongGames.PlayMaker.FsmString m_SoundFSMStr = null;

    [HideInInspector]
    public Transform m_Trans;     

    void Awake()
    {
        m_Trans = transform; 
        m_OldScale = transform.localScale;

        PlayMakerFSM[] fsms = GetComponents<PlayMakerFSM>();
        // FSMs are told apart by name; an FSM with neither name is ignored, and among duplicates
        // the last one is kept.
        for (int i = 0; i < fsms.Length; ++i)
        {
            if (fsms[i].FsmName == "FSM Effect")
            {
                m_EffectFSM = fsms[i];
                m_EffectFSMStr = m_EffectFSM.FsmVariables.FindFsmString("Triger Name");
            }
            else if (fsms[i].FsmName == "FSM Sound")
            {
                m_SoundFSM = fsms[i];
                m_SoundFSMStr = m_SoundFSM.FsmVariables.FindFsmString("Sound Triger Name");
            }
        }
    }

    private bool m_bPreLoaded = false;
    void OnEnable()
    {
        // Preloading happens once per component, outside town, and only when the object was
        // enabled away from its parent's origin.
        if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.InTown && !m_bPreLoaded)
            if (transform.localPosition != Vector3.zero)
                StartCoroutine(DoFileLoad());
    }

    IEnumerator DoFileLoad()
    {
        m_bPreLoaded = true;

        yield return null;

        PlayMakerFSM[] fsms = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in fsms)
        {
            foreach (HutongGames.PlayMaker.FsmState fstate in fsm.FsmStates)
            {
                foreach (HutongGames.PlayMaker.FsmStateAction action in fstate.Actions)
                {
                    HutongGames.PlayMaker.Actions.CreateObject cObjAction = action as HutongGames.PlayMaker.Actions.CreateObject;
                    if (cObjAction != null)
                    {
                        cObjAction.PreLoad();
                    }
                }
            }
        }

        // Moving back to the origin also stops OnEnable from preloading again, in addition to the
        // flag.
        m_Trans.localPosition = Vector3.zero;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Tries the owner's current state as each of three skill-state types in turn and starts the
    /// first match; any other state is ignored.
    /// </summary>
    public void AnimationAttackTriger()
    {
        CharSkillState temp = m_Owner.CurState as CharSkillState;
        if (temp != null)
        {
            temp.SkillInit();
        }
        else
        {
            FSMCharSkillState temp2 = m_Owner.CurState as FSMCharSkillState;
            if (temp2 != null)
            {
                temp2.SkillInit();
                return;
            }
            else
            {
                CharSkillPreviewState temp3 = m_Owner.CurState as CharSkillPreviewState;
                if (temp3 != null)
                {
                    temp3.SkillInit();
                }
            }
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

    public void AnimationSoundTriger(string TrigerName)
    {
        if (m_SoundFSM != null)
        {
            m_SoundFSMStr.Value = TrigerName;
            m_SoundFSM.SendEvent("On Anim Sound Triger");
        }
    }

    /// <summary>
    /// Once the cancel point is reached, a pending cancel detaches the object from the owner and
    /// runs the rise-away ending.
    /// </summary>
    public void EnableCancelTrigger()
    {
        m_bCheckCancel = true;
        if (m_bCancel)
        {
            transform.parent = null;
            StartCoroutine("SummonEnd");
        }
    }

    public IEnumerator SummonCancel()
    {
        transform.parent = null;
        // Plays Gen backwards at triple speed. When it stops, the speed is set back to 1 so that
        // the next spawn plays forward.
        animation["Gen"].speed = -3.0f;
        while (true)
        {
            if (!animation.isPlaying)
            {
                animation["Gen"].speed = 1.0f;

                transform.parent = m_Owner.myTransform;
                transform.localRotation = Quaternion.identity;                
                transform.localPosition = Vector3.zero;
                gameObject.SetActive(false);
                break;
            }
            yield return null;
        }
    }

    public IEnumerator SummonEnd()
    {
        // The prefab is looked up in the pool first, then loaded from the FX bundle or the asset
        // path, and added to the pool for later calls.
        GameObject Prefab = PrefabPool.instance.GetPrefab("Monster_00178_AttackS_Swing_Test");
        if (Prefab == null)
        {
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                Prefab = bundle.Load("Monster_00178_AttackS_Swing_Test", typeof(GameObject)) as GameObject;
            }
            else
            {
                Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Monster/Monster_00178/Monster_00178_AttackS_Swing_Test.prefab", typeof(GameObject)) as GameObject;
            }
            PrefabPool.instance.AddPrefab("Monster_00178_AttackS_Swing_Test", Prefab);
        }
        
        GameObject NewEffect = EffectPool.Create(Prefab, transform.position, Quaternion.identity);
        NewEffect.transform.parent = transform;
           
        // Grows 13 units/s on x and z and 2 on y until x passes 1.5 times the original; x and z
        // then snap to exactly 1.5x. With an original scale of 1, this takes about 0.04 s.
        while (true)
        {
            Vector3 scale = transform.localScale;
            if (scale.x > m_OldScale.x * 1.5f)
            {
                transform.localScale = new Vector3(m_OldScale.x * 1.5f, scale.y, m_OldScale.z * 1.5f);
                break;
            }
            transform.localScale = new Vector3(scale.x + (Time.deltaTime * 13.0f), scale.y + (Time.deltaTime * 2.0f), scale.z + (Time.deltaTime * 13.0f));
            yield return null;
        }
        

        // Spins at 1000 degrees/s and rises 13 units/s, shrinking x and z by 5/s while x stays
        // above 0.05. It ends once the world height reaches 6; starting from y 0, that takes about
        // 0.46 s.
        while (true)
        {
            transform.Rotate(Vector3.up, Time.deltaTime * 1000.0f);
            transform.position += (Vector3.up * Time.deltaTime * 13.0f);

            Vector3 scale = transform.localScale;
            if (scale.x > 0.05f)            
                transform.localScale = new Vector3(scale.x - (Time.deltaTime * 5.0f), scale.y + (Time.deltaTime * 3.0f), scale.z - (Time.deltaTime * 5.0f));

            if (transform.position.y >= 6.0f)
            {
                Init();
                break;
            }  

            yield return null;
        }        
    }

    /// <summary>
    /// Returns to the rest state: flags cleared, original scale restored, parented under the owner
    /// at zero, and inactive.
    /// </summary>
    public void Init()
    {
        m_bCancel = false;
        m_bCheckCancel = false;

        transform.localScale = m_OldScale;
        transform.parent = m_Owner.myTransform;
        transform.localRotation = Quaternion.identity;                
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
    }
}
