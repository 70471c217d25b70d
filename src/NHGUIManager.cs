/*
 * Singleton that owns the UI window registry, the stack of open windows and the throttled badge
 * refresh. Windows are looked up by name in wndDict. On a miss they are instantiated from a prefab
 * (custom path, then popup folder, then window folder) or found in the scene, and as a last resort
 * loaded from an additive level and polled for. Push and Pop keep wndStack ordered with the top
 * window first and raise OnStateEvent, so listeners can track shown and full-screen windows. Badge
 * lists arriving from NHBadge are applied at most once per three seconds, and a list that arrives
 * sooner is deferred.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NHGUIManager : NHMonoSingleton<NHGUIManager>
{
	/// <summary>
	/// Real time of the last immediate badge apply; OnUpdateBadgeList measures its three-second
	/// window from here.
	/// </summary>
	private float lastUpdateTime;
	/// <summary>
	/// True while a deferred list in badgeList waits for ReservedUpdateBadgeList; it is cleared
	/// whenever a list is applied.
	/// </summary>
	private bool updateReserved;
	private List<NHBadge> badgeList;

	public NHBadge[] badges;
	public GameObject windowRoot;
	/// <summary>
	/// Objects toggled together by ShowHideableObjects; null entries are free slots that
	/// SetHideable reuses.
	/// </summary>
	public GameObject[] hideObjects;

	public Action<eState> OnStateEvent;

	/// <summary>
	/// Open managed windows, top first; Push refuses duplicates, so a window appears in it at most
	/// once.
	/// </summary>
	Stack<NHGUIWindow> wndStack = new Stack<NHGUIWindow>();
	/// <summary>
	/// Registry keyed by wndName; a name maps to one window, and later registrations under the same
	/// name are ignored.
	/// </summary>
	Dictionary<string, NHGUIWindow> wndDict = new Dictionary<string, NHGUIWindow>();
	/// <summary>
	/// Windows kept outside wndStack: they raise no state events, but OnPressAndroidBackKey checks
	/// them before the managed stack.
	/// </summary>
	Stack<NHGUIWindow> unManagedwndStack = new Stack<NHGUIWindow>();

	protected void Awake()
	{
		base.Awake();
		// These hooks are static delegates, so OnDestroy must remove the handlers or they keep
		// pointing at a destroyed manager.
		NHBadge.isBadgeVisible += IsBadgeVisible;
        NHBadge.onUpdateBadgeList += OnUpdateBadgeList;
	}

	protected void OnDestroy()
	{
		NHBadge.isBadgeVisible -= IsBadgeVisible;
        NHBadge.onUpdateBadgeList -= OnUpdateBadgeList;
		base.OnDestroy();
	}

	#region Badge

	private bool IsBadgeVisible(eContentType contentType, eBadgeType badgeType)
	{
		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;

		// Store_Free and Store_Event only ever show their own Free or Event badge, never New.
		// InventoryFull on the sub-menu tray needs both inventories full, while each tray entry
		// tracks one inventory.
		switch (badgeType)
		{
		case eBadgeType.New:
			{
				if(contentType == eContentType.Store_Event || contentType == eContentType.Store_Free)
					return false;

				return NHBadge.hasChanges(contentType);
			}
		case eBadgeType.Free:
			return contentType == eContentType.Store_Free && NHBadge.hasChanges(eContentType.Store_Free);
		case eBadgeType.Event:
			return contentType == eContentType.Store_Event && NHBadge.hasChanges(eContentType.Store_Event);
		case eBadgeType.InventoryFull:
			{
				if(contentType == eContentType.Town_Tray_Summon && user.SummonInven.IsFull)
					return true;
				else if(contentType == eContentType.Town_Tray_Item && user.ItemInven.IsFull)
					return true;
				else if(contentType == eContentType.Town_SubMenuTray && user.SummonInven.IsFull && user.ItemInven.IsFull)
					return true;
			}
			break;
		}
		return false;
	}

    private void OnUpdateBadgeList(List<NHBadge> badgeList)
    {
        // With lastUpdateTime 5, a list at 10 applies at once and sets it to 10; a list at 11 is
        // stored and scheduled for 14; one at 12 replaces the stored list and schedules 15; the
        // run at 14 applies the list from 12 and cancels the run at 15.
        if(Time.realtimeSinceStartup - lastUpdateTime > 3f)
        {
            UpdateBadgeList(badgeList);
            
            // 만약 예약중이면 삭제
            CancelInvoke("ReservedUpdateBadgeList");
            this.badgeList = null;
            updateReserved = false;
            lastUpdateTime = Time.realtimeSinceStartup;
        }
        else
        {
            this.badgeList = badgeList;
            updateReserved = true;
            Invoke("ReservedUpdateBadgeList", 3f);
        }
    }

    private void ReservedUpdateBadgeList()
    {
        if(updateReserved)
        {
            UpdateBadgeList(badgeList);
            updateReserved = false;
            badgeList = null;
        }

        // Cancels every other queued run, since each deferred call scheduled its own Invoke; later
        // runs would find updateReserved false anyway.
        CancelInvoke("ReservedUpdateBadgeList");
    }

	private void UpdateBadgeList(List<NHBadge> badgeList)
	{
		// Replaces the badges array with a copy of the list before all badges refresh against it.
		badges = badgeList.ToArray();
		NHBadge.UpdateAllBadges();
	}

    #endregion

	#region 메소드

	void OnEnable()
	{
		// Refreshes all badges right away and then every 30 seconds while the manager is enabled;
		// OnDisable stops this.
		InvokeRepeating("UpdateBadges", 0, 30);
	}

	void OnDisable()
	{
		CancelInvoke("UpdateBadges");
	}

	public void UpdateBadges()
	{
		NHBadge.UpdateAllBadges();
	}

	public void SetHideable(GameObject gameObject)
	{
		// Fills the first null slot, and when none is free the array grows by one. The same object
		// can occupy two slots, and ResetHidable clears only the first.
		int freeSlot = Array.FindIndex(hideObjects, obj => obj == null);

		if(freeSlot != -1)
		{
			hideObjects[freeSlot] = gameObject;
		}
		else
		{
			int newIndex = hideObjects.Length;
			Array.Resize(ref hideObjects, hideObjects.Length + 1);

			hideObjects[newIndex] = gameObject;
		}
	}

	public void ResetHidable(GameObject gameObject)
	{
		int slot = Array.FindIndex(hideObjects, obj => obj == gameObject);

		if(slot == -1) return;

		// Leaves a null gap instead of shrinking, so the next SetHideable reuses this slot.
		hideObjects[slot] = null;
	}

	public bool isHidable(GameObject gameObject)
	{
		return (Array.FindIndex(hideObjects, obj => obj == gameObject) != -1) ? true : false;
	}
    #endregion

	#region state
	public enum eState
	{
		ShowWindow = 0,
		HideWindow,
		ShowFullScreenWindow,
		HideFullScreenWindow,
		Max,
	}

	public void RecvState(Action<eState> _action)
	{
		this.OnStateEvent += _action;
	}

	public void UnRecvState(Action<eState> _action)
	{
		this.OnStateEvent -= _action;
	}
	#endregion

	//--------------------[Method]--------------------//
	#region stack

	public int stackCount
	{
		// Counts only managed windows; unManagedwndStack is not included.
		get { return this.wndStack.Count; }
	}

	public void PushUnManaged(NHGUIWindow wnd)
	{
		// Unmanaged windows raise no OnStateEvent on push or pop.
		if (wnd == null || unManagedwndStack.Contains(wnd)) return;
		unManagedwndStack.Push(wnd);
	}
	public NHGUIWindow PopUnManaged(bool sendEvent = true)
	{

		if (unManagedwndStack.Count == 0) return null;
		
		NHGUIWindow wnd = unManagedwndStack.Pop();

		return wnd;
	}

	public void Push(NHGUIWindow wnd)
	{
		if (wnd == null || wndStack.Contains(wnd)) return;

		wndStack.Push(wnd);

		if (OnStateEvent != null)
		{
			// ShowFullScreenWindow is raised before ShowWindow, so listeners see the full-screen
			// change first.
			if (wnd.isFullscreenWindow)
				OnStateEvent(eState.ShowFullScreenWindow);

			OnStateEvent(eState.ShowWindow);
		}
	}

	public NHGUIWindow Pop(bool sendEvent = true)
	{
		if (wndStack.Count == 0) return null;
		
		NHGUIWindow wnd = wndStack.Pop();

		// With sendEvent false the window leaves the stack without any event.
		if (sendEvent && OnStateEvent != null)
		{
			if (wnd.isFullscreenWindow)
				OnStateEvent(eState.HideFullScreenWindow);

			OnStateEvent(eState.HideWindow);
		}

		return wnd;
	}

	public NHGUIWindow Peek()
	{
		if (wndStack.Count == 0) return null;

		return wndStack.Peek();
	}

	public NHGUIWindow Find(string wndName)
	{
		if (!wndDict.ContainsKey(wndName)) return null;

		return wndDict[wndName];
	}


	public bool IsVisibleFullScreenWindow()
	{
		// Any full-screen window anywhere in the stack counts, whether or not its GameObject is
		// active.
		if (wndStack.Count == 0)
			return false;

		foreach (var wnd in wndStack)
		{
			if (wnd.isFullscreenWindow) return true;
		}

		return false;
	}

	public void Remove(NHGUIWindow wnd)
	{
		if (wndStack.Count == 0 || !wndStack.Contains(wnd)) return;
		// ToArray lists the top first, so walking it from the end and pushing rebuilds the
		// original order. With top A, B, C and B removed, C is pushed then A, leaving A on top.
		NHGUIWindow[] wndArray = wndStack.ToArray();
		wndStack.Clear();

		for (int i = wndArray.Length - 1; i >= 0; i--)
		{
			if (wndArray[i] == wnd) continue;
			wndStack.Push(wndArray[i]);
		}

		// Only HideFullScreenWindow is raised, and only when the stack is now empty and the
		// removed window was full-screen; no HideWindow event is sent.
		if (wndStack.Count == 0 && wnd.isFullscreenWindow && OnStateEvent != null)
		{
			OnStateEvent(eState.HideFullScreenWindow);
		}
	}

	public bool IsVisible(string wndName)
	{
		var wnd = Find(wndName);
		return (wnd != null && wnd.gameObject.activeSelf) ? true : false;
	}

	public IGUIPopup FindPopup(string popupName)
	{
		var popup = Find(popupName);
		return (popup != null && popup is IGUIPopup) ? popup as IGUIPopup : null;
	}

	/// <summary>
	/// Checks the registry, while the overload below checks the open stack, so a registered but
	/// closed window is in one and not the other.
	/// </summary>
	public bool Contains(string wndName)
	{
		return wndDict.ContainsKey(wndName);
	}

	public bool Contains(NHGUIWindow wnd)
	{
		return wndStack.Contains(wnd);
	}

	public void RegisterWindow(NHGUIWindow wnd)
	{
		// Duplicate names are ignored, keeping the first window. For a popup, wnd.popup must be
		// set.
		if (wnd == null || wndDict.ContainsKey(wnd.wndName)) return;

		///< 팝업이 인씬이 아니면 윈도 루트에 보낸다.
		if (!wnd.isPopup || (wnd.isPopup && !wnd.popup.InScenePopup))
		{
			// Windows that are not in-scene popups move under windowRoot with a reset transform
			// and take the root's layer.
			Transform transform = wnd.transform;
			Transform oldParent = transform.parent;
			transform.parent = windowRoot.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;

			wnd.gameObject.layer = windowRoot.layer;

			// The former parent is destroyed along with anything else under it, since Destroy
			// removes a GameObject's whole hierarchy.
			if (oldParent != null)
			{
				Destroy(oldParent.gameObject);
			}
		}
		wndDict.Add(wnd.wndName, wnd);
	}

	public void UnregisterWindow(NHGUIWindow wnd)
	{
		if (wnd == null || !wndDict.ContainsKey(wnd.wndName)) return;

		wndDict.Remove(wnd.wndName);
	}

	public bool RenameWindow(NHGUIWindow wnd, string newName)
	{
		// Rekeys only a registered window, and Dictionary.Add throws if newName is already a key.
		// The GameObject name is changed either way.
		if (wndDict.ContainsKey(wnd.wndName))
		{
			wndDict.Remove(wnd.wndName);
			wndDict.Add(newName, wnd);
		}

		wnd.name = newName;
		return true;
	}

	#endregion

	#region 튜토리얼
	public void DoToturialSetting()
	{
		// Only the top window of the managed stack gets the tutorial setup.
		if(0 < this.wndStack.Count)
		{
			NHGUIWindow targetWindow = this.wndStack.Peek();
			if(null != targetWindow)
			{
				targetWindow.DoToturialSetting();
			}
		}
	}
	#endregion

	public void SetOnPlayMaker(bool _bSet)
	{
		// True sends the active windows to the back; false brings the top ones forward again.
		if (_bSet)
		{
			this.CallOnBringToBackOfTopWindow(true);
		}
		else
		{
			this.CallOnFrontTopOfTopWindow();
		}
	}

	public void HideAdditiveWindows()
	{
		if (wndStack.Count == 0) return;

		// Each HideWindow call must take the window off wndStack, because the loop peeks again and
		// would otherwise repeat on the same window. It stops at the first full-screen window,
		// leaving that window and everything beneath it.
		while (0 < this.wndStack.Count)
		{
			NHGUIWindow targetWnd = this.wndStack.Peek();
			
			if (targetWnd.isFullscreenWindow) break;

			targetWnd.HideWindow(null);
		}
	}

	public void HideAdditiveImmedietelyWindows()
	{
		if (wndStack.Count == 0) return;

		while (0 < this.wndStack.Count)
		{
			NHGUIWindow targetWnd = this.wndStack.Peek();

			if (targetWnd.isFullscreenWindow) break;

			// Same walk as HideAdditiveWindows, but passes true for the immediately argument.
			targetWnd.HideWindow(null, true);
		}
	}

	public void HideUpperWindows(NHGUIWindow _me)
	{
		if (wndStack.Count == 0) return;

		while (0 < this.wndStack.Count)
		{
			NHGUIWindow targetWnd = this.wndStack.Peek();
			// Stops with _me still open; if _me is not in the stack, every window is hidden.
			if (targetWnd == _me) return;

			targetWnd.HideWindow(null);
		}
	}

	public void HideAllWindows()
	{
		if (wndStack.Count == 0) return;

		NHGUIWindow wnd = this.wndStack.Peek();

		while (wnd != null)
		{
			wnd.HideWindow(null);

			if (wndStack.Count == 0) break;

			wnd = this.wndStack.Peek();
		}

		// Clears anything HideWindow left behind, so the stack ends empty.
		wndStack.Clear();
	}

	public void CallOnFrontTopOfTopWindow()
	{
		int index = 0;
		// Walks from the top: only the top window gets on-top state, and the walk stops at the
		// first active window. Each inactive window before it gets OnFrontTop(false), until a
		// full-screen window ends the walk.
		foreach (var window in wndStack)
		{
			window.SetOnTopObjectState(0 == index);

			if (window.gameObject.activeSelf)
				break;

			window.OnFrontTop(false);

			if (window.isFullscreenWindow) break;

			++index;
		}
	}

	public void ShowHideableObjects(bool show)
	{
		if (hideObjects == null) return;

		Array.ForEach(hideObjects, obj => { if (obj != null) obj.SetActive(show); });
	}

	public void ReflashWindowStack()
	{
		int index = 0;
		bool bFindFullScreenWindow = false;
		// Walks active windows from the top until the first inactive one. The top gets on-top
		// state, and windows below the first full-screen one are sent back. Example: popup A,
		// full-screen B, then C leaves A on top, B unchanged and C sent back.
		foreach (var window in wndStack)
		{
			if (!window.gameObject.activeSelf) break;

			window.SetOnTopObjectState(0 == index);

			++index;
			if(false == bFindFullScreenWindow)
			{
				if (window.isFullscreenWindow)
				{
					bFindFullScreenWindow = true;
				}
			}
			else
			{
				window.OnBringToBack(true, null, window.isFullscreenWindow);
			}
		}
	}

	public void CallOnBringToBackOfTopWindow(bool _fullScreenWindow)
	{
		// With false only the top active window goes back; with true every active window does, up
		// to the first inactive one.
		foreach (var window in wndStack)
		{
			if (!window.gameObject.activeSelf) break;

			window.SetOnTopObjectState(false);

			window.OnBringToBack(_fullScreenWindow, null, _fullScreenWindow);

			if (!_fullScreenWindow)
				break;
		}
	}
	#region 윈도우 & 팝업 생성/제거

	/// <summary>
	/// One-shot folder for the next GetWindow that misses the registry; it is cleared after that
	/// one load attempt.
	/// </summary>
	static string customResourcePath = string.Empty;
	public static void SetCustomResourcePath(string path)
	{
		customResourcePath = path;
	}

	public const string PREFAB_WINDOW_ROOT_PATH = "Assets/Resources/GUIPrefabs/Windows";
	public const string PREFAB_POPUP_ROOT_PATH = "Assets/Resources/GUIPrefabs/Popups";

	/// <summary>
	/// One-shot switch: the next GetWindow miss first searches the scene for a GameObject named
	/// after the window, then clears it.
	/// </summary>
	public static bool InScenePopup = false;

	public void ShowWindow(string wndName, params object[] args)
	{
		// An empty params array becomes null, so windows see null rather than zero arguments.
		if (args != null && args.Length == 0) args = null;

		Action<NHGUIWindow> onGetWindow = (w) =>
		{
			if (w != null)
			{
				StartCoroutine(w.ShowWindow(args));
			}
			else
			{
				NHDebug.ForceLog("Failed Finding window [{0}]", wndName);
			}
		};

		var wnd = GetWindow(wndName);
		if (wnd == null)
		{
			// With no prefab or scene object found, fall back to loading a level with the window's
			// name.
			StartCoroutine(GetWindowFromLevel(wndName, onGetWindow));
		}
		else
		{
			onGetWindow(wnd);
		}
	}

	private NHGUIWindow GetWindow(string wndName)
	{
		NHGUIWindow wnd = Find(wndName);
		if (wnd == null)
		{
			var windowPath = string.Empty;
			GameObject src = null;
			if (!string.IsNullOrEmpty(customResourcePath))
			{
				windowPath = string.Format("{0}/{1}.prefab", customResourcePath, wndName);
				src = NHAssets.Load<GameObject>(windowPath);
				// Cleared even if the load fails, so the custom path never carries over to a later
				// lookup.
				customResourcePath = string.Empty;
			}

			if (src == null && InScenePopup)
			{
				InScenePopup = false;
				var popupGo = NHCommonUtils.ForceFindGameObject(wndName);
				if(popupGo != null)
				{
					wnd = popupGo.GetComponent<NHGUIWindow>();
					if (wnd != null) return wnd;
				}
			}

			if (src == null)
			{
				// The popup folder is tried before the window folder, so a popup prefab wins when
				// both share a name.
				windowPath = string.Format("{0}/{1}.prefab", PREFAB_POPUP_ROOT_PATH, wndName);
				src = NHAssets.Load<GameObject>(windowPath);
				if (src == null)
				{
					windowPath = string.Format("{0}/{1}.prefab", PREFAB_WINDOW_ROOT_PATH, wndName);
					src = NHAssets.Load<GameObject>(windowPath);
				}
			}

			if (src != null)
			{
				var attached = src.activeSelf;
				// Deactivating the source makes the clone start inactive. With the window script
				// disabled, the clone is switched on and off so Unity runs Awake on its components
				// while the window's OnEnable is skipped. The source's active state is then
				// restored.
				src.SetActive(false);
				var newGo = Instantiate(src) as GameObject;
				wnd = newGo.GetComponent<NHGUIWindow>();
				if (wnd != null)
				{
					wnd.enabled = false;
					newGo.SetActive(true);
					newGo.SetActive(false);
					wnd.enabled = true;
				}
				src.SetActive(attached);

				// Gives the clone the requested name instead of Unity's clone suffix; the registry
				// is rekeyed only if it already holds the window.
				RenameWindow(wnd, wndName);

				return wnd;
				
			}
		}

		return wnd;
	}

	IEnumerator GetWindowFromLevel(string wndName, Action<NHGUIWindow> onFinished)
	{
		var wnd = Find(wndName);
		if (wnd != null)
		{
			if (onFinished != null)
				onFinished(wnd);
			yield break;
		}

		// The level must share the window's name. While it loads, Find is polled each frame for up
		// to three seconds of game time. If the window never appears, or no load is in progress,
		// onFinished gets null.
		NHAssets.LoadLevelAdditive(wndName);

		if (Application.isLoadingLevel)
		{
			wnd = Find(wndName);

			float tryTime = Time.time;
			while (wnd == null && (Time.time - tryTime) < 3f)
			{
				wnd = Find(wndName);
				yield return null;
			}
			
			if (wnd != null)
			{
				if (onFinished != null)
					onFinished(wnd);
				yield break;
			}
		}

		if (onFinished != null)
			onFinished(null);
	}

	public Coroutine Preload(string wndName, Action<NHGUIWindow> onFinished = null)
	{
		//만약 Window를 안불러온 상태면 불러오고
		return StartCoroutine(PreloadCoroutine(wndName, onFinished));
	}

	public IEnumerator PreloadCoroutine(string wndName, Action<NHGUIWindow> onFinished)
	{
		var wnd = GetWindow(wndName);
		if (wnd == null)
		{
			// Waits for the level fallback, which calls onFinished itself, with null on failure.
			yield return StartCoroutine(GetWindowFromLevel(wndName, onFinished));
		}
		else if (onFinished != null)
		{
			onFinished(wnd);
		}
	}

	public void HideWindow(string wndName, EventDelegate.Callback onFinished = null, bool immediately = false)
	{
		var wnd = Find(wndName);
		if (wnd == null) return;

		wnd.HideWindow(onFinished, immediately);
	}

	public void ShowPopup(string popupName, params object[] args)
	{
		this.ShowPopup(popupName, null, null, args);
	}

	public void ShowPopup(string popupName, Action<PopupReply> onResult, params object[] args)
	{
		this.ShowPopup(popupName, onResult, null, args);
	}

	public void ShowPopup(string popupName, Action onResult, params object[] args)
	{
		this.ShowPopup(popupName, null, onResult, args);
	}

	private void ShowPopup(string popupName, Action<PopupReply> onResult, Action onResultEx, params object[] args)
	{
		Action<NHGUIWindow> onGetWindow = (w) =>
		{
			// A found window that is not an IGUIPopup is only logged, and no callbacks are
			// attached.
			if (w != null && w is IGUIPopup)
			{
				var popup = w as IGUIPopup;
				popup.onResult = onResult;
				popup.onResultEx = onResultEx;

				StartCoroutine(w.ShowWindow(args));
			}
			else
			{
				NHDebug.ForceLog("Failed Finding window [{0}]", popupName);
			}
		};

		var wnd = GetWindow(popupName);
		if (wnd == null)
		{
			StartCoroutine(GetWindowFromLevel(popupName, onGetWindow));
		}
		else
		{
			onGetWindow(wnd);
		}
	}

	public Coroutine ShowPopupModal(string popupName, params object[] args)
	{
		return StartCoroutine(ShowPopupModalCR(popupName, null, null, args));
	}

	public Coroutine ShowPopupModal(string popupName, Action<PopupReply> onResult, params object[] args)
	{
		return StartCoroutine(ShowPopupModalCR(popupName, onResult, null, args));
	}

	public Coroutine ShowPopupModal(string popupName, Action onResult, params object[] args)
	{
		return StartCoroutine(ShowPopupModalCR(popupName, null, onResult, args));
	}

	public IEnumerator ShowPopupModalCR(string popupName, Action<PopupReply> onResult, Action onResultEx, params object[] args)
	{
		NHGUIWindow wnd = GetWindow(popupName);
		if (wnd == null)
		{
			yield return StartCoroutine(GetWindowFromLevel(popupName, w => { wnd = w; }));
		}

		if (wnd != null && wnd is IGUIPopup)
		{
			var popup = wnd as IGUIPopup;
			// After BeginModal finishes, this polls each frame until the reply leaves Wait, then
			// calls EndModal. A reply that is not Wait at this point, such as the initial Invalid,
			// ends the wait at once.
			yield return popup.BeginModal(onResult, onResultEx, args);

			while(popup.modalState.reply == PopupReply.Wait)
				yield return null;
			
			popup.EndModal();
		}
		else
		{
			NHDebug.ForceLog("Failed Finding window [{0}]", popupName);
		}
	}
	#endregion

	public bool OnPressAndroidBackKey()
	{
		// Unmanaged windows take priority over the managed stack. Returns true (key consumed) for
		// windows that opt out or have not finished showing. Returns false when no window is open,
		// and otherwise whatever the window's own handler returns.
		if(0 < unManagedwndStack.Count)
		{
			NHGUIWindow wnd = unManagedwndStack.Peek();
			if (wnd.isDontCloseAndroidBackKey) // 안드로이드의 '뒤로가기'를 처리 안 하는 윈도우
				return true;

			if (wnd.isAfterShow == false)
				return true;

			return wnd.OnPressAndroidBackKey();
		}
		else if (stackCount > 0)
		{
			NHGUIWindow wnd = Peek();
			if (wnd.isDontCloseAndroidBackKey) // 안드로이드의 '뒤로가기'를 처리 안 하는 윈도우
				return true;

			if (wnd.isAfterShow == false)
				return true;

			return wnd.OnPressAndroidBackKey();
		}

		return false;
	}
}
