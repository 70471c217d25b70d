using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

// 강화 완료 보고, 유닛 강화 매니저
public class InSumMgrReinforceOver : MonoBehaviour 
{
	#region override Field
	// 대상 강화 유닛의 부모 매니저 UI
	[HideInInspector]
	public TownInven m_Inven;
	// 사이클 UI 값 설정 스크립트
	public InDetailSummonCycle m_Cycle;
	// 스크롤 UI
	public UIScrollView OverScroll;
	// 그리드 UI
	public UIGrid OverGrid;
	// 상단 강화 버튼 텍스트
	public UILabel OverBtnTxt;
	// 상단 강화 소모 골드
	public UILabel OverValueTxt;
	// 강화 대상 아이콘
	public TownInvenSummonIcon TargetIcon;
	// 강화 연출 컨트롤 스크립트
	public InSummonOverAnimKey OverAnim;

	InDetailSummon m_DetailSummon;
	UIPanel m_Panel;
	#endregion

	// 정보 유지를 위해 재호출할 대상 OID
	private ulong m_uOID;

	#region override Struct Definition
	// 강화 재료 유닛 적재
	struct OverReinforceItem
	{
		// 재료 유닛의 상위 UI
		public GameObject Parent;
		// 재료 유닛 아이콘 스크립트
		public TownInvenSummonIcon ItemIcon;
		// 센터 이동 스크립트
		public UICenterOnChild CenterClick;

		public OverReinforceItem(int id = 0)
		{
			Parent = null;
			ItemIcon = null;
			CenterClick = null;
		}
	};
	#endregion

	#region override Field
	// 강화 재료 아이템 목록
	private List<OverReinforceItem> m_OverSummons = new List<OverReinforceItem>();
	// 선택한 유닛 ID
	private int m_nSelectID = -1;

	// 하단 정보 초기화
	TownInven.BottomInfoSet m_Infoset = 
		new TownInven.BottomInfoSet(string.Empty, string.Empty, true, true, null, null);
	// 팝업 설정
	CommonPopUp.PopupSet m_popUpSet = new CommonPopUp.PopupSet();
	// 스트링 빌더
	StringBuilder m_txt = new StringBuilder();
	#endregion

	void SetSummonCycle(ZenriMex.Summons summon)
	{
		m_Cycle.Init();

		// Each 15 reinforce points fill one circle, with integer division dropping the remainder,
		// e.g. 47 points gives 3 circles.
		int CurCount = summon.ReinforcePoint / 15;
		int TotCount = summon.fullReinforce;

		m_Cycle.SetDecoAnim(CurCount, TotCount, false);

		// 강화 한계치만큼 강화 포인트가 도달한 상황
		if (summon.isFullReinforce) m_Cycle.SetOnAnim(CurCount, true, true);
		else m_Cycle.SetOnAnim(CurCount, true);

		// 강화 원 애니메이션 갯수를 10개보다 많게 설정된 경우
		if (TotCount > 10)
		{
			// 강화 수치가 10개보다 낮으면 10개만 전시
			if (CurCount < 10) m_Cycle.SetCloseAnim(10, false);
			else m_Cycle.SetCloseAnim(TotCount, false);
		} // 10개만큼 표현
		else m_Cycle.SetCloseAnim(TotCount, false);

		// 유닛 등급 설정
		m_Cycle.SetRankAnim(summon.Rank, false);
		// 유닛 성급 설정
		m_Cycle.SetStarAnim(summon.Rank, false);
	}

	// 강화 대상 아이템 갯수 기준으로 아이템 생성
	void CreateItem(int count)
	{
		// 필요한 갯수 만큼 아이콘 생성
		for (int i=0 ; i < count ; ++i)
		{
			// 부족한 만큼 아이템 생성
			if (m_OverSummons.Count <= i)
			{
				// Icons are pooled and never destroyed; an index keeps the same GameObject across
				// rebuilds, and surplus entries are only deactivated.
				OverReinforceItem Item = new OverReinforceItem();
				// 생성
				Item.Parent = NGUITools.AddChild(OverGrid.gameObject, TargetIcon.gameObject);
				Item.ItemIcon = Item.Parent.GetComponent<TownInvenSummonIcon>();
				// 아이콘 상호작용 기능은 비활성화
				Item.ItemIcon.GetComponent<UIDragScrollView>().enabled = false;
				// 아이콘 클릭 함수 대입
				Item.ItemIcon.clickFunc = new TownInven.VoidClickFunc(OnItemIconClick);
				// 아이콘 센터 클릭 기능 추가
				Item.CenterClick = Item.Parent.AddComponent<UICenterOnChild>();
				// 추가
				m_OverSummons.Add(Item);
			}

			// 자체는 꺼둠
			OverReinforceItem ModeItem = m_OverSummons[i];
			// Every slot up to count starts hidden; callers switch on only the ones they fill.
			NGUITools.SetActive(ModeItem.Parent, false);
		}

		// 갯수보다 많은 것들은 다 꺼줌
		if (m_OverSummons.Count > count)
		{
			for (int i=count ; i < m_OverSummons.Count ; ++i)
			{
				// 각 아이템의 리소스 릴리즈 시키지 않고 활성화 여부만 관리
				NGUITools.SetActive(m_OverSummons[i].Parent, false);
			}
		}
	}

