/*
 * Character screen with summon, equipment and stat tabs, and previous/next buttons that swipe
 * through the user's characters. ShowWindow copies the user's main character and inventories into
 * NHUIHelper's static fields, which the slots, tabs and refresh code then read. Swipes change only
 * NHUIHelper.curMainChar locally. On exit, OnExitChangeCharacterCR sends C2S_SelectCharacter only
 * if that character differs from the user's MainCharacter. ReflashState is registered with
 * NHGlobalEvent while the window is enabled.
 */
using UnityEngine;
using System.Collections;

public class NHWindow_Character : NHGUIWindow {
	
	#region -- inspector --
	
	/// <summary>
	/// Each value indexes uitoggles in _ChangeTab, so SUMMONS, EQUIPITEM and STAT map to toggles 0,
	/// 1 and 2; MAX equals 3 and DEFAULT is an alias of SUMMONS.
	/// </summary>
	public enum eTapType
	{	
		SUMMONS = 0,
		EQUIPITEM,
		STAT,
		MAX,
		DEFAULT = SUMMONS,
	}
	#endregion
	
	#region -- parameters --

	/// <summary>
	/// Set in OnEnable and cleared in OnDisable, so the static ChangeTab only works while a window
	/// is enabled.
	/// </summary>
	public static NHWindow_Character Instance = null;
	
	// 현재 설정된 탭타입
	private eTapType tapType = eTapType.SUMMONS;
	
	public UIToggle[] uitoggles = null; // 0 ~ 2 까지의 인덱스를 사용한다
	public UISprite[] uiSprToggleNewIndicate = null; // 소환수 토글 옆에 새로 달성한 탭인지 표시 0:소환수 1:장비 2: 능력치

	
	// Close 버튼
	public UIButton uiBtnClose = null;
	
	// 좌,우 캐릭터 변경
	public UIButton uiButtonPreviousCharacter = null;
	public UIPlayTween uiTweenPrev = null;
	public UIButton uiButtonNextCharacter = null;
	public UIPlayTween uiTweenNext = null;
	
	// 상세정보 버튼
	public UIButton uiButtonCharacterInfo = null;

	// 상세정보 on&off 하는 대상 오브젝트들
	[HideInInspector]
	public GameObject uiGoDatailSatat = null;
	
	// 캐릭터 스킬레벨
	public UILabel uiLabSkillLevel = null;
	public GameObject SkillIconAnchor;
	
	// 캐릭터 스킬 아이콘
	private IconPackage loadedSkillIcon = null;
	
	// 세트정보 버튼
	public UIButton uiButtonSetItemInfo = null;
	
	// 세트점 on&off 하는 대상
	public GameObject uiGoSetItemInfo = null;
	public UILabel uiLabSetItemInfo = null;
	
	// 소환수 인벤
	public NHWindow_Character_SummonInv summonInven;
	
	// 인벤토리 슬롯
	NHGUIEquipIconSlot[] m_uiEquipSlot;
	NHGUISummonSlot[] m_uiSummonSlot;
	
	private bool bIsExitProc = false;
	#endregion

