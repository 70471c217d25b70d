using UnityEngine;
using ZenriMex;

public class MonGenTrigger : MonoBehaviour
{
    /// <summary>
    /// 이벤트 몹이 LoadMap를 통해 활성화 되었는지 채크한다
    /// </summary>
    [HideInInspector]
    public bool m_bOnActive = false;

    /// <summary>
    /// Re-enabling re-arms the trigger; disabling marks it as spent so a pooled or reloaded map
    /// does not fire it.
    /// </summary>
    void OnEnable()
    {
        m_bOnActive = false;
    }

    public void OnDisable()
    {
        m_bOnActive = true;
    }

    void OnTriggerEnter(Collider col)
    {
        CharacterControl CharCon = col.gameObject.GetComponent<CharacterControl>();
        // Only objects with a CharacterControl set it off, and only once until the object is
        // re-enabled.
        if (CharCon == null || m_bOnActive)
        {
            return;
        }

        // 스폰 트리거 이벤트 몬스터의 스태이트를 
        CharCon.m_TriggerName = "Trigger";

        // 부모로 등록된 하위의 게임오브젝트가 체크될 수 있다.
        // 부모에 붙은 몬스터 생성 스크립트를 랜덤하게 선택 할 수 있도록 한다
        ActiveGenPoint(this.gameObject, DungeonMgr.MobGroupID);
        // Set after spawning so further entries do nothing.
        m_bOnActive = true;
    }

    /// <summary>
    /// 몬스터 생성 포인트 활성화
    /// </summary>
    /// <param name="GenPoint"></param>
    public void ActiveGenPoint(GameObject GenPoint, ushort GroupID)
    {
        // Activated first so coroutines on TriggerGenPoint can start; StartCoroutine fails on
        // inactive objects.
        GenPoint.SetActive(true);
        TriggerGenPoint Gen = GenPoint.GetComponent<TriggerGenPoint>();
        if (Gen != null)
        {
            Gen.GenNPC(GroupID);
        }
        // 젠 포인트가 아니면 반복으로 처리한다
        else
        {
            GenPoint.SetActive(true);
            // 해당 트리거에 속해 있는 All몹들을 소환한다
            Transform[] children = GenPoint.GetComponentsInChildren<Transform>();
            foreach (Transform item in children)
            {
                // 자신은 들어가지 않게 한다
                if (item.parent == GenPoint.transform)
                {
                    ActiveGenPoint(item.gameObject, GroupID);
                }
            }
        }
    }

    /// <summary>
    /// 몬스터를 생성했기 때문에 실제 트리거에 의한 처리는 Actor를 깨어낸다
    /// 교전에 입장 했는지 여부 채크 기능 추가 해야만 한다
    /// </summary>
    /// <param name="GenPoint"></param>
    /// <param name="GroupID"></param>
    public void PreCreateMonster(GameObject GenPoint, ushort GroupID)
    {
        // 멀티 게임에서는 PreCreateMonster와 OnAwake의 핸드셰이킹을 통해 몬스터 지정해 준후 생성시키고
        // 멀티 게임이 아니면 생성만 해 줬다가 플레이어 또는 몬스터가 진입시 ActorManager에 자동 등록하기 때문에 처리해 줄 필요에 없다.
        if (!ZenriMexMgr.isMultiGame)
        {
            GenPoint.SetActive(true);
            TriggerGenPoint Gen = GenPoint.GetComponent<TriggerGenPoint>();
            if (Gen != null)
            {
                Gen.PreCreateMonster(GroupID);
            }
            // 젠 포인트가 아니면 반복으로 처리한다
            else
            {
                GenPoint.SetActive(true);
                // 해당 트리거에 속해 있는 All몹들을 소환한다
                Transform[] children = GenPoint.GetComponentsInChildren<Transform>();
                foreach (Transform item in children)
                {
                    // 자신은 들어가지 않게 한다
                    if (item.parent == GenPoint.transform)
                    {
                        PreCreateMonster(item.gameObject, GroupID);
                    }
                }
            }
        }
    }
}
