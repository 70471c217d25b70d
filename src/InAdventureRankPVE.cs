/// <summary>
/// Shows a PVE ranking board: the player's own rank block with reward icons, and a list of other
/// players drawn by a small pool of recycled rows. SetPVERank resets through Init and fills the own
/// block via SetMyInfo. It then either requests the first ranking page, or loads the cached page
/// into m_Info and places the rows. Server replies return through PVERankUpdate, which re-runs
/// SetPVERank after the first request or merges a later page. Scrolling fires WrapContent, which
/// moves rows leaving the pool's span to the other end and refills them via UpdateItem; drawing the
/// last loaded entry requests the next page.
/// </summary>
public class InAdventureRankPVE : UnityEngine.MonoBehaviour {
    [System.Serializable]
    public struct ETC_Icon {
        // 기타 아이템등등 보상 아이콘
        public UnityEngine.GameObject m_Parent;
        public UISprite m_Icon;
        public UILabel m_Info;                   // 'X' + 개수 표시
    }

    /// <summary>
    /// Each reward slot holds all three icon kinds; SetRewardInfo hides them all and then turns on
    /// only the one that matches the reward type.
    /// </summary>
    [System.Serializable]
    public struct RewardInfo {
        public UnityEngine.GameObject m_Parent;
        public TownInvenSummonIcon m_SummonIcon;    // 소환수 아이콘
        public TownInvenItemIcon m_ItemIcon;        // 아이템 아이콘
        public ETC_Icon m_EtcIcon;                   // 기타 아이템등등 보상 아이콘
    }

    public InAdventureRank m_Mgr;

    public RewardInfo[] m_Reward;   // 보상 아이템 표시

    public UILabel m_MyNumber; 
    public UILabel m_MyNumberInfo; 
    public UILabel m_MyName;   
    public UILabel m_MyInfo; 

    /// <summary>
    /// Pooled row components, created once by the first SetPVERank and reused for every entry by
    /// changing their position and content.
    /// </summary>
    System.Collections.Generic.List<InAdventureRankItem> m_Item; 
    /// <summary>
    /// Ranking entries loaded so far, sorted by Ranking after each merge; a row showing list index
    /// i displays m_Info[i].
    /// </summary>
    System.Collections.Generic.List<ZenriMex.PVERankingInfo> m_Info;

    public UnityEngine.GameObject m_ItemObject;

    public UIScrollView m_Scroll;
    public UIGrid m_Grid;

    public float m_CellW;
    public float m_CellH;

    public int m_CreateCnt = 1;     // 화면에 보이는 것보다 1개 더 생성한다.

    /// <summary>
    /// List bounds used by WrapContent: m_nMaxID is the count of loaded entries, so valid indices
    /// run from m_nMinID to m_nMaxID - 1, and equal bounds mean nothing is loaded.
    /// </summary>
    int m_nMinID;
    int m_nMaxID;
    /// <summary>
    /// List indices of the first and last entries that WrapContent last wrapped into view;
    /// PVERankUpdate starts its refresh from m_nTopID.
    /// </summary>
    int m_nTopID;
    int m_nBottomID;
    /// <summary>
    /// Last page number requested; 0 after the cached page loads, raised by one per next-page
    /// request and lowered again when the requested page comes back empty.
    /// </summary>
    int m_nPageNo;

    public UILabel m_RewardTxt;

    System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
    /// <summary>
    /// Set while the first ranking request is pending, so SetPVERank sends it once and
    /// PVERankUpdate knows to rebuild the board.
    /// </summary>
    bool bServerCall = false;
    /// <summary>
    /// Set while a next-page request from UpdateItem is pending; PVERankUpdate merges data only
    /// when it is set.
    /// </summary>
    bool m_bServerCallUpdate = false;
    /// <summary>
    /// Selects which week is shown and is passed to every server request and cache lookup.
    /// </summary>
    bool m_bCurRank = true;

    /// <summary>
    /// Reward list ids from the last SetMyInfo, indexed like m_Reward; the click handler of an
    /// extra-reward icon reads it to open the detail popup.
    /// </summary>
    int[] m_reward = null;

