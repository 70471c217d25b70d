/*
 * Base behaviour for popup windows that UIStateMachine tracks by name. Start takes a name from the
 * GameObject, registers the window and hides it unless it is already shown. ShowWindow activates
 * the window and pushes it on the popup stack, and HideWindow deactivates it, runs the given
 * callback and pops the stack. OnOK and OnCancel close the window through HideWindow and pass 1 or
 * 0 to closeAction. ShowWindow resets closeAction to null, so callers must assign it after
 * showing. When memory is low, hiding outside a tutorial destroys the window's scene and removes
 * its registration.
 */
using System;
using UnityEngine;

public class GUIPopupWindow : MonoBehaviour
{
    public string       eventTag;
    public UIPlayTween   uiPlayTween;
    public Action<int>  closeAction;
    public string myName { get; set; }

    /// <summary>
    /// Set by ShowWindow and cleared by HideWindow; Start reads it, so a window shown before Start
    /// runs is not hidden there.
    /// </summary>
    protected bool isShow;

    /// <summary>
    /// A fixed table of 81 callback slots for subclasses, indexed by number; every slot starts as
    /// null.
    /// </summary>
    protected deleCallFunc[] deleCall = new deleCallFunc[81];

    protected delegate void deleCallFunc(object param1 = null, object param2 = null, object param3 = null);

    protected virtual void Awake()
    {
        UIPlayTween tween = GetComponent<UIPlayTween>();

        // With no UIPlayTween on this object, uiPlayTween keeps the value set in the inspector.
        if (null != tween)
        {
            this.uiPlayTween = GetComponent<UIPlayTween>();
        }
    }

    protected virtual void Start()
    {
        // An instantiated copy is named after its prefab with "(Clone)" added. The text before the
        // first '(' becomes the key, so "Shop(Clone)" gives "Shop" and "Shop (Clone)" gives "Shop
        // " with a trailing space.
        if (gameObject.name.Contains("(Clone)"))
        {
            string[] tokens = gameObject.name.Split('(');

            myName = tokens[0];
        }
        else
        {
            myName = gameObject.name;
        }

        // Without a state machine the window is not registered, rescaled or hidden.
        if (UIStateMachine.StaticUIMachine == null)
            return;

        UIStateMachine.AddPopup(myName, this);
        UIStateMachine.StaticUIMachine.SetObjClass(myName, this);

        gameObject.transform.localScale = new Vector3(1, 1, 1);

        if (!isShow)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void ShowWindow(object arg1 = null, object arg2 = null, float localPositionZ = 0.0f)
    {
        GUIPopupWindow peek = UIStateMachine.PopupStackPeek();

        // A z of exactly zero means keep the current depth, so a depth of zero can't be set
        // through this parameter.
        if (localPositionZ != 0.0f)
        {
            Vector3 pivot = this.transform.localPosition;

            pivot.z = localPositionZ;

            this.transform.localPosition = pivot;
        }

        gameObject.SetActive(true);
        // Clears the callback of any earlier showing; assign closeAction after this call, not
        // before.
        closeAction = null;
        isShow = true;
        gameObject.SetActive(true);

        UIStateMachine.PopupStackPush(this);
    }

    public virtual void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0.0f)
    {
        ShowWindow(arg1, arg2, localPositionZ);
    }

    public virtual void HideWindow(EventDelegate.Callback onFinished = null)
    {
        // An already inactive window returns at once: the stack is not popped again and onFinished
        // does not run.
        if (gameObject.activeSelf == false)
        {
            return;
        }

        this.gameObject.SetActive(false);

        // The callback runs after deactivation and before the stack pop, so the stack still holds
        // this window while it runs.
        if (onFinished != null)
            onFinished();

        isShow = false;
        UIStateMachine.PopupStackPop();

        // Memory is freed only while no tutorial is playing, and never when MyQuestMgr has no
        // instance.
        if (MyQuestMgr.Instance != null && MyQuestMgr.Instance.NowTutorialPlaying == false)
        {
            FreeMomoryScene();
        }
    }

    public void FreeUIAtlas()
 {
        // Unloads the atlas texture of every child sprite, but only when memory is reported low;
        // an atlas shared by several sprites is unloaded once for each of them.
        if (cPersistData.Instance.IsLowMemory())
        {
            UISprite[] list = GetComponentsInChildren<UISprite>();

            foreach (UISprite sprite in list)
            {
                if (sprite.atlas && sprite.atlas.texture)
                {
                    UIAtlas atlas = sprite.atlas;

                    Resources.UnloadAsset(atlas.texture);
                }
            }
        }
    }

    public virtual void FreeMomoryScene()
 {
        if (cPersistData.Instance.IsLowMemory())
        {
            // Undoes the registration made in Start, using the same myName key.
            UIStateMachine.DestroyScene(myName);

            UIStateMachine.RemovePopup(myName);
        }
    }

    public void OnOK()
 {
        // closeAction runs inside HideWindow's callback, so it is skipped when the window was
        // already inactive.
        HideWindow
        (
            delegate
            {
                if (closeAction != null)
                {
                    closeAction(1);
                }
            }
        );
    }

    public virtual void OnCancel()
 {
        HideWindow
        (
            delegate
            {
                if (closeAction != null)
                {
                    closeAction(0);
                }
            }
        );
    }

    public bool IsShowPopup()
    {
        return gameObject.activeSelf;
    }

    void OnDestroy()
    {
        // A popup that never ran Start, or found no state machine, has no entry to remove.
        if (myName != null && UIStateMachine.StaticUIMachine != null)
            UIStateMachine.RemovePopup(myName);
    }
}
