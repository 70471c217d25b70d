/*
 * Base behaviour for UI windows and popups run by NHGUIManager. Awake registers the window.
 * Showing goes through InitWindow, which pushes the window onto the manager's managed or unmanaged
 * stack and calls OnFrontTop to activate it, enable the dimmer and play its UIPlayTween forward.
 * After activation, CallUserDefinedMethod uses reflection to find a ShowWindow or HideWindow
 * declared on the concrete subclass whose parameters match the given arguments, and starts it as a
 * coroutine if it returns an IEnumerator. HideWindow reverses this: it takes the window off the
 * stack, brings the new top forward, then OnBringToBack deactivates it, after the reverse tween
 * when one plays.
 */
#region

using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

#endregion

public class NHGUIWindow : MonoBehaviour
{
    /// <summary>
    /// Near-zero alpha held on the window's UIRect while the coroutine ShowWindow sets the window
    /// up. ALPHA_SHOW is restored one frame after the user-defined ShowWindow runs.
    /// </summary>
    private const float ALPHA_HIDE = 0.01f;
    private const float ALPHA_SHOW = 1f;

    [NHInspectorDecorator(true, "NHGUIWindow")] public bool __NHGUIWindow_sep_0__;

    /// <summary>
    /// Optional background dimmer. OnFrontTop moves it beside the window for non-popups, and
    /// OnBringToBack hides it and puts it back under the window.
    /// </summary>
    public GameObject dimmedScreen;

    [Tooltip("UIPlayTween이 있을 경우, 자동으로 Play해 준다.")]
    public bool autoAttachPlayTween = true;

    [Tooltip("뒤로가기 버튼이 있을 경우, 여기에 연결 해 준다.")]
    public UIButton uiButtonBack;

    [Tooltip("Android 뒤로가기 키(Back)로 팝업이나 윈도우가 닫히지 않도록 한다.")]
    public bool isDontCloseAndroidBackKey;

    [Tooltip("Top에 있을 때만 나오는 오브젝트 (ex)3D이펙트들")]
    public GameObject[] onTopObjects;

    /// <summary>
    /// Filled in Awake only when autoAttachPlayTween is set and a UIPlayTween sits on the same
    /// object. When null, show and hide happen without tweening.
    /// </summary>
    protected UIPlayTween uiPlayTween; // optional

    /// <summary>
    /// Set after a successful show and cleared by HideWindow; it stays unset when InitWindow
    /// refuses the push.
    /// </summary>
    public bool isAfterShow;

    [NHInspectorDecorator(true, "")] public bool __NHGUIWindow_sep_1__;

    #region External APIs

    /// <summary>
    /// Static entry points that forward to NHGUIManager by window name.
    /// </summary>
    public static void Show(string wndName, params object[] args)
    {
        NHGUIManager.Instance.ShowWindow(wndName, args);
    }

    public static void Hide(string wndName, bool immediately = false)
    {
        NHGUIManager.Instance.HideWindow(wndName, null, immediately);
    }

    public static void SetCustomResourcePath(string path)
    {
        NHGUIManager.SetCustomResourcePath(path);
    }

    [Obsolete("This method is obsolete; use NHGUIManager.Instance.IsVisible() instead.")]
    public static bool isVisible(string wndName)
    {
        // True only when a window with that name is found and its own GameObject is active,
        // regardless of its parents.
        NHGUIWindow go = NHGUIManager.Instance.Find(wndName);
        return null != go && go.gameObject.activeSelf;
    }

    #endregion // External APIs

    #region Unity3D Interfaces

    /// <summary>
    /// Forces unit scale, registers with the manager when an instance exists, and wires the back
    /// button to OnBack. Subclasses that declare their own Awake must call base.Awake to keep this.
    /// </summary>
    protected void Awake()
    {
        if (true == autoAttachPlayTween)
        {
            uiPlayTween = GetComponent<UIPlayTween>();
        }

        gameObject.transform.localScale = new Vector3(1, 1, 1);

        if (null != NHGUIManager.Instance)
        {
            NHGUIManager.Instance.RegisterWindow(this);
        }

        NHCommonUtils.UI.Action(uiButtonBack, OnBack);
    }

