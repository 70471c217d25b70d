/*
 * Shows a detail panel for one summon and routes its button clicks. SetSummonDetailInfo first
 * resets every widget through Init, then fills the skill, element, class and stat texts from proto
 * tables. It then starts the TopLeftAnimPlay coroutine and calls SetReinforceInfo, which looks the
 * summon up again in the user's inventory by the stored OID. Callers choose buttons by passing a
 * DetailFuncSet to one of three setters; each setter calls ButtomInit to hide all buttons and
 * clear the callbacks. Every click runs CommonCloseFunc before its callback. m_nVisualSumID links
 * the open panel to the town animation and is reset to -1 on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using ZenriMex;
using ProtoData;

public class TownInvenSummonDetail : MonoBehaviour
{
	public GameObject AttributeObj;
	public GameObject EvolveObj;

	public UIButton AttriBtn;
	public UIButton EvolveBtn;

	/// <summary>
	/// Found or created lazily in Init under rootEvnet_Child and kept for later calls;
	/// AttributeInfoFunc assumes Init has run at least once with the UI machine present.
	/// </summary>
	TownInvenAttributeInfo m_Attribute;
	TownInvenEvolveInfo m_EvolveInfo;

	// ------- Anim Info 

	public Animation DecoAnim;
	public Animation[] OnAnim;

	public UISprite[] Rank_4;
	public Animation[] Rank_7;
	public UISprite[] StarSprite;
	public UISprite[] CloseSprite;
	
	public UILabel TitleT;
	public UILabel SummonDescText;
	// LeftTop
	public Transform TutorialState;
	public Transform TutorialActive;
	public Transform TutorialRank;


	// --------------------------

	#region -- SkillInfo -----------------------

	[Serializable]
	public struct SkillInfo
	{
		public UISlider LvSlider;
		public UILabel LvPersent;

		public UISlider ReinforcePer;
		public UILabel ReinforceTxt;
		public UILabel ReinforceNow;
		public UILabel ReinforceFull;

		public UILabel ATTValue;
		public UILabel DEFValue;
		public UILabel HPValue;
		public UILabel LUCValue;

		public UISprite ActiveIcon;
		public UISprite[] LeaderIcons;

		public UILabel ActiveSkillDesc;
		public UILabel LeaderSkillDesc;

		public UISprite[] ClassIcon;
		public UILabel ClassDesc;
		public UISprite[] TypeIcon;
		public UILabel TypeDesc;

	}

	public SkillInfo SummonInfo;

	#endregion

	// MyInfo Set
	ZenriMex.Summons m_Summon;

	public delegate void VoidFunc();
	VoidFunc m_CloseFunc;
	VoidFunc m_SingleFunc;
	VoidFunc m_LeftFunc;
	VoidFunc m_RightFunc;

	/// <summary>
	/// Carries the callbacks and button labels from a caller into RedSingleFuncSet,
	/// RedNotSingleFuncSet or DoubleDoubleFuncSet; closeFunc runs on every close path through
	/// CommonCloseFunc.
	/// </summary>
	public struct DetailFuncSet
	{
		public VoidFunc closeFunc;

		public VoidFunc singleFunc;
		public VoidFunc leftFunc;
		public VoidFunc rightFunc;

		public string singleText;
		public string leftText;
		public string rightText;

		/// <summary>
		/// Sets every callback to null and every label to string.Empty, so a new set shows blank
		/// buttons that do nothing when clicked.
		/// </summary>
		public DetailFuncSet( VoidFunc voidFunc = null )
		{ 
			 closeFunc = null;
			 singleFunc = null;
			 leftFunc = null;
			 rightFunc = null;

			 singleText = string.Empty;
			 leftText = string.Empty;
			 rightText = string.Empty;
		}

		public void NullSet()
		{
			singleFunc = null;
			leftFunc = null;
			rightFunc = null;

			singleText = string.Empty;
			leftText = string.Empty;
			rightText = string.Empty;
		}

		public void SingleFuncSet( VoidFunc singleFunc = null, string text = "", VoidFunc closeFunc = null )
		{
			// Clears the other button fields so a reused set cannot carry stale double-button
			// values. The closeFunc parameter is stored as well.
			NullSet();
			this.singleFunc = singleFunc;
			singleText = text;
			this.closeFunc = closeFunc;
		}

		/// <summary>
		/// Writes both sides and the close callback; the single-button fields are left as they are.
		/// </summary>
		public void DoubleFuncSet( VoidFunc leftFunc = null, VoidFunc rightFunc = null, string leftText = "", string rightText = "", VoidFunc closeFunc = null )
		{
			this.leftFunc = leftFunc;
			this.leftText = leftText;
			this.rightFunc = rightFunc;
			this.rightText = rightText;
			this.closeFunc = closeFunc;
		}
	}

	public UIButton CloseBtn;
	public UIButton RedBtn;
	public UIButton NotRedBtn;
	public UIButton LeftBtn;
	public UIButton RightBtn;
	public UILabel RedBtnText;
	public UILabel NotRedBtnText;
	public UILabel LeftBtnText;
	public UILabel RightBtnText;

	// -----------------
	ulong m_uSummonOID;

	/// <summary>
	/// KindID of the summon on display, or -1 while the panel is closed; EvolveInfoFunc does
	/// nothing for values of zero or less.
	/// </summary>
	int m_nVisualSumID = -1;


	public Transform Detail_Target_1;
	public Transform Detail_Target_2;

	public GameObject Detail_Effect_1;
	public GameObject Detail_Effect_2;

    public bool Build_Effect_Enable = false;

	/// <summary>
	/// Animated value that ExpSliderCheck moves toward a target and ExpValueSet draws on the
	/// reinforce widgets; 10 units make one reinforce step.
	/// </summary>
	public float m_CurrentExp;
	public float m_NowExp;

	/// <summary>
	/// Walks every transform under rootEvnet_Child, inactive ones included, and returns the first
	/// TrabsformAttributeInfo component it finds, or null if there is none. This lets an existing
	/// panel be reused instead of adding a second one.
	/// </summary>
	TownInvenAttributeInfo AttributeInfoFind( )
	{
		Transform[]	parents;

		parents = UIStateMachine.StaticUIMachine.rootEvnet_Child.gameObject.GetComponentsInChildren<Transform>( true );

		for( int i = 0 ; i < parents.Length ; i++ )
		{
			TownInvenAttributeInfo attrInfoResult;
			attrInfoResult = parents[i].GetComponent<TownInvenAttributeInfo>();

			if( attrInfoResult != null )
			{
				return attrInfoResult;
			}
		}

		return null;
	}

	/// <summary>
	/// The helper panels are made only when the UI machine exists. All rank, animation, lock and
	/// icon objects are then hidden, so SetSummonDetailInfo has to turn on only the ones that match
	/// the current summon.
	/// </summary>
	void Init()
	{
		if( UIStateMachine.StaticUIMachine != null )
		{
			if( m_Attribute == null )
			{
				m_Attribute = AttributeInfoFind();

				if( m_Attribute == null )
				{
					m_Attribute = NGUITools.AddChild( UIStateMachine.StaticUIMachine.rootEvnet_Child.gameObject, AttributeObj).GetComponent<TownInvenAttributeInfo>();
				}

				NGUITools.SetActive( m_Attribute.gameObject, false );
			}

			if( m_EvolveInfo == null )
			{
				// No search is done here: a new evolve panel is added once for each instance,
				// while the field is still null.
				m_EvolveInfo = NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootEvnet_Child.gameObject, EvolveObj).GetComponent<TownInvenEvolveInfo>();
				NGUITools.SetActive( m_EvolveInfo.gameObject, false );
			}
		}

		for( byte i = 0 ; i < Rank_4.Length ; i++ )
		{
			NGUITools.SetActive( Rank_4[i].gameObject, false );
		}

		for( byte i = 0 ; i < Rank_7.Length ; i++ )
		{
			NGUITools.SetActive( Rank_7[i].gameObject, false );
		}

		for( byte i = 0 ; i < OnAnim.Length ; i++ )
		{
			NGUITools.SetActive( OnAnim[i].gameObject, false );
		}

		for( byte i = 0 ; i < CloseSprite.Length ; i++ )
		{
			NGUITools.SetActive( CloseSprite[i].gameObject, false );
		}

		SummonInfo.ActiveSkillDesc.text = string.Empty;
		SummonInfo.LeaderSkillDesc.text = string.Empty;

		SummonInfo.ClassDesc.text = string.Empty;
		SummonInfo.TypeDesc.text = string.Empty;

		for( byte i = 0 ; i < SummonInfo.LeaderIcons.Length ; i++ )
		{
			NGUITools.SetActive( SummonInfo.LeaderIcons[i].gameObject, false );
		}

		for( byte i = 0 ; i < SummonInfo.ClassIcon.Length ; i++ )
		{
			NGUITools.SetActive( SummonInfo.ClassIcon[i].gameObject, false );
		}

		for( byte i = 0 ; i < SummonInfo.TypeIcon.Length ; i++ )
		{
			NGUITools.SetActive( SummonInfo.TypeIcon[i].gameObject, false );
		}
		 
	}

	/// <summary>
	/// Each label is looked up and its click handler bound only while that label field is null, so
	/// the first call wires the buttons and later calls skip this step. The function then hides all
	/// four buttons and clears the three callbacks, so the setter that follows shows only its own
	/// buttons. m_CloseFunc is left for the setter to overwrite.
	/// </summary>
	void ButtomInit()
	{
		if( RedBtnText == null )
		{
			RedBtnText = RedBtn.GetComponentInChildren<UILabel>();

			EventDelegate.Set( RedBtn.onClick, SingleBtnFunc );
		}

		if( NotRedBtnText == null )
		{
			NotRedBtnText = NotRedBtn.GetComponentInChildren<UILabel>();

			EventDelegate.Set( NotRedBtn.onClick, SingleBtnFunc );
		}

		if( LeftBtnText == null )
		{
			LeftBtnText = LeftBtn.GetComponentInChildren<UILabel>();

			EventDelegate.Set( LeftBtn.onClick, LeftBtnFunc );
		}

		if( RightBtnText == null )
		{
			RightBtnText = RightBtn.GetComponentInChildren<UILabel>();

			EventDelegate.Set( RightBtn.onClick, RightBtnFunc );
		}

		NGUITools.SetActive( RedBtn.gameObject, false );
		NGUITools.SetActive( NotRedBtn.gameObject, false );
		NGUITools.SetActive( LeftBtn.gameObject, false );
		NGUITools.SetActive( RightBtn.gameObject, false );

		m_SingleFunc = null;
		m_LeftFunc = null;
		m_RightFunc = null;
	}

	/// <summary>
	/// A null summon returns before any UI changes, so the panel stays in its previous state.
	/// </summary>
	public void SetSummonDetailInfo( ZenriMex.Summons summon )
	{
		if( summon == null )
		{
			return;
		}

		NGUITools.SetActive( gameObject, true );

		if( UIStateMachine.StaticUIMachine != null )
		{
			NGUITools.SetActive( UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true );
			NGUITools.SetActive( UIStateMachine.StaticUIMachine.FadePageEvent.gameObject, true );
		}

		 
		Init();
		 
		StringBuilder builder = new StringBuilder();

		// 스킬 셋팅 
		m_uSummonOID = summon.OID;
		// The OID is later used by SetReinforceInfo, ExpValueSet and SkillInfoFunc to find the
		// summon again. The KindID drives the town animation and the evolve panel.
		m_nVisualSumID = summon.KindID;

		SummonsProtoInfo pInfo = SummonsProto.GetSummonsInfo( summon.KindID );
		SkillUpProtoInfo pUpInfo = SummonsSkillUpProto.GetInfo( summon.KindID, summon.skillLevel );
		SummonsBFSKillInfo pBFInfo = SummonsBFSkillProto.GetBFSkillInfo( summon.leaderSkill ); 

		// One builder is reused for every text and is cleared before each use.
		builder.Remove( 0, builder.Length );

		if( pUpInfo != null )
		{
			SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo( pUpInfo.m_ActiveSkillID1 ); 


			if( skillInfo != null )
			{
				builder.AppendFormat( "{0}\n{1}", skillInfo.m_Name, skillInfo.m_Desc );	
			} 
		} 

		// Replace turns literal backslash-n pairs from table text into real line breaks. If the
		// skill-up or skill entry is missing, the label ends up empty.
		SummonInfo.ActiveSkillDesc.text = builder.ToString().Replace( "\\n", "\n" );

		builder.Remove( 0, builder.Length );

		// Init hid both leader icons, so exactly one is shown: index 1 when leader skill info
		// exists, index 0 otherwise.
		if( pBFInfo != null )
		{
			builder.AppendFormat( "{0}\n{1}", pBFInfo.m_Name, "Desc" );
			NGUITools.SetActive( SummonInfo.LeaderIcons[1].gameObject, true );
		}else
		{
			NGUITools.SetActive( SummonInfo.LeaderIcons[0].gameObject, true );
		}

		SummonInfo.LeaderSkillDesc.text = builder.ToString().Replace( "\\n", "\n" );


		// 속성 / 직업 설정 -----------------------------------
		if( pInfo != null )
		{
			// Element is 1-based, so element 3 lights TypeIcon[2]; the switch that follows gives
			// one fixed description for each value from 1 to 6.
			NGUITools.SetActive( SummonInfo.TypeIcon[ pInfo.Element -1 ].gameObject, true );

			switch( pInfo.Element )
			{
				case 1:
					SummonInfo.TypeDesc.text = "바람의 속성";
					break;
				case 2:
					SummonInfo.TypeDesc.text = "불의 속성";
					break;
				case 3:
					SummonInfo.TypeDesc.text = "물의 속성";
					break;
				case 4:
					SummonInfo.TypeDesc.text = "땅의 속성";
					break;
				case 5:
					SummonInfo.TypeDesc.text = "어둠의 속성";
					break;
				case 6:
					SummonInfo.TypeDesc.text = "빛의 속성";
					break;
			} 

			// Class types 1 to 3 have an icon at index Type-1; type 4 gets only the text from the
			// switch below.
			if( pInfo.Type < 4 )
			{	
				NGUITools.SetActive( SummonInfo.ClassIcon[ pInfo.Type - 1 ].gameObject, true );
			}

			switch( pInfo.Type )
			{
				case 1:
                    SummonInfo.ClassDesc.text = "전사 장착 시\n..".Replace( "\\n", "\n" );
					break;
				case 2:
					SummonInfo.ClassDesc.text = "법사 장착 시\n..".Replace( "\\n", "\n" );
					break;
				case 3:
					SummonInfo.ClassDesc.text = "궁사 장착 시\n..".Replace( "\\n", "\n" );
					break;
				case 4:
                    SummonInfo.ClassDesc.text = "공통 장착 시\n..".Replace( "\\n", "\n" );
					break;
			}

			builder.Remove( 0, builder.Length );
			// A level-12 summon named X gives the title "Lv.12 X".
			builder.AppendFormat( "Lv.{0} {1}", summon.Level, pInfo.Name );

			TitleT.text = builder.ToString();

			SummonDescText.text = pInfo.DescFull;

			// Status Value
			 
			SummonInfo.ATTValue.text = string.Format( "{0:n0}", summon.ATK );
			SummonInfo.DEFValue.text = string.Format( "{0:n0}", summon.DEF );

			SummonInfo.HPValue.text = string.Format( "{0:n0}", summon.HP );
			SummonInfo.LUCValue.text = string.Format( "{0:n0}", summon.LUC );

			//-----------------------------------------------------
		}


		// The evolve button is hidden first and shown again only when the proto lists a next
		// summon ID above zero.
		NGUITools.SetActive( EvolveBtn.gameObject, false );
		if( pInfo != null && pInfo.NextSummonsID > 0 )
		{
			NGUITools.SetActive( EvolveBtn.gameObject, true );
		}

		// Anim ----
		StartCoroutine( "TopLeftAnimPlay", summon );

		SetReinforceInfo();

		if( UIStateMachine.StaticUIMachine != null )
		{
			UIStateMachine.StaticUIMachine.TownUI.EventAnimFunc( m_nVisualSumID, true );
		}
		// ---------
	}

	/// <summary>
	/// 소환수의 강화만 셋팅한다 
	/// </summary>
	void SetReinforceInfo()
	{
		// With no client mode set, the reinforce widgets are left untouched.
		if( ZenriMexMgr.ModeID == ClientMode.None )
		{
			return;
		}


		// 데이터가 아직 없으면 UI 셋팅 한다 
		if( m_uSummonOID <= 0 )
		{
			// Placeholder values for when no summon OID has been stored yet.
			SummonInfo.ReinforcePer.value = 0.0f;
			SummonInfo.ReinforceTxt.text = "0%";
			
			SummonInfo.ReinforceNow.text = "0";
			SummonInfo.ReinforceFull.text = "/1";
			return;
		}

		User user = ZenriMex.ZenriMexMgr.MyUser;
		ZenriMex.Summons summon = user.SummonInven.FindSummons( m_uSummonOID );

		// Progress is current exp divided by the exp needed for the next level at this rank. For
		// example, 30 of 120 gives a slider value of 0.25 and the text "25%".
		float nowP = (float)summon.Exp / (float) ProtoData.SummonsLevelProto.GetExp(summon.Rank , (short) ( summon.Level+1 ));
		SummonInfo.LvSlider.value = nowP;
		SummonInfo.LvPersent.text = (nowP*100f) + "%";

		/// Exp / 10
		float ReinforceP = summon.ReinforcePoint / 10f;

		// Every 10 reinforce points make one step, so 35 points give 3.5.
		if( ReinforceP <= 0 )
		{
			SummonInfo.ReinforcePer.value = 0.0f;
			SummonInfo.ReinforceTxt.text = "0%";
			
			SummonInfo.ReinforceNow.text = "0";
			SummonInfo.ReinforceFull.text = "/" + summon.fullReinforce;
		}else
		{
			// Full인지 먼저 연산				
			if( ReinforceP >= summon.fullReinforcePoint )
			{
				SummonInfo.ReinforcePer.value = 1.0f;
				SummonInfo.ReinforceTxt.text = "Max";
				
				SummonInfo.ReinforceNow.text = summon.ReinforcePoint.ToString();
				SummonInfo.ReinforceFull.text =  summon.ReinforcePoint.ToString();
			}else
			{
				// With 35 points: ReinforceP is 3.5, floor 3, ceil 4 and ExpValue 40, so the rate
				// is 1 - (40-35)/10 = 0.5. The slider shows 0.5, the text "50%" and the now-label
				// "3". With exactly 30 points, ceil is 3 and the rate is 1.0.
				int ExpFloorValue  = Mathf.FloorToInt( ReinforceP );
				int ExpCeilValue = Mathf.CeilToInt( ReinforceP );
				int ExpValue = ExpCeilValue*10;
				
				float ExpRateValue = 1.0f - ((ExpValue - summon.ReinforcePoint) /10.0f);  
				
				SummonInfo.ReinforcePer.value = ExpRateValue;
				SummonInfo.ReinforceTxt.text = ExpRateValue*100f + "%";
				
				SummonInfo.ReinforceNow.text = ExpFloorValue.ToString();
				SummonInfo.ReinforceFull.text = "/" + summon.fullReinforce;
			}
		}
	}

	/// <summary>
	/// ProgressBar Anim 
	/// </summary>
	public void SetProgressBarAnim( Summons summon )
	{
	}

	/// <summary>
	/// Queues the intro deco animation and waits about 0.2 seconds of frame time. It then adds the
	/// two detail effects and puts every child of each effect, inactive ones included, on layer 19.
	/// After that it lays out the stars, the lock sprites, the rank animation and finally the
	/// reinforce animation.
	/// </summary>
	IEnumerator TopLeftAnimPlay( ZenriMex.Summons summon )
	{
		float passT = 0f;

		DecoAnim.PlayQueued( "SDetailIntroDeco" );

		while( passT < 0.2f )
		{
			passT += Time.deltaTime;
			yield return null;
		}

		GameObject EffectOb;

        {
            EffectOb = NGUITools.AddChild(Detail_Target_1.gameObject, Detail_Effect_1);

            foreach (Transform trans in EffectOb.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.layer = 19;
            }

            EffectOb = NGUITools.AddChild(Detail_Target_2.gameObject, Detail_Effect_2);
            foreach (Transform trans in EffectOb.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.layer = 19;
            }
        }

		// 별 강화 ----------------------------
		// 셋팅된 스프라이트 강조 표시 출력 
		// 키라 카드를 피할 수 있도록 0~6까지 설정, 나머지는 7성으로..

		// 1 - 7 까지 나오면서 스타 플레이
		int RankP = summon.Rank;

		// Rank 7 or higher uses the alternate star sprite, and RankP is capped at 6 for the
		// centering math only.
		if( RankP >= 7 )
		{
			RankP = 6;
			for( byte i = 0 ; i < StarSprite.Length ; i++ )
			{
				StarSprite[i].spriteName = "icon_star_summon2";
			}

		}else
		{
			for( byte i = 0 ; i < StarSprite.Length ; i++ )
			{
				StarSprite[i].spriteName = "icon_star_summon";
			}
		}

		// Integer division centres the row with 16-unit spacing. Rank 5 gives 5/2 = 2 and an
		// offset of -32, placing stars at -32, -16, 0, 16 and 32. Rank 4 gives -32 + 8 = -24,
		// placing them at -24, -8, 8 and 24.
		float starP = RankP%2 != 0 ? RankP/2 * -16f  : (RankP/2 * -16f ) + 8f;

		for( byte i = 0 ; i < StarSprite.Length ; i++ )
		{
			// Visibility uses the real rank, not the capped RankP. Rank 7 therefore shows seven
			// stars starting at 3*-16 + 8 = -40.
			if( i < summon.Rank  )
			{
				NGUITools.SetActive( StarSprite[i].gameObject, true );
				StarSprite[i].transform.localPosition = new Vector3( starP + ( i * 16 ), 0, 0 );
			}else
			{
				NGUITools.SetActive( StarSprite[i].gameObject, false );
			}
		}

		// 강화 On 셋팅	
		StringBuilder builder = new StringBuilder();		
		// Rank + 2 slots are open. At rank 3, the first five lock sprites are hidden and the rest
		// are shown.
		int FullReinP = summon.Rank+2;

		for( byte i = 0 ; i < CloseSprite.Length ; i++ )
		{
			if( i < FullReinP )
			{
				NGUITools.SetActive( CloseSprite[i].gameObject, false );
			}else
			{
				NGUITools.SetActive( CloseSprite[i].gameObject, true );
			}
		}
	
		
		builder.Remove( 0, builder.Length );

		// 일단 다 셋팅해서 출력 한 뒤 반복 루프로 돌도록 한다 
		if( summon.Rank < 5 )
		{
			// Ranks 1 to 4 index Rank_4 at Rank-1. Higher ranks index Rank_7 at Rank-5 and loop
			// "Star{Rank}Idle", so rank 6 plays "Star6Idle" on Rank_7[1].
			NGUITools.SetActive( Rank_4[summon.Rank-1].gameObject , true );			
		}else
		{
			NGUITools.SetActive( Rank_7[summon.Rank-5].gameObject , true );			

			builder.AppendFormat( "Star{0}Idle", summon.Rank );
			
			Rank_7[summon.Rank-5].wrapMode = WrapMode.Loop;
			Rank_7[summon.Rank-5].PlayQueued( builder.ToString(), QueueMode.PlayNow );
		}
	

		// 강화상태 셋팅 실행 
		builder.Remove( 0, builder.Length );
		
		// Integer division gives whole steps, so 25 points give 2.
		int reinP = summon.ReinforcePoint / 10;

		int fullReinP = summon.Rank + 2;

		// With no whole step, the coroutine ends without any reinforce animation.
		if( reinP <= 0 )
		{
			yield break;
		}
		
		// At or past the rank limit, OnAnim[3] plays STRon{limit-1}; at rank 3 that is "STRon4".
		// Below the limit, OnAnim[0] plays STRon{steps}.
		if( reinP >= fullReinP )
		{
			if( reinP > 9 ) { reinP = 9; }
			
			builder.AppendFormat( "STRon{0}", fullReinP-1 );

			OnAnim[3].gameObject.SetActive( true );
			OnAnim[3].PlayQueued( builder.ToString(), QueueMode.PlayNow );
		}else
		{
			builder.AppendFormat( "STRon{0}", reinP );
			
			OnAnim[0].gameObject.SetActive( true );
			OnAnim[0].PlayQueued( builder.ToString(), QueueMode.PlayNow );
		}
		
		
	}

	/// <summary>
	/// Moves m_CurrentExp toward maxP at 4 units per second and redraws through ExpValueSet every
	/// frame. The loop stops on the first frame that reaches or passes the target. If the value
	/// already equals the target, it draws once and ends.
	/// </summary>
	IEnumerator ExpSliderCheck( int maxP )
	{
		if( maxP == m_CurrentExp )
		{
			ExpValueSet();
			yield break;
		}
		
		// The direction is fixed once, and one frame passes before the first step.
		bool updown = m_CurrentExp < maxP ? true : false;
		
		yield return null;
		
		if( updown )
		{
			while(true)
			{
				m_CurrentExp += Time.deltaTime*4.0f;
				
				ExpValueSet();
				
				if( m_CurrentExp >= maxP )
				{
					break;
				}
				
				yield return null;
			}
		}else
		{
			while(true)
			{
				m_CurrentExp -= Time.deltaTime*4.0f;
				
				ExpValueSet();
				
				if( m_CurrentExp <= maxP )
				{
					break;
				}
				
				yield return null;
			}
		}
	}

	// 임계값 내 연산용 
	void ExpValueSet()
	{
		// Uses the same floor and ceiling math as SetReinforceInfo, but on m_CurrentExp. The full
		// threshold is (Rank+2)*10, so rank 3 is full at 50.
		User user = ZenriMex.ZenriMexMgr.MyUser;
		ZenriMex.Summons summon = user.SummonInven.FindSummons( m_uSummonOID );
		int fullReinP = summon.Rank+2;

		float ReinforceP = m_CurrentExp / 10f;

		int ExpFloorValue  = Mathf.FloorToInt( ReinforceP );
		int ExpCeilValue = Mathf.CeilToInt( ReinforceP );
		int ExpValue = ExpCeilValue*10;
		
		float ExpRateValue = 1.0f - ((ExpValue - m_CurrentExp) /10.0f);  
		
		SummonInfo.ReinforceNow.text = ExpFloorValue.ToString();
		SummonInfo.ReinforceFull.text =  "/" +summon.fullReinforce;
		
		if( m_CurrentExp <= 0 )
		{
			SummonInfo.ReinforcePer.value = 0.0f;
			SummonInfo.ReinforceTxt.text = "0%";
		}else
		{
			if( m_CurrentExp < fullReinP *10 )
			{
				SummonInfo.ReinforcePer.value  = ExpRateValue;
				SummonInfo.ReinforceTxt.text = ExpRateValue + "%";
			}else
			{
				SummonInfo.ReinforcePer.value  = 1.0f;
				SummonInfo.ReinforceTxt.text = "100%";
			}
		}
	}

	#region - Func-

	/// <summary>
	/// RedBtn and NotRedBtn both call SingleBtnFunc, so they share m_SingleFunc; the two setters
	/// differ only in which button and label they use.
	/// </summary>
	public void RedSingleFuncSet( DetailFuncSet set )
	{
		ButtomInit();

		m_SingleFunc = set.singleFunc;
		RedBtnText.text = set.singleText;

		m_CloseFunc = set.closeFunc;

		NGUITools.SetActive( RedBtn.gameObject, true );
	}
	public void RedNotSingleFuncSet(DetailFuncSet set )
	{
		ButtomInit();
		
		m_SingleFunc = set.singleFunc;
		
		NotRedBtnText.text = set.singleText;
		
		m_CloseFunc = set.closeFunc;
		
		NGUITools.SetActive( NotRedBtn.gameObject, true );
	}

	/// <summary>
	/// A side with a null callback is still shown but disabled.
	/// </summary>
	public void DoubleDoubleFuncSet( DetailFuncSet set )
	{
		ButtomInit();

		if( set.leftFunc == null )
			LeftBtn.isEnabled =false;
		else
			LeftBtn.isEnabled = true;

		if( set.rightFunc == null )
			RightBtn.isEnabled = false;
		else
			RightBtn.isEnabled = true;

		m_LeftFunc = set.leftFunc;
		m_RightFunc = set.rightFunc;

		LeftBtnText.text = set.leftText;
		RightBtnText.text = set.rightText;

		m_CloseFunc = set.closeFunc;

		NGUITools.SetActive( LeftBtn.gameObject, true );
		NGUITools.SetActive( RightBtn.gameObject, true );
	}

	/// <summary>
	/// CommonCloseFunc runs first, so by the time the callback runs, the panel is hidden and
	/// m_nVisualSumID has been reset to -1.
	/// </summary>
	public void SingleBtnFunc()
	{
		CommonCloseFunc();

		if( m_SingleFunc != null )
		{
			m_SingleFunc();
		}
	}

	public void LeftBtnFunc()
	{
		CommonCloseFunc();

		if( m_LeftFunc != null )
		{
			m_LeftFunc();
		}
	}
	public void RightBtnFunc()
	{
		CommonCloseFunc();

		if( m_RightFunc != null )
		{
			m_RightFunc();
		}
	}

	/// x 버튼 누르면 
	public void ExitBtnFunc()
	{
		CommonCloseFunc();
	}


	/// <summary>
	/// The close callback runs before the town animation is stopped for the current id. The fades
	/// are then hidden, the id is reset and the panel is deactivated.
	/// </summary>
	void CommonCloseFunc()
	{
		if( m_CloseFunc != null )
		{
			m_CloseFunc();
		}

		// 창을 닫을 때 애니메이션 닫기
		UIStateMachine.StaticUIMachine.TownUI.EventAnimFunc( m_nVisualSumID, false);


		NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);
		NGUITools.SetActive( UIStateMachine.StaticUIMachine.FadePageEvent.gameObject, false );


		m_nVisualSumID = -1;

		NGUITools.SetActive( gameObject, false );
	}

	/// <summary>
	/// The guard stops the evolve panel from opening after a close has reset the id to -1.
	/// </summary>
	public void EvolveInfoFunc()
	{
		if( m_nVisualSumID <= 0 )
		{
			return;
		}

		m_EvolveInfo.SetEvolveInfo( m_nVisualSumID );
	}

	public void AttributeInfoFunc()
	{
		NGUITools.SetActive( m_Attribute.gameObject, true );
	}
	#endregion

	public Transform target_t;
	public Transform anchor_t;
	public Camera camera_t;


	public int id_t;

	/// <summary>
	/// This path runs only when there is no client mode and no UI machine. It loads the
	/// illustration for id_t and parents it under target_t at anchor_t's position. It then anchors
	/// the illustration to the bottom-right of camera_t and keeps the anchor updating.
	/// </summary>
	void OnEnable()
	{
		if( ZenriMexMgr.ModeID == ClientMode.None && UIStateMachine.StaticUIMachine == null )
		{
			Summons summon = new Summons( new SummonsInfo() { m_KindID = id_t } );

			SmoothMoves.BoneAnimation temp =  SingletonDontD<UIDataMgr>.Instance.GetSummonIllustBone( id_t );

			if( temp == null )
			{
				return;
			}

			SmoothMoves.BoneAnimation obj = NGUITools.AddChild( target_t.gameObject, temp.gameObject).GetComponent<SmoothMoves.BoneAnimation>();
			obj.transform.localPosition = anchor_t.localPosition;
			// Anchor 잡기 
			UIAnchor anchor = obj.GetComponent<UIAnchor>();
			anchor.uiCamera = camera_t;
			anchor.side = UIAnchor.Side.BottomRight;
			anchor.runOnlyOnce = false;
			
			// Material 설정 
			for( byte j = 0 ; j < ( (Component)obj ).gameObject.renderer.materials.Length ; j++ )
			{
				// Materials whose name contains "sum_bg" get a tint with zero alpha.
				if( ( ( Component)obj ).gameObject.renderer.materials[j].name.Contains( "sum_bg" ) )
				{
					( ( Component)obj ).gameObject.renderer.materials[j].SetColor( "_TintColor", new Color( 1,1,1,0 ) );
				}
			}
				
			// The clip is looked up as "loop" and, failing that, as "Loop". It then plays in a
			// loop at a quarter of normal speed.
			SmoothMoves.AnimationStateSM state = obj[ "loop" ];
			
			if( state == null )
			{
				state = obj[ "Loop" ];
			}
			
			state.normalizedSpeed = 0.25f;
			state.wrapMode = WrapMode.Loop;
			state.clip.wrapMode = WrapMode.Loop;
			
			obj.clip = state.clip; 
			obj.Play( state.clip.name );
		}
	}

	/// <summary>
	/// Finds the summon again by the stored OID and opens the skill popup with 9, its KindID and
	/// its skill level.
	/// </summary>
	public void SkillInfoFunc()
	{
		Summons summon = ZenriMexMgr.MyUser.SummonInven.FindSummons( m_uSummonOID );

		UIStateMachine.ShowPopup( "InDetailSkillInfo" , UIStateMachine.StaticUIMachine.rootPopup.transform, 9 , summon.KindID, summon.skillLevel);
	}



}
