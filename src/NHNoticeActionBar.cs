using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NHNoticeActionBar : MonoBehaviour
{
	public UILabel	uiLabNotice;
	public UISprite	uiSprNoticeBack;
	public UIWidget	uiWudget;

	void OnEnable()
	{
		// Subscribes only while enabled, so a disabled bar receives no notices.
		NoticeListMgr.Instance.SetNoticePrintFuncAdd( OnNoticePrint );
	}

	void OnDisable()
	{
		NoticeListMgr.Instance.SetNoticePrintFuncRemove( OnNoticePrint );
	}

	#region For Animation
	UITweener[] uiTweener;

	void Awake()
	{
		if( uiTweener == null)
			uiTweener = gameObject.GetComponentsInChildren<UITweener>();

		for( int i = 0, max = uiTweener.Length; i < max; ++i)
			uiTweener[i].enabled = false;

		if ( uiWudget == null )
			uiWudget = gameObject.GetComponent<UIWidget>();

		// When you Unity Editor, if it not complete ready... I can use this following method.
		if ( uiWudget != null )
			uiWudget.alpha = 0.01f;
	}

	IEnumerator MessageTick()
	{
		// For Notice Queue else here not have a function 
		NoticeListMgr.Instance.bprintUI = true;
		uiLabNotice.pivot = UIWidget.Pivot.Center;
		float waitT = 0f;

		for( int i = 0, max = uiTweener.Length; i < max; ++i)
		{
			uiTweener[i].enabled = true;
			uiTweener[i].PlayForward();
			
			// Waits as long as the longest tween, then shows the message for 3 seconds more.
			if ( uiTweener[i].duration > waitT )
				waitT = uiTweener[i].duration;
		}
		
		yield return new WaitForSeconds( waitT + 3f );

		for( int i = 0, max = uiTweener.Length; i < max; ++i)
			uiTweener[i].PlayReverse();

		yield return new WaitForSeconds( waitT + 0.5f );

		// For Notice Queue else here not have a function 
		NoticeListMgr.Instance.bprintUI = false;
		NoticeListMgr.Instance.OnNoticeTrigger();
	}

	// The end of Notice Message Main Logic!
	void OnNoticePrint( NoticeListMgr.NoticeMessage notice, bool bMessage)
	{

		// A new notice cancels the one showing; its tweens are left at whatever point they
		// reached.
		StopCoroutine("MessageTick");
		StopCoroutine("NoticeTick");

		uiLabNotice.text = notice.noticeDesc;
		if ( notice.NoticeType == eNoticeType.chat )
		{
			ChattingMgr.Instance.OnNoticeOutput( notice );		
		}
		else if( bMessage )
		{
			this.StartCoroutine( "MessageTick" );
		}
		else
			StartCoroutine("NoticeTick");
	}

	IEnumerator NoticeTick()
	{
		// For Notice Queue else here not have a function 
		NoticeListMgr.Instance.bprintUI = true;
		uiLabNotice.pivot = UIWidget.Pivot.Left;
		// Starts the label at the back sprite's right edge so it scrolls in from the right.
		uiLabNotice.cachedTransform.localPosition = new Vector3( uiSprNoticeBack.localCorners[2].x, 0f, 0f );

		float waitT = 0;
		for( int i = 0, max = uiTweener.Length; i < max; ++i)
		{
			uiTweener[i].enabled = true;
			uiTweener[i].PlayForward();
			
			if ( uiTweener[i].duration > waitT )
				waitT = uiTweener[i].duration;
		}

		yield return new WaitForSeconds( waitT + 0.5f );

		// for wait until position move
		do 
		{
			uiLabNotice.cachedTransform.Translate( Vector3.left * Time.deltaTime * 0.8f, Space.Self); // alignment UISprite Back`s left coner!
            yield return null;
		}while(uiLabNotice.worldCorners[3].x - uiSprNoticeBack.worldCorners[0].x > 0.1f);

		for( int i = 0, max = uiTweener.Length; i < max; ++i)
			uiTweener[i].PlayReverse();

		yield return new WaitForSeconds( waitT + 0.5f );

		// For Notice Queue else here not have a function 
		NoticeListMgr.Instance.bprintUI = false;
		NoticeListMgr.Instance.OnNoticeTrigger();
	}
	#endregion

}
