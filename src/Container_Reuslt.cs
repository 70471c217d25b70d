/*
 * Runs the end-of-stage result screen. When the UI state machine enters it with a boolean clear
 * flag, it resets every label, widget and reward slot, plays a success or defeat BGM, and sets the
 * title and restart button. On a clear, a coroutine waits three frames, fills user level,
 * friendship point, gold, exp and summon progress, then waits for the summon panel animation
 * before showing loot. On a failure the panel hides and hands SetActiveFunc to the game UI's
 * failure animation, which fills the same panels with no waits. The public button handlers leave
 * the screen by asking the server to exit reward mode, after a one-time review prompt and, for a
 * restart, mana, gold and inventory checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using ZenriMex;
using ProtoData;
using SmoothMoves;

/// <summary>
/// Actor for the IG_Clear and IG_Failed UI states; its fields are set in the Unity inspector, and
/// the code indexes m_SummonInfo by deck slot, m_rewardItem by loot position and m_rewardClip by
/// loot count.
/// </summary>
public class Container_Reuslt : UIStateActor
{
	public UILabel m_title = null;
	public GameObject m_detail = null;
	public UIButton m_reStartBtn = null;
	
	/// <summary>
	/// Widgets re-anchored to the state machine root by SetClearState each time the state is
	/// entered.
	/// </summary>
	public UIWidget[]	m_widget	= null;
	
	public GameObject	m_failInfo	= null;
	
	public UILabel		m_guildT = null;
	public UILabel		m_nameT = null;
	public UILabel		m_expT = null;
	public UISlider		m_expBar = null;
	public Transform	m_LvUpTrget = null;
	public GameObject	m_LvUpObject = null;
	
	/// <summary>
	/// Level-up banner created under the root event object by LevelUpParticleFunc; a new one is
	/// added on each level-up.
	/// </summary>
	InGameClearLvUp		m_LvUp = null;
	
	public GameObject m_slideTarget;
	public GameObject m_sliderEffect;
	
	public Transform m_topLeft;
	public Transform m_bottomRight;
	
	/// <summary>
	/// One loot slot. Init hides all four parts, and ResultClearInfo shows the part that matches
	/// the reward type, plus the event sprite for the event reward.
	/// </summary>
	[Serializable]
	public struct ClearItem
	{
		public UILabel rewardInfo;
		
		public UISprite			eventInfo;
		
		public TownInvenSummonIcon	summonIcon;
		public TownInvenItemIcon	itemIcon;
		
		public ETC_Icon			etcIcon;
	};
	
	/// <summary>
	/// Display for reward types that are neither summons nor items: an atlas sprite plus either a
	/// count or the ticket text.
	/// </summary>
	[ Serializable ]
	public struct ETC_Icon
	{
		public GameObject	parent;
		
		public UISprite		icon;
		public UILabel		info;
	}
	
	public Animation	m_animFPoint = null;
	public UILabel		m_totalFPoint = null;
	public UILabel		m_addFPoint = null;
	public Animation	m_animExp = null;
	public UILabel		m_totalExp = null;
	public UISprite		m_eventExp = null;
	public Animation	m_animGold = null;
	public UILabel		m_totalGold = null;
	public UISprite		m_eventGold = null;
	
	/// <summary>
	/// Row showing one summon's exp; index i matches Deck.GetSummons(i) in ResultSummonInfo.
	/// </summary>
	[Serializable] public struct SummonInfo
	{
		public TownInvenSummonIcon	Icon;
		public UISlider				ExpBar;
		public UILabel				ExpT;
		public Animation			LvUpAnim;
		public GameObject			LvUpTarget;
	}
	public Animation	m_SummonInfoAnim = null;
	public SummonInfo[]	m_SummonInfo = null;
	public GameObject	m_SummonInfoEffect = null;
	public GameObject	m_SummonLvEffect = null;
	
	public UILabel m_expHunter;
	public UILabel m_expPresist;
	public UILabel m_expEvent;
	public UILabel m_expPosion;
	public UILabel m_expTotal;
	
	public UILabel m_goldHunter;
	public UILabel m_goldTreasure;
	public UILabel m_goldAdd;
	public UILabel m_goldPersist;
	public UILabel m_goldEvent;
	public UILabel m_goldPotion;
	public UILabel m_goldPersent;
	public UILabel m_goldTotal;
	
	public ClearItem[] m_rewardItem;
	
	public AnimationClip[] m_rewardClip;
	public Animation	m_rewardAnim = null;
	public GameObject	m_rewardEffect = null;
	
	/// <summary>
	/// Taken from arg1 in EnterState. It selects the success or failure flow, BGM, title and
	/// character animation, and whether loot and the review prompt appear.
	/// </summary>
	bool m_bClear = true;
	
	/// <summary>
	/// Shared builder reused by several methods; each clears it with Remove(0, Length) before
	/// appending.
	/// </summary>
	StringBuilder m_txt = new StringBuilder();
	
	/// <summary>
	/// Set once the review popup has been shown by this actor, so NeedReviewFunc returns false
	/// afterwards and the next button press goes through.
	/// </summary>
	bool m_needReview = false;
	
	#region UIStateActor override funcs
	
	public override void EnterState( eUIState key, object arg1 = null, object arg2 = null )
	{
		base.EnterState( key, arg1, arg2 );
		
		// arg1 must be a boxed bool; the unboxing cast throws on null or any other type.
		m_bClear = (bool)arg1;
		
		Time.timeScale = 1.0f;	// Time Scale 가끔 저장이 되는 경우가 있는데 그 때문에 결과창 들어올 때 원래대로 되돌림
		
		// Init must run before SetClearState, because Init blanks m_title and hides m_failInfo,
		// and SetClearState then sets them for the result.
		Init();		// 초기화 함수
		BGMSoundPlay();	// 결과창 BGM 재생
		SetClearState();	// 성공 or 실패 상태 설정
		
		if( m_bClear )	SuccessFunc();	// 성공했을 때
		else			FailedFunc();	// 실패 했을 때
	}
	
	public override void ExitState()
	{
		base.ExitState();
	}
	
	#endregion
	
	#region 기능 함수들
	
	/// <summary>
	/// 초기화
	/// </summary>
	void Init()
	{
		m_title.text = string.Empty;
		NGUITools.SetActive( m_detail, false );
		NGUITools.SetActive( m_failInfo, false );
		
		m_guildT.text = string.Empty;
		m_nameT.text = string.Empty;
		m_expT.text = string.Empty;
		m_expBar.value = 0;
		
		m_addFPoint.text = string.Empty;
		m_totalFPoint.text = string.Empty;
		
		m_totalExp.text = string.Empty;
		NGUITools.SetActive( m_eventExp.gameObject, false );
		
		m_totalGold.text = string.Empty;
		NGUITools.SetActive( m_eventGold.gameObject, false );
		
		m_expHunter.text = string.Empty;
		m_expPresist.text = string.Empty;
		m_expEvent.text = string.Empty;
		m_expPosion.text = string.Empty;
		m_expTotal.text = string.Empty;
		
		m_goldHunter.text = string.Empty;
		m_goldTreasure.text = string.Empty;
		m_goldAdd.text = string.Empty;
		m_goldPersist.text = string.Empty;
		m_goldEvent.text = string.Empty;
		m_goldPotion.text = string.Empty;
		m_goldPersent.text = string.Empty;
		m_goldTotal.text = string.Empty;
		
		// Rows get an empty icon, a zero bar and "-" text; ResultSummonInfo skips empty deck
		// slots, so those rows keep this look.
		for( byte i = 0; i < m_SummonInfo.Length; i++ )
		{
			m_SummonInfo[i].Icon.SummonIconSet( null, 0, false );
			m_SummonInfo[i].ExpBar.value = 0;
			m_SummonInfo[i].ExpT.text = "-";
		}
		NGUITools.SetActive( m_SummonInfoAnim.gameObject, false );
		
		for( byte i = 0; i < m_rewardItem.Length; i++ )
		{
			NGUITools.SetActive( m_rewardItem[i].eventInfo.gameObject, false );
			
			NGUITools.SetActive( m_rewardItem[i].summonIcon.gameObject, false );
			
			NGUITools.SetActive( m_rewardItem[i].itemIcon.gameObject, false );
			
			NGUITools.SetActive( m_rewardItem[i].etcIcon.parent, false );
		}
		NGUITools.SetActive( m_rewardAnim.gameObject, false );
		
		// Outside PVP, the in-game summon visual and an open condition detail panel are hidden
		// when the result screen opens.
		if( ZenriMexMgr.gameOpenType != eGameOpenType.PVP )
		{
			GameUI gameUI = UIStateMachine.StaticUIMachine.GameUI;
			
			// 게임 UI의 소환수/조건성공실패 UI
			if( gameUI != null && gameUI.SumVisual != null )
				NGUITools.SetActive( gameUI.SumVisual.gameObject, false );
			if( gameUI != null && gameUI.ConsitionInfo != null && gameUI.ConsitionInfo.DetailInfo.activeSelf )
				NGUITools.SetActive( gameUI.ConsitionInfo.DetailInfo, false );
		}
	}
	
	/// <summary>
	/// 유저 정보
	/// </summary>
	void ResultUserInfo()
	{
		// With ClientMode.None, all user-dependent display is skipped, including the exp bar flow
		// and the character model.
		if( ZenriMexMgr.ModeID == ClientMode.None ) return;
		
		User user = ZenriMexMgr.MyUser;
		
		m_guildT.text = string.Empty;
		m_nameT.text = "Lv. " + user.Level + " " + user.Name;
		
		// Stopping by name before starting keeps a re-entry from running two count-up loops on the
		// same bar; a string StopCoroutine only stops coroutines that were started by name.
		StopCoroutine( "LvUpFlow" );
		StartCoroutine( "LvUpFlow" );
		
		StartCoroutine( "CharacterAnim" );
	}
	
	/// <summary>
	/// Turns a total exp value into the fraction of the current level, using GetLevelExp of the
	/// level and the next one as bounds. For example, with bounds 100 and 300, an exp of 250 gives
	/// 0.75 and "75.00%".
	/// </summary>
	void LevelProgressFunc( int _progess )
	{
		int lv = UserLevelProto.CaclLevel( _progess );
		
		float now = UserLevelProto.GetLevelExp( lv );
		float max = UserLevelProto.GetLevelExp( lv + 1 );
		
		float progress = ((float)_progess - now) / (max - now);
		
		m_expBar.value = progress;
		m_expT.text = string.Format( "{0:n2}", progress*100.0f ) + "%";
	}
	
	void LevelUpParticleFunc()
	{
		// Spawns the slider effect at the slide target, then adds a level-up banner that copies
		// the prefab's scale and the target's local position and shows the current user level.
		GameObject.Instantiate( m_sliderEffect.gameObject, m_slideTarget.transform.position, Quaternion.identity );
			
		m_LvUp = NGUITools.AddChild( UIStateMachine.StaticUIMachine.rootEvent.gameObject, m_LvUpObject ).GetComponent<InGameClearLvUp>();
		m_LvUp.transform.localScale = m_LvUpObject.transform.localScale;
		m_LvUp.transform.localPosition = m_LvUpTrget.transform.localPosition;
		
		m_LvUp.SetLvUp( (Int16)ZenriMexMgr.MyUser.Level );
	}
	
	/// <summary>
	/// Counts the user exp bar up from the persisted pre-stage exp (beforExp) to the current exp.
	/// If the level rose, it then plays the level-up effect, and it resets beforExp to 0 so the
	/// count is not replayed.
	/// </summary>
	IEnumerator LvUpFlow()
	{
		User user = ZenriMexMgr.MyUser;
		Int32 _before = cPersistData.Instance.beforExp;
		Int32 _beforeLv = UserLevelProto.CaclLevel( _before );
		Int32 _now = user.Exp;
		Int32 _nowLv = user.Level;
		
		// A beforExp of zero sets the bar straight to the current exp and ends the flow, with no
		// level-up effect and no reset.
		if( cPersistData.Instance.beforExp == 0 )
		{
			LevelProgressFunc( _now );
			yield break;
		}
		
		Int32 _total = _now - _before;
		
		Int32 _progess = _before;
		
		while( true )
		{
			// Overshoot from the last step is absorbed here: the bar snaps to exactly _now before
			// leaving the loop.
			if( _progess >= _now )
			{
				LevelProgressFunc( _now );
				break;
			}
			
			LevelProgressFunc( _progess );
			
			// Each step is the total gain times the frame time, at least 1, so the count takes
			// about one second at any frame rate. For example, a gain of 600 at 0.016 s per frame
			// adds 10 per frame; a gain of 0 still advances by 1 and ends at once.
			Int32 _exp = Mathf.Max( 1, Convert.ToInt32( (float)_total * Time.deltaTime ) );
			_progess += _exp;
			yield return null;
		}
		
		if( (Int32)_nowLv > (Int32)_beforeLv )
		{
			LevelUpParticleFunc();
		}
		
		cPersistData.Instance.beforExp = 0;
		
		yield return null;
	}
	
	/// <summary>
	/// Rebuilds the main character's 3D model between m_topLeft and m_bottomRight with the equipped
	/// weapon's kind id, or 0 when the weapon slot is empty, and stores the returned group back on
	/// the state machine.
	/// </summary>
	IEnumerator CharacterAnim()
	{
		Character character = ZenriMexMgr.MyUser.MainCharacter;
		
		int id = 0;
		if ( character.ItemEquipSlots[(int)eCharacterEquipItemParts.Weapon] != null )
		{
			id = character.ItemEquipSlots[(int)eCharacterEquipItemParts.Weapon].KindID;
		}
		
		CommonUI3DGroup mainGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
		
		UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc (
			mainGroup,
			character.KindID,		// 케릭터 ID
			this.m_topLeft,
			this.m_bottomRight,
			0.3f,
			id								// 무기 ID
			);
		
		if( m_bClear )
		{
			SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimBleding( UIStateMachine.StaticUIMachine.m_UI3DGroup, "Vic", WrapMode.Once );
			
			// On a clear, Vic plays once, then after 30 end-of-frame waits the model blends to a
			// looping Idle; on a failure, Idle loops at once.
			for( int i = 0; i < 30; i++ )
				yield return new WaitForEndOfFrame();
			
			SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimBleding( UIStateMachine.StaticUIMachine.m_UI3DGroup, "Idle", WrapMode.Loop );
		}
		else
		{
			SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimClip( UIStateMachine.StaticUIMachine.m_UI3DGroup, "Idle", WrapMode.Loop );
		}
		
		yield return null;
	}
	
	/// <summary>
	/// 보상 받은 경험치, 골드
	/// </summary>
	void ResultFPointExpGold()
	{
		if( ZenriMexMgr.ModeID == ClientMode.None ) return;
		
		User user = ZenriMexMgr.MyUser;
		int[] gold = m_Machine.GameUI.AddGolds;
		int[] exp = m_Machine.GameUI.AddExp;
		int friendshipPoint = m_Machine.GameUI.AddFPoint;
		
		m_addFPoint.text = "+" + friendshipPoint;
		m_totalFPoint.text = user.FPoint.ToString();
		
		// exp[2] and gold[3] are the event portions that ResultExpInfo and ResultGoldInfo put in
		// the event labels; a positive value shows the event badge. Each total is the sum of every
		// entry in its array.
		if( exp[2] > 0 )
			NGUITools.SetActive( m_eventExp.gameObject, true );
		m_totalExp.text = string.Format( "{0:n0}", exp.Sum() );
		
		if( gold[3] > 0 )
			NGUITools.SetActive( m_eventGold.gameObject, true );
		m_totalGold.text = string.Format( "{0:n0}", gold.Sum() );
		
		StartCoroutine( "ResultFPointExpGoldAnim" );
	}
	
	/// <summary>
	/// Plays the friendship, gold and exp animations in turn, each starting after 80% of the
	/// previous clip's length, so they overlap by the last fifth. For example, a 1.0 s clip gives a
	/// 0.8 s wait; the exp clip's computed length is not waited on.
	/// </summary>
	IEnumerator ResultFPointExpGoldAnim()
	{
		yield return null;
		yield return null;
		yield return null;	// 결과창이 들어오고 3 프레임 뒤 시작 한다.
		
		// 보상 친밀도 에니매이션
		float length = m_animFPoint.clip.length - m_animFPoint.clip.length * 0.2f;	// 시간이 길어서 애니매이션 길이에 0.2만큼 뺐다. 
		m_animFPoint.PlayQueued( m_animFPoint.clip.name, QueueMode.PlayNow );
		
		// 보상 골드 에니매이션
		yield return new WaitForSeconds( length );
		length = m_animGold.clip.length - m_animGold.clip.length * 0.2f;
		m_animGold.PlayQueued( m_animGold.clip.name, QueueMode.PlayNow );
		
		// 보상 경험치 에니매이션
		yield return new WaitForSeconds( length );
		length = m_animExp.clip.length - m_animExp.clip.length * 0.2f;
		m_animExp.PlayQueued( m_animExp.clip.name, QueueMode.PlayNow );
	}
	
	/// <summary>
	/// 보상 소환수 정보
	/// </summary>
	void ResultSummonInfo()
	{
		if( ZenriMexMgr.ModeID == ClientMode.None ) return;
		
		User user = ZenriMexMgr.MyUser;
		SummonsDeck Deck = user.MainDeck;
		ulong[]	SummonOIDs	= m_Machine.GameUI.SummonOIDs;
		int[] Exps = m_Machine.GameUI.Exps;
		int[] lvList = m_Machine.GameUI.SummonLevels;
		
		int findIndex;
		short lv, maxLv;
		float temp;
		
		// Walks the five deck slots; an empty slot keeps the row that Init reset.
		for( byte i = 0; i < 5; i++ )
		{
			Summons summon = Deck.GetSummons( i );
			if( summon == null ) continue;
			
			m_SummonInfo[i].Icon.SummonIconSet( summon, 0 );
			
			// 원하는 소환수의 인덱스
			findIndex = Array.FindIndex( SummonOIDs, x => x == summon.OID );
			
			// 현재 레벨 체크
			lv = UserLevelProto.CaclLevel ( Exps [ findIndex ] );
			
			// 스테이지에서 소환수 얻을수 있는 최대치 체크
			maxLv = UserLevelProto.CaclLevel ( SummonsProto.GetMaxExp ( summon.KindID ) );
			// The cap level is rounded to the nearest multiple of ten: 34 gives 3.4, rounds to 3
			// and becomes 30, while 37 gives 3.7, rounds to 4 and becomes 40.
			temp = maxLv * 0.1f;
			maxLv = (Int16)( Mathf.RoundToInt(temp) * 10 );
			
			// 이번 스테이지 게임결과창 올 때의 소환수 레벨
			int beforLv = lvList[i];
			
			// If the level before the stage already reached the cap, only the cap is shown, and
			// the exp bar and text keep the values Init gave them.
			if( beforLv >= maxLv )
			{
				m_SummonInfo[i].Icon.level.text = "Lv." + maxLv;
			}
			else
			{
				float now = Exps[findIndex];
				float cur = UserLevelProto.GetLevelExp( lv );
				float max = UserLevelProto.GetLevelExp( lv + 1 );
				float progress = (now - cur) / (max - cur);
				
				// 레벨 표시
				if( lv >= maxLv )
				{
					m_SummonInfo[i].Icon.level.text = "Lv." + maxLv;
				}
				else
				{
					m_SummonInfo[i].Icon.level.text = "Lv." + lv;
				}
				
				// 경험치바 표시
				m_txt.Remove( 0, m_txt.Length );
				// Progress is shown as a whole percent; for example, 0.456 shows "46%".
				m_txt.AppendFormat("{0}%", string.Format( "{0:F0}", progress*100.0f ));
				m_SummonInfo[i].ExpT.text = m_txt.ToString();
				m_SummonInfo[i].ExpBar.value = progress;
				
				// 연출 처리
				if( beforLv > -1 && beforLv < lv )
				{
					// The level-up effect plays only when a known previous level (not -1) is below
					// the new level.
					m_SummonInfo[i].LvUpAnim.gameObject.SetActive( true );
					NGUITools.AddChild( m_SummonInfo[i].LvUpTarget, m_SummonLvEffect );
				}
			}
		}
		
		// The panel animation plays even when every slot was empty; WaitSuccessFunc waits for this
		// clip's length.
		NGUITools.SetActive( m_SummonInfoAnim.gameObject, true );
		m_SummonInfoAnim.Play( m_SummonInfoAnim.clip.name );
	}
	
	/// <summary>
	/// 골드 정보 표시
	/// </summary>
	void ResultGoldInfo()
	{
		// 보상 정보 ( 골드 )
		int[] gold = m_Machine.GameUI.AddGolds;
		// { 0 = HG, 1 = HTG, 2 = PEG, 3 = EVG, 4 = EVG(IT),  5 = IPG, 6 = EVGSUM }
		
		m_goldHunter.text = string.Format( "{0:n0}", gold[0] );
		// gold[6] has its own label here and is also included in the total sum at the end.
		m_goldTreasure.text = string.Format( "{0:n0}", gold[1] );
		m_goldAdd.text = string.Format( "{0:n0}", gold[6] );
		m_goldPersist.text = string.Format( "{0:n0}", gold[2] );
		
		m_txt.Remove(0, m_txt.Length);
		m_txt.Append( gold[3] );
		if( gold[3] > 0 ) // 이벤트 나오면 해당 이벤트의 %만큼 표시
		{
			// If no GameReward event is found, the label keeps the bare amount set above.
			// Otherwise RewardValue is read as a percent, so 150 shows "x1.5".
			ZenriMex.EventInfo eventInfo = new ZenriMex.EventInfo();
			bool rtn = ZenriMexMgr.MyUser.evnetList.GetEventInfo( eEventType.GameReward, ref eventInfo );
			
			if( rtn )
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat( "{0} - x{1}", gold[3], (float)(eventInfo.RewardValue) * 0.01f );
			}
		}
		
		m_goldEvent.text = m_txt.ToString();
		
		if( gold[5] > 0 )
		{
			m_txt.Remove( 0, m_txt.Length );
			// Positive potion gold always shows a fixed x2 suffix.
			m_txt.AppendFormat( "{0} - x2", gold[5] );
			m_goldPotion.text = m_txt.ToString();
		}
		else
		{
			m_goldPotion.text = string.Format( "{0:n0}", gold[5] );
		}
		
		if( gold[4] > 0 )
		{
			// The percentage beside gold[4] is (gold[0] + gold[1]) / gold[6] × 100; for example,
			// 300 + 100 over 800 shows 50%.
			float result = (float)(gold[0] + gold[1]) / (float)gold[6] * 100.0f;
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat( "{0} - {1}%", gold[4], result );
			m_goldPersent.text	= m_txt.ToString();
		}
		else
		{
			m_goldPersent.text = "0";
		}
		
		// The total adds all entries of the array, gold[6] included.
		m_goldTotal.text = string.Format( "{0:n0}", gold.Sum() );
	}
	
	/// <summary>
	/// 경험치 정보
	/// </summary>
	void ResultExpInfo()
	{
		// 보상 정보 ( 경험치 )
		int[] exp = m_Machine.GameUI.AddExp;
		
		m_expHunter.text = string.Format( "{0:n0}", exp[0] );
		m_expPresist.text = string.Format( "{0:n0}", exp[1] );
		
		m_txt.Remove( 0, m_txt.Length );
		m_txt.Append( (int)exp[2] );
		
		m_expEvent.text = m_txt.ToString();
		// exp[3] has no label of its own but is still counted in the total below.
		m_expPosion.text = string.Format( "{0:n0}", exp[4] );
		m_expTotal.text = string.Format( "{0:n0}", exp.Sum() );
	}
	
	/// <summary>
	/// 보상 정보
	/// </summary>
	void ResultClearInfo()
	{
		// 실패 했을 때는 보상 출력하지 않음.
		if( !m_bClear ) return;
		
		// The three parallel reward lists are copied, and entries with type 0 are dropped, so slot
		// i of m_rewardItem shows the i-th non-empty reward.
		byte[] tmpTypeList	= m_Machine.GameUI.RewardTypeList.ToArray();
		int[]  tmpValueList	= m_Machine.GameUI.RewardValueList.ToArray();
		short[] tmpCountList = m_Machine.GameUI.RewardCountList.ToArray();
		
		List<byte> typeList = new List<byte>();
		List<int>  valueList = new List<int>();
		List<short>  countList = new List<short>();
		
		int eventValueIndex = -1;
		
		for( byte i = 0; i < tmpTypeList.Length; i++ )
		{
			if( tmpTypeList[i] != 0 )
			{
				typeList.Add( tmpTypeList[i] );
				valueList.Add( tmpValueList[i] );
				countList.Add( tmpCountList[i] );
			}
			
			// eventValueIndex stores the compacted position of raw entry 3 as a one-based count,
			// which is why the check below uses eventValueIndex - 1. For example, raw types
			// {5,0,2,7} give typeList {5,2,7} and eventValueIndex 3, marking slot 2. It stays -1
			// when raw entry 3 is empty, so no slot matches.
			if( i == 3 && tmpTypeList[i] != 0 )
			{
				eventValueIndex = typeList.Count;
			}
		}
		
		
		for( byte i = 0; i < m_rewardItem.Length; i++ )
		{
			if( i < typeList.Count )
			{
				UISprite				eventInfoSprite = m_rewardItem[i].eventInfo;
				TownInvenSummonIcon		summonIcon		= m_rewardItem[i].summonIcon;
				TownInvenItemIcon		itemIcon		= m_rewardItem[i].itemIcon;
				ETC_Icon				etcIcon			= m_rewardItem[i].etcIcon;
				
				string sprite	= string.Empty;
				string name		= string.Empty;
				string count	= string.Empty;
				UIAtlas atlas	= new UIAtlas();
				eRewardType type = eRewardType.None;
				int value = 0;
				string chatset = string.Empty;
				
				int valueReal = valueList[i];
				short countReal = countList[i];
				
				// In scenario games the event slot's value is an id into the event reward table,
				// whose type and id replace the list entries. A missing table entry leaves the
				// whole slot hidden.
				if( ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame && i == eventValueIndex - 1 )
				{
					GMS_RWD.GMSRwd rwd = ProtoData.GMS_RWD.GetEventGMSSell( valueList[i] );
					
					if( rwd == null )
						continue;
					
					type = rwd.m_GMS_RWD_Type;
					value = rwd.m_ID_VL;
					
					// GMS報酬表示
					NGUITools.SetActive( eventInfoSprite.gameObject, true );
				}
				else // GMS報酬ではない
				{
					type = (eRewardType)typeList[i];
					value = valueReal;
					
					if( type == 0 )
						continue;
				}
				
				// Looks up the sprite, atlas and ticket text that the default branch uses.
				CommFunc.SummonItemEtcNGUIDataInfo( type, value, out sprite, out name, out count, out atlas, out chatset );
				
				switch( type )
				{
					case eRewardType.Summons:
					{
						SummonsProtoInfo info = SummonsProto.GetSummonsInfo( value );
						summonIcon.SummonIconProtoSet( info );
						
						NGUITools.SetActive( m_rewardItem[i].summonIcon.gameObject, true );
					}break;
					case eRewardType.Item:
					{
						// The icon's item is built from a new ItemInfo with only the kind id set.
						Item item = new Item( new ItemInfo() { m_KindID = value } );
						itemIcon.ItemIconSet( item, 0 );
						
						NGUITools.SetActive( m_rewardItem[i].itemIcon.gameObject, true );
					}break;
					default:
					{
						NGUITools.SetActive( m_rewardItem[i].etcIcon.parent, true );
						
						etcIcon.icon.atlas = atlas;
						etcIcon.icon.spriteName = sprite;
						
						// Ticket rewards show the looked-up text, the scenario event slot shows
						// the table's amount, and any other type shows its list count.
						if( type == eRewardType.SummonsTkt || type == eRewardType.ItemTkt )
						{
							etcIcon.info.text = chatset;
						}
						else if( ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame && i == eventValueIndex - 1 )
						{
							etcIcon.info.text = "x " + GMS_RWD.GetEventGMSSell( valueList[i] ).m_GMS_VL;
						}
						else
						{
							etcIcon.info.text = "x " + countList[i];
						}
					}break;
				}
			}
		}
		
		if( typeList.Count > 0 )
		{
			NGUITools.SetActive( m_rewardAnim.gameObject, true );
			// The clip is chosen by the non-empty reward count; for example, three rewards play
			// m_rewardClip[2].
			m_rewardAnim.PlayQueued( m_rewardClip[typeList.Count-1].name, QueueMode.PlayNow );
		}
		
	}
	
	/// <summary>
	/// 성공 처리
	/// </summary>
	void SuccessFunc()
	{
		StartCoroutine( "WaitSuccessFunc" );		
	}
	
	/// <summary>
	/// Order matters here. ResultSummonInfo starts the summon panel animation, and loot appears
	/// only after that clip's length plus 0.5 s, while coroutines started by ResultUserInfo and
	/// ResultFPointExpGold keep running alongside.
	/// </summary>
	IEnumerator WaitSuccessFunc()
	{
		yield return null;
		yield return null;
		yield return null;	// 결과창이 들어오고 3 프레임 뒤 시작 한다.
		
		// 해당 유저 정보 , 보상 경험치 보상 경험치 에니매이션
		// 게임 클리어시 공략조건 클리어 연출 추가
		
		ResultUserInfo();		// 유저 정보 결과창 출력
		
		ResultFPointExpGold();	// 보상 경험치 골드
		
		// 이전 리펙토링( 시간이 오래 있어서 새로 작성 하였습니다. 보상 경험치 에니매이션 )
		ResultSummonInfo();
		
		ResultGoldInfo();	// 보상 골드 리스트
		
		ResultExpInfo();	// 보상 경험치 리스트
		
		// 보상 소환수 정보 에니매이션 + 연출( 레벨업 이펙트 )
		// 시간이 오래 있어서 새로 작성 하였습니다.
		
		// 보상 소환수 정보 에니매이션가지는 시간 만큼 잠시 기다림.
		yield return new WaitForSeconds( m_SummonInfoAnim.clip.length + 0.5f );
		
		// 보상 루팅 항목들 표시
		ResultClearInfo();
	}
	
	/// <summary>
	/// 실패 처리
	/// </summary>
	void FailedFunc()
	{
		// Hides this panel and passes SetActiveFunc as the callback for the game UI's failure
		// animation.
		NGUITools.SetActive( this.gameObject, false );
		m_Machine.GameUI.m_failed.FailedAnim( SetActiveFunc );
	}
	
	/// <summary>
	/// Fills the same panels as the success path, without the three-frame and summon-animation
	/// waits. On the failure path m_bClear is false, so ResultClearInfo shows no loot.
	/// </summary>
	void SetActiveFunc()
	{
		if( !this.gameObject.activeSelf )
			NGUITools.SetActive( this.gameObject, true );
		
		ResultUserInfo();
		
		ResultFPointExpGold();
		
		// 이전 리펙토링( 시간이 오래 있어서 새로 작성 하였습니다. 보상 경험치 에니매이션 )
		ResultSummonInfo();
		
		ResultGoldInfo();
		
		ResultExpInfo();
		
		// 보상 루팅 항목들 표시
		ResultClearInfo();
	}
	
	void SetClearState()
	{
		if( m_bClear )	// 성공
		{
			// NowUIStateKey is overwritten with IG_Clear or IG_Failed to match the result,
			// whatever key the state was entered with.
			m_Machine.NowUIStateKey = eUIState.IG_Clear;
			m_title.text = LocalizeArdor.GetUIString( "CLEAR_TITLE", "UI_ST" );
		}
		else	// 실패
		{
			m_Machine.NowUIStateKey = eUIState.IG_Failed;
			m_title.text = LocalizeArdor.GetUIString( "FAILD_TITLE", "UI_ST" );
			NGUITools.SetActive( m_failInfo, true );
		}
		
		// 다시 도전 버튼 활성화, 비활성화 처리
		if( ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame )
		{
			// The retry button appears only for scenario games.
			NGUITools.SetActive( m_reStartBtn.gameObject, true );
		}
		else
		{
			NGUITools.SetActive( m_reStartBtn.gameObject, false );
		}
		
		for( byte i = 0; i < m_widget.Length; i++ )
		{
			m_widget[i].SetAnchor( m_Machine.root.gameObject );
		}
	}
	
	void BGMSoundPlay()
	{
		if( ZenriMexMgr.ModeID == ClientMode.None ) return;
		
		// 성공, 실패에 따라 BGM 설정
		if( m_bClear )
		{
			BGMPlayer.instance.PlayBGM( "BGM_success", false, 1 );
		}
		else
		{
			BGMPlayer.instance.PlayBGM( "BGM_defeat", false, 1 );
		}
	}
	
	/// <summary>
	/// Returns true only when it has just opened the review popup, so the caller stops; the popup's
	/// buttons and close then carry out the interrupted move to town or restart. The popup shows
	/// only after a clear of an Easy scenario act 6 while the persisted flag is unset.
	/// </summary>
	bool NeedReviewFunc( bool bTown = true )
	{
		if( !m_bClear ) // 실패 했을 때는 표시하지 않음.
			return false;
		
		if( m_needReview )
			return false;
		
		if( ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame )
			return false;
		
		if( !cPersistData.Instance.bNeedReview && ZenriMexMgr.gameDiffType == eGameDifficultyType.Easy && ZenriMexMgr.LastScenarioActNo == 6 )
		{
			CommonPopUp.PopupSet set = new CommonPopUp.PopupSet();
			set.TitleText = LocalizeArdor.GetUIString( "GRADE_TXT", "UI_ST" );
			set.LeftText = LocalizeArdor.GetUIString( "BUTTON_NO", "UI_ST" );
			set.RightText = LocalizeArdor.GetUIString( "BUTTON_YES", "UI_ST" );
			
			if( bTown )
			{
				set.RightFunc = new CommonPopUp.VoidFunc( GradeOpenURLGoTown );
				set.LeftFunc = new CommonPopUp.VoidFunc( GoToTown );
				set.CloseFunc = new CommonPopUp.VoidFunc( GoToTown );
			}
			else
			{
				set.RightFunc = new CommonPopUp.VoidFunc( GradeOpenURLReStart );
				set.LeftFunc = new CommonPopUp.VoidFunc( GoToRestart );
				set.CloseFunc = new CommonPopUp.VoidFunc( GoToRestart );
			}
			
			// 마을 이동을 위해 레뷰를 클릭할 경우 Need 변경
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( set, LocalizeArdor.GetUIString( "GRADE_INFO", "UI_ST" ).Replace( "\\n", "\n" ) );
			
			// These flags are set before any button is pressed, so declining or closing the popup
			// still counts as shown.
			cPersistData.Instance.bNeedReview = true;
			OptionMgr.NeedReview = true;
			m_needReview = true;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Non-scenario modes pass at once. An act number of zero or less fails with no popup.
	/// Otherwise the check fails with a popup when the act's mana cost at the stored act level
	/// exceeds the current mana.
	/// </summary>
	bool NeedGoodsFunc()
	{
		if( ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame )
			return true;
		
		int actNo = GlobalData.Instance.m_NowPlayActNo;
		
		if( actNo <= 0 )	return false;
		
		if( ActLockupProto.GetUseMana( Convert.ToInt16( actNo ), cPersistData.Instance.m_SingleActLv ) > ZenriMexMgr.MyUser.mana.CurMana )
		{
			CommonPopUp.PopupSet popup = new CommonPopUp.PopupSet();
			popup.NullSet();
			popup.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );
			
			popup.TitleText = LocalizeArdor.GetUIString( "WORLDMAP_GOACT_FAIL", "UI_ST" );
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup, LocalizeArdor.GetUIString( "WORLDMAP_GOACT_FAILINFO_MANA", "UI_ST" ) );
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Adds up the price of each enabled boost toggle and warns if the sum exceeds current gold;
	/// for example, two 500-gold boosts against 800 gold fail. The popup's right button restarts
	/// through GoToRestartNoCheck, skipping all checks.
	/// </summary>
	bool NeedGoldFunc()
	{
		if( ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame )
			return true;
		
		User user = ZenriMexMgr.MyUser;
		int gold = user.Gold;
		int spendGold = 0;
		
		if( user.togleItem.Get( (int)eTogleItem.HPBoost ) )
			spendGold += InGamePriceProto.GetTogleItemPrice( eTogleItem.HPBoost );
		if( user.togleItem.Get( (int)eTogleItem.ATKBooot ) )
			spendGold += InGamePriceProto.GetTogleItemPrice( eTogleItem.ATKBooot );
		if( user.togleItem.Get( (int)eTogleItem.CriBoost ) )
			spendGold += InGamePriceProto.GetTogleItemPrice( eTogleItem.CriBoost );
		if( user.togleItem.Get( (int)eTogleItem.MoveSpeedBoost ) )
			spendGold += InGamePriceProto.GetTogleItemPrice( eTogleItem.MoveSpeedBoost );
		if( user.togleItem.Get( (int)eTogleItem.DEFBoost ) )
			spendGold += InGamePriceProto.GetTogleItemPrice( eTogleItem.DEFBoost );
		
		if( spendGold > gold )
		{
			CommonPopUp.PopupSet popup = new CommonPopUp.PopupSet();
			popup.TitleText = LocalizeArdor.GetUIString( "BOOST_ITEM_TOTAL_GOLD_WORRING_TITLE", "UI_ST" );
			popup.LeftText = LocalizeArdor.GetUIString( "BUTTON_CANCEL", "UI_ST" );
			popup.RightText = LocalizeArdor.GetUIString( "BUTTON_STANCE", "UI_ST" );
			popup.RightFunc = GoToRestartNoCheck;
			
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString( "BOOST_ITEM_TOTAL_GOLD_WORRING_TITLE", "UI_ST" ), LocalizeArdor.GetUIString( "GOLD_WARRING", "UI_ST" ));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup, m_txt.ToString().Replace( "\\n", "\n" ) );
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The summon inventory is checked before the item inventory. Each full case shows the same
	/// popup with its own message, and its right button restarts without further checks.
	/// </summary>
	bool NeedInvenFunc()
	{
		if( ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame )
			return true;
		
		User user = ZenriMexMgr.MyUser;
		
		CommonPopUp.PopupSet popup = new CommonPopUp.PopupSet();
		popup.TitleText = LocalizeArdor.GetUIString( "DUNGEON_INTO_WARRING", "UI_ST" );
		popup.LeftText = LocalizeArdor.GetUIString( "BUTTON_CANCEL", "UI_ST" );
		popup.RightText = LocalizeArdor.GetUIString( "BUTTON_STANCE", "UI_ST" );
		popup.RightFunc = GoToRestartNoCheck;
		
		if( user.SummonInven.IsFull )
		{
			string txt = LocalizeArdor.GetUIString( "DUNGEON_INTO_WARRING_SUMMONINVEN", "UI_ST" );
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup, txt.Replace( "\\n", "\n" ) );
			
			return false;
		}
		
		if( user.ItemInven.IsFull )
		{
			string txt = LocalizeArdor.GetUIString( "DUNGEON_INTO_WARRING_ITEMINVEN", "UI_ST" );
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup, txt.Replace( "\\n", "\n" ) );
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Opens a fixed store page through Application.OpenURL.
	/// </summary>
	void GradeOpenURL()
	{
		Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.rpg.android" );
	}
	
	void GradeOpenURLGoTown()
	{
		GradeOpenURL();
		GoToTown();
	}
	
	void GradeOpenURLReStart()
	{
		GradeOpenURL();
		GoToRestart();
	}
	
	#endregion
	
	#region 이벤트 처리 함수
	
	/// <summary>
	/// The review prompt comes first and may defer the move. The town view is then chosen from mode
	/// and difficulty; other modes, and Boss or Week games with other difficulties, leave
	/// m_eShowTownView unchanged. Finally, loading shows and the server is asked to exit reward
	/// mode with false.
	/// </summary>
	public void GoToTown()
	{
		if( NeedReviewFunc() )	return;
		
		if( ZenriMexMgr.ModeID == ClientMode.None )
			return;
		
		switch( ZenriMexMgr.gameOpenType )
		{
			case eGameOpenType.BossGame:
			{
				switch( ZenriMexMgr.gameDiffType )
				{
					case eGameDifficultyType.Easy:
					{
						GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.BossSingle;
					}break;
					case eGameDifficultyType.Normal:
					{
						GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.BossMulti;
					}break;
				}
			}break;
			
			case eGameOpenType.Week:
			{
				switch( ZenriMexMgr.gameDiffType )
				{
					case eGameDifficultyType.Easy:
					{
						GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.DaySingle;
					}break;
					case eGameDifficultyType.Normal:
					{
						GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.DayMulti;
					}break;
				}
			}break;
				
			case eGameOpenType.ScenarioGame:
			{
				GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.SingleAct;
			}break;
		}
		
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );
		
		ArdorServerCaller.Instance.C2S_ExitRewardMode( false );
	}
	
	/// <summary>
	/// Checks run in order: review prompt, mana, gold, inventory. The first check that fails stops
	/// here and leaves its popup open; if all pass, it exits reward mode with true.
	/// </summary>
	public void GoToRestart()
	{
		if( NeedReviewFunc( false ) )	return;
		
		// 마나 체크
		if( !NeedGoodsFunc() )		return;
		
		// 돈 체크
		if( !NeedGoldFunc() )		return;
		
		// 인벤 여부 체크
		if( !NeedInvenFunc() )	return;
		
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );
		
		ArdorServerCaller.Instance.C2S_ExitRewardMode( true );
	}
	
	/// <summary>
	/// Restarts with no checks; the gold and inventory warning popups use it as their confirm
	/// action.
	/// </summary>
	public void GoToRestartNoCheck()
	{
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );
		
		ArdorServerCaller.Instance.C2S_ExitRewardMode( true );
	}
	
	public void DetailGoldExpOpen()
	{
		// Shows the panel with the per-source gold and exp breakdown labels.
		NGUITools.SetActive( m_detail, true );
	}
	
	public void DetailGoldExpClose()
	{
		// Hides the breakdown panel again; Init also hides it on entry.
		NGUITools.SetActive( m_detail, false );
	}
	
	#endregion
}
