/*
 * Camera actor whose Enter only clears m_bControlUpdate; other hooks are empty.
 */
using UnityEngine;

public class CameraActorDGClear : CameraActor
{
    public override void Enter()
    {
        m_bControlUpdate = false;
    }

    public override void Update()
    {

    }

    public override void Exit()
    {        
    }
}
