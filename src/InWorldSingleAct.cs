/*
 * Fills the single-act entry panel for the act index passed to SetSingleAct. It shows a difficulty
 * title, the act name and description, the boss's summon icon, name and info, and the mana cost,
 * each looked up by act index and InWorld.SingleActLv. It then rebuilds a pooled list of friend
 * rows under Grid, one per current friend, and wires each row's click to OnSelectFreindItem, which
 * marks one friend and records it through SetPlayWithFriend. OkFunc compares the stored act's mana
 * cost with the user's current mana and shows a popup when it is short. Otherwise it shows loading
 * and asks the server for a scenario game with the chosen friend's OID, while ExitFunc runs
 * cancelFunc, rewinds the tweens and hides the panel.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;

public class InWorldSingleAct : MonoBehaviour
{
	[HideInInspector]
	public Container_InWorld InWorld;
	
	public UILabel TitleT;
	
	public UILabel DGTitleT;
	public UILabel DGInfoT;
	
	public TownInvenSummonIcon SummonIcon;
	public InWorldStateItem BossIcon;
	public UILabel BossNameT;
	public UILabel BossInfoT;
	public UILabel NeedTokenT;
	
	public UIScrollView Scroll;
	public UIGrid Grid;
	public GameObject FItem;	
	/// <summary>
	/// Pool of row components, reused across openings; rows beyond the current friend count are
	/// hidden rather than destroyed.
	/// </summary>
	List<InWorldSingleFItem> m_FItem = new List<InWorldSingleFItem>();
	
	/// <summary>
	/// Filled from all UITweener children on the first tween call and kept afterwards.
	/// </summary>
	UITweener[] m_tweener;
	
	/// <summary>
	/// Act index of the shown content, held at -1 while SetSingleAct fills the labels; OkFunc sends
	/// it to the server as a short.
	/// </summary>
	int m_nActID = -1;
	public InWorldSingleFItem FirstFItem {
		get {
			// Builds the rows on demand if the panel was never filled, so the search has rows to
			// look at; Find returns null when no row has OID 1.
			if (m_FItem.Count <= 0) FriendListSet();
			return m_FItem.Find ((InWorldSingleFItem x) => { return x.OID == 1; });
		} 
	}
	/// <summary>
	/// Pool index of the marked row, or -1 for none, kept in step with that row's Select sprite and
	/// the friend list's play-with value.
	/// </summary>
	int m_nSelectFID = -1;
	
	public void SetSingleAct(int idx)
	{
		m_nActID = -1;
		StringBuilder sb = new StringBuilder();
		// Each case builds the same three-part title and differs only in the difficulty word; a
		// level outside these cases leaves the title empty.
		switch(InWorld.SingleActLv) {
		case eGameDifficultyType.Easy:
			sb.AppendFormat(LocalizeArdor.GetUIString("WORLDMAP_GOACT","UI_ST")+" "+
				LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+
				LocalizeArdor.GetUIString("LEVEL_EASY","UI_ST")); 
			break;
		case eGameDifficultyType.Normal:
			sb.AppendFormat(LocalizeArdor.GetUIString("WORLDMAP_GOACT","UI_ST")+" "+
				LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+
				LocalizeArdor.GetUIString("LEVEL_NORMAL","UI_ST")); 
			break;
		case eGameDifficultyType.Hard:
			sb.AppendFormat(LocalizeArdor.GetUIString("WORLDMAP_GOACT","UI_ST")+" "+
				LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+
				LocalizeArdor.GetUIString("LEVEL_HARD","UI_ST")); 
			break;
		}
		TitleT.text = sb.ToString();
		DGTitleT.text = ActLockupProto.GetActName((short)idx, InWorld.SingleActLv);
		DGInfoT.text = ActLockupProto.GetActDesc((short)idx, InWorld.SingleActLv);
		int bossID = ActLockupProto.GetBossID((short)idx, InWorld.SingleActLv);

		// A boss ID of 0 means the act table gave no boss for this act and level, so placeholders
		// are shown instead of a monster lookup.
		if (bossID == 0)
		{
			SummonIcon.SummonIconSet(null, 0, false);

			BossNameT.text = "ActLockUp Error";
			BossInfoT.text 
				= "ActLockUp 보스 테이블의 문제가 발생하였습니다.\n확인 부탁드립니다.".Replace("\\n", "\n");
			NeedTokenT.text = "Error";			
		}
		else
		{
			MonsterProtoInfo monInfo = MonsterProto.GetMosterInfo(bossID);
			SummonsProtoInfo summoninfo = SummonsProto.GetSummonsInfo(monInfo.m_SummonsNum);

			// A missing summon entry clears the icon instead of building a Summons.
			if (summoninfo != null) {
				Summons summon = new Summons(new SummonsInfo{ m_KindID = summoninfo.ID});
				SummonIcon.SummonIconSet(summon, 0, true);
			} else
				SummonIcon.SummonIconSet(null, 0, false);
			BossNameT.text = monInfo.m_MonName;
			// Table text stores line breaks as a literal backslash-n, which is turned into real
			// newlines here.
			BossInfoT.text = monInfo.m_MonDescLNG.Replace("\\n", "\n");
			// For example, a cost of 5 shows "X5".
			NeedTokenT.text = "X" + ActLockupProto.GetUseMana((short)idx, InWorld.SingleActLv);
		}
		m_nActID = idx;
		NGUITools.SetActive(gameObject, true);	
		// Friend rows are rebuilt on every opening, before the tweens play forward.
		FriendListSet();	
		TweenPlay();
	}
	void TweenBegin()
	{
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();		
		// Rewinding here makes the next TweenPlay animate from the start again.
		for (byte i = 0; i < m_tweener.Length; i++)	 m_tweener[i].ResetToBeginning();
	}
	void TweenPlay()
	{
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();					
		for (byte i = 0; i < m_tweener.Length; i++)	 m_tweener[i].PlayForward();
	}
	
	public void FriendListSet() 
	{
		// Returning early builds no rows and leaves the friend list's play-with value untouched.
		if (ZenriMexMgr.ModeID == ClientMode.None) return;	// 시나리오 모드
		User user = ZenriMexMgr.MyUser;
		FriendList flist = user.friendlist;			
		// The rebuilt items show no pick, so a friend picked on an earlier opening is dropped.
		m_nSelectFID = -1;
		// Passing 0 clears the play-with friend to match the cleared selection.
		flist.SetPlayWithFriend(0);
		ulong[] players = new ulong[flist.NowFriends.Count];
		// Row order follows the order of NowFriends.Keys.
		flist.NowFriends.Keys.CopyTo(players, 0);
		// Every pooled row is hidden first; the loop below turns on only the rows it fills.
		CreateItem(players.Length);		
		for (byte num = 0; num < players.Length && num < byte.MaxValue; num++)
		{
			Friend _friend = flist.GetFriend(players[num]);
			m_FItem[num].SetFriendItem(num, _friend);
			m_FItem[num].clickFunc = OnSelectFreindItem;
			NGUITools.SetActive(m_FItem[num].gameObject, true);		
		}
		// Reposition lays out the active rows, and ResetPosition moves the scroll back to its
		// start.
		Grid.Reposition();
		Scroll.ResetPosition();
	}
	
	public delegate void VoidFunc();
	public VoidFunc cancelFunc;
	
	/// <summary>
	/// Receives the row's pool index and ignores -1.
	/// </summary>
	void OnSelectFreindItem(int idx) 
	{
		if (idx == -1) return;
		User user = ZenriMexMgr.MyUser;
		// Hides the previous mark first, so at most one row shows Select.
		if (m_nSelectFID > -1)
			NGUITools.SetActive(m_FItem[m_nSelectFID].Select.gameObject, false);		
		// Tapping the marked row again unmarks it and clears the play-with friend.
		if (m_nSelectFID == idx) 
		{
			NGUITools.SetActive(m_FItem[m_nSelectFID].Select.gameObject, false);
			m_nSelectFID = -1;
			user.friendlist.SetPlayWithFriend(0);
			return;
		}
			
		m_nSelectFID = idx;
		// The mark is shown only when the friend list accepts this row's OID.
		if (!user.friendlist.SetPlayWithFriend(m_FItem[m_nSelectFID].OID))
			return;
		NGUITools.SetActive(m_FItem[m_nSelectFID].Select.gameObject, true);		
	}
	
	/// <summary>
	/// Grows the pool with copies of the FItem prefab under Grid until it holds count rows, and
	/// leaves them inactive; for example, with 3 rows and count 5, two rows are added and all five
	/// are hidden.
	/// </summary>
	void CreateItem(int count) 
	{
		for (int i = 0; i < count; i++)
		{
			if (m_FItem.Count <= i) {
				InWorldSingleFItem createI = NGUITools.AddChild(Grid.gameObject, FItem).GetComponent<InWorldSingleFItem>();
				m_FItem.Add(createI);
			}
			NGUITools.SetActive(m_FItem[i].gameObject, false);
		}
		
		if (m_FItem.Count >= count)
		{
			// For example, with 5 rows and count 2, rows 2 to 4 are hidden.
			for (int i = count; i < m_FItem.Count; i++) 
			{
				NGUITools.SetActive(m_FItem[i].gameObject, false);
			}
		}
	}
	
	/// <summary>
	/// The cost check uses the act from the last SetSingleAct; for example, a cost of 10 against 7
	/// current mana shows a close-only popup and stops there.
	/// </summary>
	public void OkFunc() 
	{
		// 액트의 인원 선택 후 소환
		if (ActLockupProto.GetUseMana((short)m_nActID, InWorld.SingleActLv)
		    > ZenriMexMgr.MyUser.mana.CurMana) {
			
				CommonPopUp.PopupSet set;
				set = new CommonPopUp.PopupSet();
				set.NullSet();
				set.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE","UI_ST");
				set.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL","UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_MANA","UI_ST"));
				return;
			}
		
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);				
		GlobalData.Instance.m_NowTownNo = 0;					
		// The play-with OID is whatever the friend rows last set, or 0 when none is marked.
		ArdorServerCaller.Instance.C2S_CreateGame((short)m_nActID, eGameOpenType.ScenarioGame, 
            InWorld.SingleActLv, ZenriMexMgr.MyUser.friendlist.playWithFriendOID, 0);
	}
	
	public void ExitFunc()
	{
		// The callback runs before the tweens rewind and the panel hides.
		if (cancelFunc != null) cancelFunc();
		TweenBegin();		
		NGUITools.SetActive(gameObject, false);		
	}
}
