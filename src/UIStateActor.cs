/*
 * Base class for every window managed by UIStateMachine's stack. Awake registers the window under
 * its name and moves it under SceneWindowRoot. EnterState exits the current top window and pushes
 * this one. HideWindow pops this window and brings the new top to the front, or resets the current
 * key to the main state if the stack is empty. The exit paths clear the whole stack and hide the
 * window; in low-memory mode outside a tutorial they also unload atlas textures and destroy the
 * window's scene.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public abstract class UIStateActor : MonoBehaviour
{
    public eUIState UIStateKey;

    public GameObject[] m_Particles;

    public List<string> exceptAtlas = new List<string>();

    private List<UIAtlas> temp = new List<UIAtlas>();

    /// <summary>
    /// Set by SetStateMachine, or to the static machine by EnterState.
    /// </summary>
    protected UIStateMachine m_Machine;

    public string myName { get; set; }

    /// <summary>
    /// Without a static machine the window is neither registered nor moved.
    /// </summary>
    protected void Awake()
    {
        if (UIStateMachine.StaticUIMachine == null)
            return;

        // An instantiated "Shop(Clone)" registers as "Shop", so the clone is found under the
        // prefab's name.
        if (name.Contains("(Clone)"))
        {
            string[] words = name.Split('(');
            myName = words[0];
        }
        else myName = name;
        UIStateMachine.Add(myName, this);
        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.SceneWindowRoot, transform);
        gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public virtual void UpdateState()
    {

    }

    public void SetStateMachine(UIStateMachine machine)
    {
        m_Machine = machine;
    }

    /// <summary>
    /// Returns at once if this window is already on the stack and active, which prevents a double
    /// push.
    /// </summary>
    public virtual void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        if (UIStateMachine.StaticUIMachine == null)
            return;

        if (UIStateMachine.IsContained(this) && gameObject.activeSelf == true)
            return;
        UIStateMachine.StaticUIMachine.ChangeUIState(key, this);
        m_Machine = UIStateMachine.StaticUIMachine;

        if (UIStateMachine.StackCount > 0)
        {
            UIStateActor prevState = UIStateMachine.StackPeek();
            // The previous top's ExitState clears the whole stack, so after the push this window
            // is the only entry.
            if (prevState != null) prevState.ExitState();
        }
        m_Machine.NowUIStateKey = UIStateKey;
        UIStateMachine.StackPush(this);
        OnFrontTop();
    }

    /// <summary>
    /// Does nothing unless this window is active and on the stack.
    /// </summary>
    public virtual void HideWindow()
    {
        if (gameObject.activeSelf == false ||
            UIStateMachine.IsContained(this) == false)
            return;
        UIStateMachine.StackPop();
        if (UIStateMachine.StackCount > 0)
        {
            UIStateActor nextState = UIStateMachine.StackPeek();
            if (nextState != null) nextState.OnFrontTop();
        }
        else
        {
            // With an empty stack, a game opened with type None returns to TW_Main; every other
            // open type returns to IG_Main.
            switch (ZenriMex.ZenriMexMgr.gameOpenType)
            {
                case ZenriMex.eGameOpenType.None:
                    UIStateMachine.StaticUIMachine.NowUIStateKey = eUIState.TW_Main;
                    break;
                default:
                    UIStateMachine.StaticUIMachine.NowUIStateKey = eUIState.IG_Main;
                    break;
            }
        }
        OnBringToBack();
    }

    public virtual void ExitState()
    {
        // Atlases are freed before FreeMomoryScene may destroy the scene, while the child sprites
        // still exist; no freeing happens when MyQuestMgr is absent.
        if (MyQuestMgr.Instance != null && !MyQuestMgr.Instance.NowTutorialPlaying)
        {
            FreeUIAtlas(transform);
        }

        UIStateMachine.StackClear();
        OnBringToBack();
        if (MyQuestMgr.Instance != null && !MyQuestMgr.Instance.NowTutorialPlaying)
        {
            FreeMomoryScene();
        }
    }

    private IEnumerator AsyncLoading()
    {
        if (!UIStateMachine.StaticUIMachine.Loading.gameObject.activeSelf)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
        }
        yield return null;
    }

    public virtual Coroutine AsyncExitState()
    {
        return StartCoroutine(AsyncExistState());
    }

    /// <summary>
    /// Coroutine form of ExitState that waits one frame after unloading each sprite's atlas
    /// texture. It unloads once per sprite, not once per distinct atlas.
    /// </summary>
    private IEnumerator AsyncExistState()
    {
        if (MyQuestMgr.Instance != null && !MyQuestMgr.Instance.NowTutorialPlaying && cPersistData.Instance.IsLowMemory())
        {
            UISprite[] children = GetComponentsInChildren<UISprite>(true);
            foreach (var us in children)
            {
                if (us.atlas && us.atlas.texture)
                {
                    UIAtlas uaAtlas = us.atlas;
                    Debug.Log("================ Free Atlas : " + uaAtlas.name + " ==================");
                    Resources.UnloadAsset(uaAtlas.texture);
                    yield return null;
                }
            }
        }

        UIStateMachine.StackClear();
        OnBringToBack();
        if (MyQuestMgr.Instance != null && !MyQuestMgr.Instance.NowTutorialPlaying)
        {
            FreeMomoryScene();
        }
    }

    /// <summary>
    /// Collects each distinct atlas by reference, then unloads its texture. Nothing happens unless
    /// memory is low.
    /// </summary>
    public void FreeUIAtlas(Transform pos)
    {
        if (cPersistData.Instance.IsLowMemory())
        {
            List<UIAtlas> temp = new List<UIAtlas>();
            var children = pos.GetComponentsInChildren<UISprite>(true);
            foreach (var us in children)
            {
                if (us.atlas && us.atlas.texture)
                {
                    UIAtlas uiTemp = temp.Find(x => x == us.atlas);
                    if (uiTemp == null)
                    {
                        UIAtlas uaAtlas = us.atlas;
                        temp.Add(uaAtlas);
                    }
                }
            }
            for (int i = 0; i < temp.Count; i++)
            {
                Resources.UnloadAsset(temp[i].texture);
            }
        }
    }

    public virtual void FreeMomoryScene()
    {
        if (cPersistData.Instance.IsLowMemory())
        {
            // Destroys the scene and removes the registration under myName; Awake is the only
            // place that adds it back.
            UIStateMachine.DestroyScene(myName);
            UIStateMachine.Del(myName);
        }
    }

    public virtual void OnBringToBack()
    {
        // With an empty stack, NGUITools.SetActive is used, guarded by activeSelf; otherwise a
        // plain SetActive(false) is used.
        if (UIStateMachine.StackCount == 0)
        {
            if (gameObject.activeSelf)
            {
                NGUITools.SetActive(gameObject, false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator DoHideWindow()
    {
        gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Shows the window, records its key as current and calls Refresh with no arguments.
    /// </summary>
    public virtual void OnFrontTop()
    {
        gameObject.SetActive(true);
        UIStateMachine.StaticUIMachine.NowUIStateKey = UIStateKey;
        Refresh();
    }

    public virtual void Refresh(object arg1 = null, object arg2 = null)
    {
    }
}
