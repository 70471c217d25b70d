/*
 * Plays a chain of monologue lines full screen: the screen dims, each line fades in, stays for a
 * set time and fades out, then the screen undims and the popup reports OK. Tween finish events set
 * flags that the coroutines poll each frame, so SetContents, Description and Dimming move on only
 * when the matching tween ends. The skip button and the Android back key share OnSkip, which cuts
 * the current line short. The static bIsActive flag follows the popup's enabled state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class NHPopup_Monologue : NHGUIPopup<NHPopup_Monologue>
{
    public static bool bIsActive = false;

    /// <summary>
    /// GUI
    /// </summary>
    public UIPanel uiPanfadePanel;
    public UILabel uiLabTalk;
    public TypewriterEffect uiTypeEffect;

	public UITweener uiTweDimming;
    public UITweener uiTwnDescription;
	public UIButton uiBtnSkip;
	public float DescriptionOpenTime;


    /// <summary>
    /// 반복 적용 타이머
    /// </summary>>
    private float viewDuration = 0;

    /// <summary>
    /// 독백 끝임?
    /// </summary>
    private bool finishAll = false;

    /// <summary>
    /// 연출 끝났니? ㅇㅇ
    /// </summary>
    private bool dimmingActionFinish = false;

    /// <summary>
    /// 연출 끝났니? ㅇㅇ
    /// </summary>
    private bool descActionFinish = false;



    /// <summary>
    /// Seconds the current line stays fully shown; Description sets it from DescriptionOpenTime and
    /// counts it down, and OnSkip sets it to zero.
    /// </summary>
    private float ViewTextTime = 0;

    /// <summary>
    /// text list
    /// </summary>
    private List<string> texts = new List<string>();


    public override bool isManaged
    {
        get { return false; }
    }

    public override bool isFullscreenWindow
    {
        get { return true; }
    }

    protected void Awake()
    {
        base.Awake();

        if (null != this.uiTweDimming)
		{
            // The flags are only set here; the coroutines clear them before each tween they wait
            // on.
            EventDelegate.Set(this.uiTweDimming.onFinished, () =>
			{
				this.dimmingActionFinish = true;
			});
		}

        if (null != this.uiTwnDescription)
        {
            EventDelegate.Set(this.uiTwnDescription.onFinished, () =>
            {
                this.descActionFinish = true;
            });
        }

		if (null != this.uiBtnSkip)
		{
			EventDelegate.Set(this.uiBtnSkip.onClick, this.OnSkip);
		}
    }

    public static void ShowPopup(string _monologueTirggerKey, Action<PopupReply> _callback = null)
    {
        // Unknown key names are ignored and no popup is shown; a known name is converted to the
        // integer value of its enum member.
        if (!Enum.IsDefined(typeof(eMonologueEvent), _monologueTirggerKey))
            return;

        eMonologueEvent value = (eMonologueEvent)Enum.Parse(typeof(eMonologueEvent), _monologueTirggerKey);
        ShowPopup((int)value, _callback);
    }

    public static void ShowPopup(int monologueID, Action<PopupReply> _callback = null)
    {
        Show(_callback, monologueID);
    }

    public void OnEnable()
    {
        bIsActive = true;
    }

    public void OnDisable()
    {
        bIsActive = false;
    }

    public override bool OnPressAndroidBackKey()
    {
        OnSkip();

        return true;
    }

    private void OnSkip()
    {
        // Setting both values ends whichever wait Description is in: the fade-in wait and the hold
        // countdown end at once, and during fade-out the wait ends without the tween finishing.
        this.descActionFinish = true;
        this.ViewTextTime = 0;
    }

    #region update dialog

    private void ShowWindow(int _monologueID)
    {
        // Started by name, so the coroutine can also be stopped by that name through Unity's
        // string-based StopCoroutine.
        StartCoroutine("SetContents", _monologueID);
    }

    IEnumerator SetContents(int _monologueID)
    {
        this.finishAll = false;
        this.uiLabTalk.gameObject.SetActive(false);

        // The label is hidden during the dim-in and shown after it. The camera is disabled for the
        // whole chain and re-enabled before dimming out.
        yield return this.StartCoroutine(this.Dimming(true));

        this.uiLabTalk.gameObject.SetActive(true);

		//카메라 비황성화.
		NHLevelTransaction.Instance.ActiveCamera(false);

        // Each event supplies a dialog file name and a text ID. The loop stops when the event is
        // missing, when the file name is not a Files member, or when the next event ID is 0. For
        // example, event 10 pointing to 11, and 11 pointing to 0, shows two lines. Even if the
        // first event is missing, the screen still undims and OnOK is called.
        while (true)
        {
            DataMonologueEvent currentEvent = TableData<TableMonologueEvent, DataMonologueEvent>.Instance.Find(_monologueID);
            if (null == currentEvent)
                break;

            if (!Enum.IsDefined(typeof(Files), currentEvent.DialogFile))
                break;

            Files file = (Files)Enum.Parse(typeof(Files), currentEvent.DialogFile);
            string talkData = TextLoader.Get(file, currentEvent.DialogID);
            yield return this.StartCoroutine(this.Description(talkData));

            _monologueID = currentEvent.GetNextEventID();

            if (0 == _monologueID)
                break;
        }

		NHLevelTransaction.Instance.ActiveCamera(true);

        yield return this.StartCoroutine(this.Dimming(false));

        this.OnOK();
    }

    IEnumerator Description(string str)
    {
        // The hold time is reset for each line, so each line stays about DescriptionOpenTime
        // seconds after its fade-in ends; a value of 3 gives roughly 3 seconds, counted down with
        // smoothDeltaTime.
        this.ViewTextTime = this.DescriptionOpenTime;
        this.uiTypeEffect.Finish();
        this.uiLabTalk.text = str;
        this.descActionFinish = false;

        this.uiTwnDescription.ResetToBeginning();
        this.uiTwnDescription.tweenFactor = 0;
        this.uiTwnDescription.PlayForward();

        while (false == this.descActionFinish)
            yield return null;

        // 켜진 상태로 딜레이.
        while (0 < this.ViewTextTime)
        {
            this.ViewTextTime -= Time.smoothDeltaTime;
            yield return null;
        }

        // 끄기.
        this.descActionFinish = false;
        this.uiTwnDescription.PlayReverse();

        while (false == this.descActionFinish)
            yield return null;
    }

    IEnumerator Dimming(bool bForward)
    {
        if (bForward)
        {
            // Forward always starts from the beginning, while reverse plays back from wherever the
            // tween currently is.
            this.uiTweDimming.ResetToBeginning();
            this.uiTweDimming.tweenFactor = 0;
            this.uiTweDimming.PlayForward();
        }
        else
        {
            this.uiTweDimming.PlayReverse();
        }

        // The flag is cleared after the tween starts, then polled every frame until the finish
        // event sets it.
        this.dimmingActionFinish = false;

        while (false == this.dimmingActionFinish)
            yield return null;
    }
    #endregion

    string ParseText(string original)
    {
        return original;
    }
}
