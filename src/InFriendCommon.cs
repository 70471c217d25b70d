/*
 * Provides a popup friend list shared by whisper and party-invite modes, built as a recycled list.
 * A fixed pool of m_ItemCreateCnt rows is moved and rebound by WarpContent as the panel scrolls,
 * so any number of friends fits in that many rows. SetInviteFriend fills m_FriendKeys with the
 * user's friends minus current team members, binds the first rows and hooks the panel's clip
 * movement to the warp. Clicking a row selects it by list index, and OkFunc runs the stored
 * action, which in invite mode passes the slot and the friend's name to m_InviteFunc. OkFunc and
 * CloseFunc both reset the child tweens and hide the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;
using System;
/// <summary>
/// 
/// 이 클래스의 역할
/// 1. 게임 내 채팅 기능 
/// 2. 파티 초대 기능
/// -> 채팅과 파티초대가 동일한 UI를 공유하여 사용중임.
/// 
/// </summary>
public class InFriendCommon : MonoBehaviour {

    // 모드 정보
    enum eStateMode{ Whisper = 0, Invite}
    private eStateMode m_eState = eStateMode.Invite;

    // 아이템
    private List<InFriendCommonItem> m_Item = new List<InFriendCommonItem>();
    private ulong[] m_FriendKeys; // 현재 팀원을 제외한 온라인 중인 친구들의 리스트
    public GameObject CommonFriendItem;
    public UIScrollView m_Scroll;
    public UIGrid m_Grid;
    public int m_ItemCreateCnt; // 생성될 친구 목록 item의 갯수. 예시: 4
    public float m_ItemCellW;
    public float m_ItemCellH;
    private int m_nMinID; // 최소 아이템 아이디. 0
    private int m_nMaxID; // 최대 아이템 아이디. 유효한 친구 수
    private int m_nTopID;
    private int m_nBottomID;
    /// <summary>
    /// Holds a list index into m_FriendKeys, not a pool index; -1 means nothing is selected.
    /// </summary>
    private int m_nSelectID = -1;
    private UITweener[] m_tweener;

    public System.Action<byte, string> m_InviteFunc;
    public int m_nInviteSlot = -1;
    private System.Action m_OkFunc;

	public void SetInviteFriend(byte slot)
    {
        SetFriend();
        
        m_nInviteSlot = slot;
        m_OkFunc = SetPartyInvite;

        Team _team = ZenriMexMgr.MyTeam;
        User user= ZenriMexMgr.MyUser;
        FriendList friendlist = user.friendlist;

        ulong[] friendKeys = new ulong[ friendlist.NowFriends.Count];
        friendlist.NowFriends.Keys.CopyTo(friendKeys, 0);

        // A friend is dropped when some team member's userName contains the friend's name with its
        // spaces removed. With no team, every friend is kept.
        ulong[] retKeys = Array.FindAll<ulong>(friendKeys, x =>
                                               {
                                                   if(_team == null)
                                                       return true;
                                                   int idx = _team.teamUserList
                                                       .FindIndex( y => friendlist.NowFriends[x] != null && y != null && y.userName.Contains(friendlist.NowFriends[x].m_Name.Replace(" ", string.Empty)));
                                                   if( idx > -1)
                                                       return false;

                                                   return true;
                                               });

        // The buffer is reallocated only when it is too small and is then cleared, so entries
        // after retKeys.Length are 0.
        if( null == m_FriendKeys || m_FriendKeys.Length < retKeys.Length)
            m_FriendKeys = new ulong[ retKeys.Length];

        if( null != m_FriendKeys)
            Array.Clear( m_FriendKeys, 0, m_FriendKeys.Length);

        Array.Copy( retKeys, 0, m_FriendKeys, 0, retKeys.Length);

        // Row i is bound to list entry i, and rows whose key is zero are hidden. Rows at or past
        // the buffer length keep the state CreateItem left them in.
        for(byte i = 0; i < m_Item.Count; ++i)
        {
            if(i < m_FriendKeys.Length)
            {
                m_Item[i].m_nID = i;
                if(m_FriendKeys[i] != 0)
                {
                    m_Item[i].SetFriend(m_FriendKeys[i]);
                    NGUITools.SetActive(m_Item[i].Select.gameObject, false);
                    NGUITools.SetActive(m_Item[i].gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(m_Item[i].Select.gameObject, false);
                    NGUITools.SetActive(m_Item[i].gameObject, false);
                }

                m_Item[i].m_ClickFunc = OnClickFunc;
            }
        }

        // m_nMaxID is the list length, the bound that WarpContent checks before rebinding a row.
        m_nMinID = 0;
        m_nMaxID = retKeys.Length;
        m_nTopID = 0;
        m_nBottomID = 0;
        m_nSelectID = -1;

        // The grid is disabled so it does not re-lay the rows that WarpContent moves by hand.
        // After this, each clip movement of the panel calls OnMove.
        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = OnMove;

        m_Scroll.ResetPosition();
        NGUITools.SetActive(this.gameObject, true);
        TweenPlay();
	}
	
	public void SetWhisperFriend()
	{
        m_nInviteSlot = -1;
        m_InviteFunc = null;
        m_OkFunc = null;

        // SetFriend only prepares and hides the pooled rows; this path binds no friend keys.
        SetFriend();    
        NGUITools.SetActive(this.gameObject, true);
        TweenPlay();
	}

    public void OkFunc()
    {
        // m_OkFunc is SetPartyInvite in invite mode and null in whisper mode, where OK just closes
        // the popup.
        if(null != m_OkFunc)
            m_OkFunc();

        TweenEnable();
        NGUITools.SetActive(this.gameObject, false);
    }

    public void CloseFunc()
    {
        TweenEnable();
        NGUITools.SetActive(this.gameObject, false);
        
    }

    private void SetFriend()
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
        		return;

        CreateItem( m_ItemCreateCnt);
	}

    private void CreateItem( int count)
    {
        // When the pool is smaller than m_ItemCreateCnt, a full set of m_ItemCreateCnt rows is
        // added, stacked down from y = 0 one cell apart. With 4 rows of height 80 they sit at 0,
        // -80, -160 and -240, so a row's list index is -y / m_ItemCellH.
        if( m_Item.Count < m_ItemCreateCnt)
        {
            for( byte i = 0; i < m_ItemCreateCnt; ++i)
            {
                GameObject obj = NGUITools.AddChild( m_Grid.gameObject, CommonFriendItem);
                
                InFriendCommonItem item = obj.GetComponent<InFriendCommonItem>();

                item.transform.localPosition = new Vector3(0f, -m_ItemCellH * i, 0f);

                NGUITools.SetActive( item.gameObject, false);
                m_Item.Add( item);
            }
        }
        
        // Only the first count rows are hidden here.
        for( byte i = 0; i < m_Item.Count; ++i)
        {
            if( i < count)
            {
                NGUITools.SetActive( m_Item[i].gameObject, false);
            }
        }
    }

    /// <summary>
    /// Shows the highlight only when listID is the selected entry, so the mark follows the friend
    /// rather than the pooled row.
    /// </summary>
    private void UpdateItem(int itemID, int listID, Vector3 pos)
    {
        m_Item[itemID].transform.localPosition = pos;
        m_Item[itemID].m_nID = listID;
        m_Item[itemID].SetFriend(m_FriendKeys[listID]);
        NGUITools.SetActive(m_Item[itemID].Select.gameObject, listID == m_nSelectID);
    }

    private void OnClickFunc( int idx)
    {
        User user = ZenriMexMgr.MyUser;
        FriendList friendlist = user.friendlist;

        // The old highlight is cleared first. If the clicked friend is offline, the method returns
        // with that highlight gone but m_nSelectID unchanged.
        if(-1 < m_nSelectID)
        {
            InFriendCommonItem item = m_Item.Find( x => x.m_nID == m_nSelectID);
            if( null != item)
            {
                NGUITools.SetActive(item.Select.gameObject, false);
            }
        }
        
        InFriendCommonItem targetItem = m_Item.Find( x => x.m_nID == idx);
        if(null == targetItem)
            return;

        var fr = friendlist.GetFriend( targetItem.m_uOID);
        if( false == fr.IsOnline)
            return;
        
        m_nSelectID = idx;
        NGUITools.SetActive(targetItem.Select.gameObject, true);
    }

	private void OnMove( UIPanel panel)
	{
        WarpContent();
    }

    private void WarpContent()
    {
        if( null == m_Scroll)
           return;

        UIPanel panel = m_Scroll.panel;
        // itemHalfSize holds m_ItemCellH rounded to an int, and itemContainerHalfSize is half the
        // pool's total height, for example 80 * 4 * 0.5 = 160.
        int itemHalfSize = Convert.ToInt32(m_ItemCellH);
        int itemNum = m_Item.Count;
        float itemContainerHalfSize = (itemHalfSize * itemNum) * 0.5f;
        
        // Calculation
        Vector3[] corners = panel.worldCorners;
        // The panel corners are converted into the grid's local space so they can be compared with
        // row positions. The midpoint of corners 0 and 2 is the view centre.
        for(int i=0; i<4; ++i)
        {
            Vector3 v = corners[i];
            v = m_Grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 vCenterPoint = Vector3.Lerp(corners[0], corners[2], 0.5f);
        float itemContainerSize = (itemContainerHalfSize * 2);
        float localDownPosY = corners[0].y - itemHalfSize;
        float localUpPosY = corners[2].y + itemHalfSize;

        for (int i = 0; i < m_Item.Count; i++)
        {
            Transform myTrans = m_Item[i].transform;
            float distY = myTrans.localPosition.y - vCenterPoint.y;
            // A row more than half the pool height below the centre wraps up by one full pool
            // height, and one above wraps down, so the pool keeps straddling the visible area.
            if (distY < -itemContainerHalfSize)
            {
                Vector3 pos = myTrans.localPosition;
                pos.y = pos.y + itemContainerSize;
                distY = pos.y - vCenterPoint.y;

                // Rows sit at y = -index * cell height, so the unsigned, rounded y over the cell
                // height gives the list index.
                int tmpPos = Mathf.RoundToInt(pos.y/itemHalfSize);
                int listID  = Mathf.Abs(tmpPos);
                
                // The row is moved and rebound only while the computed index passes this check;
                // otherwise it stays where it is.
                if (m_nMinID < m_nMaxID && (m_nMinID <= -tmpPos && tmpPos <= (m_nMaxID - 1)))
                {
                    // m_nTopID and m_nBottomID record the list indexes at the two ends of the
                    // pooled window.
                    if (m_nTopID != listID)
                    {
                        m_nTopID = listID;
                        if (m_nTopID + m_ItemCreateCnt <= m_nMaxID) {
                            m_nBottomID = listID + m_ItemCreateCnt;
                        }
                    }

                    UpdateItem(i, listID, pos);
                }

            }
            else if (distY > itemContainerHalfSize)
            {
                Vector3 pos = myTrans.localPosition;
                pos.y = pos.y - itemContainerSize;
                distY = pos.y - vCenterPoint.y;
                
                // With 4 rows of 80 and the centre at -200, the row at 0 lies 200 above the
                // centre. It moves to -320 and becomes entry 4, provided the list holds at least 5
                // friends.
                int tmpPos = Mathf.RoundToInt(pos.y/itemHalfSize);
                int listID  = Mathf.Abs(tmpPos);

                if (m_nMinID < m_nMaxID && (m_nMinID <= listID && listID <= (m_nMaxID - 1)))
                {
                    if (m_nBottomID != listID)
                    {
                        m_nBottomID = listID;
                        if (m_nBottomID - m_ItemCreateCnt >= 0) {
                            m_nTopID = m_nBottomID - m_ItemCreateCnt;
                        }
                    }
                    
                    UpdateItem(i, listID, pos);
                }
            }
        }

    }

    private void TweenEnable()
    {
        // The child tweeners are looked up once and cached. Resetting them lets the next TweenPlay
        // run from the start.
        if(null == m_tweener)
            m_tweener = GetComponentsInChildren<UITweener>();

        for( byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].ResetToBeginning();
        }

    }

    private void TweenPlay()
    {
        if(null == m_tweener)
            m_tweener = GetComponentsInChildren<UITweener>();

        for( byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].PlayForward();
        }
    }

    private void SetPartyInvite()
    {
        // A confirm needs a selection, and the friend must still be online at confirm time.
        if( -1 >= m_nSelectID)
           return;

        User user = ZenriMexMgr.MyUser;
        FriendList friendlist = user.friendlist;

        if(false == friendlist.GetFriend(m_FriendKeys[m_nSelectID]).IsOnline)
            return;

        string name = friendlist.GetFriend( m_FriendKeys[ m_nSelectID]).m_Name.Replace(" ", string.Empty);
        
        if(null != m_InviteFunc)
            m_InviteFunc( Convert.ToByte(m_nInviteSlot), name);
    }
}