	void OnItemIconClick(int id)
	{
		// The panel is fetched lazily on the first click, since OverScroll may not have its panel
		// before the screen is shown.
		if (m_Panel == null)
		{
			m_Panel = OverScroll.panel;
		}

		// 기존 선택 표시 비활성화
		if (m_nSelectID > -1)
		{
			OverReinforceItem OldItem = m_OverSummons[m_nSelectID];
			NGUITools.SetActive(OldItem.ItemIcon.select.gameObject, false);
		}

		// 대상 선택 갱신
		m_nSelectID = id;

		// 현재 선택 표시 활성화
		OverReinforceItem Item = m_OverSummons[m_nSelectID];
		NGUITools.SetActive(Item.ItemIcon.select.gameObject, true);

		OverReinforceItem Item2 = m_OverSummons[m_nSelectID];
		Item2.CenterClick.CenterOn (m_OverSummons [m_nSelectID].Parent.transform);

		ZenriMex.Summons iconSum  = m_OverSummons[id].ItemIcon.summon;
		ZenriMex.User iconUser  = ZenriMex.ZenriMexMgr.MyUser;

		byte isEnable = 0;
		byte nEnable = 0;
		int  needGold= 0;

		// The target and the chosen material are both checked; the return code drives both the
		// cost label here and the error text key in NoticeOverReinforce.
		isEnable = iconUser.IsEnableMaxReinforceSummons(TargetIcon.summon.OID
		                                                , iconSum.OID
		                                                , out nEnable
		                                                , out needGold);
		
		// Only results 0 and 7 show a gold figure; any other refusal shows 0. The figure is
		// wrapped in the NGUI colour tag [FF0000]...[-] when the player's gold is below needGold,
		// e.g. 12,500 needed with 9,000 held prints in red.
		if (isEnable == 0
		    || isEnable == 7)
		{
			m_txt.Length = 0;
			if (iconUser.Gold < needGold)
			{
				m_txt.AppendFormat("[FF0000]{0}[-]"
				                       ,string.Format("{0:n0}", needGold));
			} else
			{
				m_txt.AppendFormat("{0}"
				                   ,string.Format("{0:n0}", needGold));
			}
			OverValueTxt.text = m_txt.ToString();
		} else
		{
			OverValueTxt.text = "0";
		}
	}

	bool SetOverReinforceItems(ZenriMex.Summons summon)
	{
		// 인벤 내의 모든 유닛 중 소모 가능한 유닛으로 아이콘에 갱신
		ZenriMex.User use = ZenriMex.ZenriMexMgr.MyUser;
		// 초기 추출
		ZenriMex.Summons[] invenList
			= new ZenriMex.Summons[use.SummonInven.InvenCnt];
		use.SummonInven.summonsList.CopyTo(invenList, 0);
		// 기존 아이템은 다꺼줌
		CreateItem(m_OverSummons.Count);

		// 같은 종류의 다른 유닛만 추출
		ZenriMex.Summons[] overList = Array.FindAll(invenList
		                                , delegate(ZenriMex.Summons x)
		                                { return x != null
		                                  && x.KindID == summon.KindID
		                                  && x.OID != summon.OID; });

		// Array.FindAll returns an empty array rather than null when nothing matches, so the
		// length check decides; false leaves every pooled icon hidden and skips the auto-select
		// coroutine.
		if (overList != null
			&& overList.Length > 0)
		{
			// 대항 유닛 갯수 확보
			CreateItem(overList.Length);

			// The loop counter is a byte, so with more than 255 duplicates it wraps to 0 and never
			// exits; the index is also passed to the icon and comes back through clickFunc as the
			// selection id.
			for (byte i = 0; i < overList.Length; ++i)
			{
				// 자체는 활성화
				OverReinforceItem item = m_OverSummons[i];
				NGUITools.SetActive(item.Parent, true);
				// 추출된 OID 유닛을 초기화
				m_OverSummons[i].ItemIcon.SummonIconSet(overList[i], i, false);
			}
			return true;
		} else
		{
			// 없는 경우
			return false;
		}
	}

