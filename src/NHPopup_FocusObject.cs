/*
 * Modal popup that highlights a scene object found by name; when the player taps the overlay
 * button, it forwards that tap to the object and closes with OK. ShowWindow stores the name and
 * offset, restarts the alert tweens and starts AddEvent. AddEvent waits for the object, then each
 * frame keeps the cursor over it and the top-layer button at the offset point. FinishAction
 * accepts one tap per showing, and only once the object has been found.
 */
using UnityEngine;
using System.Collections;
using System;

public class NHPopup_FocusObject : NHGUIPopup<NHPopup_FocusObject>
{
    public override bool isManaged { get { return false; } }

    public static bool bIsActive = false;
    public Transform uiTrsCursor;
    public Transform uiTrsCursorOffset;
    public GameObject uiGoAlertEffect;
    public GameObject uiGoTopLayer;
    public UIButton uiBtnTopLayer;

    /// <summary>
    /// Set by the first accepted tap, so repeat taps do nothing until ShowWindow clears it.
    /// </summary>
    bool bFinishAction = false;

    GameObject uiGoIndocate;
    string strFindObjName;

    protected void Awake()
    {
        base.Awake();
        if (uiBtnTopLayer != null)
            EventDelegate.Set(uiBtnTopLayer.onClick, FinishAction);

        uiTrsCursor.gameObject.SetActive(false);
    }

    public static Coroutine ShowModalPopup(string _findObjectName, float _xoff = .0f, float _yoff = .0f, Action<PopupReply> _callback = null)
    {
        return ShowModal(_callback, _findObjectName, _xoff, _yoff);
    }

    void ShowWindow(string _findObjectName, float _xoff = .0f, float _yoff = .0f)
    {
        strFindObjName = _findObjectName;
        bFinishAction = false;
        uiGoIndocate = null;
        // Offset of the tap button from the cursor, in the cursor's local space.
        uiTrsCursorOffset.localPosition = new Vector3(_xoff, _yoff, 0.0f);
        uiTrsCursor.gameObject.SetActive(false);
        StopCoroutine("AddEvent");
        StartCoroutine("AddEvent");

        uiBtnTopLayer.gameObject.SetActive(true);
        // The true argument includes inactive children, so tweens on hidden parts restart as well.
        UITweener[] _alertEvtUtweens = uiGoAlertEffect.GetComponentsInChildren<UITweener>(true);

        if (_alertEvtUtweens != null)
        {
            for (int loop = 0, max = _alertEvtUtweens.Length; loop < max; loop++)
            {
                _alertEvtUtweens[loop].ResetToBeginning();
                _alertEvtUtweens[loop].tweenFactor = 0.0f;
                _alertEvtUtweens[loop].PlayForward();
            }
        }

        uiTrsCursor.gameObject.SetActive(false);
    }

    IEnumerator AddEvent()
    {
        yield return null;
        yield return null;

        uiGoIndocate = null;
        int tryCount = 10;
        while (true)
        {
            uiGoIndocate = GameObject.Find(strFindObjName);
            if (null != uiGoIndocate) break;
            if (--tryCount == 0)
            {
            }
            yield return null;
        }

        uiTrsCursor.gameObject.SetActive(true);
        Camera TargetCam = NGUITools.FindCameraForLayer(uiGoIndocate.layer);
        Camera uiCamera = NGUITools.FindCameraForLayer(uiTrsCursor.gameObject.layer);

        while (true)
        {
            Vector3 vp = TargetCam.WorldToViewportPoint(uiGoIndocate.transform.position);
            Vector3 wp = uiCamera.ViewportToWorldPoint(vp);
            wp.z = 0.0f;
            uiTrsCursor.position = wp;

            // The tap area follows the offset point every frame, so it stays over the target if
            // the target moves.
            uiGoTopLayer.transform.position = uiTrsCursorOffset.position;

            yield return null;
        }
    }

    public void FinishAction()
    {
        // Taps that come before AddEvent finds the target are ignored and do not set the latch.
        if (null == uiGoIndocate)
        {
            return;
        }

        if (bFinishAction) return;
        bFinishAction = true;

        StopCoroutine("_FinishAction");
        StartCoroutine("_FinishAction");
    }

    IEnumerator _FinishAction()
    {
        // Broadcasts NGUI click and press messages, so targets with either kind of handler respond;
        // only disabled buttons, which ignore the click message, have their delegates run directly.
        UIButton[] _buttons = uiGoIndocate.GetComponentsInChildren<UIButton>();
        if (_buttons != null)
        {
            for (int loop = 0, max = _buttons.Length; loop < max; loop++)
            {
                if (!_buttons[loop].isEnabled) EventDelegate.Execute(_buttons[loop].onClick);
            }  
        }

        uiGoIndocate.BroadcastMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        uiGoIndocate.BroadcastMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        uiGoIndocate.BroadcastMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        // One frame lets the target handle the messages before the reference is cleared and the
        // popup closes.
        yield return null;
        uiGoIndocate = null;
        uiTrsCursor.gameObject.SetActive(false);
        OnOK();
    }
}