	// Use this for initialization
	protected void Awake()
	{
		base.Awake();

		if(uiBtnClose != null) 
			EventDelegate.Set( uiBtnClose.onClick, 
				() => { OnExitChangeCharacter(); });

		if(uiButtonPreviousCharacter != null)
			EventDelegate.Set( uiButtonPreviousCharacter.onClick,
				() => { OnNextCharacterButtonClick(-1); });
		
		if(uiButtonNextCharacter != null) 
			EventDelegate.Set( uiButtonNextCharacter.onClick,
				() => { OnNextCharacterButtonClick(1); });

		if(uiButtonCharacterInfo != null) 
			EventDelegate.Set(uiButtonCharacterInfo.onClick, 
				()=> {
					if(!NHGUIPopup<NHPopup_CharacterDetailInfo>.isVisible)
						NHGUIPopup<NHPopup_CharacterDetailInfo>.Show(NHUIHelper.curMainChar);
				});

		// onPress receives the pressed state, so the set info panel is shown while the button is
		// held and hidden on release.
		if(uiButtonSetItemInfo != null)
			UIEventListener.Get(uiButtonSetItemInfo.gameObject).onPress = (obj, param) => { NGUITools.SetActive(uiGoSetItemInfo, param); };
		
		// Includes inactive children, and fills each array only once; every slot is switched to
		// Character mode.
		if(m_uiEquipSlot == null)
			m_uiEquipSlot = this.gameObject.GetComponentsInChildren<NHGUIEquipIconSlot>(true);
		for(int i=0;i<m_uiEquipSlot.Length;i++)
		{
			m_uiEquipSlot[i].SetMode(NHGUIEquipIconSlot.eType.Character);
		}
		
		if(m_uiSummonSlot == null)
			m_uiSummonSlot = this.gameObject.GetComponentsInChildren<NHGUISummonSlot>(true);
		for(int i=0;i<m_uiSummonSlot.Length;i++)
		{
			m_uiSummonSlot[i].SetMode(NHGUISummonSlot.eType.Character);
		}

		if(uitoggles != null)
		{
			// _ChangeTabWindow 의 OnChange 보다 먼저 등록해 주어야 한다
			for(int i = 0, count = uitoggles.Length; i < count; ++i)
			{
				// Add appends this handler instead of replacing existing ones, so every tab change
				// also closes additive windows.
				EventDelegate.Add(uitoggles[i].onChange, 
					() =>
					{
						if(NHMonoSingleton<NHGUIManager>.Instance == null)
							return;
						
						// 다른 팝업이 떠있는 상황이라면 사라지게 한다
						NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
					});
			}
		}

		// Unlike the other NHGUIManager uses here, this runs without a null check on Instance.
		NHMonoSingleton<NHGUIManager>.Instance.Preload( NHGUIPopup<NHPopup_SummonDetailSelect>.PopupName );
		NHMonoSingleton<NHGUIManager>.Instance.Preload( NHGUIPopup<NHPopup_SummonDetailCurrent>.PopupName );
		NHMonoSingleton<NHGUIManager>.Instance.Preload( NHGUIPopup<NHPopup_EquipItemDetailSelect>.PopupName );
		NHMonoSingleton<NHGUIManager>.Instance.Preload( NHGUIPopup<NHPopup_EquipItemDetailCurrent>.PopupName );
		NHMonoSingleton<NHGUIManager>.Instance.Preload( NHGUIPopup<NHPopup_EquipSetItemDetailSelect>.PopupName );
		NHMonoSingleton<NHGUIManager>.Instance.Preload( NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>.PopupName );
	

		// Tip 들 Load
		TextLoader.LoadText(Files.SkillActiveTypeDefine);
		TextLoader.LoadText(Files.SkillElementDefine);
		TextLoader.LoadText(Files.SkillBuffTypeDefine);
		TextLoader.LoadText(Files.SkillBuffIndexDefine);
		TextLoader.LoadText(Files.SkillOptionTypeDefine);
	}

	// Use this for initialization
	void Start () 
	{}

	
	void OnEnable()
	{
		Instance = this;
		// Removed again in OnDisable, so only an enabled window receives NHGlobalEvent callbacks.
		NHGlobalEvent.Add(ReflashState);
	}
	
	void OnDisable()
	{
		Instance = null;
		NHGlobalEvent.Remove(ReflashState);
	}

	public override void OnFrontTop(bool forward)
	{
		base.OnFrontTop(forward);

		NHTownUI_Global.SetGlobalUIState (NHTownUI_Global.eType.Character);

		ZenriMex.Character character = NHUIHelper.curMainChar;
		// With no current main character the slots are not refreshed and no dirty flag is set.
		if(character == null) return;

		for(int i=0;i<m_uiEquipSlot.Length;i++)
		{
			m_uiEquipSlot[i].ReflashState(character);
		}
		for(int i=0;i<m_uiSummonSlot.Length;i++)
		{
			m_uiSummonSlot[i].ReflashState(character);
		}

		// Flags NHGlobalEvent as dirty; NHUIHelperUpdater calls NHGlobalEvent.UpdateDirty in every
		// LateUpdate.
		NHGlobalEvent.SetDirty(false);
	}

