/*
 * Links an NPC's PlayMaker FSM named "FSM AI" to the Npc component on the same object. FSM actions
 * call the Do... methods. Each of these stores the calling action in m_CurAction and, on the host
 * only, switches the Npc into a matching state; FinishAction or DoStartBattle later finish the
 * stored action. Every 0.5 seconds a coroutine compares the FSM's int and float variables with a
 * snapshot, and on the host it sends all of them when any has changed. SyncFSMValue writes them
 * back, in the same order, on non-host peers. Awake must run before the other methods, because it
 * finds m_Fsm and sizes the snapshot arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

[RequireComponent(typeof(PlayMakerFSM))]
public class NpcAI : ADBehaviour
{
#region FSM AI
    
    /// <summary>
    /// Npc on the same GameObject; the Do... methods drive its state machine through ChangeState.
    /// </summary>
    Npc 				m_MomNpc;
    /// <summary>
    /// FSM variable handed over by SetupSearchTarget. OnTargeted writes to it without a null check,
    /// so SetupSearchTarget must have run first; SetTarget skips the write while it is null.
    /// </summary>
    HutongGames.PlayMaker.FsmGameObject m_TargetStore;
    PlayMakerFSM        m_Fsm;
    /// <summary>
    /// Action waiting to be finished. Each Do... call overwrites it, so only the latest action is
    /// kept.
    /// </summary>
    HutongGames.PlayMaker.FsmStateAction m_CurAction;
    bool                m_bStopAI;
    
    HutongGames.PlayMaker.FsmInt[] m_OldFsmInt;
    HutongGames.PlayMaker.FsmFloat[] m_OldFsmFloat;
    /// <summary>
    /// Last values sent, index-aligned with the FSM variable arrays. They start at zero, so the
    /// first send happens only once some variable differs from zero.
    /// </summary>
    int[] m_OldFsmIntVal;
    float[] m_OldFsmFloatVal;

    
    public HutongGames.PlayMaker.FsmStateAction CurAction
    { set{ m_CurAction = value; } }
    
    public bool IsStopAI
    { get{ return m_bStopAI; } }
    
    void Awake()
    {
        m_MomNpc = GetComponent<Npc>();
        // Takes the first PlayMakerFSM named "FSM AI". If there is none, m_Fsm stays null and the
        // array sizing below throws.
        PlayMakerFSM[] components = GetComponents<PlayMakerFSM>();
        for (int i = 0, iMax = components.Length; i < iMax; ++i)
        {
            if (components[i].FsmName == "FSM AI")
            {
                m_Fsm = components[i];
                break;
            }
        }
        
        m_OldFsmInt = new HutongGames.PlayMaker.FsmInt[m_Fsm.FsmVariables.IntVariables.Length];    
        m_OldFsmFloat = new HutongGames.PlayMaker.FsmFloat[m_Fsm.FsmVariables.FloatVariables.Length];    
        
        m_OldFsmIntVal = new int[m_Fsm.FsmVariables.IntVariables.Length];
        m_OldFsmFloatVal = new float[m_Fsm.FsmVariables.FloatVariables.Length];
        // The loop inside never exits, so syncing runs for the component's whole life.
        StartCoroutine("SendSyncFSMValue");
    }
    
    /// <summary>
    /// Non-host peers only wait; the compare and send run on the host alone.
    /// </summary>
    IEnumerator SendSyncFSMValue()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            
            if(ZenriMexMgr.IsHost)
            {
                int iIndex = 0;
                HutongGames.PlayMaker.FsmInt[] FsmInts = m_Fsm.FsmVariables.IntVariables;
                HutongGames.PlayMaker.FsmFloat[] FsmFloats = m_Fsm.FsmVariables.FloatVariables;
                
                // The || short-circuits, and a change on either side resends both ints and floats.
                if(CompareFSMInt(m_OldFsmIntVal, FsmInts)	== false ||
                   CompareFSMFloat(m_OldFsmFloatVal, FsmFloats) == false)
                {
                    // Layout is all ints, then all floats. For example, 2 ints and 1 float give
                    // [i0, i1, f0]. SyncFSMValue reads in this order, so both sides need the same
                    // variable counts and order.
                    object[] objs = new object[FsmInts.Length+FsmFloats.Length];
                    
                    for (int i = 0, iMax = FsmInts.Length; i < iMax; ++i)
                    { 
                        objs[iIndex] = FsmInts[i].Value; 
                        // The snapshot is refreshed in the same pass, so the next tick sends only
                        // after a further change.
                        m_OldFsmIntVal[i] = FsmInts[i].Value;
                        ++iIndex;
                    }
                    
                    for (int i = 0, iMax = FsmFloats.Length; i < iMax; ++i)
                    { 
                        objs[iIndex] = FsmFloats[i].Value; 
                        m_OldFsmFloatVal[i] =  FsmFloats[i].Value;
                        ++iIndex;
                    }
    
                    Send((ushort)eActorSRFC.SyncFSMValue, Target.All, objs);
                }
            }
        }
    }
    
    /// <summary>
    /// Returns false on a length difference, a null entry or the first differing value. It returns
    /// true for two empty arrays.
    /// </summary>
    bool    CompareFSMInt(int[] Src, HutongGames.PlayMaker.FsmInt[] Dst)
    {
        if(Src.Length != Dst.Length)
            return false;
        
        for(int i =0, iMax = Src.Length; i < iMax; ++i)
        {
            if(Dst[i] == null)
                return false;
            
            if(Src[i] != Dst[i].Value)
                return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Same rules as CompareFSMInt. Equality is exact, so any float change, however small, triggers
    /// a send.
    /// </summary>
    bool    CompareFSMFloat(float[] Src, HutongGames.PlayMaker.FsmFloat[] Dst)
    {
        if(Src.Length != Dst.Length)
            return false;
        
        for(int i =0, iMax = Src.Length; i < iMax; ++i)
        {
            if(Dst[i] == null)
                return false;
            
            if(Src[i] != Dst[i].Value)
                return false;
        }
        
        return true;
    }
    
    public void SetupSearchTarget(HutongGames.PlayMaker.FsmFloat SightRange, HutongGames.PlayMaker.FsmInt PlayerCount,
                    HutongGames.PlayMaker.FsmFloat MoveDistacne,
                    HutongGames.PlayMaker.FsmGameObject TargetStore, HutongGames.PlayMaker.FsmStateAction Action)
    {
        // A non-zero sightDistance is replaced by SightRange. A zero one becomes 1000 and
        // SightRange is ignored, so only a later call applies SightRange.
        if(m_MomNpc.sightDistance != 0)
            m_MomNpc.sightDistance = SightRange.Value;
        else
            m_MomNpc.sightDistance = 1000;
        
        m_MomNpc.targetPlayerCnt = PlayerCount.Value;
        m_MomNpc.moveDistance = MoveDistacne.Value;
        m_TargetStore = TargetStore;
        // A SearchTarget action stored here stays pending until DoStartBattle, because
        // FinishAction skips that action type.
        m_CurAction = Action;
    }
    
    public void OnTargeted(GameObject obj)
    {
        // Stores the target before sending "OnBattle", so the store already holds it when the
        // event goes out.
        m_TargetStore.Value = obj;
        m_Fsm.SendEvent("OnBattle");
    }
    
    public void SetTarget(GameObject obj)
    {
        if(m_TargetStore != null)
            m_TargetStore.Value = obj;
    }
    
    public void OnReturn() 
    { 
        if(!ZenriMex.ZenriMexMgr.IsHost)
            return;
        
        m_Fsm.SendEvent("OnReturn"); 
    }
    
    /// <summary>
    /// The action is stored on every peer, but only the host changes state.
    /// </summary>
    public void DoNormalAttack(HutongGames.PlayMaker.FsmStateAction Action)
    {
        m_CurAction = Action;
        if(ZenriMexMgr.IsHost)
            m_MomNpc.ChangeState(eActorStateID.FSMNormallAttack);
    }
    
    public void FinishAction()
    {
        // The null check makes repeated calls harmless. SearchTarget actions are left for
        // DoStartBattle.
        if(m_CurAction != null && m_CurAction is HutongGames.PlayMaker.Actions.SearchTarget == false)
        {
            m_CurAction.Finish();
            m_CurAction = null;
        }
    }
    
    /// <summary>
    /// Returns false only on the host when SetSkillID rejects the skill; m_CurAction is still
    /// replaced and the state is unchanged. Non-host peers always get true.
    /// </summary>
    public bool DoSkill(string SkillAnimName, int SlotNo, HutongGames.PlayMaker.FsmStateAction Action)
    {
        m_CurAction = Action;
        if(ZenriMexMgr.IsHost)
        {
            if(!m_MomNpc.SetSkillID(SkillAnimName, SlotNo))
                return false;
            m_MomNpc.ChangeState(eActorStateID.FSMSkill);
        }
        
        return true;
    }
    
    public void DoReturn(HutongGames.PlayMaker.FsmStateAction Action)
    {
        m_CurAction = Action;
        
        if(ZenriMexMgr.IsHost)
            m_MomNpc.ChangeState(eActorStateID.Return);
    }
    
    public void DoRunAway(HutongGames.PlayMaker.FsmStateAction Action, float Distance)
    {
        m_CurAction = Action;
        if(ZenriMexMgr.IsHost)
        {
            m_MomNpc.ChangeState(eActorStateID.FSMRunAway);
            // The distance goes to the state object that ChangeState just made current. If the
            // switch did not happen, the cast gives null and the distance is dropped.
            FSMRunAwayState state = m_MomNpc.CurState as FSMRunAwayState;
            if(state != null)
                state.SetDistance(Distance);
        }
    }
    
    public void DoMovetoPos(HutongGames.PlayMaker.FsmStateAction Action, Vector3 Pos)
    {
        m_CurAction = Action;
        if(ZenriMexMgr.IsHost)
        {
            // An NPC with zero or negative speed finishes the action at once, without changing
            // state.
            if(m_MomNpc.rvoController.Speed <= 0)
            {
                m_CurAction.Finish();
                return;
            }
            
            m_MomNpc.ChangeState(eActorStateID.FSMMovetoPos);
            FSMMovetoPosState state = m_MomNpc.CurState as FSMMovetoPosState;
            if(state != null)
                state.SetMovePosition(Pos);
        }
    }
    
    public void StopAI(bool bStop = true)
    {
        m_bStopAI = bStop;
    }
    
    /// <summary>
    /// Pairs with SendSyncFSMValue through the same eActorSRFC id. The host ignores it, since it
    /// owns the values.
    /// </summary>
    [SRFC((ushort)eActorSRFC.SyncFSMValue)]
    protected void SyncFSMValue(object[] objs)
    {
        if(!ZenriMexMgr.IsHost)
        {
            int iIndex = 0;
            HutongGames.PlayMaker.FsmInt[] FsmInts = m_Fsm.FsmVariables.IntVariables;
            for(int i = 0, iMax = FsmInts.Length; i < iMax; ++i)
            {
                // Unboxing needs the exact boxed type, which matches the int-then-float layout
                // that the sender builds.
                FsmInts[i].Value = (int)objs[iIndex];
                ++iIndex;
            }
            
            HutongGames.PlayMaker.FsmFloat[] FsmFloats = m_Fsm.FsmVariables.FloatVariables;
            for(int i = 0, iMax = FsmFloats.Length; i < iMax; ++i)
            {
                FsmFloats[i].Value = (float)objs[iIndex];
                ++iIndex;
            }
        }
    }
    
    /// <summary>
    /// Called from NpcGroup for NPCs in FSMIdle; this ends the pending SearchTarget action.
    /// </summary>
    public void DoStartBattle()
    {
        if(m_CurAction is HutongGames.PlayMaker.Actions.SearchTarget)
        {
            m_CurAction.Finish();
            m_CurAction = null;
        }
    }
    
#endregion

}