    /// <summary>
    /// Rebuilds the board. If the ranking counter is still zero it sends one request and returns,
    /// relying on PVERankUpdate to call it again; if the player's page is not cached it returns
    /// with all rows hidden.
    /// </summary>
    public void SetPVERank(bool CurRank = true /* 현재 , 지난주 */) {
        // Init runs before the mode check, so labels and reward slots are cleared even when the
        // method returns early.
        Init();

        if(ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None) return;

        m_bCurRank = CurRank;

        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.PVE pveRank = user.PVEInfo;

        if(m_Item == null) {
            m_Item = this.CreateItem<InAdventureRankItem>(m_CreateCnt, m_ItemObject, m_Grid.gameObject);
        }

        for(byte i = 0; i < m_Item.Count; ++i) {
            m_Item[i].m_RankMgr = m_Mgr;
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }

        SetMyInfo(m_bCurRank);

        if(pveRank.GetPVERankCounter(m_bCurRank) == 0) {       // 이벤트랭킹 받아오기 완료전까지 체크
            if(!bServerCall) {
                ZenriMex.ArdorServerCaller.Instance.C2S_PVERanking(-1, -1, true, m_bCurRank);
                bServerCall = true;
            }
            return;
        }
        
        if(pveRank.GetPVEInfo(pveRank.MyPageNo, m_bCurRank) == null) return;

        // 랭킹 셋팅
        if(this.m_Info == null) m_Info = new System.Collections.Generic.List<ZenriMex.PVERankingInfo>();

        m_Info.Clear();
        m_Info.AddRange(pveRank.GetPVEInfo(pveRank.MyPageNo, m_bCurRank));

        // Rows stack downward one cell apart, so row i sits at y = -m_CellH * i; with m_CellH 100
        // the third row is at -200. Rows without an entry stay hidden.
        for(byte i = 0; i < m_Item.Count; ++i) {
            m_Item[i].m_RankMgr = m_Mgr;
            NGUITools.SetActive(m_Item[i].gameObject, false);
            if(m_Info.Count > i) {
                NGUITools.SetActive(m_Item[i].gameObject, true);
                UpdateItem(i, i, new UnityEngine.Vector3(0.0f, -m_CellH * i, 0.0f));
            }
        }

        m_nMaxID = m_Info.Count;
        m_nPageNo = 0;

        // The grid is turned off so it does not reposition the rows that WrapContent moves by
        // hand.
        m_Grid.enabled = false;

        m_Scroll.panel.onClipMove = OnMove;
        // 지연초기화(dirty flag) 속성을 다시 초기화합니다.
        m_Scroll.ResetPosition();
    }

	/// <summary>
	/// Refreshes only the player's own rank block and leaves the list as it is.
	/// </summary>
	public void PVEMyRankUpdate()	{
		SetMyInfo(m_bCurRank);
	}
    
