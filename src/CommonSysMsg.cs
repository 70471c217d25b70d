/*
 * Shows one system line at a time, in two modes. PrintMessage centres a message, plays the in
 * clip, waits, plays the out clip and hides. PrintNotice places a left-aligned notice at
 * AnchorTrans and scrolls it left until it clears the background, then runs the stored callback
 * and hides. Every call runs Init first, which stops both coroutines and drops the callbacks, so a
 * new call replaces what was showing.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class CommonSysMsg : MonoBehaviour {
	public Animation	SysMsgAnim;
	public AnimationClip	SySMsgInClip;
	public AnimationClip	SySMsgOutClip;

	public UILabel			SysMgtTxt;

	public UISprite			moveBack;
	public Transform		AnchorTrans;
	
	private Transform		m_sysTrans;

	

	private System.Action m_NoticeOnFunc;
	private System.Action m_NoticeOffFunc;

	private void OnDestroy()
	{
	}

	private void Init()
	{
		m_NoticeOnFunc = null;
		m_NoticeOffFunc = null;
	
		// StopCoroutine by name only stops coroutines that were started by name, so both starts
		// use strings.
		StopCoroutine("MessageTick");
		StopCoroutine("NoticeTick");

		NGUITools.SetActive(this.gameObject, false);
	}

	public void PrintMessage(string message, float playT = 4f)
	{
		Init();
		// Activated again after Init, because a coroutine cannot start on an inactive object.
		NGUITools.SetActive(this.gameObject, true);

		SysMgtTxt.text = message;
		SysMgtTxt.pivot = UIWidget.Pivot.Center;
		SysMgtTxt.cachedTransform.localPosition = Vector3.zero;
		
		StopCoroutine("MessageTick");
		StartCoroutine("MessageTick", playT);
	}

	IEnumerator MessageTick( float playT = 4f )
	{
		SysMsgAnim.PlayQueued(SySMsgInClip.name, QueueMode.PlayNow);

		// The hold time is the in clip length times playT: a 0.5 s clip with the default 4 gives 2
		// s.
		float tickCount = SySMsgInClip.length * playT;
		yield return new WaitForSeconds(tickCount);

		SysMsgAnim.PlayQueued(SySMsgOutClip.name, QueueMode.PlayNow);
		tickCount = SySMsgInClip.length * 1f;
		yield return new WaitForSeconds(tickCount);

		NGUITools.SetActive(this.gameObject, false);
	}

	public void PrintNotice(string notice, System.Action offFunc)
	{
		Init();

		if( string.IsNullOrEmpty(notice)) 
		{
			if(offFunc != null)
				offFunc.Invoke();

			return;
		}
		NGUITools.SetActive(this.gameObject, true);
		this.SysMgtTxt.text = notice;
		this.SysMgtTxt.pivot = UIWidget.Pivot.Left;
		this.SysMgtTxt.cachedTransform.localPosition = AnchorTrans.localPosition;


		m_NoticeOffFunc = offFunc;

		StopCoroutine("NoticeTick");
		StartCoroutine("NoticeTick");
	}

	IEnumerator NoticeTick()
	{
		System.DateTime oldTime = ServerTime.Now;
		long oldTick = oldTime.Ticks;

		SysMsgAnim.PlayQueued(SySMsgInClip.name, QueueMode.PlayNow);
		
		float tickCount = SySMsgInClip.length + 0.5f;

		float tick = 0;
		yield return new WaitForSeconds(tickCount);

		while (true)
		{
			if(m_sysTrans == null) m_sysTrans = SysMgtTxt.transform;

			float _backSX = moveBack.worldCorners[0].x;
			float _backEX = moveBack.localCorners[3].x;
			float _lblX = SysMgtTxt.worldCorners[3].x;
			// Stops when the label's right edge reaches the background's left edge, within 0.1
			// world units, or after 20 s of scaled scrolling time.
			if(Mathf.Abs(_backSX - _lblX) < 0.1f || tick > 20f )
			{
				long nowTick = (ServerTime.Now.Ticks - oldTick);
				System.TimeSpan nowtiem = new System.TimeSpan(nowTick);
				break;
			}


			// Moves the label 0.5 world units per second.
			m_sysTrans.Translate(Vector3.left * Time.deltaTime * 0.5f, Space.World);
			tick += Time.deltaTime;
			yield return null;
		}

		SysMsgAnim.PlayQueued(SySMsgOutClip.name, QueueMode.PlayNow);
		tickCount = SySMsgInClip.length * 0.5f;
		yield return new WaitForSeconds(tickCount);
		
		if(m_NoticeOffFunc != null)
			m_NoticeOffFunc.Invoke();

		NGUITools.SetActive(this.gameObject, false);
	}



	public void PrintMessageOff()
	{
		// Hides at once; the notice callback is dropped, not run.
		Init();
	}
}
