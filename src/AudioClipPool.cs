/*
 * Keeps one scene-wide AudioClipPool that caches AudioClip objects by name so they can be looked
 * up again later. The instance property reuses a pool already in the scene. Failing that, it
 * instantiates the AudioClipPool prefab, taken from the Prefab_Others asset bundle or from the
 * resource path. Clips are registered with AddAudioClip and read with GetAudioClip. OnDestroy
 * empties the map and clears the static reference, so the next access builds a fresh pool.
 */
using UnityEngine;
using System.Collections.Generic;

internal class AudioClipPool : MonoBehaviour
{
    /// <summary>
    /// Static cache behind instance; OnDestroy resets it to null.
    /// </summary>
    static AudioClipPool m_Instance = null;

    Dictionary<string, AudioClip> m_PoolMap = new Dictionary<string, AudioClip>();

    /// <summary>
    /// 싱글턴 프로퍼티 구현
    /// </summary>
    public static AudioClipPool instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(AudioClipPool)) as AudioClipPool;
                if (m_Instance == null)
                {
                    GameObject prefab = null;
                    if (BundleDownLoader.isUseBundle)
                    {
                        AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
                        prefab = bundle.Load("AudioClipPool", typeof(GameObject)) as GameObject;
                    }
                    else
                    {
                        prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Others/AudioClipPool.prefab", typeof(GameObject)) as GameObject;
                    }
                    GameObject obj = Instantiate(prefab) as GameObject;
                    m_Instance = obj.GetComponent<AudioClipPool>();
                }
            }

            return m_Instance;
        }
    }

    /// <summary>
    /// AudioClip을 새로 등록해준다
    /// </summary>
    /// <param name="name"></param>
    /// <param name="obj"></param>
    public void AddAudioClip(string name, AudioClip obj)
    {
        // Null clips are not stored.
        if (obj == null)
        {
            return;
        }

        // On a duplicate name the first clip registered stays, and later ones are dropped without
        // error.
        if (!m_PoolMap.ContainsKey(name))
        {
            m_PoolMap.Add(name, obj);
        }
    }

    /// <summary>
    /// 이미 등록된 AudioClip을 리턴한다
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AudioClip GetAudioClip(string name)
    {
        AudioClip obj = null;

        if (m_PoolMap.TryGetValue(name, out obj))
        {
            return obj;
        }

        return null;          // 없으면 null 리턴
    }

    /// <summary>
    /// 종료시 풀  제거
    /// </summary>
    void OnDestroy()
    {
        m_PoolMap.Clear();
        m_PoolMap = null;
        m_Instance = null;
    }
}
