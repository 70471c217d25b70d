/*
 * Idle camera mode: Enter reports ControlUpdate true; nothing else happens.
 */
using UnityEngine;
public class CameraActorNone : CameraActor {
	public override void Enter() {
		m_bControlUpdate = true;
	}
	public override void Update() {
		 
	}
	public override void Exit() {}
}