    /// <summary>
    /// Handles a server reply: after the first request it rebuilds everything via SetPVERank, after
    /// a next-page request it merges the page, otherwise it does nothing. The parameters are used
    /// only in the merge path.
    /// </summary>
    public void PVERankUpdate(int pageNo = -1 , int totalUser = -1) {
        if(bServerCall) {
            SetPVERank(m_bCurRank);
            bServerCall = false;
            return;
        }
        if(m_bServerCallUpdate) {
            ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
            ZenriMex.PVE pveRank = user.PVEInfo;

            // An empty page means nothing more is available; the page counter steps back so
            // reaching the last row later can ask again.
            if(pveRank.GetPVEInfo(pageNo, m_bCurRank) == null) {
                m_bServerCallUpdate = false;
                m_nPageNo--;
                return;
            }

            System.Collections.Generic.List<ZenriMex.PVERankingInfo> pveList;

            pveList = pveRank.GetPVEInfo(pageNo, m_bCurRank);

            // 다른 데이터만 리스트에 추가 
            System.Collections.Generic.List<ZenriMex.PVERankingInfo> listGap = 
                pveList.FindAll(x => !m_Info.Contains(x));

            m_Info.AddRange(listGap);

            // 갱신
            // sort 
            m_Info.Sort(
                delegate(ZenriMex.PVERankingInfo x, ZenriMex.PVERankingInfo y) {
                return x.Ranking.CompareTo(y.Ranking);
            }
            );

            // 현재 화면에 보이는
            int offset = m_nTopID;
            // Only rows showing indices from m_nTopID over one pool length are refreshed, each in
            // place at its current position.
            for(int i = offset; i < m_Item.Count + offset; ++i) {
                // listInfo index
                if(i >= m_Info.Count) break;

                // 갱신대상의 아이템리스트 인덱스를 찾는다.
                int itemid = m_Item.FindIndex(x => { return x.m_ID == i; });
                if(itemid < 0) {    // 대상이 역방향으로 이동하였다가 정방향으로 나왔을때
                    continue;
                }
                UpdateItem(itemid, i, m_Item[itemid].transform.localPosition);
            }

            // m_nMaxID grows to the new count so WrapContent can now wrap rows onto the added
            // entries.
            m_nMaxID = m_Info.Count;
            m_nPageNo = pageNo;
            m_bServerCallUpdate = false;
        }
    }

    /// <summary>
    /// When bCurRank is false it reads MyCurPVERank and PrevTotalUser, otherwise MyPVERank and
    /// TotalUser. A Ranking of zero or less keeps the not-played texts and leaves the reward slots
    /// empty.
    /// </summary>
    private void SetMyInfo(bool bCurRank) {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.PVE pveRank = user.PVEInfo;

        ZenriMex.PVERankingInfo pveInfo = !bCurRank ? pveRank.MyCurPVERank : pveRank.MyPVERank;
		int totalUser = !bCurRank ? pveRank.PrevTotalUser : pveRank.TotalUser;

        m_MyName.text = user.Name;
		m_MyNumber.text = LocalizeArdor.GetUIString("UI_PVE_NOT_PLAYED","UI_ST");
		m_MyInfo.text = LocalizeArdor.GetUIString("UI_PVE_NOT_PLAYED_INFO","UI_ST");

		m_MyNumberInfo.text = string.Empty;

		if(pveInfo.Ranking <= 0) {
			m_MyNumber.text = LocalizeArdor.GetUIString("UI_PVE_NOT_PLAYED","UI_ST");
			m_MyInfo.text = LocalizeArdor.GetUIString("UI_PVE_NOT_PLAYED_INFO","UI_ST");
        }
        else {
			float rate;
			string strKey;
			string strRanking;
			string strRatio;
			string strKey2;
			CommFunc.RankNGUIData(pveInfo.Ranking, totalUser, true ,out rate, out strKey, out strRanking, out strRatio, out strKey2);

			m_txt.Remove(0,m_txt.Length);
			m_txt.AppendFormat("{0}",strRanking);
			m_MyNumber.text = m_txt.ToString();

			// rank is the key for the reward lookup: the placing itself for rankings 1 to 10,
			// otherwise the rate from RankNGUIData times 100, floored, so a rate of 0.237 gives
			// 23. Only the second case shows the ratio text.
			int rank = pveInfo.Ranking;
			if(pveInfo.Ranking <= 10) {
				rank = pveInfo.Ranking;
			} else {
				rank = UnityEngine.Mathf.FloorToInt(rate * 100f);
				m_txt.Remove(0, m_txt.Length);

				m_txt.AppendFormat("{0} ", strRatio);
				m_MyNumberInfo.text = m_txt.ToString();
			}

            float timer = pveInfo.ClearTime;
            m_txt.Remove(0,m_txt.Length);
            m_txt.AppendFormat(LocalizeArdor.GetUIString("UI_PVE_ROOM_TITLE","UI_ST"), pveInfo.StageNo);
            string name = m_txt.ToString();

			// ClearTime is scaled by 0.1 before being split into minutes and seconds: a ClearTime
			// of 7530 gives 753, shown as 12 minutes 33 seconds. Convert.ToInt32 rounds to the
			// nearest whole number.
			timer = 0.1f*timer;
            int h = 0;      
            int m = System.Convert.ToInt32(timer) / 60;
            int s = System.Convert.ToInt32(timer) % 60;

            if(m > 60) {
                h = m / 60;
                m = m % 60;
            }
            m_txt.Remove(0,m_txt.Length);
            m_txt.AppendFormat("{0}{1} {2}{3}", m, LocalizeArdor.GetUIString("TIME_MINUTE_UNIT","UI_ST") , s, LocalizeArdor.GetUIString("TIME_SECOND_UNIT","UI_ST"));
            string clear = m_txt.ToString();

			m_txt.Remove(0,m_txt.Length);
			m_txt.AppendFormat("{0}\n{1}", name, clear);

			// Localized strings carry a literal backslash-n, which is replaced here by a real line
			// break.
			m_MyInfo.text = m_txt.ToString().Replace("\\n","\n");

            // 자신의 보상 셋팅은 예전 셋팅을 기준으로
            int[] reward = ProtoData.PvpPveRewardProto.GetPveReward(rank);
            if(reward != null) {
                m_reward = reward;

                for(byte i=0; i<m_Reward.Length; ++i) {
                    SetRewardInfo(m_Reward[i], reward[i]);
                }
            }
        }
    }

