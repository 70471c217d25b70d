/*
 * Shows a popup of event login rewards and, when it closes, asks the server to grant them. Awake
 * registers SetLoginReward as the handler for window type 77. ShowWindow calls whatever handler is
 * registered for its type, so type 77 passes an int array of reward values and an item ID.
 * SetLoginReward hides every slot, fills one slot per reward through SetRewardInfo, and then
 * recenters the filled slots. CloseFunc sends the stored item ID with the reward request.
 */
using System;
using ProtoData;
using ZenriMex;
using UnityEngine;

public class Container_LoginReward : GUIPopupWindow
{
    [Serializable]
    public struct ETC_Icon
    {
        public GameObject m_Parent;
        public UISprite m_Icon;
        public UILabel m_Info;
    }

    [Serializable]
    public struct RewardInfo
    {
        public GameObject m_Parent;
        public TownInvenSummonIcon m_SummonIcon;
        public TownInvenItemIcon m_ItemIcon;
        public ETC_Icon m_EtcIcon;
    }

    /// <summary>
    /// Slot widgets in display order. There must be at least two, because the layout reads the
    /// first two positions. There must also be at least as many as any reward array passed in.
    /// </summary>
    public RewardInfo[]    m_Reward;

    /// <summary>
    /// Item ID from the last SetLoginReward call, sent with the reward request on close.
    /// </summary>
    private int m_nItemID;

    /// <summary>
    /// Set once the original X positions of slots 0 and 1 are captured. Later calls move those
    /// slots, so reading them again would give shifted values.
    /// </summary>
    private bool m_bSlotXCached;
    private float m_fSlot0X;
    private float m_fSlot1X;

    protected void Awake()
    {
        UIStateMachine.StaticUIMachine.MoveToContentsRoot( UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, transform );

        // ShowWindow looks handlers up by window type, so this binding must exist before the
        // window is shown.
        deleCall[ 77 ] = SetLoginReward;

        base.Awake();
    }

    public override void ShowWindow( int type,  object arg1 = null,  object arg2 = null, object arg3 = null, float localPositionZ = 0f )
    {
        base.ShowWindow( type, arg1, arg2, arg3, localPositionZ );

        // Runs the handler for this window type, for example SetLoginReward for 77, after the base
        // setup.
        deleCall[ type ]( arg1, arg2, arg3 );

        UIStateMachine.StaticUIMachine.AddPath( gameObject, CloseFunc );
    }

    public void SetLoginReward( object arg1 = null, object arg2 = null, object arg3 = null )
    {
        int[] nEventRewardValue = (int[])arg1;
        
        // Stored before the empty check, so closing still sends this ID even when no reward is
        // shown.
        m_nItemID = (int)arg2;
        if( nEventRewardValue.Length <= 0 )
        {
            return;
        }

        for( int i = 0, nMax = m_Reward.Length ; i < nMax ; i++ )
        {
            InitReward( m_Reward[ i ] );
        }

        for( int i = 0, nMax = nEventRewardValue.Length ; i < nMax ; i++ )
        {
            SetRewardInfo( m_Reward[ i ], nEventRewardValue[ i ] );
        }

        if( !m_bSlotXCached )
        {
            m_fSlot0X = m_Reward[ 0 ].m_Parent.transform.position.x;
            m_fSlot1X = m_Reward[ 1 ].m_Parent.transform.position.x;
            m_bSlotXCached = true;
        }
        float unitDistance = m_fSlot1X - m_fSlot0X;
        float baseX = m_fSlot0X;
        if( nEventRewardValue.Length < 3 )
        {
            // With fewer than three rewards the row shifts right by unitDistance divided by the
            // count. With slot 0 at 0 and slot 1 at 100, one reward sits at 100 and two sit at 50
            // and 150. Three or more start at 0 and step by 100.
            baseX += unitDistance / nEventRewardValue.Length;
        }

        for( int i = 0, nMax = nEventRewardValue.Length ; i < nMax ; i++ )
        {
            m_Reward[ i ].m_Parent.transform.position = new Vector3( baseX + ( i * unitDistance ), m_Reward[ i ].m_Parent.transform.position.y, m_Reward[ i ].m_Parent.transform.position.z );
        }
    }

    private void InitReward( RewardInfo reward )
    {
        NGUITools.SetActive( reward.m_SummonIcon.gameObject , false );
        NGUITools.SetActive( reward.m_ItemIcon.gameObject, false );
        NGUITools.SetActive( reward.m_EtcIcon.m_Parent, false );

        NGUITools.SetActive( reward.m_Parent, false );
    }

    private void SetRewardInfo( RewardInfo reward, int nRewardValue  )
    {
        // The reward value is a key into the event reward table. The result gives the reward type,
        // its ID and its amount.
        GMS_RWD.GMSRwd rewardInfo = GMS_RWD.GetEventGMSSell( nRewardValue );

        NGUITools.SetActive( reward.m_Parent, true );

        // All three icon variants are hidden first, so only the one the switch picks ends up
        // visible.
        NGUITools.SetActive( reward.m_SummonIcon.gameObject, false );
		NGUITools.SetActive( reward.m_ItemIcon.gameObject, false );
        NGUITools.SetActive( reward.m_EtcIcon.m_Parent, false );

        string spriteName = string.Empty;
        string iconText = string.Empty;
        string tooltipText = string.Empty;
        UIAtlas atlas;
        string atlasName = string.Empty;
        // Fills the sprite, atlas and texts for any reward type, but only the default branch uses
        // them.
        CommFunc.SummonItemEtcNGUIDataInfo( rewardInfo.m_GMS_RWD_Type , rewardInfo.m_ID_VL , out spriteName , out tooltipText , out iconText , out atlas, out atlasName );

        switch( rewardInfo.m_GMS_RWD_Type )
        {
            case eRewardType.Summons:
            {
                SummonsProtoInfo summonInfo = SummonsProto.GetSummonsInfo( rewardInfo.m_ID_VL );

                NGUITools.SetActive( reward.m_SummonIcon.gameObject, true );
                reward.m_SummonIcon.SummonIconProtoSet( summonInfo, 0 );
                break;
            }
            case eRewardType.Item:
            {
                NGUITools.SetActive( reward.m_ItemIcon.gameObject, true );

                ItemProtoInfo itemInfo = ItemProto.GetItemInfo( rewardInfo.m_ID_VL );
                // The Item is built from the proto ID alone. When the proto lookup fails, the icon
                // is given null.
                Item item = ( itemInfo != null ) ? new Item( new ItemInfo{ m_KindID = itemInfo.m_ID } ) : null;

                if( itemInfo == null )
                {
                    reward.m_ItemIcon.ItemIconSet( null );
                }
                else
                {
                    reward.m_ItemIcon.ItemIconSet( item );
                }
            }
            break;
            default:
            {
                NGUITools.SetActive( reward.m_EtcIcon.m_Parent, true );
                reward.m_EtcIcon.m_Icon.atlas = atlas;
                reward.m_EtcIcon.m_Icon.spriteName = spriteName;
                // Shows the amount with an x prefix, for example 500 becomes x500.
                reward.m_EtcIcon.m_Info.text = string.Format( "x{0}",  rewardInfo.m_GMS_VL );
            }
            break;
        }
    }

    public void CloseFunc()
    {
        UIStateMachine.StaticUIMachine.RemovePath( gameObject );
        HideWindow( null );
        // The loading overlay is shown only after the window is hidden and removed from the back
        // path, and just before the request is sent.
        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );
        ArdorServerCaller.Instance.C2S_EventRewardReq( m_nItemID );
    }
}
