/*
 * Displays one notice string. OnNoticePrint stops any running tick, then starts MessageTick for a
 * centered message or NoticeTick for a line that scrolls left across the backing sprite. Both set
 * NoticeListMgr.bprintUI while the notice is showing and play the child tweeners forward and then
 * back. At the end they clear the flag and call OnNoticeTrigger, so the manager can show the next
 * notice.
 */
using UnityEngine;
using System.Collections;

public class NHGUIItem_NoticeBar : MonoBehaviour {

	public UILabel		uiLabNotice;
	public UISprite		uiSprNoticeBack;
	public UIWidget		uiWudget = null;

	UITweener[]			uiTweener = null;
	
	
	void Awake() {
		if( uiTweener == null )
			uiTweener	= gameObject.GetComponentsInChildren<UITweener>();

		for( int loop = 0, max = uiTweener.Length; loop < max; loop++ )
			uiTweener[loop].enabled = false;

		if( uiWudget == null )
			uiWudget	= gameObject.GetComponent<UIWidget>();

		if( uiWudget != null )
			uiWudget.alpha	= 0.01f;
	}

	void OnEnable() {
	}

	void OnDisable() {

	}

	IEnumerator MessageTick() {
		NoticeListMgr.Instance.bprintUI	= true;

		uiLabNotice.pivot	= UIWidget.Pivot.Center;

		float waitT	= 0;
		for( int loop = 0, max = uiTweener.Length; loop < max; loop++ )
		{
			uiTweener[loop].enabled	= true;
			uiTweener[loop].PlayForward();
			if( uiTweener[loop].duration > waitT )
				waitT	= uiTweener[loop].duration;
		}
		
		// Waits for the longest tween plus three seconds of display before reversing.
		yield return new WaitForSeconds( waitT + 3 );

		for( int loop = 0, max = uiTweener.Length; loop < max; loop++ )
			uiTweener[loop].PlayReverse();
		
		yield return new WaitForSeconds( waitT + 0.5f );

		NoticeListMgr.Instance.bprintUI	= false;
		NoticeListMgr.Instance.OnNoticeTrigger();
	}

	void OnNoticePrint(string desc, bool bMessage) {
		StopCoroutine("MessageTick");
		StopCoroutine("NoticeTick");

		uiLabNotice.text	= desc;
		
		if( bMessage )
			StartCoroutine("MessageTick");
		else
			StartCoroutine("NoticeTick");
	}

	IEnumerator NoticeTick() {
		NoticeListMgr.Instance.bprintUI	= true;

		uiLabNotice.pivot		= UIWidget.Pivot.Left;
		// With a left pivot, placing the label at the sprite's local corner 2 (top-right in NGUI
		// order) starts the text at the right edge of the sprite.
		uiLabNotice.cachedTransform.localPosition	= new Vector3( uiSprNoticeBack.localCorners[2].x, 0.0f, 0.0f );

		float waitT	= 0;
		for( int loop = 0, max = uiTweener.Length; loop < max; loop++ )
		{
			uiTweener[loop].enabled	= true;
			uiTweener[loop].PlayForward();
			if( uiTweener[loop].duration > waitT )
				waitT	= uiTweener[loop].duration;
		}
		
		yield return new WaitForSeconds( waitT + 0.5f );
		
		do {
			// Moves in local space at 0.8 units per second of frame time, until the sprite's
			// bottom-left world corner is within 0.1 of the label's bottom-right corner, which
			// means the text has passed the sprite's left edge.
			uiLabNotice.cachedTransform.Translate( Vector3.left * Time.deltaTime * 0.8f, Space.Self );
			yield return null;
		}
		while( Vector3.Distance( uiSprNoticeBack.worldCorners[0], uiLabNotice.worldCorners[3] ) > 0.1f );

		for( int loop = 0, max = uiTweener.Length; loop < max; loop++ )
			uiTweener[loop].PlayReverse();

		yield return new WaitForSeconds( waitT + 0.5f );

		NoticeListMgr.Instance.bprintUI	= false;
		NoticeListMgr.Instance.OnNoticeTrigger();
	}
}