    protected void OnDestroy()
    {
        if (NHGUIManager.isInitialized)
        {
            // "Window instance"이면 단일 윈도우가 종료 시 아래 함수가 호출된다.
            // 진짜 App이 종료 될 때만 "window instance manager"가 소멸되므로 아래 함수가 호출되게 된다.
            NHGUIManager.Instance.UnregisterWindow(this);
        }
    }

    #endregion // Unity3D Interfaces

    #region Virtual Interfaces

    public virtual string wndName
    {
        get { return name; } // do not localize
    }

    /// <summary>
    /// Managed windows go on the manager's stack through Push and leave through Pop or Remove.
    /// Unmanaged ones use PushUnManaged and PopUnManaged.
    /// </summary>
    public virtual bool isManaged
    {
        get { return true; }
    }

    /// <summary>
    /// When true, OnFrontTop hides the manager's hideable objects. HideWindow shows them again only
    /// once the managed stack is empty.
    /// </summary>
    public virtual bool isFullscreenWindow
    {
        get { return true; }
    }

    /// <summary>
    /// A window is a popup exactly when its class implements IGUIPopup; popup is then the same
    /// object cast to that interface, otherwise null.
    /// </summary>
    public virtual bool isPopup
    {
        get { return this is IGUIPopup; }
    }

    public IGUIPopup popup
    {
        get { return this as IGUIPopup; }
    }

    public virtual void DoToturialSetting()
    {
    }

    /// <summary>
    /// Synchronous show. InitWindow pushes the window and brings it to front, then the window is
    /// activated and its parameterless user-defined ShowWindow is called. If InitWindow returns
    /// false, nothing after it runs. When the manager is not yet initialized, the window has still
    /// been activated by OnFrontTop but is not on the stack.
    /// </summary>
    public virtual void ShowWindow()
    {
        // active가 true였다가 false로 바뀌면 Awake 호출됨
        gameObject.SetActive(false);

        if (false == InitWindow())
        {
            return;
        }

        gameObject.SetActive(true);
        // This runs after activation, because Unity can start a coroutine returned by the user
        // method only on an active object.
        CallUserDefinedMethod(UserDefinedMethodType.ShowWindow);

        if (true == isPopup)
        {
            // Popups get PopupReply.Wait through their popup actions once shown.
            popup.CallPopupActions(PopupReply.Wait);
        }

        isAfterShow = true; // HideWindow()가 불릴 경우 false로 변경
        NHGUIManager.Instance.ReflashWindowStack();
    }

    /// <summary>
    /// Coroutine show that passes args to the user-defined ShowWindow. With a UIRect, the window
    /// stays at ALPHA_HIDE from before the push until one frame after the user method ran, then
    /// becomes fully opaque. Without a UIRect, the same steps run without the alpha change. On
    /// InitWindow failure, the alpha is restored and the coroutine ends without calling the user
    /// method, the popup actions or ReflashWindowStack.
    /// </summary>
    public virtual IEnumerator ShowWindow(object[] args)
    {
        // active가 true였다가 false로 바뀌면 Awake 호출됨
        gameObject.SetActive(false);
        UIRect uiRect = GetComponent<UIRect>();
        if (null != uiRect)
        {
            uiRect.alpha = ALPHA_HIDE;

            // Instantiate는 안되어있는데 스텍 카운팅이 되거나, ShowWindow()가 overriding되면 문제 생김
            if (false == InitWindow())
            {
                uiRect.alpha = ALPHA_SHOW;
                yield break;
            }

            // active로 바뀌면 Awake 호출됨
            yield return null;
            gameObject.SetActive(true);

            CallUserDefinedMethod(UserDefinedMethodType.ShowWindow, args);

            isAfterShow = true; // HideWindow()가 불릴 경우 false로 변경

            // One more frame at low alpha after the user method, then the window becomes fully
            // visible.
            yield return null;
            uiRect.alpha = ALPHA_SHOW;
        }
        else
        {
            if (false == InitWindow())
            {
                yield break;
            }

            // active로 바뀌면 Awake 호출됨
            yield return null;
            gameObject.SetActive(true);
            CallUserDefinedMethod(UserDefinedMethodType.ShowWindow, args);

            isAfterShow = true; // HideWindow()가 불릴 경우 false로 변경
        }

        if (true == isPopup)
        {
            popup.CallPopupActions(PopupReply.Wait);
        }

        NHGUIManager.Instance.ReflashWindowStack();
    }

