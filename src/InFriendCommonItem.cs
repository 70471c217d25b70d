/*
 * Shows one friend row in the popup list. SetFriend fills the icon, name, level and an
 * online/offline indicator from the friend list, and Update keeps the indicator current. OnPress
 * reports a click with the row's list index through m_ClickFunc unless the press turned into a
 * scroll drag.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;
using System;
using System.Text;

public class InFriendCommonItem : MonoBehaviour {

    public enum eOnlineState{ Online, Offline,}

    // 온라인 정보
    private eOnlineState m_eOnline = eOnlineState.Offline;
    [HideInInspector]
    public ulong m_uOID;

    // 아이템 정보
    [HideInInspector]
    public int m_nID = -1;
    public UISprite m_Icon;
    public UILabel m_FName;
    public UILabel m_Info;
    /// <summary>
    /// Indexed by eOnlineState: entry 0 is shown for online and entry 1 for offline.
    /// </summary>
    public UISprite[] m_OnOff;
    public UISprite Select;

    // 클릭 이벤트 처리
    private UIDragScrollView dragItem;
    private UIScrollView scrollView;
    private bool bDown;
    private bool bScroll;
    private bool m_bConnect;

    StringBuilder m_txt = new StringBuilder();

    // CALLBACK FUNCTION
    public System.Action<int> m_ClickFunc;

    public void SetFriend(ulong OID)
    {
        // Init clears the row first, so ClientMode.None or an unknown OID leaves it blank with
        // m_uOID unchanged.
        Init();

        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        User user = ZenriMexMgr.MyUser;
        FriendList fl = user.friendlist;
        Friend f = fl.GetFriend(OID);

        if (null == f)
            return;

        // ... 第2アイコンを検索し、代入
        SummonsProtoInfo summon = SummonsProto.GetSummonsInfo( f.friendSummons.KindID);
        m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(summon.ID);
        m_Icon.spriteName = summon.File1;
         	
        int index = (f.IsOnline) ? (int)eOnlineState.Online : (int)eOnlineState.Offline;
        NGUITools.SetActive(m_OnOff[index].gameObject, true);

        // ... 2行目を補充
        if( null != m_FName)
            m_FName.text = f.m_Name;

        // The builder is emptied and reused, producing for example "Lv.12" for level 12.
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("Lv.{0}", f.level);
        m_Info.text = m_txt.ToString();

        m_uOID = OID;
    }

    void Start()
    {
        dragItem = gameObject.GetComponent<UIDragScrollView>();
        if (dragItem != null)
        {
            // Without a UIDragScrollView, scrollView stays null and Update does nothing.
            scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
        }
    }

    void Update()
    {
        if (scrollView == null)
            return;

        // Momentum seen while the row is pressed marks the press as a drag, so the release is not
        // treated as a click.
        if (bDown && scrollView.currentMomentum != Vector3.zero)
        {
            bScroll = true;
        }

        SetOnOff();
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            bDown = true;
        }
        else if (!isDown)
        {
            bDown = false;

            // A release that ends a drag only clears the flag.
            if( bScroll)
            {
                bScroll = false;
                return;
            }

            // 클릭시 번호 정보 전달..
            if( null != m_ClickFunc) m_ClickFunc(m_nID);
        }
    }
	
	private void Init()
	{
		for( byte i = 0; i < m_OnOff.Length; ++i)
		{
			NGUITools.SetActive(m_OnOff[i].gameObject, false);
		}
		
		m_Icon.atlas = null;
		
		if( null != m_FName) m_FName.text = string.Empty;
		m_Info.text = string.Empty;
		
		m_eOnline = eOnlineState.Offline;
	}

    private void SetOnOff()
    {
		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;

		if (m_uOID == 0)
			return;

		User user = ZenriMexMgr.MyUser;
		FriendList fl = user.friendlist;
		Friend f = fl.GetFriend(m_uOID);

		if (null == f)
			return;

		// 친구 정보를 하나씩 체크해서, 온라인 오프라인 구분을 지속적으로 표시
		if(m_bConnect != f.IsOnline) 
		{
			int index = (f.IsOnline) ? (int)eOnlineState.Online : (int)eOnlineState.Offline;

			for (byte i = 0; i < m_OnOff.Length; ++i) {
				NGUITools.SetActive(m_OnOff[i].gameObject, false);
			}

			NGUITools.SetActive(m_OnOff[index].gameObject, true);
			m_bConnect = f.IsOnline;
		}
    }
}
