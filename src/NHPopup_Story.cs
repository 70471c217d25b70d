/*
 * Plays scripted dialog built from DataDialogEvent table entries. ShowWindow loads the first event
 * and pages it out, and then each OnButtonNext press shows up to three lines through the
 * typewriter. When the lines run out it follows GetNextEventID, and it closes on 0. ConsistDialog
 * shows the speaker's portrait on the left or right through SideInfo and queues the text lines. It
 * also gives the in-scene ScenarioActor an emoticon and an animation, which are undone before the
 * next event or on disable. AutoNext advances on its own after autoNextTime seconds of finished
 * typing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class NHPopup_Story : NHGUIPopup<NHPopup_Story>
{
	[Serializable]
	public class SideInfo
	{
		public UITweener uiCharacterAnchor;
		public UITweener uiNameAnchor;
		public UILabel uiLabName;

		[NonSerialized]
		[HideInInspector]
		public GameObject			opennedNPC;
		[NonSerialized]
		[HideInInspector]
		public int					openedID;

		/// <summary>
		/// Forgets the speaker id but keeps the portrait object, so the next SetSpecker always
		/// reloads it.
		/// </summary>
		public void ClearOpenID()
		{
			openedID = 0;
		}

		/// <summary>
		/// Unlike ClearOpenID, this also destroys the portrait, and OnDisable calls it for each
		/// side.
		/// </summary>
		public void Clear()
		{
			if(null != opennedNPC)
			{
				NGUITools.Destroy(opennedNPC);
			}
			openedID = 0;
		}

		public void Active(bool _bSet)
		{
			uiCharacterAnchor.gameObject.SetActive(_bSet);
			uiNameAnchor.gameObject.SetActive(_bSet);
		}

		/// <summary>
		/// A new speaker swaps the portrait, replays every tween under the character anchor and
		/// hides the name until FinishAction. A repeat speaker only shows the name again.
		/// </summary>
		public void SetSpecker(int _speakerID, string _Name)
		{
			if(openedID != _speakerID)
			{
				uiLabName.text = _Name;

				if(null != opennedNPC)
				{
					NGUITools.Destroy(opennedNPC);
				}

				TableDialogSpeaker dat = TableData<TableDialogSpeaker, DataDialogSpeaker>.Instance;

				DataDialogSpeaker ddSpeaker = dat.Find(_speakerID);

				GameObject goNewNPC = NHAssets.Load<GameObject>(ddSpeaker.PrefabPath());

				if(null != goNewNPC)
				{
					opennedNPC = NGUITools.AddChild(uiCharacterAnchor.gameObject, goNewNPC);
					openedID = _speakerID;
				}
				
				// The true argument includes inactive children, so tweens on hidden parts replay
				// too.
				UITweener[] tws = uiCharacterAnchor.GetComponentsInChildren<UITweener>(true);

				if(null != tws)
				foreach(UITweener tw in tws)
				{
					tw.ResetToBeginning();
					tw.tweenFactor = 0.0f;
					tw.PlayForward();
				}
				uiNameAnchor.gameObject.SetActive(false);
			}
			else
			{
				uiNameAnchor.gameObject.SetActive(true);
			}

			// Set replaces earlier onFinished handlers, so repeated calls never stack
			// FinishAction.
			EventDelegate.Set(uiCharacterAnchor.onFinished, FinishAction);
			uiCharacterAnchor.gameObject.SetActive(true);
		}

		/// <summary>
		/// Runs once the character tween ends, then replays the name tween from the start.
		/// </summary>
		private void FinishAction()
		{
			uiNameAnchor.gameObject.SetActive(true);
			uiNameAnchor.ResetToBeginning();
			uiNameAnchor.tweenFactor = 0.0f;
			uiNameAnchor.PlayForward();
		}
	}

	/// <summary>
	/// Static, true from OnEnable until the end of OnDisable.
	/// </summary>
	public static bool bIsActive = false;

	public Animation aniBboard;

	public UILabel uiLabTalk;
	public UIButton uiBtnNext;
	public TypewriterEffect typewriterEffect;
	/// <summary>
	/// Seconds counted in AutoNext only while the typewriter is idle.
	/// </summary>
	public float autoNextTime = 0.0f;
	public SideInfo[] sideInfo;

	private Queue<string> talkQueue = new Queue<string>();
	private DataDialogEvent currentdialogEvent;
	private ScenarioActor CurrentSpeacker = null;
	/// <summary>
	/// True once a non-X animation was played, so the speaker is sent back to Idle later.
	/// </summary>
	private bool nNeedBackIdle = false;

	public override bool isManaged{ get { return false; } }

	protected override void Awake()
	{
		base.Awake ();
		
		if(null != uiBtnNext)
		{
			EventDelegate.Set( uiBtnNext.onClick, OnButtonNext );
		}

		// Overwrites any inspector value with the effect on the talk label.
		typewriterEffect = uiLabTalk.gameObject.GetComponent<TypewriterEffect>();
		nNeedBackIdle = false;
	}

	public void OnEnable()
	{
		bIsActive = true;
	}

	public void OnDisable()
	{
		for(int i = 0,iMax = sideInfo.Length; i < iMax; ++i){
			sideInfo[i].Clear();
		}

		if(null != CurrentSpeacker)
		{
			CurrentSpeacker.HeadUpInfo.HideEmoticon();

			if(nNeedBackIdle)
			{
				CurrentSpeacker.PlayAnimationByName("Idle", true);
			}
			nNeedBackIdle = false;
			CurrentSpeacker = null;
		}

		bIsActive = false;
	}

	public static void ShowPopup( string _dialogTriggerKey, Action<PopupReply> _callback = null ) 
	{
		// A key that names no eDialogEvent member is ignored, and nothing is shown.
		if(Enum.IsDefined(typeof(eDialogEvent), _dialogTriggerKey) == false)
		{
			return;
		}
		// IsDefined on a string checks member names, and the member's numeric value then becomes
		// the dialog id.
		eDialogEvent newID = (eDialogEvent)Enum.Parse(typeof(eDialogEvent), _dialogTriggerKey); 
		ShowPopup((int)newID, _callback);
	}

	public static void ShowPopup(int _dialogID, Action<PopupReply> _callback = null ) 
	{
		Show( _callback, _dialogID);
	}

	void ShowWindow(int _dialogID) 
	{
		// Loads the first event, then OnButtonNext shows its first page.
		ConsistDialog(_dialogID);
		OnButtonNext();
	}

	/// <summary>
	/// Back closes the popup and reports the key as handled.
	/// </summary>
	public override bool OnPressAndroidBackKey()
	{
		OnOK ();
		return true;
	}

	void OnButtonSkip() {	
		StopCoroutine ("AutoNext");
		OnOK();			
	}

	void OnButtonNext()
	{
		// A press during typing completes the text instead of advancing.
		if(typewriterEffect.isActive)
		{
			typewriterEffect.Finish ();
			return;
		}

		// Moves to the next event only once every line of this one is shown.
		if (talkQueue.Count == 0) 
		{
			int nextEventID = currentdialogEvent.GetNextEventID();
			// A next id of 0 ends the dialog.
			if (nextEventID == 0) {
				OnButtonSkip();
				return; 
			}

			ConsistDialog(nextEventID);
		}

		// With 7 lines the pages hold 3, 3 and 1, because the post-decrement lets the loop pass
		// for the values 3, 2 and 1.
		int iMaxlineCountOnScreen = 3;

		StringBuilder sb = new StringBuilder();

		while (0 < iMaxlineCountOnScreen--  && 0 < talkQueue.Count) {
			
			sb.Append(talkQueue.Dequeue());
			sb.Append("\n");
		}

		// Finishes the old typing, swaps the text and restarts the typewriter, then restarts
		// AutoNext so only one timer runs.
		typewriterEffect.Finish();
		uiLabTalk.text = sb.ToString();
		typewriterEffect.ResetToBeginning();
		StopCoroutine("AutoNext");
		StartCoroutine("AutoNext", autoNextTime);
	}

	IEnumerator AutoNext(float _delayTime)
	{
		float remain = _delayTime;
		// With _delayTime 0 or less the loop is skipped and OnButtonNext runs at once.
		while (0.0f < remain) {
			if (typewriterEffect.isActive == false) {
				remain -= RealTime.deltaTime;
			}
			yield return null;
		}
			 
		OnButtonNext();
	}

	private bool ConsistDialog(int _EventID)
	{
		TableDialogEvent dat = TableData<TableDialogEvent, DataDialogEvent>.Instance;

		// When no entry is found, currentdialogEvent stays null and false is returned.
		currentdialogEvent = dat.Find(_EventID);

		if(currentdialogEvent == null)
		{
			return false;
		}

		// A side is shown only when the speaker stands there and the speaker is not empty.
		bool bLeftActive = (currentdialogEvent.SpeakerLocate == DataDialogEvent.eDialogNPCDir.Left && !currentdialogEvent.IsEmptySpeaker());
		bool bRightActive = (currentdialogEvent.SpeakerLocate == DataDialogEvent.eDialogNPCDir.Right && !currentdialogEvent.IsEmptySpeaker());
		sideInfo[(int)DataDialogEvent.eDialogNPCDir.Left].Active(bLeftActive);
		sideInfo[(int)DataDialogEvent.eDialogNPCDir.Right].Active(bRightActive);

		// Clearing the hidden side's id makes that speaker's portrait reload when it returns.
		if(!bLeftActive)
		{
			sideInfo[(int)DataDialogEvent.eDialogNPCDir.Left].ClearOpenID();
		}
		if(!bRightActive)
		{
			sideInfo[(int)DataDialogEvent.eDialogNPCDir.Right].ClearOpenID();
		}

		if(bLeftActive)
		{
			sideInfo[(int)DataDialogEvent.eDialogNPCDir.Left].SetSpecker(currentdialogEvent.Speaker, currentdialogEvent.SpeakerNameDesc());
		}
		if(bRightActive)
		{
			sideInfo[(int)DataDialogEvent.eDialogNPCDir.Right].SetSpecker(currentdialogEvent.Speaker, currentdialogEvent.SpeakerNameDesc());
		}

		#region Split Text
		
		// On an unknown file name it returns after the portraits change but before the queue is
		// replaced.
		if ( Enum.IsDefined( typeof( Files ), currentdialogEvent.DialogFile ) == false )
		{
			return false;
		}

		Files dialogFile = (Files)Enum.Parse( typeof( Files ), currentdialogEvent.DialogFile );
		string customisedText = TextLoader.Get( dialogFile, currentdialogEvent.DialogID );
		string[] splitedTalk = customisedText.Split('\n');

		// Emptied first so lines from the last event never mix in.
		talkQueue.Clear();
		for( int i = 0, size = splitedTalk.Length; i < size; ++i )
		{
			talkQueue.Enqueue( splitedTalk[i] );
		}
		#endregion

		// Undoes the previous speaker's emoticon and animation before a new one is chosen.
		if(null != CurrentSpeacker)
		{
			CurrentSpeacker.HeadUpInfo.HideEmoticon();

			if(nNeedBackIdle)
			{
				CurrentSpeacker.PlayAnimationByName("Idle", true);
			}

			nNeedBackIdle = false;
			CurrentSpeacker = null;
		}
		
		TableDialogSpeaker dialogSpeaker = TableData<TableDialogSpeaker, DataDialogSpeaker>.Instance;
		
		int emotion = currentdialogEvent.Emoticon;

		DataDialogSpeaker ddSpeaker = dialogSpeaker.Find(currentdialogEvent.Speaker);

		// The actor is found by scene object name with the "(Clone)" suffix that Unity gives
		// instantiated copies.
		GameObject goNewNPC = (null != ddSpeaker) ? GameObject.Find(ddSpeaker.GameObjectName + "(Clone)") : null;

		if(null != goNewNPC)
		{
			CurrentSpeacker = goNewNPC.GetComponent<ScenarioActor>();

			if(null != CurrentSpeacker)
			{
				int emotionCode = currentdialogEvent.Emoticon;
				// Only codes above NONE show an emoticon.
				if(eDialogEmoticon.NONE < (eDialogEmoticon)emotionCode)
				{
					CurrentSpeacker.HeadUpInfo.ShowEmoticon(emotionCode);
				}

				// X means the speaker keeps its current animation.
				if(DataDialogEvent.eSpeakerAnimation.X != currentdialogEvent.Animation)
				{
					string strClipName = GetSpeakerAnimationClip(currentdialogEvent.Animation);
					CurrentSpeacker.PlayAnimationByName(strClipName, true);
					nNeedBackIdle = true;
				}
				
			}
		}

		typewriterEffect.Finish();

		return true;
	}

	/// <summary>
	/// Any type not listed gives an empty clip name.
	/// </summary>
	private string GetSpeakerAnimationClip(DataDialogEvent.eSpeakerAnimation _type)
	{
		switch(_type)
		{
			case DataDialogEvent.eSpeakerAnimation.TALK:
				return "Talk";
			case DataDialogEvent.eSpeakerAnimation.SMILE:
				return "Smile";
			case DataDialogEvent.eSpeakerAnimation.THINK:
				return "Think";
			case DataDialogEvent.eSpeakerAnimation.SHAME:
				return "Shame";
			case DataDialogEvent.eSpeakerAnimation.ANGRY:
				return "Angry";
		}

		return string.Empty;
	}
}
