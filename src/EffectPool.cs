/*
 * Recycles effect GameObjects instead of destroying them. Create hands out a deactivated instance
 * from a per-prefab queue or instantiates a new one. Restore, after an optional delay, deactivates
 * the object, reparents it under the pool and queues it for reuse. m_EffectMap holds the idle
 * instances for each prefab key, and m_NameMap records the key of every instance Create
 * instantiated, which is how Restore tells pooled objects from foreign ones. The pool object is
 * found or loaded lazily, and destroying it destroys all idle instances.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 이펙트는 네트워크 환경에서 개별 처리될 것이므로
/// 이미 존재하는 이펙트 풀을 삭제하고
/// 필요한 곳에서 불러다 사용하자.
/// </summary>
internal class EffectPool : MonoBehaviour
{
    static EffectPool m_Instance = null;

    /// <summary>
    /// 풀에 담을 카드 오브젝트들을 만들어 관리 하자.
    /// </summary>
    Dictionary<string, Queue<GameObject>> m_EffectMap = new Dictionary<string, Queue<GameObject>>();

    /// <summary>
    /// 이펙트 오브젝트가 생성 될때 강제로 키와 키값을 부여하자.
    /// </summary>
    Dictionary<GameObject, string> m_NameMap = new Dictionary<GameObject, string>();

    private StringBuilder strBuilder = new StringBuilder();
    /// <summary>
    /// 싱글턴 프로퍼티 구현
    /// </summary>
    private static EffectPool instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(EffectPool)) as EffectPool;
                if (m_Instance == null)
                {
                    GameObject prefab = null;
                    if (BundleDownLoader.isUseBundle)
                    {
                        AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
                        prefab = bundle.Load("EffectPool", typeof(GameObject)) as GameObject;
                    }
                    else
                    {
                        prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Others/EffectPool.prefab", typeof(GameObject)) as GameObject;
                    }
                    GameObject obj = Instantiate(prefab) as GameObject;
                    m_Instance = obj.GetComponent<EffectPool>();
                }
            }

            return m_Instance;
        }
    }

    /// <summary>
    /// Spawns at the world origin with no rotation.
    /// </summary>
    public static GameObject Create(GameObject Prefab)
    {
        return Create(Prefab, Vector3.zero, Quaternion.identity);
    }

    /// <summary>
    /// 원하는 카드값을 반환한다.
    /// </summary>
    public static GameObject Create(GameObject Prefab, Vector3 Pos, Quaternion Rot)
    {
        if (Prefab == null)
        {
            return null;
        }
        // The queue key is the prefab's ToString text, so different prefabs whose text matches
        // share one queue.
        string PrefabName = Prefab.ToString();

        // 이펙트를 가져와서
        GameObject Effect = PopEffect(PrefabName, Pos, Rot);
        // 만일 이펙트 큐에 아무것도 없으면 생성해준다.
        if (Effect == null)
        {
            Effect = Instantiate(Prefab, Pos, Rot) as GameObject;
            // New instances are parented under the pool object.
            Effect.transform.parent = instance.transform;
            // The queue is created now, even though empty, because DoRestore indexes m_EffectMap
            // by this key directly and would otherwise hit a missing key.
            if (!instance.m_EffectMap.ContainsKey(PrefabName))
            {
                instance.m_EffectMap.Add(PrefabName, new Queue<GameObject>());
            }
            // Only newly instantiated objects get a key; reused ones already have one, so Add
            // never sees a duplicate here.
            instance.m_NameMap.Add(Effect, PrefabName);
        }
        return Effect;
    }

    private static GameObject PopEffect(string Effectname, Vector3 Pos, Quaternion Rot)
    {
        // 카드를 담을 공간
        GameObject Effect = null;
        Queue<GameObject> EffectQue = null;

        // 이펙트 맵에 입력받은 이펙트 이름을 찾아서 이펙트 큐의 값을 받아옴.
        if (instance.m_EffectMap.TryGetValue(Effectname, out EffectQue) == true)
        {
            // 이펙트큐에 값이 들어있는지 확인한다.
            if (EffectQue.Count > 0)
            {
                // Dequeued instances are moved, rotated and reactivated, and stay parented under
                // the pool from DoRestore.
                Effect = EffectQue.Dequeue();
                Effect.transform.position = Pos;
                Effect.transform.rotation = Rot;
                Effect.SetActive(true);
                instance.NcPaticle(Effect);
            }
        }
        // 파티클속성을 반환한다.
        return Effect;
    }

    void NcPaticle(GameObject Obj)
    {
        // 일단 직접 수행하지 않고 모두 생성, 또는 보여주고
        // 종료시 비활성화 시키는 것으로 수정한다.
    }

    public static void Restore(GameObject EffectObj, float DelayTime = 0.0f)
    {
        if (EffectObj != null)
        {
            // The coroutine runs on the pool object, so the delay keeps counting even if the
            // caller is destroyed.
            instance.StartCoroutine(instance.DoRestore(EffectObj, DelayTime));
        }
    }

    IEnumerator DoRestore(GameObject EffectObj, float DelayTime)
    {
        if (DelayTime > 0f)
        {
            yield return new WaitForSeconds(DelayTime);
        }

        string EffectName = null;
        // Objects with no recorded key, such as ones not made by Create, are destroyed rather than
        // pooled.
        if (m_NameMap.TryGetValue(EffectObj, out EffectName))
        {
            EffectObj.transform.parent = this.transform;
            EffectObj.SetActive(false);
            // Without this check, restoring the same object twice would queue it twice and hand it
            // out to two callers.
            if (!m_EffectMap[EffectName].Contains(EffectObj))
            {
                m_EffectMap[EffectName].Enqueue(EffectObj);
            }
        }
        else
        {
            Destroy(EffectObj);
        }
    }

    void OnDestroy()
    {
        Clear();
        // Clearing the static lets the next Create find or build a new pool.
        m_Instance = null;
    }

    void Clear()
    {
        m_NameMap.Clear();

        // Only idle queued instances are destroyed; objects still handed out survive but lose
        // their key, so a later Restore destroys them.
        foreach (Queue<GameObject> Effects in m_EffectMap.Values)
        {
            foreach (GameObject Effect in Effects)
            {
                Destroy(Effect);
            }
            Effects.Clear();
        }
        m_EffectMap.Clear();
    }

}
