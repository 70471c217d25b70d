/*
 * Shows the detail panel for one world-map group of acts. SetDetailMap reads the act range from
 * the container's entry at idx - 1 and fills one InWorldActInfo icon per act in that range, hiding
 * the unused slots. It also points the act and boss icons at this panel's click handlers. Init
 * registers ExitFunc on the UI state machine's path stack and hides the container's particles.
 * Each click handler and ExitFunc removes that path and hides the panel, and only ExitFunc turns
 * the particles back on.
 */
using UnityEngine;
using System.Text;
using ZenriMex;

public class InWorldActGroup : MonoBehaviour
{
    public Container_InWorld m_worldMgr;

    public Animation DetailAnim = null;

    public UITexture BGTexture = null;

    public GameObject ActParent = null;
    /// <summary>
    /// Act icon slots under ActParent, inactive ones included; Init fills the array once and it is
    /// reused after that.
    /// </summary>
    InWorldActInfo[] m_ActIcon = null;
    public InWorldActInfoBoss[] m_BossIcon = null;

    public UILabel Title = null;


    private Container_InWorld m_InWorld = null;
    private int m_nIdx = -1;
    private static StringBuilder    m_StrBuilder = new StringBuilder();

    /// <summary>
    /// Calls Init first, so reading this property also resets m_nIdx, hides particles and registers
    /// the exit path.
    /// </summary>
    public InWorldActInfo FirstActInfo
    {
        get
        {
            Init();
            return m_ActIcon[0];
        }
    }

    private void Init()
    {
        if ( m_ActIcon == null )
        {
            m_ActIcon = ActParent.GetComponentsInChildren<InWorldActInfo>( true );
        }
        if ( m_InWorld == null )
        {
            m_InWorld = UIStateMachine.StackPeek().GetComponent< Container_InWorld >();
        }

        // Reset on every Init; SetDetailMap sets the group index after Init returns.
        m_nIdx = -1;
        for ( byte i = 0; i < m_InWorld.m_Particles.Length; ++i )
        {
            NGUITools.SetActive( m_InWorld.m_Particles[ i ].gameObject, false );
        }

        // Registers ExitFunc as the back action for this panel; each way out of the panel removes
        // the path again.
        UIStateMachine.StaticUIMachine.AddPath( gameObject, ExitFunc );
    }

    /// <summary>
    /// idx is the icon's slot id, not an act number; the act number comes from that slot, and
    /// m_nIdx passes the group index on to the popup.
    /// </summary>
    private void OnClickActIcon( int idx )
    {
        UIStateMachine.ShowPopup( "InDungeonView", 
                                       UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 
                                       ( int )UIStateMachine.eCallPopupFuncType.InDungeonView_SingleActInfo,
                                       m_ActIcon[ idx ].ActNo,
                                       m_InWorld.SingleActLv,
                                       m_nIdx
                                     );
        // Shows the container's PopupBack object behind the popup.
        NGUITools.SetActive( m_InWorld.PopupBack.gameObject, true );

        UIStateMachine.StaticUIMachine.RemovePath( gameObject );
        NGUITools.SetActive( gameObject, false );
    }

    /// <summary>
    /// Opens the boss dungeon popup with true, where OnClickBossMulti passes false.
    /// </summary>
    private void OnClickBossSingle( int groupID )
    {
        UIStateMachine.ShowPopup( "InDungeonView",
                                        UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
                                        ( int )UIStateMachine.eCallPopupFuncType.InDungeonView_BossDGInfo,
                                        true,
                                        groupID
                                        );

        UIStateMachine.StaticUIMachine.RemovePath( gameObject );
        NGUITools.SetActive( gameObject, false );
    }

    private void OnClickBossMulti( int groupID )
    {
        UIStateMachine.ShowPopup( "InDungeonView",
                                        UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
                                        ( int )UIStateMachine.eCallPopupFuncType.InDungeonView_BossDGInfo,
                                        false,
                                        groupID
                                        );

        UIStateMachine.StaticUIMachine.RemovePath( gameObject );
        NGUITools.SetActive( gameObject, false );
    }

    public void SetDetailMap( int idx )
    {
        NGUITools.SetActive( gameObject, true );

        Init();

        byte i;
        // Every boss icon is hidden by SetBossIcon and given both click handlers.
        for ( i = 0; i < m_BossIcon.Length; ++i )
        {
            m_BossIcon[ i ].SetBossIcon();
            m_BossIcon[ i ].m_ClickSIngle = OnClickBossSingle;
            m_BossIcon[ i ].m_ClickMulti = OnClickBossMulti;
        }
        
        m_nIdx = idx;
        // idx is 1-based, so group 1 reads m_Enter[0]. For example, a range of 11 to 15 fills
        // slots 0 to 4.
        var Min = m_InWorld.m_Enter[idx - 1].MinID;
        var Max = m_InWorld.m_Enter[idx - 1].MaxID;
        var j = 0;

        for( var k = Min; k <= Max; ++k )
        {
            NGUITools.SetActive( m_ActIcon[j].gameObject, true );
            m_ActIcon[j].SetActInfo( k, m_InWorld.SingleActLv, null );
            m_ActIcon[j].ClickFunc = OnClickActIcon;
            // The slot index that OnClickActIcon receives.
            m_ActIcon[j].id = j;
            StringBuilder builder = new StringBuilder();
            
            // Zero-pads one-digit indices: 3 gives Pop_WorldMap03 and 12 gives Pop_WorldMap12.
            if ( idx < 10 )
            {
                builder.AppendFormat( "Pop_WorldMap0{0}", idx );
            }
            else
            {
                builder.AppendFormat( "Pop_WorldMap{0}", idx );
            }
            
            BGTexture.mainTexture = SingletonDontD<UIDataMgr>.Instance.GetMapDitherTexture( UIDataMgr.eBundleListType.WorldMapDitherTexture, builder.ToString() , idx );

            j++;
        }

        // Continues from j and hides every slot past the range.
        for ( ; j < m_ActIcon.Length; ++j )
        {
            NGUITools.SetActive( m_ActIcon[j].gameObject, false );
        }
    }

    /// <summary>
    /// Back action; besides undoing Init, it also hides the chat set's parent object.
    /// </summary>
    public void ExitFunc()
    {
        UIStateMachine.StaticUIMachine.RemovePath( gameObject );
        NGUITools.SetActive( gameObject, false );
        for ( byte i = 0; i < m_InWorld.m_Particles.Length; ++i )
        {
            NGUITools.SetActive( m_InWorld.m_Particles[ i ].gameObject, true );
        }

        NGUITools.SetActive( m_worldMgr.m_chatSet.parent, false );
    }
}
