/*
 * Shows one act icon on the detail panel in one of three button states: complete, quest or lock.
 * Looping animations mark the current act or an open quest. SetActInfo resets everything through
 * Init. In offline mode it fakes a state from idx % 3; otherwise the main-quest record and
 * IsOpenSceanarioAct choose the buttons, with SubQuestCheck and NowSet adding highlights. NowSet
 * also moves the container's single last-act particle onto this icon and destroys the copy any
 * earlier icon held. The complete and quest buttons go through OnClickFunc, which passes id to
 * ClickFunc.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;

public class InWorldActInfo : MonoBehaviour
{
    /// <summary>
    /// Values match idx % 3 in NotConnectSet: 0 is complete, 1 is quest, and anything else is lock.
    /// </summary>
    public enum eActInfoState
    {
        Complete = 0,
        Quest,
        Lock,
    }

    /// <summary>
    /// Button and label pair for one display state.
    /// </summary>
    [System.Serializable]
    public struct ActInfoItem
    {
        public UIButton Btn;
        public UILabel Text;
    }

    public ActInfoItem CompleteAct;
    public ActInfoItem QuestAct;
    public ActInfoItem LockAct;

    public Animation QuestAnim;
    public Animation NowAnim;

    public UISprite m_QuestSprite = null;

    /// <summary>
    /// Act number on display; SetActInfo copies it from idx.
    /// </summary>
    public int ActNo = 0;
    public delegate void VoidFunc( int idx );
    public VoidFunc ClickFunc = null;
    /// <summary>
    /// Slot index passed to ClickFunc; the owning group sets it.
    /// </summary>
    public int id = 0;
    private bool m_bQuest = false;
    /// <summary>
    /// Cached on the first online SetActInfo; NowSet depends on it.
    /// </summary>
    private Container_InWorld conatinerWorld = null;

    private eGameDifficultyType m_Level;
    /// <summary>
    /// Turns every state object off and clears ClickFunc and the level, so each SetActInfo starts
    /// from a blank icon. EventDelegate.Set replaces the button handlers rather than stacking them.
    /// </summary>
    private void Init()
    {
        NGUITools.SetActive( gameObject, true );

        NGUITools.SetActive( CompleteAct.Btn.gameObject, false );
        NGUITools.SetActive( QuestAct.Btn.gameObject, false );
        NGUITools.SetActive( LockAct.Btn.gameObject, false );
        NGUITools.SetActive( QuestAnim.gameObject, false );
        NGUITools.SetActive( NowAnim.gameObject, false );
        ClickFunc = null;
        m_bQuest = false;

        EventDelegate.Set( CompleteAct.Btn.onClick, OnClickFunc );
        EventDelegate.Set( QuestAct.Btn.onClick, OnClickFunc );
        m_Level = eGameDifficultyType.None;
    }

    /// <summary>
    /// Offline preview: idx % 3 picks the state. Act 4 gives 1 and shows the quest button with its
    /// animation; act 6 gives 0 and shows the complete button with the now animation.
    /// </summary>
    private void NotConnectSet( int idx )
    {
        if ( ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None )
        {
            switch ( idx % 3 )
            {
                // Complete
                case (int)eActInfoState.Complete:
                    {
                        CompleteAct.Btn.gameObject.SetActive( true );
                        CompleteAct.Text.text = "No. " + idx;

                        NowAnim.gameObject.SetActive( true );
                        // The wrap mode is set on the clip's state before playing, so the
                        // animation loops.
                        NowAnim[ NowAnim.clip.name ].wrapMode = WrapMode.Loop;
                        NowAnim.PlayQueued( NowAnim.clip.name, QueueMode.PlayNow );
                    }
                    break;

                // Quest
                case (int)eActInfoState.Quest:
                    {
                        QuestAct.Btn.gameObject.SetActive( true );
                        QuestAct.Text.text = "No. " + idx;

                        QuestAnim.gameObject.SetActive( true );
                        QuestAnim[ QuestAnim.clip.name ].wrapMode = WrapMode.Loop;
                        QuestAnim.PlayQueued( QuestAnim.clip.name, QueueMode.PlayNow );
                    }
                    break;

                // Lock
                default:
                    {
                        LockAct.Btn.gameObject.SetActive( true );
                        LockAct.Text.text = "No. " + idx;
                    }
                    break;
            }
            return;
        }
    }

    /// <summary>
    /// Shows the looping now animation when this is the player's act, or when the main quest has
    /// opened at least this far.
    /// </summary>
    void NowSet()
    {
        int MainQustID = MyQuestMgr.Instance.MainQusetIDInUI;
        var	questMgr = ZenriMex.ZenriMexMgr.MyUser.questMgr;
        QuestProtoInfo Info = ProtoData.QuestProto.GetInfo( MainQustID );

        if ( ( ZenriMex.ZenriMexMgr.MyUser.ActNo == ActNo || Info.m_OpenActNo >= ActNo ) )
        {
            NGUITools.SetActive( NowAnim.gameObject, true );
            NowAnim[ NowAnim.clip.name ].wrapMode = WrapMode.Loop;
            NowAnim.PlayQueued( NowAnim.clip.name, QueueMode.PlayNow );
        }

        // Only one last-act particle exists at a time, so the previous icon's copy is destroyed
        // first.
        if ( conatinerWorld.m_LastAct_Particle != null )
        {
            GameObject.Destroy ( conatinerWorld.m_LastAct_Particle );
            conatinerWorld.m_LastAct_Particle = null;
        }
        // The particle is made again only on Easy, placed 10 units along z under the now
        // animation; on other levels it is just removed.
        if ( m_Level == eGameDifficultyType.Easy )
        {
            conatinerWorld.m_LastAct_Particle = NGUITools.AddChild( NowAnim.gameObject , conatinerWorld.LastAct_Effect );
            conatinerWorld.m_LastAct_Particle.transform.localPosition += new Vector3( 0.0f , 0.0f , 10.0f );
        }
    }

    // CLEAR,QUEST,LOCK
    public void SetActInfo( int idx, eGameDifficultyType selectLv, VoidFunc clickFunc = null )
    {
        // Init runs before the offline check, so both paths start from a cleared icon.
        Init();

        if ( ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None )
        {
            NotConnectSet( idx );
            return;
        }

        ZenriMex.User		    player = ZenriMex.ZenriMexMgr.MyUser;

        if( conatinerWorld == null )
        {
            conatinerWorld = UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
        }

        m_Level = selectLv;

        bool        Reward = MyQuestMgr.Instance.isReward;
        bool        IsComplete = MyQuestMgr.Instance.isComplete;
        int         MainQustID = MyQuestMgr.Instance.MainQusetIDInUI;
        ZenriMex.QuestMgr		questMgr = ZenriMex.ZenriMexMgr.MyUser.questMgr;

        QuestProtoInfo Info = ProtoData.QuestProto.GetInfo( MainQustID );

        ActNo = idx;
        // Both Init and this assignment overwrite ClickFunc, so a caller that wants clicks assigns
        // it after this call.
        ClickFunc = clickFunc;

        // Acts beyond the main quest's opened act are hidden, e.g. open act 5 hides act 6 and
        // above.
        if ( Info.m_OpenActNo < ActNo )
        {
            NGUITools.SetActive( gameObject, false );
            return;
        }

        // The act that the unfinished main quest points at gets the pulsing quest highlight. The
        // sprite is the first UISprite under QuestAnim, inactive ones included.
        if ( !Reward && !IsComplete && Info.m_OpenActNo == ActNo )
        {
            NGUITools.SetActive( QuestAnim.gameObject, true );

            if ( m_QuestSprite == null )
            {
                m_QuestSprite = QuestAnim.GetComponentsInChildren<UISprite>( true )[ 0 ];
            }
            m_QuestSprite.spriteName = "bg_stageInfo05";
            QuestAnim[ QuestAnim.clip.name ].wrapMode = WrapMode.PingPong;
            QuestAnim.PlayQueued( QuestAnim.clip.name, QueueMode.PlayNow );   
        }
        
        // The result is compared with eOpenActFlag values. More than one block below can apply,
        // and a later block can override an earlier button choice.
        var IsOpenAct = player.clearedAct.IsOpenSceanarioAct( (short)ActNo , selectLv , questMgr.CurScenarioQuest );

        //メインクエストに開放させる処理を入れる
        if ( IsOpenAct == (byte)ZenriMex.eOpenActFlag.MAINQUEST )
        {
            // With isReward set, the act is hidden entirely; otherwise it shows as locked.
            if ( Reward == true )
            {
                NGUITools.SetActive( gameObject , false );
                return;
            }

            NGUITools.SetActive( LockAct.Btn.gameObject, true );
            LockAct.Text.text = "No. " + ActNo;
        }
        
        //初めての幕
        if ( IsOpenAct == (byte)ZenriMex.eOpenActFlag.FIRST || IsOpenAct == (byte)ZenriMex.eOpenActFlag.ON_MY_ACT )
        {
            // FIRST and ON_MY_ACT show the complete button and drop the quest highlight, which
            // SubQuestCheck may then turn back on for sub-quests.
            NGUITools.SetActive( QuestAnim.gameObject, false );
            NGUITools.SetActive( CompleteAct.Btn.gameObject, true );
            CompleteAct.Text.text = "No. " + ActNo;

            SubQuestCheck();

            // Once the main quest is rewarded or complete, only the player's current act gets
            // NowSet. While the quest is still open, the act it points at swaps the complete
            // button for the quest button.
            if ( Reward || IsComplete )
            {
                if ( player.ActNo == ActNo )
                {
                    NowSet();
                }
            }
            else if ( !Reward && !IsComplete && Info.m_OpenActNo == ActNo )
            {
                NGUITools.SetActive( CompleteAct.Btn.gameObject, false );
                NGUITools.SetActive( QuestAct.Btn.gameObject, true );
                QuestAct.Text.text = "No. " + ActNo;

                NowSet();
            }
        }

        //自分の次の幕
        if ( IsOpenAct == (byte)ZenriMex.eOpenActFlag.NEXT )
        {
            //まだ完了していないメインクエストを表示させる幕
            if ( !Reward && !IsComplete )
            {
                // A NEXT act with the main quest still open shows the quest button and the now
                // marker.
                NGUITools.SetActive( QuestAct.Btn.gameObject, true );
                QuestAct.Text.text = "No. " + ActNo;

                NowSet();
            }
            //メインクエスト完了後、次のストーリー背景が出てくる幕までの調整
            //次のメインストーリーの背景が一幕違うので調整。くっそ。。
            //filename Quest_Story000_04の幕
            else if ( questMgr.CurScenarioQuest.openActNo == (int)eOpenActNo.Story_004 )
            {
                // After the main quest is done, a NEXT act shows as complete only while the
                // current scenario quest's open act is Story_004.
                NGUITools.SetActive( CompleteAct.Btn.gameObject, true );
                CompleteAct.Text.text = "No. " + ActNo;

                NowSet();
            }
        }
    }

    /// <summary>
    /// Turns on the quest highlight, using a second sprite, for an unfinished sub-quest for which
    /// IsEnableRecv returns false. The sub-quest needs an act-related mission whose first Option1
    /// value equals ActNo and whose first Option2 value matches the persisted single-act level.
    /// </summary>
    private void SubQuestCheck()
    {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;

        ZenriMex.QuestMgr	questMgr = user.questMgr;
        short               openActNo_next = ( short )( user.ActNo + 1 );

        System.Collections.Generic.List< int >	questIDs = MyQuestMgr.Instance.m_SubQuestIDs;
        System.Collections.Generic.List< int >  readQuestIDs = new System.Collections.Generic.List<int>();
		
        for( int i = 0; i < questIDs.Count; ++i )
        {
			int questID = questIDs[ i ];
			
			if( user.questMgr.IsCompleteSubQuest( questID ) == false &&
				questMgr.IsEnableRecv( questID, eQuestType.SubQuest, user.clearedAct.ClearAcDiff, user.clearedAct.ClearActNo ) == false )
			{
				readQuestIDs.Add( questID );
			}
		}

        for( byte i = 0; i < readQuestIDs.Count; i++ )
        {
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

                if ( mission == null )
                {
                    // A null mission stops the whole scan.
                    return;
                }

                MissionProtoInfo missionInfo = MissionProto.GetInfo( mission.ID );
                bool flag = false;

                switch ( ( eMissionType )missionInfo.m_Type )
                {
                    case eMissionType.ActClear:
                    case eMissionType.BossClear:
                    case eMissionType.KillMonster:
                    case eMissionType.MosterHunter:
                    case eMissionType.ActClearCount:

                        if ( missionInfo.m_Option2[ 0 ] == ( byte )cPersistData.Instance.m_SingleActLv )
                        {
                            flag = true;
                        }
                        else
                        {
                            flag = false;
                        }

                        break;
                    default:
                        flag = false;
                        break;
                }

                // The act test comes after the type switch; a mission for another act is skipped
                // whatever its flag.
                if ( missionInfo.m_Option1[ 0 ] != ActNo )
                {
                    continue;
                }

                if ( flag )
                {
                    NGUITools.SetActive( QuestAnim.gameObject, true );

                    if ( m_QuestSprite == null )
                    {
                        // GetComponentInChildren skips inactive children, unlike the lookup in
                        // SetActInfo; QuestAnim has just been activated.
                        m_QuestSprite = QuestAnim.GetComponentInChildren<UISprite>();
                    }

                    m_QuestSprite.spriteName = "bg_stageInfo06";

                    QuestAnim[ QuestAnim.clip.name ].wrapMode = WrapMode.PingPong;
                    QuestAnim.PlayQueued( QuestAnim.clip.name, QueueMode.PlayNow );
                }
            }
        }
    }

    void OnClickFunc()
    {
        if ( ClickFunc != null )
        {
            ClickFunc( id );
        }
    }
}
