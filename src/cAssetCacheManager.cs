/*
 * Keeps track of downloaded scene bundles and loads scenes from them. SetBundleNameMatching
 * records each scene's bundle file name, and also notes any scene whose bundle is not just the
 * scene name plus "_Scene". Each scene-load method first loads the scene's bundle from file into
 * m_BundleClassMap, then hands the scene name to Unity's level loader. GetAssetBundle and
 * GetAssetBundleName look a scene up by its default bundle key, then through the recorded
 * exceptions. All of this state lives in one lazily created instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class cAssetCacheManager
{
    private static cAssetCacheManager instance;

    //번들 이름 
    private Dictionary<string, string> m_CacheSceneBundleMap = new Dictionary<string, string>();

    //번들 이름을 가지고 있는 Dictionary
    private Dictionary<string, string> m_BundleName = new Dictionary<string, string>();

    //1.AssetBundle을 가지고 있는 Dictionary
    //2.SceneName(key)을 가지고 있는 AssetBunlde의 Container이다.
    private Dictionary<string, AssetBundle> m_BundleClassMap = new Dictionary<string, AssetBundle>();

    //SceneName와 BundleName이 다른 Scene Dictionary 
    private Dictionary<string, string> m_DiffSceneNameBundleName = new Dictionary<string, string>();

    /// <summary>
    /// Reused path buffer, emptied before each use in AsyncPrefSceneLoad.
    /// </summary>
    private StringBuilder m_txt = new StringBuilder();

    /// <summary>
    /// cAssetCacheManager Instance Property 
    /// </summary>
    public static cAssetCacheManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new cAssetCacheManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Private, so Instance is the only way to get an object; Init starts it with all maps empty.
    /// </summary>
    private cAssetCacheManager()
    {
        this.Init();
    }

    //Bundle 저장할 파일이름을 알기 위한 확장명
    public static readonly string extName = ".assetBundle";
    /// <summary>
    /// Suffix that turns a scene name into its default bundle key, for example Town into
    /// Town_Scene.
    /// </summary>
    public static readonly string sceneExtName = "_Scene";

    public void Init()
    {
        this.m_CacheSceneBundleMap.Clear();
        this.m_BundleName.Clear();
        this.m_BundleClassMap.Clear();
        this.m_DiffSceneNameBundleName.Clear();
    }


    /// <summary>
    /// For key Town and val Town_Scene, m_BundleName gets Town_Scene.assetBundle and no exception
    /// is stored. With val Shared_Scene, Town is also mapped to Shared_Scene for later lookups. A
    /// key seen again keeps its first values in both maps.
    /// </summary>
    public void SetBundleNameMatching(string key, string val)
    {
        //sceneName 
        if (!m_BundleName.ContainsKey(key)) m_BundleName.Add(key, val + extName);

        string tmpKey = key + sceneExtName;

        if (tmpKey.CompareTo(val) != 0 && !m_DiffSceneNameBundleName.ContainsKey(key))
        {
            m_DiffSceneNameBundleName.Add(key, val);
        }
    }

    //다운로드한 Bundle 들의 이름을 가져옴~
    public Dictionary<string, string> GetBundleNameDictionary()
    {
        return m_BundleName;
    }

    public string GetBundleNameVal(string key)
    {
        string val;

        if (m_BundleName.TryGetValue(key, out val))
        {
            return val;
        }
        return null;
    }

    public string GetCacheSceneBundleMap(string sceneName)
    {
        string val;
       
        if (m_CacheSceneBundleMap.TryGetValue(sceneName, out val))
        {
            return val;
        }
        return null;
    }
    
    /// <summary>
    /// Uses Add, so registering the same scene twice throws an ArgumentException.
    /// </summary>
    public void SetCacheSceneBundleMap(string sceneName)
    {
        this.m_CacheSceneBundleMap.Add(sceneName, sceneName + extName);
    }


    /// <summary>
    /// The parameter is a bundle file name and hides the static sceneExtName suffix here. It
    /// returns null without a name or when bundles are off. Otherwise it loads the bundle from disk
    /// and stores it under the text before the first dot, so Town_Scene.assetBundle is stored as
    /// Town_Scene, the key GetAssetBundle builds.
    /// </summary>
    AssetBundle ImplSceneLoadToCache(string sceneExtName)
    {
        if (sceneExtName == null) return null;

        AssetBundle cachedScene = null;

        if (BundleDownLoader.isUseBundle)
        {
            cachedScene = BundleDownLoader.GetBundleFromFile(sceneExtName);

            string[] tdchakBundleName = sceneExtName.Split('.');

            this.SetAssetBundle(tdchakBundleName[0], cachedScene);
        }
        return cachedScene;
    }

    /// <summary>
    /// The scene's bundle is loaded before the level call so Unity can find a scene stored in it;
    /// with bundles off, the scene comes from the build.
    /// </summary>
    public void SceneLoad(string sceneName)
    {
        AssetBundle cachedScene = this.SceneLoadToCache(sceneName);
       
        Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// Same order as SceneLoad, but returns the AsyncOperation for the caller to wait on.
    /// </summary>
    public AsyncOperation SceneLoadAsync(string sceneName)
    {
        AssetBundle cachedScene = this.SceneLoadToCache(sceneName);

        return Application.LoadLevelAsync(sceneName);
    }

    /// <summary>
    /// Same order again, adding the scene to those already loaded instead of replacing them.
    /// </summary>
    public void AdditiveSceneLoad(string sceneName)
    {
        AssetBundle cachedScene = this.SceneLoadToCache(sceneName);

        Application.LoadLevelAdditive(sceneName);
    }

    public AsyncOperation AdditiveAsyncSceneLoad(string sceneName)
    {
        AssetBundle cachedScene = this.SceneLoadToCache(sceneName);

        return Application.LoadLevelAdditiveAsync(sceneName);
    }

    /// <summary>
    /// Starts loading a prefab from Resources/scene_pref/&lt;sceneName&gt;; the caller polls the
    /// returned request for the GameObject.
    /// </summary>
    public ResourceRequest AsyncPrefSceneLoad(string sceneName)
    {
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("scene_pref/{0}", sceneName);

        return Resources.LoadAsync<GameObject>(m_txt.ToString());
    }
    /// <summary>
    /// Does nothing until run as a coroutine. For a non-null object it waits frame by frame until
    /// UnloadUnusedAssets finishes, then forces a garbage collection; a null argument ends at once.
    /// </summary>
    public IEnumerator UnloadPrefSceneLoad(GameObject goScene)
    {
        if (goScene != null)
        {
            goScene = null;
            AsyncOperation aUnload = Resources.UnloadUnusedAssets();
            while (!aUnload.isDone)
                yield return null;
			System.GC.Collect();
        }
    }


    public AssetBundle SceneLoadToCache(string sceneName)
    {
        string fileName = BundleDownLoader.GetSceneBundleName(sceneName); 
        // Goes through Instance, which is this same object because the constructor is private.
        return cAssetCacheManager.Instance.ImplSceneLoadToCache(fileName);
    }

    /// <summary>
    /// Tries sceneName plus "_Scene" first, then the exception recorded by SetBundleNameMatching;
    /// returns null when neither key holds a loaded bundle.
    /// </summary>
    public AssetBundle GetAssetBundle(string sceneName)
    {
        string bundleName = sceneName + sceneExtName;

        if (m_BundleClassMap.ContainsKey(bundleName))
        {
            return m_BundleClassMap[bundleName];
        }

        if (m_DiffSceneNameBundleName.ContainsKey(sceneName))
        {
            string tmepBundleName = m_DiffSceneNameBundleName[sceneName];

            if (m_BundleClassMap.ContainsKey(tmepBundleName))
            {
                return m_BundleClassMap[tmepBundleName];
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetAssetBundle, but returns the matched key, or an empty string where
    /// GetAssetBundle returns null.
    /// </summary>
    public string GetAssetBundleName(string sceneName)
    {
        string bundleName = sceneName + sceneExtName;

        if (m_BundleClassMap.ContainsKey(bundleName))
        {
            return bundleName;
        }

        if (m_DiffSceneNameBundleName.ContainsKey(sceneName))
        {
            string tmepBundleName = m_DiffSceneNameBundleName[sceneName];

            if (m_BundleClassMap.ContainsKey(tmepBundleName))
            {
                return tmepBundleName;
            }
        }
        return string.Empty;
    }


    /// <summary>
    /// Adds or replaces the bundle for a key. Returns true only when the key was new; replacing an
    /// existing entry also stores the bundle but returns false, so false does not mean nothing was
    /// stored.
    /// </summary>
    public bool SetAssetBundle(string sceneName, AssetBundle bundle)
    {
        //없으면 그냥 넣어~

        if (!this.m_BundleClassMap.ContainsKey(sceneName))
        {
            this.m_BundleClassMap.Add(sceneName, bundle);
            return true;
        }
        //있으면 제거~ 
        else
        {
            if (this.m_BundleClassMap.Remove(sceneName))
            {
                this.m_BundleClassMap.Add(sceneName, bundle);
            }
            else
            {
                //제거해서는 안되는 번들이라서
                return false;
            }
        }
        return false;
    }
}
