/*
 * In a game-type scene with no client mode set, loads an in-game UI scene additively, picked by
 * the game-open type. It then checks every frame until an object tagged "GameMgr" exists and hands
 * that manager the summon ID list and the controlled actor. In the Windows editor with bundles in
 * use, Start waits one frame and passes every GameObject to the bundle loader's shader refresh.
 */
using UnityEngine;
using System.Collections;

public class ForGamePlay : MonoBehaviour
{
    public enum eScentype
    {
        town = 0,
        game
    };

    public eScentype m_type;

    public int[] NoneSummonIDs;

    void Awake()
    {
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None &&
            m_type == eScentype.game)
        {
            // PVE and PVP each get their own UI scene, and any other open type falls back to the
            // generic one.
            if(ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.PVE)
            {
                cAssetCacheManager.Instance.AdditiveSceneLoad("IngameUIPve");
            }
            else if (ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.PVP)
            {
                cAssetCacheManager.Instance.AdditiveSceneLoad("IngameUIPvp");
            }
            else
            {
                cAssetCacheManager.Instance.AdditiveSceneLoad("IngameUI");
            }

            // The coroutine is started by its name as a string, so renaming the method stops it
            // from running without any compile error.
            StartCoroutine("InTestSummonSet");
        }
    }

    IEnumerator InTestSummonSet()
    {
        // Checks once per frame with no limit, so it keeps running while no object tagged
        // "GameMgr" exists.
        while (true)
        {
            GameObject obj = GameObject.FindGameObjectWithTag("GameMgr");

            if (obj != null)
            {
                GameMgr mgr = obj.GetComponent<GameMgr>();

                // Actor.ControlActor is used without a null check, so it must exist by the time
                // GameMgr is found.
                mgr.NoneSummonIDs = NoneSummonIDs;
                mgr.player = Actor.ControlActor;

                Actor.ControlActor.SetSummonSkill();
                
                break;
            }
            yield return null;
        }
    }

    // Use this for initialization
    void Start()
    {

        if (Application.platform == RuntimePlatform.WindowsEditor
            && BundleDownLoader.isUseBundle)
        {
            StartCoroutine("DoRefreshShader");
        }
    }

    private IEnumerator DoRefreshShader()
    {
        // The one-frame wait puts the search after this frame's Start calls, so objects created in
        // them are included.
        yield return null;
        GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
        for (int i = 0; i < objs.Length; i++)
        {
            BundleDownLoader._refresh_shader(objs[i]);
        }
    }

}