	/// <summary>
	/// StartCoroutine with a name and one argument starts the IEnumerator overload below, with the
	/// summons tab as its starting tab.
	/// </summary>
	private void ShowWindow()
	{
		// 윈도우를 연결 시켜 준다
		StartCoroutine( "ShowWindow", eTapType.SUMMONS);
	}
	
	/// <summary>
	/// Resets the exit guard, then clears the current and chosen item and summon. It selects the
	/// tab before waiting frame by frame for NHCharacterRT to initialize, and only shows the
	/// character model after the fade-in completes.
	/// </summary>
	private IEnumerator ShowWindow(eTapType _eTabType)
	{
		bIsExitProc = false;
		
		// 유저 정보를 읽어옴
		var user = global::ZenriMex.ArdorServer.MyUser;
		NHUIHelper.curMainChar = user.MainCharacter;
		NHUIHelper.curSummonInven = user.SummonInven;
		NHUIHelper.curItemInven = user.ItemInven;
		NHUIHelper.currentItem = null;
		NHUIHelper.choiceItem = null;
		NHUIHelper.currentSummon = null;
		NHUIHelper.choiceSummon = null;
		
		// 탭 초기값 설정
		_ChangeTab(_eTabType);

		// 리소스 다 불러오면 다음으로
		while(!NHMonoSingleton<NHCharacterRT>.isInitialized) { yield return null; }
		
		NHGlobalEvent.SetDirty(false);
		
		// 이벤트 체크 이벤트
		NHEventManager.Instance.CheckEvent( DataEvent.eTrigger.EnterCharacter );
		
		yield return NHLevelTransaction.FadeIn();

		NHMonoSingleton<NHCharacterRT>.Instance.Show(NHUIHelper.curMainChar.KindID);
		
		yield break;
	}

	/// <summary>
	/// Does nothing until the window has been shown; it collapses the detail and set info views
	/// before rebuilding the icon, level and slots.
	/// </summary>
	private void ReflashState(bool _onlyBody)
	{
		// 윈도우 화면이 아니라면 뛰쳐나간다
		if(isAfterShow == false) return;
		if(uiGoDatailSatat != null)
		{
			NGUITools.SetActive(uiGoDatailSatat, false);
		}
		if(uiGoSetItemInfo != null)
		{
			NGUITools.SetActive(uiGoSetItemInfo, false);
		}
		if(uiLabSetItemInfo != null)
		{
			uiLabSetItemInfo.text = string.Empty;
		}
		if(uiButtonSetItemInfo != null)
		{
			NGUITools.SetActive(uiButtonSetItemInfo.gameObject, false);
		}

		// 스킬 아이콘 설정
		if (null == loadedSkillIcon)
		{
			// The skill icon package is attached only once and then reused, with only its icon ID
			// changed on each refresh.
			loadedSkillIcon = NHCommonUtils.AttachIconPackage(SkillIconAnchor, "skill");
		}
		loadedSkillIcon.SetIcon(IconPackage.eIconType.CharacterSkill_Circle, (int)NHUIHelper.curMainChar.KindID);
		// 스킬 레벨 설정
		uiLabSkillLevel.text = "Lv." + NHUIHelper.curMainChar.Level;
		
		ZenriMex.Character character = NHUIHelper.curMainChar;
		
		for(int i=0;i<m_uiEquipSlot.Length;i++)
		{
			m_uiEquipSlot[i].ReflashState(character);
		}
		
		for(int i=0;i<m_uiSummonSlot.Length;i++)
		{
			m_uiSummonSlot[i].ReflashState(character);
		}

		// Reads curMainChar again, so a character chosen by a swipe is the one displayed.
		NHMonoSingleton<NHCharacterRT>.Instance.Show(character.KindID);
	}

	
	public static void ChangeTab(eTapType _eTabType)
	{
		if(null == Instance) return;		
		Instance._ChangeTab(_eTabType);
	}
	