    /// <summary>
    /// Returns false without pushing in two cases: when the manager is not initialized (the window
    /// is still brought to front), or, unless forceInit is set, when the window is already on the
    /// stack and active. Otherwise it pushes onto the managed or unmanaged stack according to
    /// isManaged and calls OnFrontTop, which activates the window.
    /// </summary>
    private bool InitWindow(bool forceInit = false)
    {
        if (!NHGUIManager.isInitialized)
            // 첫 런칭시 간혹 ShowWindow()가 불릴 경우, 여기로 오게 된다.
            // 걍 무시하자!
        {
            OnFrontTop(true);
            return false;
        }

        #region make continueable

        if (false == forceInit)
        {
            if (true == NHGUIManager.Instance.Contains(this) && true == gameObject.activeSelf)
            {
                // 2번 PUSH하려는 경우에는 그냥 무시 하도록 한다.
                // 주로 pushClose=true 상태로 PushFirst로 Show하는 경우가 그렇다.
                return false;
            }
        }

        #endregion // make continueable

        if (true == isManaged)
        {
            NHGUIManager.Instance.Push(this);
        }
        else
        {
            NHGUIManager.Instance.PushUnManaged(this);
        }

        OnFrontTop(true);

        return true;
    }

    /// <summary>
    /// The enum value names double as the method names looked up by reflection, so renaming a value
    /// changes which subclass methods are found.
    /// </summary>
    internal enum UserDefinedMethodType
    {
        // private void ShowWindow()
        // private IEnumerator ShowWindow()
        // private void ShowWindow(int a, string b)
        // private IEnumerator ShowWindow(int a, string b)
        ShowWindow,

        // private void HideWindow()
        // private IEnumerator HideWindow()
        HideWindow,
    }

    /// <summary>
    /// Calls the subclass's own ShowWindow or HideWindow. It first lets InvokeMember bind by name
    /// and args; only a MissingMethodException falls through, and any other exception propagates.
    /// The fallback lists same-named methods declared on the runtime type, filtered by
    /// NHCommonUtils.IsOverriding, and matches their parameters against the argument types. It
    /// returns the started Coroutine when the chosen method returns an IEnumerator, otherwise null.
    /// It also returns null when nothing matches, so a subclass without the method is silently
    /// skipped.
    /// </summary>
    private Coroutine CallUserDefinedMethod(UserDefinedMethodType udmType, object[] args = null)
    {
        #region Exact method

        try
        {
            // DeclaredOnly limits the search to members declared on the concrete class, excluding
            // those inherited from NHGUIWindow.
            var result = GetType().InvokeMember(udmType.ToString(),
                BindingFlags.InvokeMethod | BindingFlags.OptionalParamBinding | BindingFlags.DeclaredOnly |
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, this, args);
            if (result is IEnumerator)
            {
                return StartCoroutine(result as IEnumerator);
            }
            return null;
        }
        catch (MissingMethodException)
        {
        }

        MethodInfo[] miFounds = null;
        Type wndType = GetType();
        MethodInfo[] miList = wndType.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public |
                                                 BindingFlags.NonPublic | BindingFlags.Instance);
        miFounds = Array.FindAll(miList,
            info => !NHCommonUtils.IsOverriding(info) && info.Name.Equals(udmType.ToString()));
        if (NHCommonUtils.IsNullOrEmpty(miFounds))
        {
            return null;
        }

