/*
 * A popup window with sort toggles. ShowWindow runs the callback registered for the given type and
 * replays the child tweens from their start. OnSortFunc shows the popup and registers CloseFunc on
 * the UI state machine's path, and CloseFunc removes that entry and hides the popup.
 */
using System;
using UnityEngine;

public class InJewelInvenSort : GUIPopupWindow
{
    public UIToggle[] m_Toggle;
    private Action m_OkFunc;
    UITweener[] m_tweener;

    /// <summary>
    /// When a UI state machine exists, the popup moves under its contents root.
    /// </summary>
    protected void Awake()
    {
        if (UIStateMachine.StaticUIMachine != null)
        {
            UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvent.transform, this.transform);
        }
    }

    /// <summary>
    /// Calls the deleCall entry for type with the three arguments, then restarts the tweens.
    /// </summary>
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow(null, null, 0f);
        ((deleCallFunc)deleCall[type])(arg1, arg2, arg3);

        TweenerReset();
        TweenerPlay();
    }

    public void OnSortFunc(object arg1 = null, object arg2 = null, object arg3 = null)
    {
        NGUITools.SetActive(this.gameObject, true);
        UIStateMachine.StaticUIMachine.AddPath(this.gameObject, CloseFunc);
    }

    /// <summary>
    /// Ignored while hidden; otherwise runs m_OkFunc if one is set, then closes.
    /// </summary>
    void SortOk()
    {
        if(!this.gameObject.activeSelf)
            return;

        if (m_OkFunc != null)
        { 
            m_OkFunc();
        }

        CloseFunc();
    }

    public void CloseFunc()
    {
        UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        NGUITools.SetActive(this.gameObject, false);
    }

    /// <summary>
    /// The tweeners are collected once, then each is rewound so that TweenerPlay starts it from the
    /// beginning.
    /// </summary>
    private void TweenerReset()
    {
        if (m_tweener == null)
            m_tweener = GetComponentsInChildren<UITweener>();

        for (byte i = 0; i < m_tweener.Length; i++)
        {
            m_tweener[i].ResetToBeginning();
        }
    }

    private void TweenerPlay()
    {
        if (m_tweener == null)
            m_tweener = GetComponentsInChildren<UITweener>();

        for (byte i = 0; i < m_tweener.Length; i++)
        {
            m_tweener[i].PlayForward();
        }
    }
}