	/// <summary>
	/// Setting a toggle's value fires its onChange handlers, including the additive-window hiding
	/// registered in Awake.
	/// </summary>
	public void _ChangeTab(eTapType _eTabType)
	{
		// 현재 탭 저장	
		tapType = _eTabType;
		
		// 타입에 맞는 토글 활성화
		uitoggles[(int)_eTabType].value = true;
	}

	
	/// <summary>
	/// A direction of 1 swipes right and -1 swipes left; any other value does nothing. In both
	/// cases the character changes only when the swipe callback reports true.
	/// </summary>
	private void OnNextCharacterButtonClick(int _dir)
	{
		if (_dir == 1) {
			
			// PC 트렌스폼 Left 씬 돌리기
			NHMonoSingleton<NHCharacterRT>.Instance.SwipeRight(
				(rtn) => {
					if(rtn == true) {
						ZenriMex.eCharacterKind newKindID = NHUIHelper.curMainChar.GetNextCharacterType(_dir);	
						// Changes only the locally browsed character; the server is told on exit.
						NHUIHelper.curMainChar = ZenriMex.ArdorServer.MyUser.FindCharacter( newKindID );
						
						uiTweenNext.Play (true);
						
						NHGlobalEvent.SetDirty(false);
					}
				}
			);
		} else if (_dir == -1) {

			// PC 트렌스폼 Right 씬 돌리기
			NHMonoSingleton<NHCharacterRT>.Instance.SwipeLeft(
				(rtn) => {
					if(rtn == true) {
						ZenriMex.eCharacterKind newKindID = NHUIHelper.curMainChar.GetNextCharacterType(_dir);	
						NHUIHelper.curMainChar = ZenriMex.ArdorServer.MyUser.FindCharacter( newKindID );
						
						uiTweenPrev.Play (true);
						NHGlobalEvent.SetDirty(false);
					}
				}
			);
		}
	}

	private void OnExitChangeCharacter()
	{
		// Guards against starting the exit coroutine twice from repeated close or back presses;
		// OnBack, ShowWindow and a failed request clear it.
		if(bIsExitProc == true) return;
		bIsExitProc = true;
		
		StartCoroutine( "OnExitChangeCharacterCR" );
	}
	
	
	public override bool OnPressAndroidBackKey()
	{
		OnExitChangeCharacter();
		// Returns true after starting the same exit path as the close button.
		return true;
	}
	
	
	public override void OnBack()
	{
		base.OnBack();
		bIsExitProc = false;
	}


	private IEnumerator OnExitChangeCharacterCR()
	{
		// 캐릭터 변경사항이 있었다면 서버에 알린다
		
		var user = ZenriMex.ArdorServer.MyUser;
		var character = user.MainCharacter;
		
		// 종료 체크
		if(character.KindID != NHUIHelper.curMainChar.KindID)
		{
			yield return NHNet.Request("C2S_SelectCharacter", NHUIHelper.curMainChar.OID)
			.OnReceived((SRFCID, parameters) => {
				// Waiting stops on either the select reply or an error code, and continues for any
				// other packet ID.
				switch (SRFCID) {
				case global::ZenriMex.S2CMethodPacketID._S2C_SelectCharacter:
					NHSingleton<NHPCDesertIsland>.Instance.RemoveMyPC();
					
					if(NHMonoSingleton<NHGUIManager>.Instance != null)
						NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
					OnBack();
					// This path and the unchanged path flag NHGlobalEvent with true, while the
					// in-window refreshes use false.
					NHGlobalEvent.SetDirty(true);
					return NHNet.eWait.Stop;

				case ZenriMex.S2CMethodPacketID._S2C_ErrCode:
					return NHNet.eWait.Stop;
				}
				return NHNet.eWait.Continue;
			});
			// An error reply or no reply leaves the window open, so the exit may be tried again.
			bIsExitProc = false;
			yield break;
		}

		
		if(NHMonoSingleton<NHGUIManager>.Instance != null)
			NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
		OnBack();
		NHGlobalEvent.SetDirty(true);
	}
	
	
}