	// 소모 강화 갱신 팝업 하부 수치 갱신
	void ReSetOverReinforce(ulong oid)
	{
		// The oid argument is ignored; the popup's callback always reopens the unit stored in
		// m_uOID by SetResultView, and nothing happens while that is still 0.
		if (m_uOID <= 0) return;

		SetOverReinforce(m_uOID);
	}

	void CallByOverReinforce()
	{
		// The loading overlay stays up until the server reply handler takes it down; the request
		// sends the target and the selected material's OIDs.
		NGUITools.SetActive (UIStateMachine.StaticUIMachine.Loading.gameObject, true);
		// 강화 호출
		ZenriMex.ArdorServerCaller.Instance.C2S_MaxReinforceSummons(
			TargetIcon.summon.OID, m_OverSummons[m_nSelectID].ItemIcon.summon.OID);
	}

	#region public Methods
	// 강화 유닛의 팝업 호출로 결과창에서 호출 - ZenriMexMgr.cs
	public void SetResultView(ZenriMex.Summons summon)
	{
		if (m_DetailSummon == null)
		{
			m_DetailSummon = UIStateMachine.StaticUIMachine.TownUI.m_DetailSum;
		}

		if (m_Inven == null)
		{
			m_Inven = UIStateMachine.StaticUIMachine.TownUI.CommonInven;
		}

		ZenriMex.User me = ZenriMex.ZenriMexMgr.MyUser;
		byte errorCode = 0;
		int needGold = 0;

		int rectCount = m_Inven.InvenSummon.NowSummons.FindAll(delegate (ZenriMex.Summons x) {
			return x.KindID == summon.KindID && x.OID != summon.OID;
		}).Count;

		// Passing 0 as the material checks only whether the target itself can still be powered up.
		if (me.IsEnableMaxReinforceSummons(
			summon.OID, 0, out errorCode, out needGold)
			        == 0)
		{
			// A List count is never negative, so this branch is always taken whenever the check
			// above returned 0.
			if (rectCount >= 0)
			{
				m_uOID = summon.OID;
				UIStateMachine.ShowPopup("InDetailSummon"
				                         , UIStateMachine.StaticUIMachine.rootEvent.transform
				                         , (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_ReOverRein
				                         , summon
				                         , new System.Action<ulong>(ReSetOverReinforce)
				                         , needGold);
			} else
			{
				// 재료 유닛이 없는 경우는 상세 팝업 출력
				UIStateMachine.ShowPopup("InDetailSummon"
				                         , UIStateMachine.StaticUIMachine.rootEvent.transform
				                         , (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal
				                         , summon);
			}
		} else
		{
			// 강화를 할 수 없는 단일 유닛인 경우는 상세 팝업 유닛 강화 완료 연출로 진입
			UIStateMachine.ShowPopup("InDetailSummon"
			                         , UIStateMachine.StaticUIMachine.rootEvent.transform
			                         , (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal
			                         , summon);
		}

		// The lower panel is opened for the same unit whichever popup was chosen above.
		SetOverReinforce(summon.OID);
	}

	// 강화 하부 Open함수
	public void SetOverReinforce(ulong OID)
	{
		// With no client mode there is no user data to read, so the screen stays closed.
		if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None) 
			return;

		NGUITools.SetActive(this.gameObject, true);

		// 내정보 백업
		ZenriMex.User me = ZenriMex.ZenriMexMgr.MyUser;

		// 대상 OID를 찾은 유닛 데이터
		ZenriMex.Summons targetSum = me.SummonInven.FindSummons(OID);

		// 트랜스폼 대상 등급 및 성급 설정
		SetSummonCycle(targetSum);

		// 아이콘 설정
        TargetIcon.SummonIconSet(targetSum);

		// 상단 및 하단 텍스트 교체
		OverBtnTxt.text = LocalizeArdor.GetUIString("OVER_BUILDUP", "UI_ST").Replace("\\n", " ");
		OverValueTxt.text = "0";
		// Selection is reset before the list is rebuilt, because the old index may point past the
		// new duplicate count or at a different unit.
		m_nSelectID = -1;

		if (SetOverReinforceItems(targetSum))
		{
			// 대상이 있는 상황에서 대상 위치로 이동
			StopCoroutine("InitCenterOn");
			StartCoroutine("InitCenterOn");
		}

		// 닫기 명령 추가
		UIStateMachine.StaticUIMachine.AddPath(this.gameObject, CloseFunc);
	}

	// 몇 프레임 대기 후 첫 아이템 선택
	IEnumerator InitCenterOn()
	{
		// 실행에서 이동까지 몇몇 프레임을 잡아먹음 안전하게 접근
		yield return null;
		yield return null;
		yield return null;
		// 강제 출력       
		m_OverSummons[0].ItemIcon.clickFunc(0);
	}
	#endregion

	// SummonAnim 스크립트의 이벤트 함수에서 처리
	public void SetAnimFunc()
	{
		// 애니매이션 아이콘 설정
		ZenriMex.Summons prevSummons = TargetIcon.summon;
		ZenriMex.Summons nextSummons;

		// This needs a current selection; it runs from the animation event after a confirmed
		// request, when m_nSelectID was set.
		OverReinforceItem item = m_OverSummons[m_nSelectID];
		nextSummons = item.ItemIcon.summon;

		OverAnim.SetAnimIcon(prevSummons, nextSummons);

		// 은닉
		m_OverSummons[m_nSelectID].ItemIcon.SummonIconSet(null);
	}

	// 강화 대상으로 하는 유닛의 꾹 누르기 이벤트로 결과발생
	public void NoticeOverReinforce()
	{
		m_popUpSet.NullSet();
		m_popUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMMGR_OVER_ERROR_T", "UI_ST");
		m_popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

		// With no material chosen the popup is prepared but never shown.
		if (m_nSelectID < 0)
		{
			return;
		} else
		{
			ZenriMex.User iconUser  = ZenriMex.ZenriMexMgr.MyUser;

			byte isEnable = 0;
			byte nEnable = 0;
			int  needGold= 0;

			isEnable = iconUser.IsEnableMaxReinforceSummons(TargetIcon.summon.OID
			                                                , m_OverSummons[m_nSelectID].ItemIcon.summon.OID
			                                                , out nEnable
			                                                , out needGold);
			
			if (isEnable > 0)
			{
				// 강화할 성급이 맞지 않는 경우 || 강화 최대치에 도달하여 강화불가한 경우 || 강화 재료로 소모될 유닛의 사용가능 레벨 초과인 경우
				m_txt.Remove(0, m_txt.Length);
				// The refusal code becomes part of the localisation key, e.g. code 3 reads
				// POPUP_SUMMGR_OVER_ERROR_3, so each new code needs a matching string.
				m_txt.AppendFormat("POPUP_SUMMGR_OVER_ERROR_{0}", isEnable);
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, string.Format("{0}", LocalizeArdor.GetUIString(m_txt.ToString(), "UI_ST").Replace("\\n", "\n")));
			} else
			{
				m_popUpSet.NullSet();
				m_popUpSet.TitleText = LocalizeArdor.GetUIString ("OVER_BUILDUP", "UI_ST").Replace("\\n", string.Empty);
				m_popUpSet.LeftText = LocalizeArdor.GetUIString ("BUTTON_NO", "UI_ST");
				m_popUpSet.RightText = LocalizeArdor.GetUIString ("BUTTON_YES", "UI_ST");
				m_popUpSet.RightFunc = CallByOverReinforce;
				
				// 장착 유닛은 우선 경고, 장착하고 있는 유닛에 대한 안내
				if (m_OverSummons[m_nSelectID].ItemIcon.summon.bEquiped)
				{
					m_txt.Remove(0, m_txt.Length);
					m_txt.AppendFormat("{0}\n{1}"
					                   , LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_10", "UI_ST")
					                   , LocalizeArdor.GetUIString("POPUP_SUMMGR_OVER_VALUE", "UI_ST"));
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, string.Format ("{0}", m_txt.ToString().Replace("\\n", "\n")));
				} else
				{
					// 소모량 팝업
					m_popUpSet.NullSet();
					m_popUpSet.TitleText = LocalizeArdor.GetUIString("OVER_BUILDUP", "UI_ST").Replace("\\n", string.Empty);
					m_popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
					m_popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
					m_popUpSet.RightFunc = CallByOverReinforce;
					
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(
						m_popUpSet, string.Format ("{0}"
						                           , LocalizeArdor.GetUIString("POPUP_SUMMGR_OVER_VALUE", "UI_ST").ToString().Replace("\\n", "\n")));
				}
			}
		}
	}

	// 반복 문구 함수화
	public void CloseFunc()
	{
		// The path entry added on open is removed before hiding, so the back handling no longer
		// calls CloseFunc for a closed screen.
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		NGUITools.SetActive(this.gameObject, false);
	}
}
