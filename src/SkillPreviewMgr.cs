/*
 * Runs a skill preview scene. Start saves and shrinks pathfinding graph 1, spawns a Fighter
 * attacker and a Monster_00143 defender under this object, hands the main camera tag to m_Camera
 * and loads the summon set through preViewSummon. Update plays the booked skill on the attacker;
 * once the attacker leaves the SkillPreview state, it puts the attacker back at its start position
 * and allows another run. Repeat clears buffs and turret actors so the next Update replays, and
 * AddBuff applies the configured buffs once per run. End undoes Start's changes and destroys the
 * scene along with both child actors.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;

public class SkillPreviewMgr : MonoBehaviour
{
    private static SkillPreviewMgr instance = null;
    public static SkillPreviewMgr Instance
    {
        get
        {
            // Searches for Sc_SkillPreview only while nothing is cached. If that object is
            // missing, the getter returns null and searches again on the next access; OnDestroy
            // clears the cache.
            if (instance == null)
            {
                GameObject obj = GameObject.Find("Sc_SkillPreview");
                if (obj)
                    instance = obj.GetComponent<SkillPreviewMgr>();
            }

            return instance;
        }
    }

    public CharacterControl3D m_Attacker = null;
    public NpcControl3D m_Defender = null;
    public GameObject m_AttackerObj = null;
    public GameObject m_DefenderObj = null;
    public Summons m_ViewSummon;
    //스킬 미리보기 창이 보여 줄 소환수 (창을 열기 전에 정한다).
    public static Summons preViewSummon;
    private int m_SummonID = 0;
    private byte m_SummonSkillLevel = 0;
    private eSkillType m_SkillType;
    /// <summary>
    /// m_bUseSkill stays true from the start of a run until Repeat. m_bEnableRepeat is cleared when
    /// a run starts and set again once the attacker has left SkillPreview. Update starts a run only
    /// when both flags allow it.
    /// </summary>
    private bool m_bUseSkill = false;
    private GameObject m_OldMainCamera = null;
    private Vector3 m_OldAstarCenter;
    private Vector3 m_AttackerOldPos;
    private int m_OldAstarWidth = 0;
    private int m_OldAstarDepth = 0;
    public GameObject m_Camera = null;
    private GameObject m_SummonObj = null;
    private int m_SkillID = 0;
    private bool m_bGetBuff = false;
    public bool m_bEnableRepeat = true;

    private StringBuilder strBuilder = new System.Text.StringBuilder();

    private void Start()
    {
        //공격자, 방어자 세팅
        Pathfinding.NavGraph[] active = AstarPath.active.graphs;
        // Saves graph 1's size so End can restore it. The values changed just below also
        // belong to graph 1.
        Pathfinding.GridGraph gridGraph = active[1] as Pathfinding.GridGraph;
        m_OldAstarCenter = gridGraph.center;
        m_OldAstarWidth = gridGraph.width;
        m_OldAstarDepth = gridGraph.depth;

        // Graph 1 is moved to (-200, 0, 0) and cut to a 30 by 30 grid. UpdateSizeFromWidthDepth
        // derives its size from these values, and the Scan below rebuilds it. Pathfinding
        // therefore uses only this area until End restores and rescans the saved graph.
        gridGraph = active[1] as Pathfinding.GridGraph;
        gridGraph.center = new Vector3(-200f, 0f, 0f);
        gridGraph.width = 30;
        gridGraph.depth = 30;
        gridGraph.UpdateSizeFromWidthDepth();

        AstarPath.active.Scan();

        Actor.ControlActor.carrotpicker.gameObject.SetActive(false);
        
        AssetBundle www = null;
        GameObject prefab = null;
		GameObject objMon = null;

        // Without bundles, both prefabs load from asset paths under the bundle resource root. With
        // bundles, they load by name from Prefab_Character and Actor_Monster, and www is reused
        // for both.
        if(!BundleDownLoader.isUseBundle)
        {
            prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/Prefab/Actor/PC/Fighter/Fighter.prefab", typeof(GameObject)) as GameObject;
            objMon = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/Prefab/Actor/Monster/Monster_00143.prefab", typeof(GameObject)) as GameObject;
        }
        else
        {
            www = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
            prefab = www.Load("Fighter", typeof(GameObject)) as GameObject;

            www = BundleDownLoader.GetBundleFromFile("Actor_Monster.assetBundle");
			objMon = www.Load("Monster_00143",typeof(GameObject)) as GameObject;
        }
		
		// Attacker 생성
		GameObject obj = null;
		// Both actors are parented to this object, so the Destroy(gameObject) in End removes them
		// as well. The attacker's ADObject gets ID 1 and the defender's gets ID 2.
		obj = Instantiate(prefab, m_AttackerObj.transform.position, m_AttackerObj.transform.rotation) as GameObject;
		
		if (obj != null)
		{
			obj.transform.parent = transform;
            ADObject adObject = obj.GetComponent<ADObject>();
            adObject.m_ANObjcetID = 1;
			m_Attacker = obj.GetComponent<CharacterControl3D>();
		}

        // Defender 생성
		obj = Instantiate(objMon, m_DefenderObj.transform.position, m_DefenderObj.transform.rotation) as GameObject;
		if (obj != null)
		{
			obj.transform.parent = transform;
            ADObject adObject = obj.GetComponent<ADObject>();
            adObject.m_ANObjcetID = 2;
			m_Defender = obj.GetComponent<NpcControl3D>();
		}

        // Camera.main is read straight after this check, so when no camera is tagged MainCamera,
        // SetActiveTW01Root(true) has to provide one first.
        if (Camera.main == null)
        {
            cPersistData.Instance.SetActiveTW01Root(true);
        }

        // Moving the MainCamera tag to m_Camera makes later Camera.main lookups, such as the
        // directions in SkillSummon, use the preview camera. End puts the tag back on the saved
        // camera.
        m_OldMainCamera = Camera.main.gameObject;
        m_OldMainCamera.tag = "Untagged";
        m_Camera.tag = "MainCamera";

        // The SkillPreview state must exist before SetSkill switches to it. The saved position is
        // where Update returns the attacker after each run.
        m_Attacker.AddState(eActorStateID.SkillPreview, new CharSkillPreviewState());
        m_AttackerOldPos = m_Attacker.myTransform.position;

        m_Defender.ChangeState(eActorStateID.Idle);
        m_Defender.m_bIgnoreChangeState = true;

        // 새 세대의 창 (NHWindow_SkillPreview) 이 보여 줄 소환수: 옛 창이 씬을 올린 뒤 (아래 팝업) 정하듯이
        if (preViewSummon != null)
            SetSummon(preViewSummon.KindID, preViewSummon.skillLevel);

        //액션버튼
        UIStateMachine.ShowPopup("InDetailSkillInfo", UIStateMachine.StaticUIMachine.rootPopup.transform, 10, null);

        // Outside PVP, SkillRandomProjectile pops its projectiles from
        // GameMgr.Instance.projectileDelayInducePool.
        GameMgr.Instance.SetProjectilePool();
    }

    private void Update()
    {
        // Both flags start in the state that allows a run, so the first frame starts one. Once the
        // attacker leaves SkillPreview, the else branch resets its position every frame and sets
        // m_bEnableRepeat. The first branch runs again only after Repeat clears m_bUseSkill. If
        // Repeat comes mid-run, the next run starts on the frame after the state ends.
        if (m_bUseSkill == false && m_bEnableRepeat)
        {
            UIStateMachine.ShowPopup("InDetailSkillInfo", UIStateMachine.StaticUIMachine.rootPopup.transform, 11, false);
            m_bUseSkill = true;
            m_bEnableRepeat = false;
            SetSkill();
        }
        else
        {
            eActorStateID eState = m_Attacker.CurStateID;
            if (eState != eActorStateID.SkillPreview)
            {
                //다시 원상복구
                m_Attacker.myTransform.position = m_AttackerOldPos;

                UIStateMachine.ShowPopup("InDetailSkillInfo", UIStateMachine.StaticUIMachine.rootPopup.transform, 11, true);

                m_bEnableRepeat = true;
            }
        }
    }

    private void SetSkill()
    {
        // Index 0 matches m_Summons[0], the slot where SetSummon places a non-summon-type summon.
        // Every booking and target is written before the final ChangeState call.
        m_Attacker.bookedSummonID = m_SummonID;
        m_Attacker.bookedSummonSkillLevel = m_SummonSkillLevel;
        m_Attacker.bookedSummonIdx = 0;

        if (m_SkillType == eSkillType.ST_Summon)
            m_Attacker.m_LiveSummon.m_ActionTarget = m_Defender;

        m_Attacker.m_ActionTarget = m_Defender;
        m_Attacker.ChangeState(eActorStateID.SkillPreview);
    }

    public void SetSummon(int summonID, byte summonLevel)
    {
        // The ID and level are stored before any lookup, so SetSkill still books them if a lookup
        // below returns early. In that case m_SkillID, m_SkillType and the summon slots keep their
        // earlier values.
        m_SummonID = summonID;
        m_SummonSkillLevel = summonLevel;

		SummonsProtoInfo info = SummonsProto.GetSummonsInfo(summonID);
		if (info == null) return;

        SkillUpProtoInfo up = SummonsSkillUpProto.GetInfo(summonID, summonLevel);
        if (up == null) return;

		SkillProtoInfo skill = SummonsSkillProto.GetInfo(up.m_ActiveSkillID1);
		if (skill == null) return;

        m_SkillID = up.m_ActiveSkillID1;
        m_SkillType = (eSkillType)skill.m_Type;

        GameObject prefab = null;

		// A non-summon skill loads the summon's own prefab, named info.File4. A summon-type skill
		// loads the prefab named m_MonFile1 for the monster given by the skill's first option
		// value.
		if (m_SkillType != eSkillType.ST_Summon)
		{
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle www = BundleDownLoader.GetBundleFromFile("Actor_Summons.assetBundle");
                prefab = www.Load(info.File4, typeof(GameObject)) as GameObject;
            }
            else
            {

                strBuilder.Length = 0;
                strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/Summons/{0}.prefab", info.File4);
                prefab = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
            }
		}
        else
        {
            MonsterProtoInfo monInfo = MonsterProto.GetMosterInfo(skill.m_optionValue[0]);
            if (monInfo != null)
            {
                strBuilder.Length = 0;

                if (!BundleDownLoader.isUseBundle)
                {
                    strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/Prefab/Actor/Summons/{0}.prefab", monInfo.m_MonFile1);
                    prefab = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;

                }
                else
                {
                    AssetBundle www = BundleDownLoader.GetBundleFromFile("Actor_Summons.assetBundle");
                    prefab = www.Load(monInfo.m_MonFile1, typeof(GameObject)) as GameObject;
                }
            }
        }

        // The summon is spawned at the origin, then parented to the attacker with zero local
        // offset and rotation, and deactivated. If it lacks the expected Summon or LiveSummon
        // component, the instance is destroyed and the slot keeps that null result.
        if (prefab != null)
        {
            m_SummonObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            BundleDownLoader._refresh_shader(m_SummonObj);
            if (m_SummonObj != null)
            {
                if (m_SkillType != eSkillType.ST_Summon)
                {
                    m_Attacker.m_Summons[0] = m_SummonObj.GetComponent<Summon>();
        			if (m_Attacker.m_Summons[0] != null)
        			{
        				m_Attacker.m_Summons[0].m_Owner = m_Attacker;
        				m_Attacker.m_Summons[0].m_Trans.parent = m_Attacker.myTransform;
        				m_Attacker.m_Summons[0].m_Trans.localPosition = Vector3.zero;
        				m_Attacker.m_Summons[0].m_Trans.localRotation = Quaternion.identity;
                        m_Attacker.m_Summons[0].gameObject.SetActive(false);
        			}
                    else
                    {
                        Destroy(m_SummonObj);
                    }
                }
                else
                {
                    m_Attacker.m_LiveSummon = m_SummonObj.GetComponent<LiveSummon>();
                    if (m_Attacker.m_LiveSummon != null)
                    {
                        m_Attacker.m_LiveSummon.m_Owner = m_Attacker;
                        m_Attacker.m_LiveSummon.SetMonsterID(skill.m_optionValue[0]);
                        m_Attacker.m_LiveSummon.myTransform.parent = m_Attacker.myTransform;
                        m_Attacker.m_LiveSummon.myTransform.localPosition = Vector3.zero;
                        m_Attacker.m_LiveSummon.myTransform.localRotation = Quaternion.identity;
                        m_Attacker.m_LiveSummon.gameObject.SetActive(false);
                        m_Attacker.m_LiveSummon.teamID = m_Attacker.teamID;
                        m_Attacker.m_LiveSummon.SetSkill(skill.m_optionValue[0]);
                    }
                    else
                    {
                        Destroy(m_SummonObj);
                    }
                }
            }
            else
            {
                m_Attacker.m_Summons[0] = null;
                m_Attacker.m_LiveSummon = null;
            }
        }
        else
        {
            m_Attacker.m_Summons[0] = null;
            m_Attacker.m_LiveSummon = null;
        }
    }

    public void Repeat()
    {
        // Clearing m_bGetBuff lets AddBuff apply the buffs again. Clearing m_bUseSkill lets Update
        // start the next run once the attacker is out of SkillPreview.
        m_bGetBuff = false;
        m_bUseSkill = false;
        BuffClear();
    }

    private void BuffClear()
    {
        // RestoreEffect runs on each buff before the list is cleared, so a run's buff effects are
        // undone on both actors rather than just dropped.
        LinkedList<Buff>.Enumerator iter = m_Attacker.AllBuffList.GetEnumerator();
        while (iter.MoveNext())
        {
            Buff buf = iter.Current;
            buf.RestoreEffect();
        }

        m_Attacker.AllBuffList.Clear();

        iter = m_Defender.AllBuffList.GetEnumerator();
        while (iter.MoveNext())
        {
            Buff buf = iter.Current;
            buf.RestoreEffect();
        }

        m_Defender.AllBuffList.Clear();

        // Every actor of type Turret in the global actor list is destroyed, not only those linked
        // to the two preview actors.
        LinkedList<Actor>.Enumerator iter2 = Actor.ActorListIter;
        while (iter2.MoveNext())
        {
           Actor actor = iter2.Current;
            if (actor.actorType == eActorType.Turret)
            {
                Destroy(actor.gameObject);
            }
        }
    }

    /// <summary>
    /// Restores the graph, camera tag and picker before destroying this scene object. It destroys
    /// the matching summon if SetSummon created one.
    /// </summary>
    public void End()
    {
        Pathfinding.NavGraph[] active = AstarPath.active.graphs;
        Pathfinding.GridGraph gridGraph = active[1] as Pathfinding.GridGraph;
        gridGraph.center = m_OldAstarCenter;
        gridGraph.width = m_OldAstarWidth;
        gridGraph.depth = m_OldAstarDepth;
        gridGraph.UpdateSizeFromWidthDepth();

        AstarPath.active.Scan();

        if (m_SkillType != eSkillType.ST_Summon)
        {
            if (m_Attacker.m_Summons[0] != null)
                Destroy(m_Attacker.m_Summons[0].gameObject);
        }
        else
        {
            if (m_Attacker.m_LiveSummon != null)
                Destroy(m_Attacker.m_LiveSummon.gameObject);
        }

        // BuffClear still uses both actors, so it runs before the Destroy at the end, which also
        // removes the child actors.
        BuffClear();
        m_Attacker.m_Summons[0] = null;
        m_Attacker.m_LiveSummon = null;
        m_SummonObj = null;

        m_OldMainCamera.tag = "MainCamera";

        Actor.ControlActor.carrotpicker.gameObject.SetActive(true);

        Destroy(gameObject);
    }

    private int[] m_BuffID = new int[3];

    public void SetBuffID(int id1, int id2, int id3)
    {
        m_BuffID[0] = id1;
        m_BuffID[1] = id2;
        m_BuffID[2] = id3;
    }

    /// <summary>
    /// Applies buffs only for the preview's own skill and only once between Repeat calls. Example:
    /// after SetBuffID(5, 0, 7), the first matching call adds buffs 5 and 7 to the target, each
    /// with a fresh Buff.MakeBuffID. Later calls return early until Repeat clears m_bGetBuff.
    /// </summary>
    public void AddBuff(int SkillID, Actor target)
    {
        if (SkillID != m_SkillID)
            return;

        if (m_bGetBuff == false)
            m_bGetBuff = true;
        else
            return;

        for(int i=0; i<3; i++)
        {
            if (m_BuffID[i] != 0)
                 target.SyncAddBuff(m_BuffID[i], Buff.MakeBuffID(), false, false, 0);
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
