/*
 * Library window that switches the town's global UI to the Library state when it comes to the
 * front. ShowWindow resets to the first tab, hides every new-item indicator, fires the
 * EnterLibrary event and starts the level fade-in.
 */
using System;
using System.Collections;

public class NHWindow_Library : NHGUIWindow
{
	//------------------------------------------------------------------
	public enum eTapType
	{
		LIBRARY,
		EVOLUTION,

		DEFAULT = LIBRARY
	}

	eTapType			tapType;

	public UIToggle[]	uitoggle;
	public UISprite[]	uiSprNewIndicate;

	public UIButton		uiBtnClose;
	//------------------------------------------------------------------

	protected new void Awake()
	{
		base.Awake();

		if(null != uiBtnClose)
		{
			EventDelegate.Set(uiBtnClose.onClick, OnBack);
		}
	}

	void OnEnable()
	{
	}

	public override void OnFrontTop(bool forward)
	{
		base.OnFrontTop( forward );

		NHTownUI_Global.SetGlobalUIState( NHTownUI_Global.eType.Library );
	}

 	IEnumerator ShowWindow()
	{
		tapType = eTapType.LIBRARY;

		if	(0 < uiSprNewIndicate.Length)
		{
			Array.ForEach( uiSprNewIndicate, (x) => { x.cachedGameObject.SetActive( false ); });
		}

		if(0 < uitoggle.Length)
		{
			// The tab enum value indexes the toggle array, so LIBRARY selects toggle 0.
			uitoggle[(int)tapType].value = true;
		}

		NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterLibrary);

		// 레벨 연출
		NHLevelTransaction.FadeIn();

		yield break;
	}

	void ButtonEvent()
	{

	}
}
