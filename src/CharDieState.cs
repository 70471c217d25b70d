/*
 * Handles an actor's death. Entry stops movement, AI and active buffs, hides the HP bar and plays
 * the death animation. On the owning client it also broadcasts the death, runs the PVE death check
 * or removes the actor from the PVP player list, and notifies a live summon. After more than five
 * seconds dead, the owner's per-frame update reports the game result once per death. In
 * multiplayer it also picks the fail or wait screen and points the camera at the party member with
 * the most HP.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class CharDieState : CharacterState
{
    /// <summary>
    /// Seconds spent dead since entry, summed from Time.deltaTime.
    /// </summary>
    private float m_DeltaTime;
    private GameObject Effect;
    /// <summary>
    /// Set once the game result is requested; InitState clears it, so each death sends at most one
    /// request.
    /// </summary>
    private bool m_bSendReqResult;
    //-------------------------------------------------
    override public eActorStateID GetStateID()
    {
        return eActorStateID.Die;
    }

    //-------------------------------------------------
    override public void InitState(eActorStateID oldState)
    {
        m_Control.rvoController.StopMoving();
        if (m_Control.ai != null)
            m_Control.ai.StopAI(true);
        m_Control.RemoveActiveBuff();


        if (m_Control.ADO.isMine)
        {
            SendStateSync();

            if (ZenriMexMgr.gameOpenType == eGameOpenType.PVE)
            {
                GameMgr.Instance.m_PveMgr.PveDeathCheck();
            }
            else if(ZenriMexMgr.gameOpenType == eGameOpenType.PVP)
            {
                PvpMgr.Instance.RemovePlayerList(m_Control.teamID, m_Control);
            }

            // Only an actor without AI clears the HP item click handler, and only when the game UI
            // exists.
            if (m_Control.ai == null && UIStateMachine.StaticUIMachine.GameUI != null)
            {
                UIStateMachine.StaticUIMachine.GameUI.HpItem.ClickEvent = null;
            }

            if (m_Control.m_LiveSummon != null)
            {
                m_Control.m_LiveSummon.Send((ushort)eActorSRFC.Death, Target.All);
            }
        }

        m_DeltaTime = 0f;
        m_bSendReqResult = false;
        m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Die), true);
        m_Control.HeadHud.SetHPBarActive(false);
    }

    //-------------------------------------------------
    override public void SendStateSync()
    {
        // Carries the teleport position and current HP in addition to the position that the other
        // states send.
        m_Control.ADO.Send((int)eActorSRFC.SyncState, Target.Others, (int)GetStateID(), new object[] { m_Control.myTransform.position, m_Control.TeleportPosOnGateState, m_Control.NowHP });
    }
    //-------------------------------------------------
    override public void ChaUserControlUpdate()
    {
        m_DeltaTime += Time.deltaTime;

        // The wait runs only on the owner and never in PVP or WAVE. At 60 frames per second, for
        // example, the sum passes 5 after roughly 300 frames.
        if (m_DeltaTime > 5 && m_Control.ADO.isMine
            && ZenriMexMgr.gameOpenType != eGameOpenType.PVP && ZenriMexMgr.gameOpenType != eGameOpenType.WAVE)
        {
            // Once the fail or clear screen is showing, this returns early, which also stops the
            // per-frame checks below.
            if (GameMgr.Instance.InGameUI.NowUIStateKey == eUIState.IG_Failed || GameMgr.Instance.InGameUI.NowUIStateKey == eUIState.IG_Clear)
                return;

            if (ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
            {
                if (m_bSendReqResult == false && m_Control.m_bActionOnlyAuto == false)
                {
                    GameMgr.Instance.SendGameResult(GameMgr.Instance.killedBossID, Actor.deathMonsgerIDs.ToArray(), 0d);
                    m_bSendReqResult = true;
                }
            }
            else
            {
                if (!ZenriMexMgr.isMultiGame && ZenriMexMgr.gameOpenType != eGameOpenType.PVE) //싱글 RESULT 이동
                {
                    if (m_bSendReqResult == false && m_Control.m_bActionOnlyAuto == false)
                    {
                        GameMgr.Instance.SendGameResult(GameMgr.Instance.killedBossID, Actor.deathMonsgerIDs.ToArray(), 0d);
                        m_bSendReqResult = true;
                    }
                }
                else if (ZenriMexMgr.isMultiGame && m_Control.ai == null && m_Control.isMine) //멀티 GAMEOVER로 이동
                {
                    // This branch runs every frame after the delay, so firstReport marks the one
                    // frame that sent the result.
                    bool firstReport = m_bSendReqResult == false;
                    if (firstReport)
                    {
                        GameMgr.Instance.SendGameResult(GameMgr.Instance.killedBossID, Actor.deathMonsgerIDs.ToArray(), 0d);
                        m_bSendReqResult = true;
                    }

                    bool botResult = true;

                    // botResult stays true only if every other PC is either owned locally or a
                    // bot, meaning no remote human is left playing.
                    LinkedList<Actor>.Enumerator iter = Actor.PCListIter;
                    while (iter.MoveNext())
                    {
                        CharacterControl cha = iter.Current as CharacterControl;

                        if (cha.isMine == false && cha.m_bBot == false)
                            botResult = false;
                    }

                    if (botResult)
                    {
                        GameMgr.Instance.InGameUI.CheageMenuState(eUIState.IG_Failed);
                    }
                    else if (firstReport && GameMgr.Instance.IsMultiReward == false)
                    {
                        // The wait screen is shown only on the first report and only when
                        // IsMultiReward is false.
                        GameMgr.Instance.InGameUI.CheageMenuState(eUIState.IG_DieWait);
                    }

                    if (Actor.PcActorCount > 0)
                    {
                        // The camera target is chosen again every frame while this branch runs, so
                        // it keeps tracking whoever has the most HP.
                        CharacterControl cha = GameMgr.Instance.partyMgr.GetMostHPCharacter();
                        if (cha != null)
                        {                            
                            m_Control.m_MainCamera.target = cha;
                        }
                    }
                }
            }            
        } 
    }
    //-------------------------------------------------
    override public void OnDestroy(eActorStateID changingState)
    {
        // The HP bar is re-enabled only if the controller still reports Die as its current state
        // at this point.
        if (m_Control.CurStateID == eActorStateID.Die)
            m_Control.HeadHud.SetHPBarActive(true);
        GameObject.Destroy(Effect);
        Effect = null;
    }
    //-------------------------------------------------
    override public void OnTargetReached()
    {

    }
}
