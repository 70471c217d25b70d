/*
 * A periodic damage trap. A trigger collider keeps the uids of matching actors inside it, and a
 * coroutine runs the cycle. After a start delay, in each cycle the host sends message 113 and
 * waits the ready time. It then sends m_ActionCnt messages 114, one gap apart, each carrying the
 * current occupants with a fixed damage each, and flags the last one. The handlers show effects,
 * apply damage and send red-zone notices. They update the green-zone grid with false on ready and
 * with true after the last action.
 */
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class TimeTrap : ActionObject
{
    public float    m_StartDelaySec;
    public float    m_CoolTime;
    public float    m_ReadyTime;    
    public float    m_ActionTime;
    /// <summary>
    /// Gap between hits; also how long each hit effect lasts.
    /// </summary>
    public float    m_ActionGabTime;
    public eTargetType m_TargetType;
    public GameObject   m_ReadyEffectPrefab;
    public GameObject   m_EffectPrefab;

    private GameObject  m_ReadyEffect;
    private GameObject  m_Effect;

    private int         m_ActionCnt;

    private bool        m_bWork;

    /// <summary>
    /// Friend targets actors on this team and Enemy targets all others.
    /// </summary>
    private eTeamID      m_TeamID = eTeamID.White;
    private bool        m_IsInControlActor = false;
    private int         m_DMG = 1;

    /// <summary>
    /// Uids of matching actors inside the trap; an actor that enters twice is listed twice, and
    /// each exit removes one entry.
    /// </summary>
    private List<uint>  m_InTrapActor = new List<uint>();

    /// <summary>
    /// Green-zone points that have touched the trigger; exits do not remove them.
    /// </summary>
    private List<GreenZonePointInfo> m_GreenZonePointList = new List<GreenZonePointInfo>();
     
	protected override void Start ()
    {
        base.Start();

        DoWork(0);        
	}

    void OnDestroy()
    {
        m_InTrapActor.Clear();
        m_InTrapActor = null;

        m_GreenZonePointList.Clear();
        m_GreenZonePointList = null;
    }

    public override void DoWork(float WorkDelay)
    {
        // Runs once; later calls are ignored while m_bWork is set.
        if (!m_bWork)
        {
            SetMapObjectID(m_MapObjcetID);
            // Hits per cycle. An action time of 3 s with a 0.5 s gap gives 6; the cast truncates,
            // so 2.2 s gives 4.
            m_ActionCnt = (int)(m_ActionTime / m_ActionGabTime);
            StartCoroutine("TrapIdle");   
            m_bWork = true;
        }
    }

    public override void SetMapObjectID(int ID)
    {
        m_MapObjcetID = ID;
        ProtoData.MapOBJInfo mapObjData = ProtoData.MapObjProto.GetMapOBJInfo(ID);
        if (mapObjData != null)
        {
            m_DMG = mapObjData.m_DMG;
        }
    }

    IEnumerator TrapIdle()
    {        
        yield return new WaitForSeconds(m_StartDelaySec);
        while (true)
        {
            if (ZenriMexMgr.IsHost)
            {
                Send(113, Target.OTHERS);
            }           
            yield return new WaitForSeconds(m_ReadyTime);

            for (int cnt = 0; cnt < m_ActionCnt; ++cnt)
            {
                if (ZenriMexMgr.IsHost)
                {
                    // Every occupant gets the same m_DMG, taken from map-object data or 1 by
                    // default.
                    int[] Damages = new int[m_InTrapActor.Count];
                    for (int damCnt = 0; damCnt < Damages.Length; ++damCnt)
                    {
                        Damages[damCnt] = m_DMG;
                    }

                    Send(114, Target.OTHERS, new object[] { m_InTrapActor.ToArray(), Damages, cnt + 1 == m_ActionCnt ? true : false });
                }

                yield return new WaitForSeconds(m_ActionGabTime);
            }

            // The remaining cool time, since the last gap wait has already run. With a cool time
            // of 5 and a gap of 0.5, the next ready message comes 4.5 s later.
            yield return new WaitForSeconds(m_CoolTime - m_ActionGabTime);
        }        
    }

    IEnumerator DestroyEffect()
    {
        yield return new WaitForSeconds(m_ActionGabTime);

        Destroy(m_Effect);
        m_Effect = null;
    }

    void OnTriggerEnter(Collider col)
    {   
        Actor traceActor = col.gameObject.GetComponent<Actor>();

        if (traceActor != null)
        {
            if ((traceActor.teamID == m_TeamID && m_TargetType == eTargetType.Friend) ||
                (traceActor.teamID != m_TeamID && m_TargetType == eTargetType.Enemy) || 
                m_TargetType == eTargetType.None)
            {   
                m_InTrapActor.Add(traceActor.uid);

                // Tracks whether the locally controlled actor is inside the trap.
                if (traceActor.uid == Actor.ControlActor.uid)
                    m_IsInControlActor = true;
            }
        }


        GreenZonePoint point = col.gameObject.GetComponent<GreenZonePoint>();
        if (point != null)
        {
            m_GreenZonePointList.Add(point.PointInfo);
        }
    }

    void OnTriggerExit(Collider col)
    {
        Actor traceActor = col.gameObject.GetComponent<Actor>();
        if (traceActor != null)
        {
            // Removed regardless of team; nothing happens if the uid was never added.
            m_InTrapActor.Remove(traceActor.uid);

            if (traceActor.uid == Actor.ControlActor.uid)
                m_IsInControlActor = false;
        }
    }


    [SRFC(113)]
    protected void TrapReady()
    {
        if (m_ReadyEffectPrefab != null)
        {
            m_ReadyEffect = Instantiate(m_ReadyEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            m_ReadyEffect.transform.parent = transform;
            m_ReadyEffect.transform.localPosition = Vector3.zero;         
        }


        if (GreenZoneGrid.Instance != null)
        {
            GreenZoneGrid.Instance.UpdateGridByList(m_GreenZonePointList, false, m_InTrapActor);
        }
    }

    [SRFC(114)]
    protected void TrapAction(uint[] uids, int[] Damages, bool bLastAction)
    {
        // The ready effect is dropped on the first hit; later hits find it already gone.
        Destroy(m_ReadyEffect);

        // Only one hit effect exists at a time; DestroyEffect clears it after one gap.
        if (m_Effect == null)
        {
            if (m_EffectPrefab != null)
            {
                m_Effect = Instantiate(m_EffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;            
                m_Effect.transform.parent = transform;
                m_Effect.transform.localPosition = Vector3.zero;   
            }
            StartCoroutine("DestroyEffect");
        }


        for (int i = 0, cnt = uids.Length; i < cnt; ++i)
        {
            Actor traceActor = Actor.FIndActor(uids[i]);
            if (traceActor != null)
            {
                // The target type is checked again here against the uids that were sent.
                if ((traceActor.teamID == m_TeamID && m_TargetType == eTargetType.Friend) || (traceActor.teamID != m_TeamID && m_TargetType == eTargetType.Enemy) || m_TargetType == eTargetType.None)
                {
                    int ChangedDmg = 0;
                    // Damages[i] is passed by ref, so Damaged may change that array entry.
                    traceActor.Damaged(ref Damages[i], uid, (int)eIAType.IAT_TimeTrap, eElement.None, ref ChangedDmg, eDamageType.NormalDamage, false);
                }
            }            
        }

        // Only bots and the controlled actor are told they stand in a red zone; other characters
        // are skipped.
        foreach (uint uidInTrapActor in m_InTrapActor)
        {
            CharacterControl character = Actor.FIndActor(uidInTrapActor) as CharacterControl;
            if (character != null)
            {
                if (character.m_bBot  || uidInTrapActor == Actor.ControlActor.uid)
                {
                    character.OnRedZonePosition();
                }
            }
        }

      

        if (bLastAction)
        {
            if (GreenZoneGrid.Instance != null)
            {
                GreenZoneGrid.Instance.UpdateGridByList(m_GreenZonePointList, true, m_InTrapActor);
            }
        }
    }
}
