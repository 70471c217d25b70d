/*
 * Drives one world-map entry that covers the acts from MinID to MaxID. SetActEnter shows or hides
 * the entry from the player's main-quest and cleared-act state. SubQuestCheck and MainQuestCheck
 * then decide whether the sub-quest or main-quest arrow shows and whether the shared world
 * container centers on this entry. Input is split by tutorial state. Outside the tutorial, OnPress
 * fires the click on release unless Update saw the scroll view move during the press; during the
 * tutorial only OnClick fires it. Both paths end in OnClickFunc, which passes m_ID to ClickFunc.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;

public class InWorldActEnter : MonoBehaviour
{
    /// <summary>
    /// Callback type for a click; it receives this entry's m_ID.
    /// </summary>
    public delegate void clickFunc( int Idx );
    public Container_InWorld m_WordlMgr = null;
    /// <summary>
    /// SetActEnter assigns the index; the default of -1 makes OnClickFunc ignore clicks until then.
    /// </summary>
    [HideInInspector]
    public int m_ID = -1;
    public GameObject MainArrow = null;
    public GameObject SubArrow = null;
    public GameObject OpenFx = null;
    public int GroupID = 0;
    /// <summary>
    /// MinID and MaxID are an inclusive range of act numbers; SetActInfo, SetOpenActEnter and
    /// MainQuestCheck all test against both bounds.
    /// </summary>
    public int MinID = 0;
    public int MaxID = 0;
    public clickFunc ClickFunc = null;

    public Animation m_Anim = null;
    public string m_AnimArrow = "WorldMapArrow";
    /// <summary>
    /// Clip that SetFisrtAct plays.
    /// </summary>
    public string m_AnimFirst = "worldmap_LandMarkAni";

    #region Drag
    [HideInInspector]
    public UIScrollView scrollView = null;

    /// <summary>
    /// True between press and release; Update watches the scroll view only while this is set.
    /// </summary>
    private bool bDown = false;
    /// <summary>
    /// Set when the scroll view had momentum during the press, so the release counts as a drag and
    /// not a click.
    /// </summary>
    private bool bScroll = false;
    #endregion

    void Start()
    {
        // Needs a UIDragScrollView on the same object; during a tutorial the scroll view is
        // disabled so the map cannot be dragged.
        scrollView = gameObject.GetComponent< UIDragScrollView >().scrollView;

        if ( MyQuestMgr.Instance.NowTutorialPlaying )
        {
            if ( scrollView != null )
            {
                scrollView.enabled = false;
            }

            return;
        }
    }

    void Update() 
    {
        // During a tutorial, drag tracking is off and clicks arrive through OnClick instead.
        if ( MyQuestMgr.Instance.NowTutorialPlaying )
        {
            return;
        }

        if (bDown)
        {
            if (scrollView == null)
            {
                // Fetched again when it is missing, since Start can leave it null.
                scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
            }

            // Any nonzero momentum while the press is held marks the press as a scroll.
            if (scrollView.currentMomentum != Vector3.zero)
            {
                bScroll = true;
            }
        }
    }

    void OnPress(bool isDown)
    {
        if ( MyQuestMgr.Instance.NowTutorialPlaying )
        {
            return;
        }

        if (isDown)
        {
            bDown = true;
        }
        else if (!isDown)
        {
            bDown = false;

            // A press that scrolled is used up here, and the flag is reset for the next press.
            if (bScroll)
            {
                bScroll = false;
                return;
            }

            OnClickFunc();
        }
    }

    void OnClick()
    {
        // Handles clicks only during the tutorial; otherwise OnPress handles them, so a normal tap
        // does not fire twice.
        if ( !MyQuestMgr.Instance.NowTutorialPlaying )
        {
            return;
        }

        OnClickFunc();
    }

    /// <summary>
    /// Starts with the entry shown and all arrows and the open effect off. It then hides the entry
    /// if the current main quest has not opened up to MinID, e.g. an m_OpenActNo of 4 with a MinID
    /// of 6 hides it.
    /// </summary>
    public void SetActEnter( int idx, eGameDifficultyType selectLv )
    {
        m_ID = idx;

        NGUITools.SetActive( gameObject, true );
        NGUITools.SetActive( MainArrow, false );
        NGUITools.SetActive( SubArrow, false );
        NGUITools.SetActive( OpenFx, false );

        int MainQustID = MyQuestMgr.Instance.MainQusetIDInUI;
        QuestProtoInfo Info = QuestProto.GetInfo( MainQustID );

        if ( Info != null )
        {
            if ( Info.m_OpenActNo < MinID )
            {
                NGUITools.SetActive( gameObject, false );
                return;
            }
        }

        //メインクエスト
        if ( selectLv != eGameDifficultyType.Easy )
        {
            ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
            bool Reward = MyQuestMgr.Instance.isReward;
            ZenriMex.QuestMgr		questMgr = ZenriMex.ZenriMexMgr.MyUser.questMgr;

            // Above Easy, a result of 0 for the first act of the range while isReward is set hides
            // the entry.
            var IsOpenAct = user.clearedAct.IsOpenSceanarioAct( (short)MinID , selectLv , questMgr.CurScenarioQuest );
            if ( IsOpenAct == 0 )
            {
                if ( Reward )
                {
                    NGUITools.SetActive( gameObject, false );
                    return;
                }
            }
        }

        SetOpenActEnter( selectLv );

        // SubQuestCheck runs before MainQuestCheck, because MainQuestCheck turns SubArrow off
        // again when this entry holds the main quest's open act, so the main arrow takes priority.
        SubQuestCheck();
        MainQuestCheck();
    }

    /// <summary>
    /// Plays the landmark animation at once and shows the open effect. It fills m_Anim and
    /// m_WordlMgr itself, so it does not depend on SetActEnter having run.
    /// </summary>
    public void SetFisrtAct()
    {
        if( m_Anim == null )
        {
            m_Anim = this.GetComponent< Animation>();
        }
        if ( m_WordlMgr == null )
        {
            m_WordlMgr = UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
        }

        m_Anim.PlayQueued( m_AnimFirst , QueueMode.PlayNow ); 
        NGUITools.SetActive( OpenFx, true );
        
    }

    void SetReturnArrow()
    {

    }

    /// <summary>
    /// Ignores clicks until SetActEnter has given a non-negative m_ID.
    /// </summary>
    void OnClickFunc()
    {
        if ( m_ID < 0 )
        {
            return;
        }

        if ( ClickFunc != null )
        {
            ClickFunc( m_ID );
        }
    }

    /// <summary>
    /// Shows SubArrow for an uncompleted sub-quest for which IsEnableRecv returns false. The
    /// sub-quest needs an act-related mission whose first Option1 value lies in this entry's range
    /// and whose first Option2 value equals the persisted single-act level.
    /// </summary>
    private void SubQuestCheck()
    {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;

        ZenriMex.QuestMgr    questMgr = user.questMgr;
        short                openActNo_next = ( short )( user.ActNo + 1 );

        List< int >          questIDs = MyQuestMgr.Instance.m_SubQuestIDs;
		List< int >          readQuestIDs = new List< int >();

		for( int i = 0; i < questIDs.Count; ++i )
		{

			int questID = questIDs[ i ];

			if( user.questMgr.IsCompleteSubQuest( questID ) == false &&
				questMgr.IsEnableRecv( questID, eQuestType.SubQuest, user.clearedAct.ClearAcDiff, user.clearedAct.ClearActNo ) == false )
			{
				readQuestIDs.Add( questID );
			}
		}

        for( byte i = 0; i < readQuestIDs.Count; ++i )
        {
			// IDs with no sub-quest object in the quest manager are skipped.
			if( questMgr.GetSubQuest( readQuestIDs[ i ] ) == null )
			{
				continue;
			}

            ZenriMex.SubQuest	subQuest = questMgr.GetSubQuest( readQuestIDs[ i ] );
            SubQuestProtoInfo   info = SubQuestProto.GetInfo( subQuest.questID );

            if ( subQuest.isComplete )
            {
                continue;
            }

            for ( byte m = 0; m < subQuest.missions.Count; m++ )
            {
                ZenriMex.Mission mission = subQuest.missions[ m ];

                if( mission == null )
                {
                    // A null mission ends the whole check, so the remaining sub-quests are not
                    // examined.
                    return;
                }

                MissionProtoInfo missionInfo = MissionProto.GetInfo( mission.ID );

                switch ( ( eMissionType )missionInfo.m_Type )
                {
                    case eMissionType.ActClear:
                    case eMissionType.BossClear:
                    case eMissionType.KillMonster:
                    case eMissionType.MosterHunter:
                    case eMissionType.ActClearCount:
                        // Option1[0] is tested as an act number and Option2[0] against the
                        // persisted difficulty; other mission types never show the arrow.
                        if ( SetActInfo( missionInfo.m_Option1[ 0 ] ) == true )
                        {
                            if ( missionInfo.m_Option2[ 0 ] == ( byte )cPersistData.Instance.m_SingleActLv )
                            {
                                NGUITools.SetActive( SubArrow, true );
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Picks the main arrow and the container's center act. While the main quest is unfinished and
    /// its open act falls in MinID to MaxID, this entry gets MainArrow and becomes the center, e.g.
    /// open act 7 with a range of 6 to 10.
    /// </summary>
    private void MainQuestCheck()
    {
        int MainQustID = MyQuestMgr.Instance.MainQusetIDInUI;

        QuestProtoInfo Info = QuestProto.GetInfo( MainQustID );

        if ( m_Anim == null )
        {
            m_Anim = GetComponent<Animation>();
        }

        if ( m_WordlMgr == null )
        {
            m_WordlMgr = UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
        }

        if( 
            Info != null && 
            MyQuestMgr.Instance.isComplete == false&&
            SetActInfo( Info.m_OpenActNo ) == true 
            )
        {
            NGUITools.SetActive( SubArrow, false );
            NGUITools.SetActive( MainArrow, true );

            m_WordlMgr.m_nCenterActID = m_ID;
        }
        else if ( Info != null && Info.m_NextQuestID == 0 && MyQuestMgr.Instance.isComplete == true )
        {
            // When the last main quest (next ID 0) is complete: above Easy, the entry whose range
            // holds the player's current act becomes the center; on Easy the center is set to 15.
            if ( cPersistData.Instance.m_SingleActLv != eGameDifficultyType.Easy )
            {
                int currentAct = ZenriMex.ZenriMexMgr.MyUser.ActNo;

                if ( currentAct >= MinID && currentAct <= MaxID )
                {
                    m_WordlMgr.m_nCenterActID = m_ID;
                }
            }
            else
            {
                m_WordlMgr.m_nCenterActID = 15;
            }
        }

    }

    /// <summary>
    /// Returns true as soon as any act from MinID to MaxID gets 0 from IsOpenSceanarioAct. It
    /// returns false when ModeID is None or when no act in the range does.
    /// </summary>
    private bool SetOpenActEnter(eGameDifficultyType selectLv)
    {
        if ( ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None )
        {
            return false;
        }

        ZenriMex.User	    player = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.QuestMgr	questMgr = player.questMgr;


        for ( var i = MinID; i <= MaxID; i++ )
        {
            var IsOpenAct = player.clearedAct.IsOpenSceanarioAct( (byte)i , selectLv , questMgr.CurScenarioQuest );
            if ( IsOpenAct == 0 )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tests whether ActID lies in MinID to MaxID inclusive, e.g. 8 in 6 to 10 is true; it returns
    /// false whenever ModeID is None.
    /// </summary>
    private bool SetActInfo( int ActID )
    {
        if ( ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None )
        {
            return false;
        }

        if ( ActID >= MinID && ActID <= MaxID )
        {
            return true;
        }

        return false;
    }
}
