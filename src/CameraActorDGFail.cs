/*
 * Camera actor for a failed end: Enter may vibrate, stops the boss AI, flags the act ended and
 * starts a standard zoom, and Update returns to no camera actor after three seconds.
 */
using UnityEngine;

public class CameraActorDGFail : CameraActor
{
    float passT = 0.0f;

    public override void Enter()
    {
        if (OptionMgr.OptionVibrator)
        {
            Handheld.Vibrate();
        }

        // Each step is null-checked, so a missing boss, Npc component or AI only skips stopping
        // it.
        Actor bossAC = Actor.FindBoss();
        Npc bossNpc = null;
        if(bossAC != null)
        {
            bossNpc = Actor.FindBoss().GetComponent<Npc>();
        } 

        if (bossNpc != null)
        {
            if (bossNpc.ai != null)
            {
                bossNpc.ai.StopAI(true);
            }
        }

        GameMgr.Instance.m_bEndAct = true;

        m_bControlUpdate = false;
        m_camMgr.EventZoomStandard(3.0f, 1.0f, false);
        
    }

    public override void Update()
    {
        passT += Time.deltaTime;

        if (passT > 3.0f)
        {
            m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);
            return;
        }
    }

    public override void Exit()
    {
    }    
}
