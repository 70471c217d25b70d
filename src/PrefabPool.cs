/*
 * Keeps one scene-wide PrefabPool that caches prefab GameObjects by name, such as the appear
 * effect TriggerGenPoint loads once and then reuses. The instance property finds a pool already in
 * the scene or instantiates the PrefabPool prefab from the Prefab_Others bundle or the resource
 * path. AddPrefab ignores null objects and keeps the first object registered under a name.
 * GetPrefab returns null for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;

internal class PrefabPool : MonoBehaviour
{
    static PrefabPool m_Instance = null;

    Dictionary<string, GameObject> m_PoolMap = new Dictionary<string, GameObject>();

    /// <summary>
    /// 싱글턴 프로퍼티 구현
    /// </summary>
    public static PrefabPool instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(PrefabPool)) as PrefabPool;
                if (m_Instance == null)
                {
                    GameObject prefab = null;
                    if (BundleDownLoader.isUseBundle)
                    {
                        AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
                        prefab = bundle.Load("PrefabPool", typeof(GameObject)) as GameObject;
                    }
                    else
                    {
                        prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Others/PrefabPool.prefab", typeof(GameObject)) as GameObject;
                    }
                    GameObject obj = Instantiate(prefab) as GameObject;
                    m_Instance = obj.GetComponent<PrefabPool>();
                }
            }

            return m_Instance;
        }
    }

    /// <summary>
    /// 종료시 풀  제거
    /// </summary>
    void OnDestroy()
    {
        m_PoolMap.Clear();
        m_PoolMap = null;
        // Clearing the static makes the next instance access find or build a new pool with an
        // empty map.
        m_Instance = null;
    }

    public void AddPrefab(string name, GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // A second registration under an existing name is dropped silently.
        if (!m_PoolMap.ContainsKey(name))
        {
            m_PoolMap.Add(name, obj);
        }
    }

    /// <summary>
    /// 이미 등록된 오브젝트 리턴한다
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetPrefab(string name)
    {
        GameObject obj = null;

        if (m_PoolMap.TryGetValue(name, out obj))
        {
            return obj;
        }

        return null;          // 없으면 null 리턴
    }
}