        #endregion // Exact method

        // Each non-null arg contributes its runtime type. An ITypeValuePair contributes its
        // declared type and is replaced in args by its value. A null arg contributes null, which
        // none of the type comparisons below accept.
        Type[] types = Type.EmptyTypes;
        if (null != args && 0 < args.Length)
        {
            types = new Type[args.Length];
            int idx = 0;
            for (int argIdx = 0, arg_max = args.Length; argIdx < arg_max; argIdx++)
            {
                if (null != args[argIdx])
                {
                    // special case ITypeValuePair
                    if (args[argIdx] is ITypeValuePair)
                    {
                        ITypeValuePair tvp = args[argIdx] as ITypeValuePair;
                        types[idx++] = tvp.type;
                        // The caller's args array is changed in place here.
                        args[argIdx] = tvp.value;
                    }
                    else
                    {
                        types[idx++] = args[argIdx].GetType();
                    }
                }
                else
                {
                    types[idx++] = null;
                }
            }
        }

        // Matching needs exact type equality with no conversions. For NHTestWnd's ShowWindow(int,
        // float, eActorStateID), args (1, 2f, id) match but (1, 2, id) do not, because 2 is an
        // int.
        MethodInfo miSelected = null;
        for (int miFoundIdx = 0, mi_max = miFounds.Length; miFoundIdx < mi_max; miFoundIdx++)
        {
            MethodInfo miFound = miFounds[miFoundIdx];
            ParameterInfo[] pis = miFound.GetParameters();

            //1. both no arguments
            if (NHCommonUtils.IsNullOrEmpty(pis) && NHCommonUtils.IsNullOrEmpty(types))
            {
                // There is no break here, so a later candidate that also qualifies replaces this
                // choice.
                miSelected = miFound;
            }
            else
            {
                int idx = 0;

                //2. pis/types-same length
                if (pis.Length == types.Length)
                {
                    if (Array.TrueForAll(pis, pi =>
                        {
                            Type type = types[idx++];
                            if (type != null && pi.ParameterType == type)
                            {
                                return true;
                            }
                            return false;
                        }))
                    {
                        miSelected = miFound;
                        break;
                    }
                }
                else if (pis.Length > types.Length)
                {
                    // Reached only when the method has more parameters than args were given.
                    if (NHCommonUtils.IsNullOrEmpty(types))
                    {
                        if (Array.TrueForAll(pis, pi =>
                        {
                            return pi.IsOptional || pi.DefaultValue != null;
                        }))
                        {
                            miSelected = miFound;
                            break;
                        }
                    }
                    else
                    {

                        // The given args must match the leading parameters by type. The args array
                        // is then extended to the parameter count, with the tail filled from each
                        // parameter's DefaultValue. For example, two args for a three-parameter
                        // method become three, the third taken from that parameter's default.
                        idx = 0;
                        bool parameterTypeIsCoveredForAll = Array.TrueForAll(types, t =>
                        {
                            return (null != t) && pis[idx++].ParameterType == t;
                        });
                        idx = 0;
                        bool restIsOptional = Array.TrueForAll(pis, pi =>
                        {
                            return idx++ < types.Length || pi.IsOptional || pi.DefaultValue != null;
                        });

                        if (parameterTypeIsCoveredForAll && restIsOptional)
                        {
                            miSelected = miFound;

                            int orgLength = args.Length;
                            Array.Resize(ref args, pis.Length);
                            for (int idx2 = orgLength, idx2_max = pis.Length; idx2 < idx2_max; ++idx2)
                            {
                                args[idx2] = pis[idx2].DefaultValue;
                            }
                            break;
                        }
                    }
                }
            }
        }

