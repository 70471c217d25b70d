/*
 * Runs the tutorial overlay: it loads a tutorial's text pages from localized XML, plays them as a
 * bottom dialogue with NPC portraits that advance on skip-button clicks, then points arrows and a
 * touch effect at target positions. Text is loaded by SetReadXML, and the SetDialouge methods
 * route through SetMuitiDialogue into either the DescEevntFunc coroutine or straight into
 * EffectFunc. While a step runs, TutorialAllFunc(false) disables the UI's box colliders except the
 * tutorial's own and a few fixed buttons; EndEventFunc restores them, hides the overlay and runs
 * the end callback. The m_nSkip counter is shared by the skip buttons, TextPrint and the page
 * loop. Lazy getters cache per-screen tutorial components, several returning null unless the
 * matching UI state is current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml;

public class CommonTutorial : MonoBehaviour {

	/// <summary>
	/// A pooled arrow instance and the Animation found in its children; as a struct it is copied
	/// out of m_Arrow, which works here because only the referenced objects' transforms and active
	/// state are changed.
	/// </summary>
	public struct TutorialArrow
	{
		public GameObject Arrow;
		public Animation Anim;

		public TutorialArrow(GameObject arror = null)
		{
			this.Arrow = arror;
			this.Anim = null;
		}
	}

	/// <summary>
	/// One arrow target in the overlay's local space; width true places the arrow beside the target
	/// horizontally, false places it above or below.
	/// </summary>
	private struct ArrowGather
	{
		public Vector3 Pos;
		public bool width;

		public ArrowGather(Vector3 pos, bool width = false)
		{
			Pos = pos;
			this.width = width;
		}
	}

	public enum ArrowDir{Left, Right, Up, Down};


	[Serializable]
	public struct Dialogue
	{
		public GameObject Parent;
		public UIButton Skip;
		public UILabel Word;
		public Animation[] DecoAnims;
	}

	public Dialogue TopDialogue;
	public Dialogue ButtomDialogue;
	public UISprite Hightlight;
	public GameObject	TocuhEffect;

	/// <summary>
	/// Page state for the dialogue loop: 0 means the current page still has to be printed, 1 means
	/// it is shown and waiting for a click, 2 means a click asked for the next page.
	/// </summary>
	private int m_nSkip;
	public UIWidget CursorWidget;
	public UIWidget BlankWidget;
	private BoxCollider m_BlankBox;
	public Animation		LeftNPCAnim;
	public Animation		RightNPCAnim;
	private UIWidget		m_LeftNPC;
	private UIWidget		m_RightNPC;
	private UIWidget		m_Dialouge;
	public GameObject CinemaBar;
	public Animation		CinemaAnim;
	public AnimationClip[] CinemaClip;
    public StringBuilder m_StrBuilder = new StringBuilder();
	private UIWidget m_WIdgetTarget;
	CommonTutorialInGame					InGame;
	CommonTutorialInTown				m_InTown;
	CommonTutorialInCharMgr			CharMgr;
	CommonTutorialInQuest				Quest;
	CommonTutorialInWorldMap		m_WorldMap;
	CommonTutorialInStore				m_Store;
	CommonTutorialInChallenge		m_Challenge;
	CommonTutorialInDailyMission	m_DailyMission;
	CommonTutorialInTownInven		m_Inven;
	CommonTutorialInCharSummonEquipView m_EquipView;
	CommonTutorialInQuest m_Quest;
	CommonTutorialInSumMgr				m_SumMgr;
	CommonTutorialInInAdventure		m_InAdventure;
	CommonTutorialInInDungeonView m_InDungeonView;
	CommonTutorialInInDungeonPartyRoom	m_InDungeonPartyRoom;
	CommonTutorialInInAdventurePvpUI	m_InAdventurePvpUI;
	CommonTutorialInInAdventurePvpSetUI m_InAdventurePvpSetUI;
	CommonTutorialInInAdventurePveUI	m_InAdventurePveUI;
	CommonTutorialInInDetailSummon m_InDetailSummon;

	public List<string>			TutorialDesc {get{return m_TutorialDesc;}} 
	/// <summary>
	/// Text entries of the current tutorial filled by SetReadXML; indexed by the idx arguments of
	/// SetDialougInGame and SetDialougeCharacter.
	/// </summary>
	private List<string>		m_TutorialDesc = new List<string>();
    
	/// <summary>
	/// Looked up on the UI state machine object at first read and cached; the setter lets a caller
	/// replace or clear the cache.
	/// </summary>
	public CommonTutorialInTown InTown
	{
		get
		{
			// A null lookup result is not cached, so the search runs again on the next read; the
			// other lazy getters behave the same way.
			if( m_InTown == null )
			{
				m_InTown = UIStateMachine.StaticUIMachine.GetComponent<CommonTutorialInTown>();
			}
			return m_InTown;
		}
		set{m_InTown = value;}
	}

	/// <summary>
	/// Returns null unless the world map state is current; the component found the first time is
	/// cached and reused on later visits.
	/// </summary>
	public CommonTutorialInWorldMap WorldMap
	{
		get
		{
			if(UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_World)
				return null;
			if( m_WorldMap == null )
			{
				m_WorldMap = UIStateMachine.StaticUIMachine.GetState(eUIState.TW_World).GetComponent<CommonTutorialInWorldMap>();
			}
			return m_WorldMap;
		}
	}

	public CommonTutorialInStore Store
	{
		get
		{
			if(UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Store)
				return null;
			if( m_Store == null )
			{
				m_Store = UIStateMachine.StaticUIMachine.GetState(eUIState.TW_Store).GetComponent<CommonTutorialInStore>();
			}
			return m_Store;
		}
	}

	/// <summary>
	/// Whatever the description count, this returns null whenever the current state is not
	/// TW_SumBook; otherwise it caches that state's component.
	/// </summary>
	public CommonTutorialInChallenge Challenge
	{
		get
		{
			if(m_TutorialDesc.Count <= 0 || UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_SumBook)
				if(UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_SumBook)
					return null;
			if( m_Challenge == null )
			{
				m_Challenge = UIStateMachine.StaticUIMachine.GetState(eUIState.TW_SumBook).GetComponent<CommonTutorialInChallenge>();
			}
			return m_Challenge;
		}
	}	

	public CommonTutorialInDailyMission DailyMission
	{
		get
		{
			if(UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Daily)
				return null;
			if( m_DailyMission == null )
			{
				m_DailyMission = UIStateMachine.StaticUIMachine.GetState(eUIState.TW_Daily).GetComponent<CommonTutorialInDailyMission>();
			}
			return m_DailyMission;
		}
	}

	public CommonTutorialInTownInven InTownInven
	{
		get
		{
			if(m_Inven == null)
			{
				m_Inven = UIStateMachine.StaticUIMachine.TownUI.CommonInven.gameObject.GetComponentInChildren<CommonTutorialInTownInven>();
			}
			return m_Inven;
		}
	}

	public CommonTutorialInCharSummonEquipView InCharEquipView
	{
		get
		{
			if(m_EquipView == null)
			{
				m_EquipView = UIStateMachine.StaticUIMachine.rootPopupCommon.gameObject.GetComponentInChildren<CommonTutorialInCharSummonEquipView>();
			}
			return m_EquipView;
		}
	}

	public CommonTutorialInQuest InQuest
	{
		get
		{
			if(UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Quest)
				return null;
			if( m_Quest == null)
			{
				m_Quest = UIStateMachine.StaticUIMachine.SceneWindowRoot.GetComponentInChildren<CommonTutorialInQuest>();
			}
			return m_Quest;
		}
	}

	/// <summary>
	/// Takes the component from whatever screen is on top of the UI stack at first read; once found
	/// it stays cached even after the stack changes.
	/// </summary>
	public CommonTutorialInSumMgr SummonMgr
	{
		get
		{
			if( m_SumMgr == null )
			{
				m_SumMgr = UIStateMachine.StackPeek().GetComponent<CommonTutorialInSumMgr>();
			}
			return m_SumMgr;
		}
	}

	public CommonTutorialInInAdventure InAdventure
	{
		get
		{
			if( m_InAdventure == null )
			{
				m_InAdventure = UIStateMachine.StaticUIMachine.rootPopupCommon.gameObject.GetComponentInChildren<CommonTutorialInInAdventure>();
			}			
			return m_InAdventure;
		}
	}

	public CommonTutorialInInDungeonView InDungeonView
	{
		get
		{
			if( m_InDungeonView == null )
			{
				m_InDungeonView = UIStateMachine.StaticUIMachine.rootPopupCommon.gameObject.GetComponentInChildren<CommonTutorialInInDungeonView>();
			}				
			return m_InDungeonView;
		}
	}

	public CommonTutorialInInDungeonPartyRoom InDungeonPartyRoom
	{
		get
		{
			if( m_InDungeonPartyRoom == null )
			{
				m_InDungeonPartyRoom = UIStateMachine.StaticUIMachine.rootPopupCommon.gameObject.GetComponentInChildren<CommonTutorialInInDungeonPartyRoom>();
			}				
			return m_InDungeonPartyRoom;
		}
	}

	public CommonTutorialInInAdventurePvpUI InAdventurePvpUI
	{
		get
		{
			if( m_InAdventurePvpUI == null )
			{
				m_InAdventurePvpUI = UIStateMachine.StaticUIMachine.rootPopupCommon.gameObject.GetComponentInChildren<CommonTutorialInInAdventurePvpUI>();
			}				
			return m_InAdventurePvpUI;
		}
	}

	public CommonTutorialInInAdventurePvpSetUI InAdventurePvpSetUI
	{
		get
		{
			if( m_InAdventurePvpSetUI == null )
			{
				m_InAdventurePvpSetUI = UIStateMachine.StackPeek().GetComponent<CommonTutorialInInAdventurePvpSetUI>();
			}				
			return m_InAdventurePvpSetUI;
		}
	}

	public CommonTutorialInInAdventurePveUI InAdventurePveUI
	{
		get
		{
			if( m_InAdventurePveUI == null )
			{
				m_InAdventurePveUI = UIStateMachine.StaticUIMachine.rootPopupCommon.gameObject.GetComponentInChildren<CommonTutorialInInAdventurePveUI>();
			}				
			return m_InAdventurePveUI;
		}
	}

	public CommonTutorialInInDetailSummon InDetailSummon
	{
		get
		{
			if( m_InDetailSummon == null )
			{
				m_InDetailSummon = UIStateMachine.StaticUIMachine.rootEvent.gameObject.GetComponentInChildren<CommonTutorialInInDetailSummon>();
			}				
			return m_InDetailSummon;
		}
	}


	private static CommonTutorial m_Instance;
	/// <summary>
	/// Fetched from the UI state machine's Tutorial reference once the machine exists; before that
	/// it returns the cached value, which may be null.
	/// </summary>
	public static CommonTutorial Instance
	{
		get
		{
			if(UIStateMachine.StaticUIMachine != null)
			{
				if(m_Instance == null)
				{
					m_Instance = UIStateMachine.StaticUIMachine.Tutorial;
				}
			}
			return m_Instance;
		}
	}
	/// <summary>
	/// Clears the static reference so the next Instance read refetches instead of holding a
	/// destroyed object.
	/// </summary>
	void OnDestroy()
	{
		m_Instance = null;
	}


	/// <summary>
	/// Prepares the overlay for a new tutorial step. EventDelegate.Set replaces the skip buttons'
	/// handlers, so repeated calls do not stack SkipFunc. It also clears m_EndFunc, so an end
	/// callback must be assigned after Init, not before.
	/// </summary>
	public void Init()
	{
		EventDelegate.Set(TopDialogue.Skip.onClick, SkipFunc);
		EventDelegate.Set(ButtomDialogue.Skip.onClick, SkipFunc);
		// The left portrait is anchored only in town mode; in other modes m_LeftNPC stays null.
		if(m_LeftNPC == null && ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InTown)
		{
			if(m_LeftNPC == null)
			{
				m_LeftNPC = LeftNPCAnim.GetComponent<UIWidget>();
				if(m_LeftNPC)
				{
					m_LeftNPC.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
				}
			}
		}
		if(m_RightNPC == null)
		{
			m_RightNPC = RightNPCAnim.GetComponent<UIWidget>();
			m_RightNPC.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
		}

		if(m_Dialouge == null)
		{
			m_Dialouge = ButtomDialogue.Parent.GetComponent<UIWidget>();
			m_Dialouge.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
		}

		m_nSkip = 0;
		m_EndFunc = null;
		m_WidgetVec3 = Vector3.zero;
	}

	private List<TutorialArrow> m_Arrow = new List<TutorialArrow>();
	/// <summary>
	/// Grows the arrow pool to at least Count instances of Arrow_Object and hides every pooled
	/// arrow; the pool never shrinks. For example, with 1 pooled arrow and Count 3, two new hidden
	/// arrows are added and all three end hidden.
	/// </summary>
	private void SetArrowCreate(int Count)
	{
		int i;
		for(i = 0; i < Count; ++i)
		{
			if(m_Arrow.Count <= i)
			{
				TutorialArrow temp = new TutorialArrow();
				temp.Arrow = NGUITools.AddChild(gameObject, Arrow_Object);
				temp.Anim = temp.Arrow.GetComponentInChildren<Animation>();
				NGUITools.SetActive(temp.Arrow.gameObject, false);
				m_Arrow.Add(temp);
			}
		}
		if(m_Arrow.Count >= Count)
		{
			for(i = 0; i < m_Arrow.Count; ++i)
			{
				TutorialArrow temp = m_Arrow[i];
				NGUITools.SetActive(temp.Arrow, false);
			}			
		}
		for(i = 0; i < m_Arrow.Count; ++i)
		{
			NGUITools.SetActive(m_Arrow[i].Arrow, false);
		}
	}

	public GameObject Arrow_Object;
	/// <summary>
	/// Position of the last target processed by SetMuitiDialogue; EffectFunc moves the touch effect
	/// there.
	/// </summary>
	private Vector3 m_Target = Vector3.zero;
	/// <summary>
	/// Skips the dialogue and goes straight to EffectFunc with beforeArrow true, so the arrows
	/// appear at once.
	/// </summary>
	private void SetNotDialouge(ArrowGather[] Dir, float Gap, string Word, bool notEfect)
	{
		SetMuitiDialogue(Dir, Gap, Word, notEfect, false, true, true);
	}
	/// <summary>
	/// Resets the overlay, places one pooled arrow per target, blocks other UI input and then runs
	/// either the dialogue coroutine or EffectFunc. With notArrow false, beforeArrow false shows
	/// arrows only while the dialogue runs, since EffectFunc hides them afterwards, while
	/// beforeArrow true shows them only once EffectFunc runs.
	/// </summary>
	private void SetMuitiDialogue(ArrowGather[] Dir, float Gap, string Word, bool notEffect=true, bool notArrow = true, bool beforeArrow = false, bool NotDialouge = false)
	{
		NGUITools.SetActive(gameObject, true);
		SetArrowCreate(Dir.Length);

		ButtomDialogue.Word.text = string.Empty;
		if(LeftNPCAnim)
		{
			NGUITools.SetActive(LeftNPCAnim.gameObject, false);
		}
		NGUITools.SetActive(RightNPCAnim.gameObject, false);
		NGUITools.SetActive(CinemaAnim.gameObject, false);
		NGUITools.SetActive(TopDialogue.Parent, false);
		NGUITools.SetActive(ButtomDialogue.Parent, false);
		NGUITools.SetActive(TocuhEffect, false);
		NGUITools.SetActive(Hightlight.gameObject, false);

		UILabel lbl = null;
		// Each arrow is offset by Gap from its target toward the origin and rotated by side (90 or
		// -90 degrees horizontally, -180 or 0 vertically). For example, Pos (200, -50), width
		// false, Gap 115 gives y <= 0, so the arrow sits at (200, 65) with rotation 0.
		for(byte i = 0; i < Dir.Length ; ++i)
		{
			m_Target = Dir[i].Pos;
			if(0 < Dir[i].Pos.x)
			{
				if(Dir[i].width)
				{
					TutorialArrow arr = m_Arrow[i];
					arr.Arrow.transform.localPosition = new Vector3(Dir[i].Pos.x - Gap, Dir[i].Pos.y, 0);
					TutorialArrow arr1 = m_Arrow[i];
					arr1.Arrow.transform.rotation=Quaternion.Euler(new Vector3(0,0, 90));
				}
			}
			else
			{
				if(Dir[i].width)
				{
					TutorialArrow arr = m_Arrow[i];
					arr.Arrow.transform.localPosition = new Vector3(Dir[i].Pos.x + Gap, Dir[i].Pos.y, 0);
					TutorialArrow arr1 = m_Arrow[i];
					arr1.Arrow.transform.rotation=Quaternion.Euler(new Vector3(0,0, -90));
				}
			}
			
			if(0 < Dir[i].Pos.y)
			{
				if(!Dir[i].width)
				{
					TutorialArrow arr = m_Arrow[i];
					arr.Arrow.transform.localPosition = new Vector3(Dir[i].Pos.x, Dir[i].Pos.y-Gap, 0);
					TutorialArrow arr1 = m_Arrow[i];
					arr1.Arrow.transform.rotation=Quaternion.Euler(new Vector3(0,0, -180));
				}
			}
			else
			{
				if(!Dir[i].width)
				{
					TutorialArrow arr = m_Arrow[i];
					arr.Arrow.transform.localPosition = new Vector3(Dir[i].Pos.x, Dir[i].Pos.y + Gap, 0);
					TutorialArrow arr1 = m_Arrow[i];
					arr1.Arrow.transform.rotation=Quaternion.Euler(new Vector3(0,0, 0));
				}				
			}
			if(notArrow == false && beforeArrow == false)
			{
				TutorialArrow arr = m_Arrow[i];
				NGUITools.SetActive(arr.Arrow.gameObject, true);
				StartCoroutine(Play(m_Arrow[i].Anim, m_Arrow[i].Anim.clip.name, false, null));
			}
		}

		// The highlight position is updated only for a single target; the highlight itself stays
		// hidden here either way.
		if(Dir.Length == 1)
		{
			Hightlight.transform.localPosition = Dir[0].Pos;
		}

		// Disables the rest of the UI's colliders, leaving the tutorial's own and the few buttons
		// TutorialAllFunc keeps on, until EndEventFunc re-enables them.
		TutorialAllFunc(false);
		if(NotDialouge == false)
		{
			StartCoroutine(DescEevntFunc(Word, lbl, Dir.Length, notEffect, notArrow, beforeArrow));
		}
		else
		{
			EffectFunc(Dir.Length, notEffect, notArrow, beforeArrow);
		}
	}

    private Vector3 m_WidgetVec3 = Vector3.zero;
	/// <summary>
	/// Plays the cinema bar, then shows the text pages one at a time and ends in EffectFunc. Pages
	/// are split on '#'; a '$' in a page marks the left portrait as the speaker, and its first
	/// occurrence is removed before printing.
	/// </summary>
	IEnumerator	DescEevntFunc(string _AllTxt, UILabel lbl, int arrowCnt, bool notEffect=false, bool notArrow=false, bool beforeArrow=false)
	{
		float passT = 0.0f;
		float loopT = 0.0f;

		NGUITools.SetActive(CinemaAnim.gameObject, true);
		NGUITools.SetActive(CinemaBar, true);
		StartCoroutine(Play(CinemaAnim, CinemaClip[0].name, false, null));
		while(true)
		{

			// normalizedTime is advanced by the Play coroutine started above, so this waits for
			// that clip in real time.
			if(CinemaAnim[CinemaClip[0].name].normalizedTime >= 1.0f)
			{
				break;
			}
			yield return null;
		}

		lbl = ButtomDialogue.Word;
		lbl.alignment = NGUIText.Alignment.Left;
		lbl.fontSize = 24;
		string[] flowDesc = _AllTxt.Split('#');
        int count = 0;
		// Starts opposite to the first page's speaker so the first page always triggers the
		// portrait and box animation; later pages trigger it only when the speaker side changes.
		// For example, "A#$B#$C" animates for A (right), for B (left) and not for C.
		bool curAnimPrint = flowDesc[count].IndexOf('$') != -1 ? false : true;
		while(true)
		{
			if(flowDesc.Length <= count)
			{
				break;
			}
			// If a click during the bar animation has already set m_nSkip to 1, this block is
			// passed over for that page and the next click moves on.
			if(m_nSkip == 0)
			{
				Animation animation = null;
                int idx = flowDesc[count].IndexOf('$');
                if (idx == -1)
				{
					animation = RightNPCAnim;
					bLeftPrint = false;
				}
				else
				{
					animation = LeftNPCAnim;
					bLeftPrint = true;
					flowDesc[count] = flowDesc[count].Remove(idx, 1);
				}

				TextPrint(flowDesc[count], lbl);

				if(curAnimPrint != bLeftPrint)
				{
					if(LeftNPCAnim)
					{
						NGUITools.SetActive(LeftNPCAnim.gameObject, false);
					}
					NGUITools.SetActive(RightNPCAnim.gameObject, false);

					if(animation)
					{
						NGUITools.SetActive(animation.gameObject, true);
						StartCoroutine(Play(animation, animation.clip.name, false, null));
					}					
					NGUITools.SetActive(ButtomDialogue.Parent, true);

					foreach (Animation decoAnim in ButtomDialogue.DecoAnims)
					{
						StartCoroutine(Play(decoAnim, decoAnim.clip.name, false, null));
					}

					if(animation)
					{
						// Waits for the portrait clip to finish; clicks meanwhile still move
						// m_nSkip from 1 to 2, so the loop advances right after.
						while(true)
						{
							if(animation[animation.clip.name].normalizedTime >= 1.0f)
							{
								break;
							}
							yield return null;
						}
					}
					curAnimPrint = bLeftPrint;
				}
			}
			// Resets the state for the next page and leaves once the index passes the last page.
			if(m_nSkip == 2)
			{
				m_nSkip = 0;
				++count;
				if(flowDesc.Length <= count)
				{
					break;
				}
			}
			yield return null;
		}
		// Sets GameMgr's m_bEndExplainTutorial flag in in-game mode only; EndEventFunc sets the
		// quest manager's counterpart in other modes.
		if(ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InGame)
		{
			GameMgr.Instance.m_bEndExplainTutorial = true;
		}
		
		EffectFunc(arrowCnt, notEffect, notArrow, beforeArrow);
	}

	/// <summary>
	/// Converts a world position to the overlay's local space by moving CursorWidget there and
	/// reading its localPosition back, then floors x and y. For example, a local result of (120.7,
	/// -33.2) becomes (120, -34), since FloorToInt rounds toward negative infinity.
	/// </summary>
	public void SetDialougeFieldOneArrow(string word, Vector3 _pos, bool notEffect = false, bool notArrow = false, bool beforeArrow = false)
	{
		CursorWidget.transform.position = _pos;
		Vector3 pos = CursorWidget.transform.localPosition;
		pos.x = Mathf.FloorToInt(pos.x);
		pos.y = Mathf.FloorToInt(pos.y);
		pos.z = 0;
		CursorWidget.transform.localPosition = pos;

		ArrowGather gather;
		gather.Pos = CursorWidget.transform.localPosition;
		gather.width = false;
		SetMuitiDialogue(new ArrowGather[]{gather}, 115.0f, word, notEffect, notArrow, beforeArrow, false);
	}
	/// <summary>
	/// With the default notEffect true, only the arrow appears, with no text and no touch effect.
	/// </summary>
	public void SetDialougeNot(string word, Vector3 _pos, bool width = false,  bool notEffect = true)
	{
		ArrowGather gather;
		gather.Pos = _pos;
		gather.width = width;		
		SetNotDialouge(new ArrowGather[]{gather}, 115.0f, word, notEffect);
	}
	/// <summary>
	/// Takes _pos already in local space, unlike SetDialougeFieldOneArrow.
	/// </summary>
	public void SetDialougeOneArrow(string word, Vector3 _pos, bool notEffect = false, bool notArrow = false, bool beforeArrow = false)
	{
		ArrowGather gather;
		gather.Pos = _pos;
		gather.width = false;		
		SetMuitiDialogue(new ArrowGather[]{gather}, 115.0f, word, notEffect, notArrow, beforeArrow, false);
	}	
	/// <summary>
	/// All targets share one width flag; with two or more positions EffectFunc never shows the
	/// touch effect even though notEffect is false.
	/// </summary>
	public void SetDialougeMultiArow(string Word, Vector3[] pos, bool width=false, bool before = false)
	{
		ArrowGather[] g = new ArrowGather[pos.Length];
		for(byte i = 0; i < pos.Length; ++i)
		{
			g[i].Pos = pos[i];
			g[i].width = width;
		}

		SetMuitiDialogue(g, 115.0f, Word, false, false, before);
	}

    /// <summary>
    /// Speaker side of the page being printed, true for the left portrait; EffectFunc sets it back
    /// to true.
    /// </summary>
    public bool bLeftPrint = true;
	/// <summary>
	/// Closes the dialogue stage: hides portraits, bars and every arrow, re-shows the first
	/// arrowCnt arrows only when notArrow is false and beforeArrow true, places the touch effect at
	/// m_Target for at most one arrow, then runs m_Func once.
	/// </summary>
	private void EffectFunc(int arrowCnt, bool notEffect, bool notArrow, bool beforeArrow)
	{
		bLeftPrint = true;
		if(LeftNPCAnim)
		{
			NGUITools.SetActive(LeftNPCAnim.gameObject, false);
		}
		NGUITools.SetActive(RightNPCAnim.gameObject, false);
		NGUITools.SetActive(CinemaAnim.gameObject, false);
		NGUITools.SetActive(CinemaBar.gameObject, false);
		NGUITools.SetActive(TopDialogue.Parent, false);
		NGUITools.SetActive(ButtomDialogue.Parent, false);
		for(byte i = 0; i < m_Arrow.Count ; ++i)
		{
			TutorialArrow arr = m_Arrow[i];
			NGUITools.SetActive(arr.Arrow, false);
		}

		if(notArrow == false)
		{
			if(beforeArrow)
			{
				// Relies on SetArrowCreate having pooled at least arrowCnt arrows, which
				// SetMuitiDialogue does first.
				for(byte i = 0; i < arrowCnt ; ++i)
				{
					TutorialArrow arr = m_Arrow[i];
					NGUITools.SetActive(arr.Arrow, true);
					StartCoroutine(Play(m_Arrow[i].Anim, m_Arrow[i].Anim.clip.name, false, null));
				}
			}
		}
		if(notEffect == false && arrowCnt < 2)
		{
			NGUITools.SetActive(TocuhEffect, true);
			TocuhEffect.transform.localPosition = m_Target;
			StartCoroutine(Play(TocuhEffect.animation, TocuhEffect.animation.clip.name, false, null));
		}

		EnableFunc();
	}

	/// <summary>
	/// Does nothing until SetReadXML has loaded at least one entry; idx must then be below
	/// TutorialDesc.Count. Init runs before the in-game component is found and handed the text.
	/// </summary>
	public void SetDialougInGame(CommonTutorialInGame.eTutorialInGame eMode, Vector3 pos, int idx)
	{
		if(m_TutorialDesc.Count <= 0)
			return;

		Init();

		if(InGame == null)
		{
			GameUI gameUI = UIStateMachine.StaticUIMachine.GameUI;
			InGame = gameUI.GetComponent<CommonTutorialInGame>();
		}
		InGame.SetTutorial(pos, m_TutorialDesc[idx], eMode);
	}

	/// <summary>
	/// Init runs before the state check, so a call outside the character screen still resets
	/// m_nSkip and m_EndFunc before returning.
	/// </summary>
	public void SetDialougeCharacter(CommonTutorialInCharMgr.eTutorialCharMgr eMode, Vector3 Pos, int idx, int equip = 0)
	{
		if(m_TutorialDesc.Count <= 0)
			return;

		Init();

		if(UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character)
			return;
		if(CharMgr == null)
		{
			CharMgr = UIStateMachine.StaticUIMachine.GetState(eUIState.TW_Character).GetComponent<CommonTutorialInCharMgr>();
		}
		CharMgr.SetTutorial(Pos, m_TutorialDesc[idx], eMode, equip);
	}

	/// <summary>
	/// Advances m_nSkip from 0 to 1 and from 1 to 2; at 2 further clicks do nothing until the page
	/// loop resets it.
	/// </summary>
	void SkipFunc()
	{
		if(m_nSkip == 0)
		{
			m_nSkip = 1;
		}
		else if(m_nSkip == 1)
		{
			m_nSkip = 2;
		}
	}

	/// <summary>
	/// Drives a clip by real time and manual sampling instead of the animation's own update, so it
	/// runs even when Time.timeScale is 0. For example, with a 0.5 s clip, 0.3 s of real time gives
	/// normalizedTime 0.6. Non-looping clips stop at 1 and call onComplete; looping clips call
	/// onComplete once and restart from 0, running on while this object stays active.
	/// </summary>
	IEnumerator Play(Animation animation, string clipName, bool useTimeScale, System.Action onComplete)
	{
		AnimationState _currState = animation[clipName];
		
		// Animation을 제어할 변수들
		bool isPlaying = true;
		float _progressTime = 0.0f;
		float _timeAtLastFrame = 0.0f;
		float _timeAtCurrentFrame = 0.0f;
		float deltaTime = 0.0f;
		
		animation.Play(clipName);
		_timeAtLastFrame = Time.realtimeSinceStartup;
		bool complateFunc = false;
		while(isPlaying)
		{
			// current frame과 last frame 의 시간값으로 이번 Frame에 경과된 시간을 얻어낸다
			_timeAtCurrentFrame = Time.realtimeSinceStartup;
			deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
			_timeAtLastFrame = _timeAtCurrentFrame;
			
			// Animation 진행 시간에 경과된 시간을 더하여 진행
			_progressTime += deltaTime;
			
			_currState.normalizedTime = _progressTime / _currState.length;
			
			// Animation의 Sampling을 오버라이트
			animation.Sample();
			
			if (_currState.normalizedTime >= 1.0f)
			{
				if(_currState.wrapMode != WrapMode.Loop)
				{
					isPlaying = false;
					if(onComplete != null)
						onComplete();
					yield break;
				}
				else
				{
					if(complateFunc == false)
					{
						if(onComplete != null)
							onComplete();
						complateFunc = true;
					}
				}
				
				_progressTime = 0.0f;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		yield return null;
	}

    private void TextPrint(string _text, UILabel label)
    {
		// Turns the two-character sequence backslash-n from the XML text into real line breaks,
		// then marks the page as shown so the next click requests the next page.
		label.text = _text.Replace("\\n", "\n");

        m_nSkip = 1;
    }

	/// <summary>
	/// Callback run once when EffectFunc finishes a step, then cleared; unlike m_EndFunc it is not
	/// reset by Init.
	/// </summary>
	public Action m_Func;
	private void EnableFunc()
	{
		if(m_Func != null)
			m_Func();
		m_Func = null;
	}

	/// <summary>
	/// Callback run once by EndEventFunc and then cleared; Init also clears it.
	/// </summary>
	public Action m_EndFunc;
	/// <summary>
	/// Ends the current tutorial step: restores normal time scale, re-enables colliders when no
	/// quest manager exists or when bCompleteTutorial is true, hides the overlay and runs
	/// m_EndFunc.
	/// </summary>
	public void EndEventFunc(bool bCompleteTutorial = false)
	{
        Time.timeScale = 1.0f;
		if(MyQuestMgr.Instance != null)
		{
			if(bCompleteTutorial)
					TutorialAllFunc(true);
		}
		else
			TutorialAllFunc(true);

		NGUITools.SetActive(gameObject, false);
		if(m_EndFunc != null)
			m_EndFunc();
		m_EndFunc = null;

		// Outside in-game mode MyQuestMgr.Instance must exist here.
		if(ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.InGame)
		{
			MyQuestMgr.Instance.EndExplainTutorial = true;
		}
	}

	/// <summary>
	/// Replaces TutorialDesc with the tutorial's localized entries and returns how many were read.
	/// The document name is built from idx, for example idx 3 gives NTuto_3_ST; each root/Tuto_ST
	/// node contributes its first child's text.
	/// </summary>
	public int SetReadXML(int idx)
	{
		m_TutorialDesc.Clear();
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("NTuto_{0}_ST", idx);
		XmlDocument doc = LocalizeArdor.GetXmlDoc(sb.ToString());
		XmlNodeList list = doc.SelectNodes("root/Tuto_ST");
		foreach(XmlNode node in list)
		{
			m_TutorialDesc.Add(node.ChildNodes[0].InnerText);
		}
		return m_TutorialDesc.Count;
	}

	/// <summary>
	/// Sets every box collider under the UI root and the popup, inactive ones included, to active,
	/// then forces some regardless. Order matters: the back-intro collider, the popup's single and
	/// right buttons and all colliders under the tutorial object end enabled, and the cursor
	/// collider ends disabled, because later passes override earlier ones.
	/// </summary>
	public void TutorialAllFunc(bool active)
	{
		// Returns quietly when no UI state machine exists yet.
		if(UIStateMachine.StaticUIMachine == null)
			return;

		BoxCollider[] arrCollider = UIStateMachine.StaticUIMachine.root.gameObject.GetComponentsInChildren<BoxCollider>(true);
		foreach(BoxCollider collider in arrCollider)
		{
			collider.enabled = active;
		}
		if(UIStateMachine.StaticUIMachine.UIScene_BackIntro!=null)
		{
			UIStateMachine.StaticUIMachine.UIScene_BackIntro.GetComponent<BoxCollider>().enabled=true;
		}

		BoxCollider[] popupCollider = UIStateMachine.StaticUIMachine.Popup.GetComponentsInChildren<BoxCollider>(true);
				foreach(BoxCollider collider in popupCollider)
				{
					collider.enabled = active;
				}
				UIStateMachine.StaticUIMachine.Popup.SingleBtn.GetComponent<BoxCollider>().enabled=true;
				UIStateMachine.StaticUIMachine.Popup.RightBtn.GetComponent<BoxCollider>().enabled=true;	
				
				BoxCollider[] CollectTutorial = UIStateMachine.StaticUIMachine.Tutorial.gameObject.GetComponentsInChildren<BoxCollider>(true);
				foreach(BoxCollider collider in CollectTutorial)
				{
					collider.enabled = true;
				}
				CursorWidget.GetComponent<BoxCollider>().enabled=false;
	}
	

	/// <summary>
	/// Shows or hides the blank widget and sets its collider to match; the collider is looked up
	/// once and cached. Nothing happens when BlankWidget is unassigned.
	/// </summary>
	public void BlankActive(bool enable)
	{
		if(BlankWidget!=null)
		{
			NGUITools.SetActive(BlankWidget.gameObject,enable);

			if(m_BlankBox == null)
			{
				m_BlankBox = BlankWidget.GetComponent<BoxCollider>();
			}
			m_BlankBox.enabled = enable;
		}
	}

}
