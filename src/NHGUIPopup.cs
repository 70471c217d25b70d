/*
 * Shows and tracks one kind of popup, named after the subclass given as Inheritor. It works out a
 * popup name from that type, either from a static POPUP_NAME field or from the part of the type
 * name after its first underscore, and passes show, modal-show, visibility and reply queries under
 * that name to the NHGUIManager singleton. Static fields belong to each closed generic type, so a
 * name, duration or selection set for one popup type does not leak into another. The nested
 * NHPopupAction collects callbacks per reply and attaches itself to the shown popup instance, and
 * CallPopupActions fires it when OK, Cancel or a plain hide ends the popup. Modal display keeps a
 * NHPopupModalState whose reply starts at Wait, and EndModal copies that reply into
 * lastModalReply.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// PopupName은 선언형으로 지정한다. (권장 방식)
/// 단 특수한 경우 명시적으로 PopupName을 전달할 수 있다.
/// </summary>
public class NHGUIPopup<Inheritor> : NHGUIWindow, IGUIPopup where Inheritor : NHGUIWindow
{
    /// <summary>
    /// Static field, public or non-public, looked up on Inheritor by reflection; when present, its
    /// value replaces the name built from the type name.
    /// </summary>
    private const string POPUPNAME_FIELD_NAME = "POPUP_NAME";
    /// <summary>
    /// Static bool field looked up on Inheritor; when the field is absent, the option reads as
    /// false.
    /// </summary>
    private const string POPUPOPT_INSCENEPOPUP_FIELD_NAME = "POPUP_INSCENE";

    #region PopupName
    /// <summary>
    /// Cached name for this closed type, read by every static call. A null or empty value makes
    /// PopupName resolve it again, and SelectPopup overwrites it directly.
    /// </summary>
    protected static string _popupName;
    /// <summary>
    /// NHPopup_ 접두사 다음의 문자열이거나 POPUP_NAME필드를 '직접 정의'하면 해당 값 리턴.
    /// </summary>
    public static string PopupName
    {
        get
        {
            // Resolution runs only while the cache is empty. If POPUP_NAME holds null, the cache
            // stays empty and reflection runs again on each read.
            if (string.IsNullOrEmpty(_popupName))
            {
                // Inheritor, not the runtime type of an instance, since this getter is static.
                Type type = typeof(Inheritor);
                // POPUP_NAME 선언형 확인
                var fi_popupName = type.GetField(POPUPNAME_FIELD_NAME, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi_popupName != null)
                {
                    _popupName = (string)fi_popupName.GetValue(null);
                }
                else
                {
                    string name = string.Empty;
                    // Spit()은 name에 '_' 가 포함되어 있지 않으면 length가 1인 배열이 리턴된다.
                    var splited = type.Name.Split(new char[] { '_' });
                    // Only the second segment is kept. For example, "NHPopup_Shop" splits into
                    // ["NHPopup", "Shop"] and gives "Popup_Shop", and "NHPopup_Item_Big" gives
                    // "Popup_Item".
                    if (splited != null && splited.Length >= 2)
                        name = $"Popup_{splited[1]}";
                    else name = $"Popup_{type.Name.Substring("NHPopup_".Length)}";

                    if (!string.IsNullOrEmpty(name))
                    {
                        _popupName = name;
                    }
                }
            }

            return _popupName;
        }
    }

    /// <summary>
    /// Marks that the cached name came from SelectPopup, so ResetPopupSelection clears only an
    /// explicit choice and keeps a name resolved from the type.
    /// </summary>
    protected static bool userDefinedPopupNamed = false;
    /// <summary>
    /// Redirects every later static call of this closed type to another popup name until
    /// ResetPopupSelection runs. HideWindow calls that reset, so the choice normally lasts for one
    /// showing.
    /// </summary>
    public static void SelectPopup(string name)
    {
        _popupName = name;
        userDefinedPopupNamed = true;
    }

    public static void ResetPopupSelection()
    {
        if (!userDefinedPopupNamed)
            return;

        // Setting null makes the next PopupName read resolve the name from the type again.
        _popupName = null;
        userDefinedPopupNamed = false;
    }
    /// <summary>
    /// 팝업 이름(enum Type)을 리턴한다.
    /// </summary>
    public static T PopupNameToEnum<T>(T defaultValue = default(T)) where T : struct
    {
        // The struct constraint still allows non-enum value types, so this runtime check rejects
        // them.
        if (!typeof(T).IsEnum)
            throw new Exception(NHCommonUtils.Fmt("Generic Type 'T'({0}) is not enum type!", typeof(T).Name));

        T enumValue = defaultValue;
        // Reads the cached _popupName field and not the PopupName property, so no resolution
        // happens here. The result depends on an earlier PopupName read or SelectPopup. When
        // parsing fails, defaultValue is returned.
        if (NHCommonUtils.TryEnumParse<T>(_popupName, out enumValue))
        {
            return enumValue;
        }

        return defaultValue;
    }

    #endregion
    #region 옵션지원
    /// <summary>
    /// InScenePopup 옵션 확인.
    /// </summary>
    public static bool InScenePopup
    {
        get
        {
            // No caching is done, so reflection runs on every read. Each show path copies the
            // result into NHGUIManager.InScenePopup.
            Type type = typeof(Inheritor);
            var fi_popupname = type.GetField(POPUPOPT_INSCENEPOPUP_FIELD_NAME, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (fi_popupname != null)
            {
                return (bool)fi_popupname.GetValue(null);
            }
            return false;
        }
    }

    /// <summary>
    /// IGUIPopup 인터페이스 프로퍼티.
    /// </summary>
    bool IGUIPopup.InScenePopup
    {
        get { return InScenePopup; }
    }

    /// <summary>
    /// A negative value means no automatic close. OnFrontTop reads it for the next popup of this
    /// type that comes to the front, then sets it back to -1.
    /// </summary>
    static float duration = -1.0f;
    public static void SetDuration(float duration)
    {
        NHGUIPopup<Inheritor>.duration = duration;
    }
    #endregion
    #region Popup Show
    public static Inheritor self
    {
        // Null when the manager finds no popup under the current name or the popup found is not an
        // Inheritor.
        get { return NHMonoSingleton<NHGUIManager>.Instance.FindPopup(PopupName) as Inheritor; }
    }

    public static NHGUIPopup<Inheritor> self_base
    {
        get { return NHMonoSingleton<NHGUIManager>.Instance.FindPopup(PopupName) as NHGUIPopup<Inheritor>; }
    }

    public static PopupReply lastReply
    {
        get
        {
            // Reports Invalid when the manager or the popup is missing, so callers can read this
            // before anything is shown.
            if (NHMonoSingleton<NHGUIManager>.Instance != null)
            {
                var popup = NHMonoSingleton<NHGUIManager>.Instance.FindPopup(PopupName);
                if (popup != null)
                    return popup.lastModalReply;
            }
            return PopupReply.Invalid;
        }
    }

    public static void ClearLastReply()
    {
        if (NHMonoSingleton<NHGUIManager>.Instance == null)
            return;

        var popup = NHMonoSingleton<NHGUIManager>.Instance.FindPopup(PopupName);
        if (popup != null)
            popup.ClearLastModalReply();
    }

    public static void Show()
    {
        // Each non-modal static Show returns silently when no manager exists.
        if (NHMonoSingleton<NHGUIManager>.Instance == null)
            return;
        // The option is written into the manager's static just before each call, so this popup
        // type's setting is the one in place when its own show request runs.
        NHGUIManager.InScenePopup = InScenePopup;
        NHMonoSingleton<NHGUIManager>.Instance.ShowPopup(PopupName, (Action)null);
    }

    public static void Show(params object[] args)
    {
        if (NHMonoSingleton<NHGUIManager>.Instance == null)
            return;
        NHGUIManager.InScenePopup = InScenePopup;
        NHMonoSingleton<NHGUIManager>.Instance.ShowPopup(PopupName, (Action)null, args);
    }

    public static void Show(Action<PopupReply> onResult)
    {
        if (NHMonoSingleton<NHGUIManager>.Instance == null)
            return;
        NHGUIManager.InScenePopup = InScenePopup;
        NHMonoSingleton<NHGUIManager>.Instance.ShowPopup(PopupName, onResult);
    }

    public static void Show(Action<PopupReply> onResult, params object[] args)
    {
        if (NHMonoSingleton<NHGUIManager>.Instance == null)
            return;
        NHGUIManager.InScenePopup = InScenePopup;
        NHMonoSingleton<NHGUIManager>.Instance.ShowPopup(PopupName, onResult, args);
    }

    public static void Show(Action onResult)
    {
        if (NHMonoSingleton<NHGUIManager>.Instance == null)
            return;
        NHGUIManager.InScenePopup = InScenePopup;
        NHMonoSingleton<NHGUIManager>.Instance.ShowPopup(PopupName, onResult);
    }

    public static void Show(Action onResult, params object[] args)
    {
        if (NHMonoSingleton<NHGUIManager>.Instance == null)
            return;
        NHGUIManager.InScenePopup = InScenePopup;
        NHMonoSingleton<NHGUIManager>.Instance.ShowPopup(PopupName, onResult, args);
    }
    #endregion
    #region Action Pattern
    /// <summary>
    /// Fluent builder of reply callbacks. The constructor is private, so instances come from
    /// CreateAction or a subclass. actionMap holds List&lt;Action&gt; for specific replies and
    /// List&lt;Action&lt;PopupReply&gt;&gt; for Any; values are stored as object and cast back when
    /// read.
    /// </summary>
    public class NHPopupAction
    {
        private NHPopupAction() { }

        public static NHPopupAction CreateAction()
        {
            return new NHPopupAction();
        }

        private Dictionary<PopupReply, object> actionMap = new Dictionary<PopupReply, object>();

        private void AddActionAny(Action<PopupReply> action)
        {
            List<Action<PopupReply>> actions = null;
            if (actionMap.ContainsKey(PopupReply.Any))
            {
                actions = actionMap[PopupReply.Any] as List<Action<PopupReply>>;
            }
            else
            {
                actions = new List<Action<PopupReply>>();
                actionMap[PopupReply.Any] = actions;
            }
            actions.Add(action);
        }

        private void AddAction(PopupReply reply, Action action)
        {
            List<Action> actions = null;
            if (actionMap.ContainsKey(reply))
            {
                actions = actionMap[reply] as List<Action>;
            }
            else
            {
                actions = new List<Action>();
                actionMap[reply] = actions;
            }
            actions.Add(action);
        }

        /// <summary>
        /// Returns the stored list cast to T, or default(T) when the reply has no entry.
        /// </summary>
        private T GetAction<T>(PopupReply reply)
        {
            if (actionMap.ContainsKey(reply))
            {
                return (T)actionMap[reply];
            }

            return default(T);
        }

        /// <summary>
        /// Specific-reply callbacks run first, in registration order, and then every Any callback
        /// receives the reply. With cleanup on, the map and the modal coroutine are dropped, so
        /// callbacks fire at most once per showing.
        /// </summary>
        public void CallActions(PopupReply reply, bool cleanupActions = true)
        {
            // callback을 여러개 쌓아두었을 경우 모두 호출 해준다. NHGUIPopup.OnFinished() 참조.
            if (actionMap.ContainsKey(reply))
            {
                List<Action> actions = actionMap[reply] as List<Action>;
                for (int i = 0, iMax = actions.Count; i < iMax; i++)
                {
                    actions[i]();
                }
            }

            if (actionMap.ContainsKey(PopupReply.Any))
            {
                List<Action<PopupReply>> actions = actionMap[PopupReply.Any] as List<Action<PopupReply>>;
                for (int i = 0, iMax = actions.Count; i < iMax; i++)
                {
                    actions[i](reply);
                }
            }

            // CallPopupActions passes false for Wait, so OnShown callbacks leave the Ok and Cancel
            // lists in place for the closing reply.
            if (cleanupActions)
            {
                crModal = null;
                actionMap.Clear();
            }
        }

        public NHPopupAction OnFinished(Action action)
        {
            // The same delegate goes into both lists, so it runs once whether the popup ends with
            // Ok or with Cancel.
            AddAction(PopupReply.Ok, action);
            AddAction(PopupReply.Cancel, action);

            return this;
        }

        public NHPopupAction OnFinished(Action<PopupReply> action)
        {
            AddActionAny(action);
            return this;
        }

        public NHPopupAction OnCancel(Action action)
        {
            AddAction(PopupReply.Cancel, action);
            return this;
        }

        public NHPopupAction OnOK(Action action)
        {
            AddAction(PopupReply.Ok, action);
            return this;
        }

        public NHPopupAction OnShown(Action action)
        {
            // Stored under Wait, so it fires when CallPopupActions receives Wait, without clearing
            // other callbacks.
            AddAction(PopupReply.Wait, action);
            return this;
        }

        public NHPopupAction Show(params object[] args)
        {
            // Unlike the static Show, this path does not check that the manager exists.
            NHGUIManager.InScenePopup = InScenePopup;
            NHMonoSingleton<NHGUIManager>.Instance.ShowPopup(PopupName, args);
            // Registration finds the popup instance through self_base, so it needs ShowPopup to
            // have created or found that instance under PopupName.
            RegisterLastPopupAction();
            return this;
        }

        private void RegisterLastPopupAction()
        {
            // Replaces any action already attached to that instance; a popup carries one action
            // object at a time.
            NHGUIPopup<Inheritor>.self_base.lastPopupAction = this;
        }

        public NHPopupAction SelectPopup(string name)
        {
            // Affects only calls made after it, so it must come before Show or ShowModal in a
            // chain.
            _popupName = name;
            userDefinedPopupNamed = true;
            return this;
        }

        public NHPopupAction ResetPopupSelection()
        {
            if (!userDefinedPopupNamed)
                return this;

            _popupName = null;
            userDefinedPopupNamed = false;
            return this;
        }

        /// <summary>
        /// 팝업 리소스를 기본 경로 대신 다른 경로에서 로딩하고 싶을 때 쓴다.
        /// </summary>
        public NHPopupAction SetCustomResourcePath(string path)
        {
            NHGUIManager.SetCustomResourcePath(path);
            return this;
        }

        public NHPopupAction Duration(float duration)
        {
            NHGUIPopup<Inheritor>.duration = duration;
            return this;
        }

        /// <summary>
        /// Set by ShowModal and cleared by CallActions cleanup. YieldObject lets a coroutine write
        /// "yield return action.YieldObject" to wait for the modal.
        /// </summary>
        Coroutine crModal;
        public Coroutine YieldObject
        {
            get { return (crModal); }
        }

        public NHPopupAction ShowModal()
        {
            NHGUIManager.InScenePopup = InScenePopup;
            // An empty args array stands for "no arguments" here.
            crModal = NHMonoSingleton<NHGUIManager>.Instance.ShowPopupModal(PopupName, new object[0]);
            RegisterLastPopupAction();
            return this;
        }

        public NHPopupAction ShowModal(params object[] args)
        {
            NHGUIManager.InScenePopup = InScenePopup;
            crModal = NHMonoSingleton<NHGUIManager>.Instance.ShowPopupModal(PopupName, args);
            RegisterLastPopupAction();
            return this;
        }
    }

    /// <summary>
    /// Per-instance link set by RegisterLastPopupAction and consumed by CallPopupActions.
    /// </summary>
    private NHPopupAction lastPopupAction;

    public static NHPopupAction CreateAction()
    {
        return NHPopupAction.CreateAction();
    }

    public static NHPopupAction Action
    {
        get { return NHPopupAction.CreateAction(); }
    }

    public static NHPopupAction CustomAction(string customPopupActionName)
    {
        // An unknown class name falls back to a plain NHPopupAction. A found type that is not an
        // NHPopupAction gives null through the "as" cast.
        var cpaType = NHCommonUtils.FindScriptClassType(customPopupActionName);
        if (cpaType == null)
            return Action;

        return NHCommonUtils.Construct(cpaType) as NHPopupAction;
    }

    public static T CustomAction<T>()
    {
        // IsSubclassOf is false for NHPopupAction itself, so only derived types pass.
        if (!typeof(T).IsSubclassOf(typeof(NHPopupAction)))
            throw new Exception(NHCommonUtils.Fmt("Class '{0}' is not subclass of '{1}", typeof(T).Name, typeof(NHPopupAction).Name));

        return NHCommonUtils.Construct<T>();
    }
    #endregion
    #region Modal
    public static Coroutine ShowModal()
    {
        NHGUIManager.InScenePopup = InScenePopup;
        // Static modal variants return the manager's coroutine, so callers can yield on it. They
        // do not check that the manager exists.
        return NHMonoSingleton<NHGUIManager>.Instance.ShowPopupModal(PopupName, (Action)null);
    }

    public static Coroutine ShowModal(params object[] args)
    {
        NHGUIManager.InScenePopup = InScenePopup;
        return NHMonoSingleton<NHGUIManager>.Instance.ShowPopupModal(PopupName, (Action)null, args);
    }

    public static Coroutine ShowModal(Action<PopupReply> onResult)
    {
        NHGUIManager.InScenePopup = InScenePopup;
        return NHMonoSingleton<NHGUIManager>.Instance.ShowPopupModal(PopupName, onResult);
    }

    public static Coroutine ShowModal(Action<PopupReply> onResult, params object[] args)
    {
        NHGUIManager.InScenePopup = InScenePopup;
        return NHMonoSingleton<NHGUIManager>.Instance.ShowPopupModal(PopupName, onResult, args);
    }

    public static Coroutine ShowModal(Action onResult)
    {
        NHGUIManager.InScenePopup = InScenePopup;
        return NHMonoSingleton<NHGUIManager>.Instance.ShowPopupModal(PopupName, onResult);
    }

    public static Coroutine ShowModal(Action onResult, params object[] args)
    {
        NHGUIManager.InScenePopup = InScenePopup;
        return NHMonoSingleton<NHGUIManager>.Instance.ShowPopupModal(PopupName, onResult, args);
    }
    #endregion

    #region IGUIPopup
    public override string wndName
    {
        // The instance name matches the static lookup key, so FindPopup(PopupName) can locate this
        // window.
        get { return PopupName; }
    }

    public override bool isFullscreenWindow
    {
        get { return false; }
    }

    public static bool isVisible
    {
        get { return NHMonoSingleton<NHGUIManager>.Instance.IsVisible(PopupName); }
    }

    /// <summary>
    /// Both callbacks are replaced on each BeginModal through InitModalState.
    /// </summary>
    public virtual Action<PopupReply> onResult { get; set; }
    public virtual Action onResultEx { get; set; }
    public virtual void CallPopupActions(PopupReply reply)
    {
        if (lastPopupAction != null)
        {
            // Wait keeps the action attached; any other reply clears its callbacks and detaches
            // it.
            lastPopupAction.CallActions(reply, reply != PopupReply.Wait);
            if (reply != PopupReply.Wait)
                lastPopupAction = null;
        }
    }
    public virtual NHPopupModalState modalState { get; set; }
    public bool isModal
    {
        get { return modalState != null; }
    }
    /// <summary>
    /// Keeps the final reply after EndModal drops modalState; ClearLastModalReply resets it to
    /// Invalid.
    /// </summary>
    public virtual PopupReply lastModalReply { get; private set; }
    public void ClearLastModalReply()
    {
        lastModalReply = PopupReply.Invalid;
    }

    /// <summary>
    /// Writes are ignored and reads give Invalid while the popup is not modal.
    /// </summary>
    private PopupReply modalReply
    {
        get { return (modalState == null) ? PopupReply.Invalid : modalState.reply; }
        set
        {
            if (modalState != null)
                modalState.reply = value;
        }
    }
    #endregion

	#region UNITY_MONOBEHAVIOUR
	[NHInspectorDecorator(true, "NHGUIPopup")]
    public bool __NHGUIPopup_sep_0__;

	[Tooltip("'확인' 버튼이 있을 경우, 여기에 연결해준다. 팝업 결과가 PopupReply.Ok가 된다.")]
    public UIButton uiButtonOK;

	[Tooltip("'취소' 버튼이 있을 경우, 여기에 연결해준다. 팝업 결과가 PopupReply.Cancel이 된다.")]
    public UIButton uiButtonCancel;

	[NHInspectorDecorator(true, "")]
    public bool __NHGUIPopup_sep_1__;

    /// <summary>
    /// "new" hides the base Awake; base.Awake still runs before the OK and Cancel buttons are
    /// wired.
    /// </summary>
    new protected virtual void Awake()
    {
        base.Awake();

        NHCommonUtils.UI.Action(uiButtonOK, OnOK);
        NHCommonUtils.UI.Action(uiButtonCancel, OnCancel);
    }

    public override void OnFrontTop(bool forward)
    {
        base.OnFrontTop(forward);

        // Example: SetDuration(2.5f) followed by Show makes OnOK run 2.5 seconds after the popup
        // reaches the front. Setting the value back to -1 makes the auto-close one-shot.
        if (duration >= 0)
        {
            Invoke("OnOK", duration);
            duration = -1.0f;
        }
    }
    #endregion

    #region IModalWindow
    public virtual Coroutine BeginModal(Action<PopupReply> onResult, Action onResultEx, params object[] args)
    {
        // 모달 상태 초기화.
        InitModalState(onResult, onResultEx);

        // 수명 체크 코루틴 시작.
        return NHMonoSingleton<NHGUIManager>.Instance.StartCoroutine(ShowWindow(args));
    }

    /// <summary>
    /// SM 상태: 모달 매니저가 팝업 창이 끝이 난 것으로 인식하기 직전(Clean up)에 호출. 
    /// 결과 값은 lastModalReply을 통해 후속 작업 진행.
    /// </summary>
    public virtual void EndModal()
    {
        // Copies the reply before dropping the state. This needs modalState to be non-null, as
        // left by BeginModal.
        lastModalReply = modalState.reply;
        modalState = null;
    }

    private void InitModalState(Action<PopupReply> onResult, Action onResultEx)
    {
        // An existing state object is reused; only its reply is reset.
        if (modalState == null)
            modalState = new NHPopupModalState();

        modalState.reply = PopupReply.Wait;
        lastModalReply = PopupReply.Wait;

        this.onResult = onResult;
        this.onResultEx = onResultEx;
    }
    #endregion

    #region 팝업 고유 OK/Cancel 지원 복안
    public virtual void OnOK()
    {
        // Passing a callback to HideWindow skips its Cancel branch, so only Ok is reported. Order
        // of steps: modal reply, onResult, onResultEx, then queued actions.
        HideWindow(() =>
        {
            modalReply = PopupReply.Ok;
            if (onResult != null)
                onResult(PopupReply.Ok);
            if (onResultEx != null)
                onResultEx();
            CallPopupActions(PopupReply.Ok);
        });
    }

    public virtual void OnCancel()
    {
        HideWindow(() =>
        {
            modalReply = PopupReply.Cancel;
            if (onResult != null)
                onResult(PopupReply.Cancel);
            if (onResultEx != null)
                onResultEx();
            CallPopupActions(PopupReply.Cancel);
        });
    }
    #endregion

    #region NHGUIWindow Override
    public override void HideWindow(EventDelegate.Callback onFinished = null, bool immediately = false)
    {
        base.HideWindow(onFinished, immediately);
        // Stops a pending auto-OK from the duration timer, so a popup hidden early does not report
        // Ok later.
        CancelInvoke("OnOK");

        // Popup선택 리셋.
        NHGUIPopup<Inheritor>.ResetPopupSelection();

        // A hide with no callback counts as Cancel. The reply is set and callbacks run here, right
        // after the base hide call returns.
        if (onFinished == null)
        {
            // Cancel로 처리한다.
            modalReply = PopupReply.Cancel;
            if (onResult != null)
                onResult(PopupReply.Cancel);
            if (onResultEx != null)
                onResultEx();
            CallPopupActions(PopupReply.Cancel);
        }
    }
    #endregion
}