        if (null != miSelected)
        {

            object result = null;
            // Empty args are passed as null, so parameterless methods are invoked without an
            // argument array.
            if (null == args || 0 == args.Length)
            {
                result = miSelected.Invoke(this, null);
            }
            else
            {
                result = miSelected.Invoke(this, args);
            }

            if (result is IEnumerator)
            {
                return StartCoroutine(result as IEnumerator);
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Does nothing, and never calls onFinished, if the window is inactive, or is managed but not
    /// on the stack. A managed window on top is popped (one entry), while one lower down is removed
    /// in place. Either way the new top window is brought forward, and when the stack becomes empty
    /// the hideable objects return and badges update. The user-defined HideWindow runs after
    /// OnBringToBack has started, so with no tween or with immediately set, the object is already
    /// inactive by then.
    /// </summary>
    public virtual void HideWindow(EventDelegate.Callback onFinished = null, bool immediately = false)
    {
        if (false == gameObject.activeSelf || (true == isManaged && false == NHGUIManager.Instance.Contains(this)))
        {
            return;
        }

        if (true == isManaged)
        {
            NHGUIWindow topWindow = NHGUIManager.Instance.Peek();
            if (topWindow == this)
            {
                NHGUIManager.Instance.Pop(true); //1개만 POP 한다!
            }
            else
            {
                NHGUIManager.Instance.Remove(this);
            }

            NHGUIManager.Instance.CallOnFrontTopOfTopWindow();

            if (0 == NHGUIManager.Instance.stackCount)
            {
                NHGUIManager.Instance.ShowHideableObjects(true);
                NHGUIManager.Instance.UpdateBadges();
            }
        }
        else
        {
            NHGUIManager.Instance.PopUnManaged(this);
        }

        OnBringToBack(true, onFinished, immediately);

        CallUserDefinedMethod(UserDefinedMethodType.HideWindow);

        isAfterShow = false;
    }

    /// <summary>
    /// Brings the window forward. It resets the position unless a TweenPosition controls it, and
    /// moves a non-popup's dimmer next to the window under the same parent before enabling it. If
    /// the window is inactive, it activates it and replays any UIPlayTween forward from the start.
    /// Refresh runs last.
    /// </summary>
    public virtual void OnFrontTop(bool forward)
    {
        if (null == GetComponent<TweenPosition>())
        {
            // DownFromTop과 같은 TweenPosition이 있는 컴포넌트로 구성되어 있다면
            // DownFromTop의 "position" 값을 "From"-"To" 값으로 설정하도록 한다. (Inspector 에디터에서...)
            // - 그렇지 않는 경우 아래 코드가 강제로 "(0, 0, 0)" 위치로 변경시킨다.
            transform.localPosition = Vector3.zero;
        }

        if (null != dimmedScreen)
        {
            if (false == isPopup)
            {
                dimmedScreen.transform.parent = transform.parent;
                dimmedScreen.transform.localPosition = Vector3.zero;
                dimmedScreen.transform.localScale = Vector3.one;
            }

            dimmedScreen.SetActive(true);
        }

        #region uiPlayTween

        if (false == gameObject.activeSelf)
        {
            if (null != uiPlayTween)
            {
                gameObject.SetActive(true);
                transform.localPosition = Vector3.zero;

                uiPlayTween.resetOnPlay = true;
                uiPlayTween.resetIfDisabled = true;
                // Clearing drops the deactivate handler that OnBringToBack added, which would
                // otherwise also fire when this forward tween finishes.
                uiPlayTween.onFinished.Clear();
                uiPlayTween.Play(true);
            }
            else
            {
                gameObject.SetActive(true);
                transform.localPosition = Vector3.zero;
            }
        }

        #endregion // uiPlayTween

        if (true == isFullscreenWindow)
        {
            NHGUIManager.Instance.ShowHideableObjects(false);
        }

        Refresh();
    }

    /// <summary>
    /// Hides the window. If hideWindow is false or the object is already inactive, it does nothing
    /// and onFinished is not called. With a UIPlayTween and immediately false, deactivation, dimmer
    /// restoration and onFinished wait for the reverse tween's onFinished; otherwise they happen at
    /// once.
    /// </summary>
    public virtual void OnBringToBack(bool hideWindow = true, EventDelegate.Callback onFinished = null,
        bool immediately = false)
    {
        if (false == hideWindow)
        {
            return;
        }

        if (false == gameObject.activeSelf)
        {
            return;
        }

        #region uiPlayTween

        if (null != uiPlayTween && false == immediately)
        {
            NHCommonUtils.AddEventHandler(uiPlayTween.onFinished,
                () =>
                {
                    if (null != dimmedScreen)
                    {
                        dimmedScreen.gameObject.SetActive(false);
                        dimmedScreen.transform.parent = transform;
                    }

                    gameObject.SetActive(false);
                    if (null != onFinished)
                    {
                        onFinished();
                    }
                });
            uiPlayTween.Play(false);

            #region uiPlayTween - onFinished - No Target

            // When the tween target is missing or inactive, the onFinished handlers run right away
            // instead of waiting on the tween.
            if (null == uiPlayTween.tweenTarget || false == uiPlayTween.tweenTarget.activeSelf)
            {
                EventDelegate.Execute(uiPlayTween.onFinished);
            }

            #endregion // uiPlayTween - onFinished - No Target
        }
        else
        {
            if (null != dimmedScreen)
            {
                dimmedScreen.gameObject.SetActive(false);

                // OnFrontTop moves the dimmer out only for non-popups, so only non-popups reparent
                // it back here.
                if (false == isPopup)
                {
                    dimmedScreen.transform.parent = transform;
                }
            }

            gameObject.SetActive(false);

            if (null != onFinished)
            {
                onFinished();
            }
        }

        #endregion // uiPlayTween
    }

    /// <summary>
    /// Toggles every object listed in onTopObjects; a null array does nothing.
    /// </summary>
    public void SetOnTopObjectState(bool bActive)
    {
        if (null != onTopObjects)
        {
            for (int n = 0, imax = onTopObjects.Length; n < imax; ++n)
            {
                onTopObjects[n].SetActive(bActive);
            }
        }
    }

    /// <summary>
    /// Hides through OnBack and always reports the key as handled.
    /// </summary>
    public virtual bool OnPressAndroidBackKey()
    {
        OnBack();

        return true;
    }

    public virtual void OnBack()
    {
        HideWindow();
    }

    /// <summary>
    /// Hides first so the manager's stack and dimmer are updated, then destroys the object, whose
    /// OnDestroy unregisters it.
    /// </summary>
    public virtual void OnExit() // force exit
    {
        HideWindow();
        Destroy(gameObject);
    }

    public virtual void Refresh()
    {
        // 주로 OnFrontTop / OnBringToBack에서 가장 마지막에 호출되는 형태로 가져간다
    }

    #endregion // Virtual Interfaces

    #region Helper Functions

    /// <summary>
    /// Returns null when the object has no NHGUIWindow or the window is not a popup.
    /// </summary>
    public static NHGUIWindow FindPopupWindow(GameObject gameObject)
    {
        NHGUIWindow window = gameObject.GetComponent<NHGUIWindow>();
        if (null == window || false == window.isPopup)
        {
            return null;
        }
        return window;
    }

    /// <summary>
    /// Non-popup objects are skipped. DontRequireReceiver means a message with no matching method
    /// is silently ignored.
    /// </summary>
    public static void SendPopupEvent(GameObject gameObject, string eventMsg)
    {
        NHGUIWindow window = FindPopupWindow(gameObject);
        if (null == window)
        {
            return;
        }

        window.SendMessage(eventMsg, SendMessageOptions.DontRequireReceiver);
    }

    #endregion // Helper Functions
}
