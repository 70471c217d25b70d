/*
 * PlayMaker action that records the gate object's position on the owner's MapGenerator, hands the
 * gate to DungeonMgr.SetOpenGate, then finishes immediately.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Map Generator")]
    [Tooltip("해당 던전에 열릴 게이트를 지정 해준다.")]
    public class SetGate : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("오픈 시킬 게이트")]
        public GameObject m_Gate;

        public override void OnEnter()
        {
            MapGenerator generator = Owner.GetComponent<MapGenerator>();
            generator.m_GatePos = m_Gate.transform.position;
            DungeonMgr.SetOpenGate(m_Gate);
            Finish();
        }
    }
}
