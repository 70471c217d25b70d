/*
 * Modal popup that points an arrow at a scene object found by name for a set time, then closes
 * with OK. ShowWindow sets the arrow's rotation and offset and restarts PlayEvent. PlayEvent waits
 * for the target to exist, then each frame maps the target's position through its own camera's
 * viewport into the UI camera's world space. This repeats until the duration runs out.
 */
using UnityEngine;
using System.Collections;
using System;

public class NHPopup_FocusArrow :  NHGUIPopup<NHPopup_FocusArrow>
{
    public override bool isManaged { get { return false; } }

    public static bool bIsActive = false;
    public Transform uiTrfCursorMove;
    public Transform uiTrfCursorRotate;
    public Transform uiTrfCursorOffset;


    public UITweener uiTwnArrowPosition;

    public enum eDir
    {
        Left = 0,
        Right,
        Up,
        Down,
        Max
    }

    GameObject uiGoIndocate;
    string strFindObjName;

    float durationTime;

    protected void Awake()
    {
        base.Awake();
        uiTrfCursorMove.gameObject.SetActive(false);
    }

    public static Coroutine ShowModalPopup(string _findObjectName, eDir _dir, float _offset = .0f, float _durationAniCount = 2.0f, Action<PopupReply> _callback = null)
    {
        return ShowModal(_callback, _findObjectName, _dir, _offset, _durationAniCount);
    }

    void ShowWindow(string _findObjectName, eDir _dir, float _offset = .0f, float _durationAniCount = 2.0f)
    {
        strFindObjName = _findObjectName;
        // The duration is counted in tween cycles: 2.0 with a 0.5 s tween gives 1 s of pointing.
        durationTime = _durationAniCount * uiTwnArrowPosition.duration;

        float eulerZ = 0.0f;

        // Up, and any other value, leaves the arrow unrotated; Left, Right and Down turn it about
        // Z.
        switch (_dir)
        {
            case eDir.Left: eulerZ = 90.0f; break;
            case eDir.Right: eulerZ = -90.0f; break;
            case eDir.Down: eulerZ = 180.0f; break;
            default: eulerZ = 0.0f; break;
        }

        uiTrfCursorRotate.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, eulerZ));
        uiTrfCursorOffset.localPosition = new Vector3(0.0f, _offset, 0.0f);
  
        uiTwnArrowPosition.ResetToBeginning();
        uiTwnArrowPosition.tweenFactor = 0.0f;
        uiTrfCursorMove.gameObject.SetActive(false);

        StopCoroutine("PlayEvent");
        StartCoroutine("PlayEvent");
   
    }

    IEnumerator PlayEvent()

    {
        // Waiting two frames gives the target time to be created and named before the search.
        yield return null;
        yield return null;

        uiGoIndocate = null;
        int tryCount = 10;
        while (true)
        {
            // GameObject.Find only returns active objects, so the target must be active to be
            // found.
            uiGoIndocate = GameObject.Find(strFindObjName);
            if (null != uiGoIndocate) break;
            if (--tryCount == 0)
            {
            }
            yield return null;
        }

        uiTrfCursorMove.gameObject.SetActive(true);
        uiTrfCursorMove.localPosition = Vector3.zero;

        Camera TargetCam = NGUITools.FindCameraForLayer(uiGoIndocate.layer);
        Camera uiCamera = NGUITools.FindCameraForLayer(uiTrfCursorMove.gameObject.layer);

        while (0 < durationTime)
        {
            Vector3 vp = TargetCam.WorldToViewportPoint(uiGoIndocate.transform.position);
            Vector3 wp = uiCamera.ViewportToWorldPoint(vp);
            wp.z = 0.0f;
            uiTrfCursorMove.position = wp;

            // RealTime.deltaTime is unscaled, so the countdown keeps running while the game's time
            // scale is paused.
            durationTime -= RealTime.deltaTime;

            yield return null;
        }

        OnOK();
    }
}