    /// <summary>
    /// Clears labels, scroll indices and pending-request flags, and resets each reward slot with id
    /// -1, before any data is applied.
    /// </summary>
    private void Init() {
        m_MyNumber.text = string.Empty;
        m_MyNumberInfo.text = string.Empty;
        m_MyName.text = string.Empty;
        m_MyInfo.text = string.Empty;

        m_nMinID = 0;
        m_nMaxID = 0;
        m_nTopID = 0;
        m_nBottomID = 0;
        m_nPageNo = 0;
       
        for(byte i=0; i<m_Reward.Length; ++i) {
            SetRewardInfo(m_Reward[i], -1);
        }

		m_RewardTxt.text = LocalizeArdor.GetUIString("RANK_REWARD_PVE","UI_ST").Replace("\\n","\n");

        m_reward = null;
        bServerCall = false;
        m_bServerCallUpdate = false;
    }

    /// <summary>
    /// Turns the slot on and all three icon kinds off, then lets the reward list entry pick which
    /// one to show; an id with no entry leaves the slot empty. The struct is a copy, but its fields
    /// reference scene objects, so changes still reach them.
    /// </summary>
    private void SetRewardInfo(RewardInfo reward, int rewardIndex) {
        NGUITools.SetActive(reward.m_Parent, true);
        NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
        NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
        NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);

        ProtoData.RWDListProtoInfo info = ProtoData.RWDListProto.GetInfo(rewardIndex);

        if(info == null) return;

        string spriteName = string.Empty;
        string nameKey = string.Empty;
		string count = string.Empty;
		UIAtlas atlas = new UIAtlas();
		string strAdd = string.Empty;
        
        // The sprite name, atlas and extra text are used only by the default branch.
        CommFunc.SummonItemEtcNGUIDataInfo(info.m_Type, info.m_VLID, out spriteName, out count, out nameKey, out atlas, out strAdd);
        
