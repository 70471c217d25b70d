/*
 * Fills the sub-panels of the summon detail screen. InDetailSummonCycle turns a summon's rank and
 * reinforce level into a centred row of stars, rank, open and "on" animations, and decorations.
 * Its Init blanks everything before those setters turn pieces back on. InDetailSummonEvolve lays
 * out a summon's evolution chain as centred icons joined by arrows, opens a detail popup for the
 * icon that is clicked, and then closes itself. InDetailSummonJewelIcon fills a single gem slot.
 * InDetailSummonSkillInfo is a popup whose ShowWindow sends each call to a handler chosen by its
 * type, and SetSkillView must run before SkillPreviewSceneLoadEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZenriMex;

public class InDetailSummonAttribute : MonoBehaviour
{
	/// <summary>
	/// Only hides the panel's object. Its contents are not reset, so they stay as they were until
	/// the panel is filled again.
	/// </summary>
	public void ExitFunc()
	{
		NGUITools.SetActive( gameObject, false );
	}
}

public class InDetailSummonCycle : MonoBehaviour
{
	public UILabel m_MaxReinlbl;
	public GameObject[] m_Deco;
	public GameObject[] m_DecoBack;
	public Animation[] m_DecoAnim;

	public Animation[] m_RankAnim;

	public Animation[] m_StarAnim;
	public UISprite[] m_StarSprite;

	/// <summary>
	/// Every sprite under the star animations, inactive ones included. The list is built on the
	/// first SetStarAnim call and reused, so the star sprite swap reaches all of them on later
	/// calls.
	/// </summary>
	List<UISprite> m_StarAllSprite;

	public Animation m_CloseAnim;
	public UISprite[] m_CloseSprite;

	public Animation[] m_OnAnim;
	UISprite[] m_On0Sprite;
	UISprite[] m_On1Sprite;
	UISprite[] m_On2Sprite;

	/// <summary>
	/// A shared buffer for building clip names. It is cleared before each use, so earlier text
	/// never leaks into a name.
	/// </summary>
	StringBuilder m_txt = new StringBuilder();

    /// <summary>
    /// Turns off every decoration, rank, star, close and on element and blanks the max label. Each
    /// Set* method afterwards only turns on the pieces it needs, so it relies on this reset to hide
    /// the others.
    /// </summary>
    public void Init()
    {
        byte ctr;
        for (ctr = 0; ctr < m_Deco.Length; ctr++)
            NGUITools.SetActive( m_Deco[ctr], false );

        for (ctr = 0; ctr < m_DecoAnim.Length; ctr++)
            NGUITools.SetActive( m_DecoAnim[ctr].gameObject, false );

        for (ctr = 0; ctr < m_RankAnim.Length; ctr++)
            NGUITools.SetActive( m_RankAnim[ctr].gameObject, false );

        for (ctr = 0; ctr < m_StarAnim.Length; ctr++)
            NGUITools.SetActive( m_StarAnim[ctr].gameObject, false );

        for (ctr = 0; ctr < m_StarSprite.Length; ctr++)
            NGUITools.SetActive( m_StarSprite[ctr].gameObject, false );

        for (ctr = 0; ctr < m_CloseSprite.Length; ctr++)
            NGUITools.SetActive( m_CloseSprite[ctr].gameObject, false );
        
        // The tier sprites are gathered before the loop below deactivates the tiers, because
        // GetComponentsInChildren without includeInactive skips inactive objects.
        if (1 <= m_OnAnim.Length)
            m_On0Sprite = m_OnAnim[0].GetComponentsInChildren< UISprite >();

        if (2 <= m_OnAnim.Length)
            m_On1Sprite = m_OnAnim[1].GetComponentsInChildren< UISprite >();

        if (3 <= m_OnAnim.Length)
            m_On2Sprite = m_OnAnim[2].GetComponentsInChildren< UISprite >();
        
        for (ctr = 0; ctr < m_OnAnim.Length; ctr++)
            NGUITools.SetActive( m_OnAnim[ctr].gameObject, false );

        if (m_MaxReinlbl != null)
            m_MaxReinlbl.text = string.Empty;
    }
	
	/// <summary>
	/// Lays the stars out centred on zero at 16-unit spacing. With isPlay it shows the static
	/// sprites and lets StarAnimPlay switch the animated stars on one by one; otherwise it shows
	/// the animated stars at once.
	/// </summary>
	public void SetStarAnim( int rank, bool isPlay )
	{
		if (m_StarAllSprite == null )
		{
			m_StarAllSprite = new List<UISprite>();
			for( byte ctr = 0; ctr < m_StarAnim.Length; ctr++ )
			{
				UISprite[] spArray = m_StarAnim[ctr].GetComponentsInChildren<UISprite>( true );
				for( byte ector = 0; ector < spArray.Length; ector++ )
					m_StarAllSprite.Add( spArray[ ector ] );
			}
		}

		for( byte ctr = 0; ctr < m_StarAllSprite.Count; ctr++ )
			m_StarAllSprite[ ctr ].spriteName = "icon_star_summon";

		// Above rank 6 every star takes the second sprite name. For example, rank 7 draws six
		// stars of the second kind instead of seven of the first.
		if ( rank > 6 )
		{
			for( byte ctr = 0; ctr < m_StarAllSprite.Count; ctr++ )
				m_StarAllSprite[ ctr ].spriteName = "icon_star_summon2";
		}

		int count = 0;
		if (rank > 6 )
			count = 6;
		else
			count = rank;

		// Centring offset for the row. With count 3 (odd) it is -16, giving stars at -16, 0 and
		// 16. With count 4 (even) it is -2*16+8 = -24, giving -24, -8, 8 and 24.
		float adjustment = (count % 2 != 0) ? (int)(count / 2) * -16.0f : (int)(count / 2) * -16.0f + 8.0f;
		for (byte ctr = 0; ctr < m_StarAnim.Length; ctr++)
		{
			// The loop is bounded by both rank and the number of star animations, so a rank above
			// the array length shows only the stars that exist.
			if ( ctr < rank )
			{
				m_StarAnim[ ctr ].transform.localPosition = new Vector3( adjustment + ctr* 16.0f, 0f, 0f );

				if ( isPlay )
					NGUITools.SetActive( m_StarSprite[ ctr ].gameObject, true );
				else
					NGUITools.SetActive( m_StarAnim[ ctr ].gameObject, true );
			}
		}

		if ( isPlay )
			StartCoroutine("StarAnimPlay", rank );
	}

	/// <summary>
	/// Switches on and plays one star animation about every 0.2 seconds, in index order, and stops
	/// after the last index for the rank.
	/// </summary>
	IEnumerator StarAnimPlay( int _rank )
	{
		float passT = 0.2f;
		float loopT = 0.2f;
		int count = 0;
		// The last index to play is capped at 5. For example, _rank 3 plays indices 0, 1 and 2,
		// and _rank 7 plays indices 0 to 5.
		int rank = ( _rank < 6 ) ? _rank - 1 : 5;

		while( true )
		{
			// passT starts equal to loopT and the test is strict, so the first star fires on the
			// second frame, once deltaTime has been added.
			if ( passT > loopT )
			{
				NGUITools.SetActive( m_StarAnim[ count ].gameObject, true );
				m_StarAnim[ count ].PlayQueued( m_StarAnim[ count ].clip.name, QueueMode.PlayNow );
				passT = 0f;
				count++;

				if ( count > rank )
					yield break;
			}

			passT += Time.deltaTime;

			yield return null;
		}
	}

	/// <summary>
	/// Ranks of zero or below do nothing. Otherwise the rank animation at index rank-1 is
	/// restarted.
	/// </summary>
	public void SetRankAnim( int rank, bool isPlay )
	{
		if ( rank <= 0 )
			return;

		StartCoroutine( AsyncSetRankAnim( rank, isPlay ) );
	}

	IEnumerator AsyncSetRankAnim( int rank, bool isPlay )
	{
		// Switching the object off and on again restarts it from scratch, even if it was already
		// active.
		NGUITools.SetActive( m_RankAnim[ rank - 1].gameObject, false );
		NGUITools.SetActive( m_RankAnim[ rank - 1].gameObject, true );

		yield return new WaitForEndOfFrame();

		// One frame later the automatic playback is stopped. Only isPlay, or an idle loop for rank
		// 5 and up, starts it again.
		m_RankAnim[ rank - 1 ].Stop();
		if ( isPlay )
		{
			m_txt.Remove(0, m_txt.Length );
			m_txt.AppendFormat( "Star{0}", rank );
			m_RankAnim[ rank - 1 ].Play();
		}
		else
		{
			if ( rank >= 5 ) //5, 6단계는 계속 플레이 
			{
				m_txt.Remove(0, m_txt.Length );
				m_txt.AppendFormat( "Star{0}Idle", rank );
				m_RankAnim[ rank - 1 ].Play( m_txt.ToString() );
			}
		}
	}

	/// <summary>
	/// The level is capped at 9. With isPlay every close sprite is shown and the clip for that
	/// level plays; otherwise the first _refort sprites are hidden and the rest stay visible.
	/// </summary>
	public void SetCloseAnim( int reinforce, bool isPlay )
	{
		int _refort = 0;
		if (9 < reinforce )
			_refort = 9;
		else
			_refort = reinforce;

		if (isPlay)
		{
			for (byte ctr = 0; ctr < m_CloseSprite.Length; ctr++)
				NGUITools.SetActive( m_CloseSprite[ctr].gameObject, true );

			m_txt.Remove( 0, m_txt.Length );
			m_txt.AppendFormat( "STROpen{0}", _refort );
			m_CloseAnim.PlayQueued( m_txt.ToString(), QueueMode.PlayNow );
		}
		else
		{
			for (byte ctr = 0; ctr < m_CloseSprite.Length; ctr++)
			{
				// For example, reinforce 4 hides sprites 0 to 3 and shows sprites 4 onwards.
				// Reinforce 12 is capped to 9 and hides sprites 0 to 8.
				if (ctr < _refort)
					NGUITools.SetActive( m_CloseSprite[ctr].gameObject, false );
				else
					NGUITools.SetActive( m_CloseSprite[ctr].gameObject, true );
			}
		}
	}

    /// <summary>
    /// Splits the level into tiers of nine. Levels 1 to 9 play on m_OnAnim[0], levels 10 to 18 on
    /// m_OnAnim[1], and 19 and up on m_OnAnim[2] with clip 9. A level of 19 or more needs at least
    /// three entries in m_OnAnim.
    /// </summary>
    public void SetOnAnim(int reinforce, bool isPlay, bool complete = false)
    {
        if (reinforce <= 0)
            return;

        Animation usg = null;
        int _reinforce = 0;
        if (19 <= reinforce)
        {
            _reinforce = 9;
            usg = m_OnAnim[2];
            NGUITools.SetActive(m_OnAnim[1].gameObject, true);

            // The lower tier is sampled at the last frame of "STRon9" and then disabled, so it
            // holds its completed pose without playing.
            AnimationState anmState = m_OnAnim[1]["STRon9"];
            anmState.enabled = true;
            anmState.weight = 1f;
            anmState.normalizedTime = 1f;
            m_OnAnim[1].Sample();
            anmState.enabled = false;
        }
        else if (9 < reinforce && reinforce < 19)
        {
            // For example, reinforce 12 plays "STRon3" on m_OnAnim[1], while m_OnAnim[0] is shown
            // frozen at the end of "STRon9".
            _reinforce = reinforce - 9;
            usg = m_OnAnim[1];
            NGUITools.SetActive(m_OnAnim[0].gameObject, true);

            AnimationState anmState = m_OnAnim[0]["STRon9"];
            anmState.enabled = true;
            anmState.weight = 1f;
            anmState.normalizedTime = 1f;
            m_OnAnim[0].Sample();
            anmState.enabled = false;
        }
        else
        {
            _reinforce = reinforce;
            usg = m_OnAnim[0];
        }

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("STRon{0}", _reinforce);

        NGUITools.SetActive(usg.gameObject, true);
        usg.PlayQueued(m_txt.ToString(), QueueMode.PlayNow);
    }

	/// <summary>
	/// Writes fullReinforce into the max label. isPlay hides the static background and plays the
	/// decoration clip; otherwise the background is shown and the animation is switched off.
	/// </summary>
	public void SetDecoAnim( int reinforce, int fullReinforce, bool isPlay )	//false일 때는 기본 베경으로 고정
	{
		if ( m_MaxReinlbl != null )
			m_MaxReinlbl.text = fullReinforce.ToString();

		// Levels below 10 use decoration 0, and from 10 up they use decoration 1 when it exists.
		int idx = ( reinforce < 10 || m_Deco.Length == 1 ) ? 0 : 1;

		// The other decoration is not hidden here, so Init must run before switching between
		// levels on either side of 10.
		NGUITools.SetActive( m_Deco[ idx ].gameObject, true );

		if ( isPlay )
		{
			NGUITools.SetActive( m_DecoBack[ idx ].gameObject, false );
			if ( m_DecoAnim.Length > 0 )
			{
				NGUITools.SetActive( m_DecoAnim[ idx ].gameObject, true );
				m_DecoAnim[ idx ].PlayQueued( m_DecoAnim[ idx ].clip.name, QueueMode.PlayNow );
			}
		}
		else
		{
			// With a single decoration, the static background falls back to index 0, the same index
			// the play path and the m_Deco activation above it use.
			if (m_Deco.Length == 1)
				idx = 0;

			NGUITools.SetActive( m_DecoBack[ idx ].gameObject, true );
			if ( m_DecoAnim.Length > 0 )
				NGUITools.SetActive( m_DecoAnim[ idx ].gameObject, false );
		}
	}
}

public class InDetailSummonEvolve : MonoBehaviour
{
	public GameObject Icons;
	public InDetailSummon m_Detail;
	public GameObject[] parentTrans;

	/// <summary>
	/// One icon per parent slot, created from the Icons prefab on first use and reused on later
	/// calls.
	/// </summary>
	TownInvenSummonIcon[] summonIcon;

	public UISprite[] ArrowIcon;
	/// <summary>
	/// Slot index of the highlighted icon, compared with the index that reaches OnClickIconFunc.
	/// </summary>
	int m_nSelectID;

	/// <summary>
	/// A callback run once by CloseFunc and then cleared.
	/// </summary>
	public InDetailSummon.VoidFunc m_CurFunc;

    /// <summary>
    /// Hides every slot and arrow and drops any pending close callback before a new chain is laid
    /// out.
    /// </summary>
    private void Init()
    {
        byte ctr;
        for (ctr = 0; ctr < parentTrans.Length; ctr++)
        {
            NGUITools.SetActive( parentTrans[ctr].gameObject, false );
        }

        for(ctr = 0; ctr < ArrowIcon.Length; ctr++)
        {
            NGUITools.SetActive( ArrowIcon[ctr].gameObject, false );
        }

        m_CurFunc = null;
    }

	int m_nSetID = -1;
	/// <summary>
	/// The chain must not hold more entries than parentTrans has slots, and ArrowIcon needs at
	/// least one fewer entry than the chain.
	/// </summary>
	private void SetEvolveInfo( int ID, List<int> evolveList )
	{
		for (byte ctr = 0; ctr < parentTrans.Length; ctr++)
		{
			if ( summonIcon == null )
				summonIcon = new TownInvenSummonIcon[ parentTrans.Length ];

			if ( summonIcon[ ctr ] == null )
				summonIcon[ ctr ]  = NGUITools.AddChild( parentTrans[ ctr ].gameObject, Icons ).GetComponent<TownInvenSummonIcon>();

            // All slots are hidden first, so only those filled by the chain below become visible.
            NGUITools.SetActive(parentTrans[ctr].gameObject, false);
        }

        byte ctrSub;
        for (ctrSub = 0; ctrSub < ArrowIcon.Length; ctrSub++)
        {
            NGUITools.SetActive( ArrowIcon[ctrSub].gameObject, false );
        }

        // Centres the icons at 166-unit spacing. Three entries give -166, 0 and 166. Two entries
        // give -166+83 = -83 and 83.
        float adjust = (evolveList.Count % 2 != 0) ? (int)(evolveList.Count / 2) * -166.0f : (int)(evolveList.Count / 2)*-166.0f + 83.0f;
		for (byte ctr = 0; ctr < evolveList.Count; ctr++)
		{
			var Sinfo = ProtoData.SummonsProto.GetSummonsInfo( evolveList[ ctr ] );
			summonIcon[ ctr ].SummonIconProtoSet( Sinfo, ctr );
            summonIcon[ctr].clickFunc = OnClickIconFunc;
            parentTrans[ ctr ].transform.localPosition = new Vector3( adjust + ctr*166.0f, 60f, 0f );
			
			NGUITools.SetActive( parentTrans[ ctr ].gameObject, true );
			// The entry matching the shown summon is highlighted and recorded as the current
			// selection without opening a detail popup.
			if ( ID == Sinfo.ID )
			{
				NGUITools.SetActive( summonIcon[ ctr ].select.gameObject, true );
				m_nSelectID = ctr;
				m_nSetID = ctr;
			}
		}

        // The arrows use the same scheme for count-1 items with an offset of 84. Three entries
        // give arrows at -82 and 84, and two entries give a single arrow at 0.
        adjust = ((evolveList.Count - 1) % 2 != 0) ? (int)((evolveList.Count - 1) / 2) * -166.0f : (int)((evolveList.Count - 1) / 2) * -166.0f + 84.0f;
        for (byte ctr = 0; ctr < evolveList.Count - 1; ctr++)
		{
			NGUITools.SetActive( ArrowIcon[ ctr ].gameObject, true );
			ArrowIcon[ ctr ].transform.localPosition = new Vector3( adjust + ctr* 166.0f, 38f, 0f );
		}
	}

	/// <summary>
	/// id is used as an index into summonIcon. Clicking the slot already selected does nothing.
	/// </summary>
	void OnClickIconFunc( int id )
	{
        if (m_nSelectID == id)
			return ;

		if (0 < m_nSelectID)
			NGUITools.SetActive( summonIcon[ m_nSelectID ].select.gameObject, false );

		m_nSelectID = id;
		NGUITools.SetActive( summonIcon[ m_nSelectID ].select.gameObject, true);

		// The popup receives a Summons built from nothing but the clicked icon's kind id.
		var sum = new ZenriMex.Summons( new ZenriMex.SummonsInfo{ m_KindID = summonIcon[ m_nSelectID ].KindIdx } );
        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Store)
        {
            Container_Store store = UIStateMachine.StaticUIMachine.GetState(eUIState.TW_Store).GetComponent<Container_Store>();
            // In the store, during a cash draw the store's redraw callback is passed along with
            // the popup. Otherwise, and everywhere outside the store, ElementReinforce summons
            // open in the Normal_Whale view and all others in the Normal view.
            if (store == null || !store.bCashDraw)
            {
                switch (sum.element)
                {
                    case eElement.Water_ElementReinforce:
                    case eElement.Fire_ElementReinforce:
                    case eElement.Wind_ElementReinforce:
                    case eElement.Earth_ElementReinforce:
                    case eElement.Dark_ElementReinforce:
                    case eElement.Light_ElementReinforce:
                        UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform,
                            (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal_Whale, sum);
                        break;

                    default:
                        UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform,
                            (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, sum);
                        break;
                }
            }
            else
            {
                UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform,
                    (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_ReDraw, sum, new Action(store.ReDrawSummon));
            }
        }
        else
        {
            switch (sum.element)
            {
                case eElement.Water_ElementReinforce:
                case eElement.Fire_ElementReinforce:
                case eElement.Wind_ElementReinforce:
                case eElement.Earth_ElementReinforce:
                case eElement.Dark_ElementReinforce:
                case eElement.Light_ElementReinforce:
                    UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform,
                        (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal_Whale, sum);
                    break;

                default:
                    UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform,
                        (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, sum);
                    break;
            }
        }

        // Once the popup is requested, the selection is reset to slot 0 and this panel closes,
        // which runs m_CurFunc and removes its path entry.
        m_nSelectID = 0;
        CloseFunc();
	}

	/// <summary>
	/// The order matters: Init resets the slots, the chain is laid out, CloseFunc is registered
	/// with the state machine, and then the panel is shown.
	/// </summary>
	public void SetEvolveInfo( int ID )
	{
		Init();

        List<int> retList = ProtoData.SummonsEvolveProto.GetEvolveInfo(ID);
        SetEvolveInfo( ID, retList );

		// Pairs with RemovePath in CloseFunc, so the close callback stays registered only while
		// the panel is open.
		if (UIStateMachine.StaticUIMachine != null )
            UIStateMachine.StaticUIMachine.AddPath(gameObject, (Action)CloseFunc);

		NGUITools.SetActive( gameObject, true );
	}

	/// <summary>
	/// Confirming does exactly what closing does.
	/// </summary>
	public void OkFunc()
	{
		CloseFunc();
	}

	/// <summary>
	/// Runs the pending callback at most once, clears it, hides the panel and removes its path
	/// entry.
	/// </summary>
	public void CloseFunc()
	{
		if (m_CurFunc != null)
			m_CurFunc();

		m_CurFunc = null;
		NGUITools.SetActive( this.gameObject, false );

        if(UIStateMachine.StaticUIMachine != null)
            UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
	}
}

public class InDetailSummonJewelIcon : MonoBehaviour
{
	public UISprite m_Icon;
	public UISprite[] m_Stars;
	public UILabel m_Info;
	public UISprite m_usUnlock;

    /// <summary>
    /// Clears the atlas, stars, name and lock marker, leaving an empty slot.
    /// </summary>
    public void Init()
    {
        m_Icon.atlas = null;

        for (byte ctr = 0; ctr < m_Stars.Length; ctr++)
            NGUITools.SetActive(m_Stars[ctr].gameObject, false);
        m_Info.text = string.Empty;

        NGUITools.SetActive(m_usUnlock.gameObject, false);
    }
	
	/// <summary>
	/// A null stone leaves the slot empty. Otherwise the atlas, sprite and name come from the gem
	/// type and grade, and the stars from the grade.
	/// </summary>
	public void SetJewel( Gemstone stone = null )
	{
		Init();
		if ( stone == null )
			return ;

		m_Icon.atlas = SingletonDontD< UIDataMgr >.Instance.GetJewelIcon( (byte)stone.gemType );
		m_Icon.spriteName = cJewelManager.Instance.GetSpriteName( (byte)stone.gemType, (byte)stone.Grade );
		m_Info.text = cJewelManager.Instance.GetJewelName( (byte)stone.gemType );

        StarSet( stone.Grade );
    }

    /// <summary>
    /// Shows only the lock marker, on a slot that Init has emptied first.
    /// </summary>
    public void SetUnlock() {
        Init();

        // 잠금을 보이기
        NGUITools.SetActive(m_usUnlock.gameObject, true);
    }

     /// <summary>
     /// Shows grade+1 stars, centred at 16-unit spacing. For example, grade 2 gives tCnt 3 and
     /// stars at -16, 0 and 16.
     /// </summary>
     void StarSet( byte num )
     {
        // Byte arithmetic wraps, so a grade of 255 yields tCnt 0 and no stars.
        byte tCnt = (byte)(num + 1);

         byte maxCnt = ( tCnt < 7 ) ? tCnt : Convert.ToByte( 6 );
         float adjustment = (maxCnt % 2 != 0) ? (int)(maxCnt / 2) * -16.0f : (int)(maxCnt / 2) * -16.0f + 8.0f;
         if ( m_Stars != null && m_Stars.Length > 0 )
         {
             for( byte ctr = 0; ctr < m_Stars.Length; ctr++ )
             {
                 if ( m_Stars[ ctr ] == null )
                     continue;

                 NGUITools.SetActive( m_Stars[ ctr ].gameObject, false );
                 // A grade of 0 gives tCnt 1, which fails this test, so no stars are shown.
                 if ( 1 < tCnt && ctr < tCnt )
                 {
					if ( tCnt >= 7 )
                     {
						m_Stars[ ctr ].spriteName = "icon_star_summon2";
                     }
                     else
                     {
						 m_Stars[ ctr ].spriteName = "icon_star_summon";
                     }
                     
                    NGUITools.SetActive( m_Stars[ ctr ].gameObject, true );

                    // Every star keeps the height of the first star, so only x changes.
                    m_Stars[ ctr ].transform.localPosition = new Vector3( adjustment + ctr * 16.0f, m_Stars[ 0 ].transform.localPosition.y, 0f );
                 }
             }
         }
    }
}

public class InDetailSummonSkillInfo : GUIPopupWindow
{
	public delegate bool ClearFunc();
	public delegate void ExitFuncSet();

	public UILabel m_Title;
	public UILabel m_Info;
	public UISprite[] m_Stars;

	int m_nKindID;
	byte m_nSkillLv;

	/// <summary>
	/// Camera raised above the others while the preview runs. It is reset by Init, so a camera must
	/// be passed to each SetSkillView call.
	/// </summary>
	Camera m_ViewCamera = null;
	TownUI m_TownUI;

	/// <summary>
	/// Polled by RoomWaitFunc. ViewInfo runs once it returns true.
	/// </summary>
	public ClearFunc m_ClearFunc;
	public ExitFuncSet m_ExitFunc;

	public UIButton m_ReBtn;

	StringBuilder m_txt = new StringBuilder();

	protected void Awake()
	{
		// The deleCall slots map ShowWindow's type argument to the handler to run. The
		// eCallPopupFuncType value passed to ShowWindow picks which one.
		deleCall[ (int)UIStateMachine.eCallPopupFuncType.InDetailSummonSkillInfo_SetSkillView ] = SetSkillView;
		deleCall[ (int)UIStateMachine.eCallPopupFuncType.InDetailSummonSkillInfo_SkillPreviewSceneLoadEnd ] = SkillPreviewSceneLoadEnd;
		deleCall[ (int)UIStateMachine.eCallPopupFuncType.InDetailSummonSkillInfo_SkillReView ] = EnableReBtn;

		UIStateMachine.StaticUIMachine.MoveToContentsRoot( UIStateMachine.StaticUIMachine.rootPopup.transform, transform );

		base.Awake();
	}

	/// <summary>
	/// type must be one of the three slots filled in Awake.
	/// </summary>
	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0 )
	{
		base.ShowWindow(null,null);
		UIStateMachine.ChangeLayersRecursively( transform, "UIPopup" );

		( (deleCallFunc)deleCall[ type ] )( arg1, arg2, arg3 );
	}

	void OnDestroy()
	{
		m_TownUI = null;
	}

	/// <summary>
	/// The arguments are unboxed with exact types: arg1 must hold an int and arg2 a byte. A boxed
	/// int in arg2 throws InvalidCastException.
	/// </summary>
	public void SetSkillView( object arg1 = null, object arg2 = null, object arg3 = null )
	{
		int kindID = (int)arg1;
		byte skillLv = (byte)arg2;
		Camera camera = (Camera)arg3;

		// Both callbacks are set to null, so any callback left from an earlier view is dropped.
		var clearID = default (ClearFunc);
		var exitFunc = default (ExitFuncSet);

		Init();

		m_nKindID = kindID;
		m_nSkillLv = skillLv;

		if ( camera != null )
			m_ViewCamera = camera;

		if ( m_ViewCamera != null )
			m_ViewCamera.depth = 13f;

		m_ClearFunc = clearID;
		m_ExitFunc = exitFunc;

		// The screen stays black until SkillPreviewSceneLoadEnd fades it in.
		m_TownUI.BlackScreen( true );
		NGUITools.SetActive( m_ReBtn.gameObject, false );
		NGUITools.SetActive( UIStateMachine.StaticUIMachine.TownUI.rootEventForward.gameObject, true );

		// The preview scene is loaded on top of the current one. The text is filled in only after
		// SkillPreviewSceneLoadEnd runs.
		cAssetCacheManager.Instance.AdditiveSceneLoad("Scenario_SkillPreview");

		if ( UIStateMachine.StaticUIMachine != null )
			UIStateMachine.StaticUIMachine.AddPath( this.gameObject, (Action)ExitFunc );
	}

	/// <summary>
	/// Depends on the kind, level and TownUI set by SetSkillView. It fills the text, fades in over
	/// 0.25 seconds and starts the preview for that summon.
	/// </summary>
	public void SkillPreviewSceneLoadEnd( object arg1 = null, object arg2 = null, object arg3 = null )
	{
		ViewInfo();

		m_TownUI.fadeT = 0.25f;
		m_TownUI.FadeIn( false );

		SkillPreviewMgr.Instance.SetSummon( m_nKindID, m_nSkillLv );
	}

	/// <summary>
	/// Replays the preview only while a preview manager exists.
	/// </summary>
	public void ReSkillView()
	{
		if ( SkillPreviewMgr.Instance != null )
		{
			SkillPreviewMgr.Instance.Repeat();
		}
	}

	/// <summary>
	/// Ends the preview, resets and hides the popup, unregisters it and hides the forward event
	/// root. It then runs m_ExitFunc at most once and fades back in from black.
	/// </summary>
	public void ExitFunc()
	{
		SkillPreviewMgr.Instance.End();
		Init();
		HideWindow();

		if ( UIStateMachine.StaticUIMachine != null )
			UIStateMachine.StaticUIMachine.RemovePath( this.gameObject );
		
		NGUITools.SetActive( UIStateMachine.StaticUIMachine.TownUI.rootEventForward.gameObject, false );

		if ( m_ExitFunc != null )
			m_ExitFunc();
		m_ExitFunc = null;

		m_ClearFunc = null;

		m_TownUI.BlackScreen( true );
		m_TownUI.fadeT = 0.25f;
		m_TownUI.FadeIn( false );
	}

	/// <summary>
	/// arg1 must hold a bool.
	/// </summary>
	public void EnableReBtn( object arg1 = null, object arg2 = null, object arg3 = null )
	{
		bool show = (bool)arg1;
		NGUITools.SetActive( m_ReBtn.gameObject, show );
	}

	void FadeFuncViewInfo()
	{
		m_TownUI.BlackScreen( false );
	}

	/// <summary>
	/// Checks m_ClearFunc. Once it returns true, pending Invoke calls of this method are cancelled
	/// and the info is shown.
	/// </summary>
	void RoomWaitFunc()
	{
		if ( m_ClearFunc() )
		{
			CancelInvoke( "RoomWaitFunc" );
			ViewInfo();
			return;
		}
	}

	/// <summary>
	/// m_TownUI is looked up only once and kept; the other fields and the stars are reset on every
	/// call.
	/// </summary>
	void Init()
	{
		if ( m_TownUI == null )
			m_TownUI = UIStateMachine.StaticUIMachine.TownUI;

		m_ViewCamera = null;
		m_nKindID = -1;
		m_nSkillLv = 0;
		m_Title.text = string.Empty;
		m_Info.text = string.Empty;

		for (byte ctr = 0; ctr < m_Stars.Length; ctr++ )
		{
			m_Stars[ ctr ].spriteName = "icon_starB";
			NGUITools.SetActive( m_Stars[ ctr ].gameObject, false );
		}
	}

	/// <summary>
	/// Looks up the summon, the skill-up entry for its kind and level, and the active skill for
	/// that entry. The title comes from SkillIconNGUIData's skill number and the body from the
	/// summon's full description.
	/// </summary>
	void ViewInfo()
	{
		var Sinfo = ProtoData.SummonsProto.GetSummonsInfo( m_nKindID );
		var SUinfo = ProtoData.SummonsSkillUpProto.GetInfo( m_nKindID, m_nSkillLv );
		var SSinfo = ProtoData.SummonsSkillProto.GetInfo( SUinfo.m_ActiveSkillID1 );

		m_txt.Remove( 0, m_txt.Length );
		m_txt.AppendFormat( "{0}", SSinfo.m_Name );

		string skillNumber;
		string description;
		UISprite icon = null;
		CommFunc.SkillIconNGUIData( m_nKindID, m_nSkillLv, ref icon, out skillNumber, out description );
		
		m_Title.text = skillNumber;
		m_Info.text = Sinfo.DescFull;

		// Shows one star per rank. For example, rank 4 shows stars 0 to 3. Above rank 6 the second
		// sprite is used.
		for (byte ctr = 0; ctr < m_Stars.Length; ctr++)
		{
			NGUITools.SetActive( m_Stars[ ctr ].gameObject, false );
			if ( Sinfo.Rank > ctr )
				NGUITools.SetActive( m_Stars[ ctr ].gameObject, true );
		
			if ( Sinfo.Rank > 6 )
				m_Stars[ ctr ].spriteName = "icon_starB2";
			else
				m_Stars[ ctr ].spriteName = "icon_starB";
		}

		NGUITools.SetActive( this.gameObject, true );
	}

	void ViewExit()
	{
		m_TownUI.BlackScreen( false );
	}
}
