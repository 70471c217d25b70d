/*
 * PlayMaker action that, on entering its state, registers a spawn point and its gate wall with the
 * owner's MapGenerator and finishes at once; MapGenerator skips null or already registered points.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Map Generator")]
    [Tooltip("몬스터 젠 포인트를 추가 해준다.")]
    public class AddMonsterGenPoint : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("추가된 젠포인트")]
        public GameObject m_GenPoint;

        [Tooltip("등록된 몹을 모두 잡고 열릴 게이트")]
        public DungeonWall m_DungeonWall;

        public override void OnEnter()
        {
            MapGenerator generator = Owner.GetComponent<MapGenerator>();
            generator.AddMonsterGenPoint(m_GenPoint, m_DungeonWall);

            Finish();
        }
    }
}