        switch(info.m_Type) {
            case ZenriMex.eRewardType.Summons :
            ProtoData.SummonsProtoInfo infoSum = ProtoData.SummonsProto.GetSummonsInfo(info.m_VLID);
            ZenriMex.Summons summon = new ZenriMex.Summons(new ZenriMex.SummonsInfo() { m_KindID = infoSum.ID });

            reward.m_SummonIcon.SummonIconSet(summon, infoSum.ID, true);
            reward.m_SummonIcon.clickFunc = RewardSumonView;
            NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);
            break;
            case ZenriMex.eRewardType.Item :
            ProtoData.ItemProtoInfo infoItem = ProtoData.ItemProto.GetItemInfo(info.m_VLID);
            ZenriMex.Item item = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = infoItem.m_ID });

            reward.m_ItemIcon.ItemIconSet(item, item.KindID, string.Empty);
            reward.m_ItemIcon.clickFunc = RewardItemView;
            NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);
            break;
            default :
            NGUITools.SetActive(reward.m_EtcIcon.m_Parent, true);  
			reward.m_EtcIcon.m_Icon.atlas = atlas;
            reward.m_EtcIcon.m_Icon.spriteName = spriteName;
            
			// Ticket rewards show the extra text from SummonItemEtcNGUIDataInfo; all other kinds
			// show X followed by the count, such as X5.
			if(info.m_Type == ZenriMex.eRewardType.SummonsTkt || info.m_Type == ZenriMex.eRewardType.ItemTkt) {
                reward.m_EtcIcon.m_Info.text = strAdd;
            } else {
                reward.m_EtcIcon.m_Info.text = "X" + info.m_Count;
            }
            
			// Assigning onClick replaces any earlier handler, so repeated calls do not stack. The
			// handler finds the clicked slot by instance id and reads its reward through m_reward,
			// so it depends on the ids set by the last SetMyInfo.
			UIEventListener.Get(reward.m_EtcIcon.m_Icon.gameObject).onClick = (UnityEngine.GameObject objects) => {
				for(byte i = 0; i < m_Reward.Length; ++i) {
					if(m_Reward[i].m_EtcIcon.m_Icon.cachedGameObject.GetInstanceID() == objects.GetInstanceID()) {
						ProtoData.RWDListProtoInfo rwlist = ProtoData.RWDListProto.GetInfo(m_reward[i]);
						UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetStackItem, rwlist.m_Type, rwlist.m_VLID, rwlist.m_Count, 0.0f );
					}
				}
			};
            break;
        }
    }

    // 밀린 리스트 표시
    private void OnMove(UIPanel panel) {
        WrapContent();
    }  

    /// <summary>
    /// extents is half the pool's height. The panel corners are moved into grid space to find the
    /// viewport centre, and a row farther than extents from it jumps by the full pool height to the
    /// other side, taking its list index from its new y.
    /// </summary>
    private void WrapContent() {
        UIPanel panel = m_Scroll.panel;
        int cell = System.Convert.ToInt32(m_CellH);
        int totalCount = m_Item.Count;
        float extents = cell * totalCount * 0.5f;
        UnityEngine.Vector3[] corners = panel.worldCorners;

        for(byte i = 0; i < 4; ++i) {
            UnityEngine.Vector3 v = corners[i];
            v = m_Grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        UnityEngine.Vector3 center = UnityEngine.Vector3.Lerp(corners[0], corners[2], 0.5f);

        float rangeExtents = extents * 2f;
        float range = corners[0].y - cell;
        float maxRange = corners[2].y + cell;
            
        for(int i = 0; i < totalCount; ++i) {
            UnityEngine.Transform t = m_Item[i].transform;
            float distance = t.localPosition.y - center.y;

            // 아래로 스크롤
            if(distance < -extents) {
                UnityEngine.Vector3 pos = t.localPosition;
                pos.y += rangeExtents;
                distance = pos.y - center.y;

                int realIndex = UnityEngine.Mathf.RoundToInt(pos.y / cell);
                int listIndex = UnityEngine.Mathf.Abs(realIndex);

                // The row moves only if its new index lies among the loaded entries; equal bounds
                // mean an empty list, where UpdateItem returns before moving anything.
                if(m_nMinID == m_nMaxID || ((m_nMinID <= -realIndex && realIndex <= m_nMaxID - 1 ))) {
                    if(m_nTopID != listIndex) {
                        m_nTopID = listIndex;

                        if(m_nTopID + m_CreateCnt <= m_nMaxID) {
                            m_nBottomID = listIndex + m_CreateCnt;
                        }
                    }
                    UpdateItem(i, listIndex, pos);
                }
            } else if(distance > extents)  {    // 위로 스크롤
                UnityEngine.Vector3 pos = t.localPosition;
                pos.y -= rangeExtents;
                distance = pos.y - center.y;

                int realIndex = UnityEngine.Mathf.RoundToInt(pos.y / cell);
                int listIndex = UnityEngine.Mathf.Abs(realIndex);

                if(m_nMinID == m_nMaxID || ((m_nMinID <= listIndex && listIndex <= m_nMaxID - 1 ))) {
                    if(m_nBottomID != listIndex ) {
                        m_nBottomID = listIndex;
                        if(m_nBottomID - (m_CreateCnt - 1) >= 0) {       // 뷰포트에서 하단 보이는 갯수 만큼만 감소
                            m_nTopID = m_nBottomID - (m_CreateCnt - 1);
                        }
                    }
                    UpdateItem(i, listIndex, pos);
                }
            }
        }
    }

    /// <summary>
    /// Places pooled row itemID at pos, shows entry listID in it and clears its selection mark; an
    /// index past the loaded entries leaves the row untouched.
    /// </summary>
    private void UpdateItem(int itemID, int listID, UnityEngine.Vector3 pos) {
        if(m_Info == null || m_Info.Count <= 0) return;
        if(m_Info.Count <= listID) return;

        m_Item[itemID].transform.localPosition = pos;
        m_Item[itemID].SetRankItem(listID, m_Info[listID]);
        NGUITools.SetActive(m_Item[itemID].gameObject, true);
        NGUITools.SetActive(m_Item[itemID].m_Select.gameObject, false);

        // Drawing the last loaded entry asks for the next page only when listID / 10 equals
        // m_nPageNo: with page 0 and 10 entries, index 9 requests page 1 and raises m_nPageNo to
        // 1, so redrawing index 9 does not ask again.
        if(listID + 1 == m_nMaxID && (listID / 10) + 1 == m_nPageNo + 1) {
            ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
            ZenriMex.PVE pveRank = user.PVEInfo;

            ZenriMex.ArdorServerCaller.Instance.C2S_PVERanking(pveRank.WeekNo, (short)(m_nPageNo + 1), true, m_bCurRank);
            m_nPageNo++;
            m_bServerCallUpdate = true;
            // The last row is drawn above; PVERankUpdate refreshes the visible rows again after
            // the page arrives.
            return;
        }
    }

    /// <summary>
    /// Instantiates Count copies of the template under parent, takes component T from each and
    /// returns them inactive for the caller to place and show.
    /// </summary>
    private System.Collections.Generic.List<T> CreateItem<T>(int Count, UnityEngine.GameObject createItem, UnityEngine.GameObject parent) where T : UnityEngine.Component {
        System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();

        for(byte i = 0; i < Count; ++i) {
            T t = NGUITools.AddChild(parent, createItem).GetComponent(typeof(T)) as T;
            items.Add(t);
        }

        for(int i = 0; i < Count; ++i) {
            T item = items[i];
            item.transform.parent = parent.transform;
			NGUITools.SetActive(item.gameObject, false);
        }
        return items;
    }

	/// <summary>
	/// Opens the summon detail popup for kind id idx; reinforce-element kinds use the town UI root
	/// and a separate popup mode, all others use the general root.
	/// </summary>
	private void RewardSumonView(int idx)	{
		ZenriMex.Summons summon = new ZenriMex.Summons(new ZenriMex.SummonsInfo() { m_KindID = idx });
		ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(idx);

		switch((ZenriMex.eElement)info.Element) {
			case ZenriMex.eElement.Reinforce:
			case ZenriMex.eElement.Water_ElementReinforce:
			case ZenriMex.eElement.Fire_ElementReinforce:
			case ZenriMex.eElement.Wind_ElementReinforce:
			case ZenriMex.eElement.Earth_ElementReinforce:
			case ZenriMex.eElement.Dark_ElementReinforce:
			case ZenriMex.eElement.Light_ElementReinforce:
				UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal_Whale, summon );
				break;
			default:
				UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, summon );
				break;
		}
	}

	/// <summary>
	/// Opens the item detail popup for a newly built item of kind id idx.
	/// </summary>
	private void RewardItemView(int idx)	{
		ZenriMex.Item item = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = idx });
		UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, item);
	}
}
