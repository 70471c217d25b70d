/*
 * Builds the end-of-dungeon result screen. On entering the state it reads the clear time, rank
 * change, tier, experience breakdown and reward lists, fills the labels and reward slots, then
 * starts the 3D character pose, the reward and experience animations and a coroutine that fills
 * the experience bar. Init lays out the static content and fills the reward slots before
 * GameClearBouns runs, because ClearCallFunc and ResultAnim read the reward count that
 * GoldAnResultSet sets. The buttons send the player back to town, retry the act or move on to the
 * next one after a resource check. A persisted previous-experience value drives the bar animation
 * and is cleared once the animation finishes.
 */
using UnityEngine;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;

public class Container_PVEResult : UIStateActor
{
	public UILabel					GuildText;                  // 길드
	public UILabel					InfoText;                   // 플레이어 정보
	public UILabel					ExpText;                    // 퍼센테이지
	public UISlider 				ExpSlider;					// 레벨업 프로그래스바        
	public UILabel					LabelRank;                  // 순위
	public UILabel					LabelRankInfo;              // 순위 상승/하락
	public UILabel					LabelTime;                  // 클리어 타임
    public UILabel					LabelTitle;                 // 클리어 or 실패
    public GameObject				ParticlePos1;
    public GameObject				ButtonNextPve;

    public Animation				ExpAnim;
    public UILabel					ExpHunter;
    public UILabel					ExpPresist;
    public UILabel					ExpEvent;
    public UILabel					ExpPosion;
	public UILabel					ExpTotal;
	public UIPanel					m_ExpPanel;
	public UISprite					m_SpriteMyGrade;            //내 티어 이미지
	public UISprite[]				m_ClearLabelBG;
	public UILabel					m_Exp;						// 이번에 얻은 경험치 총량.

	public ClearItem[]				RewardItem;
    public AnimationClip[]			RewardClip;
    public Animation				RewardAnim;

	public GameObject				LvObject;
	InGameClearLvUp					m_LvUp;
	public GameObject				Lv_SlideTarget;
    public GameObject				Lv_SlideEffect;
    public GameObject				Lv_UpTarget;
    int[] 							sumExps;					// 획득 경혐치
	/// <summary>
	/// Number of non-None rewards laid out by GoldAnResultSet; ResultAnim uses it to pick the
	/// reward clip.
	/// </summary>
	int 							m_ResultCount = 0;
    /// <summary>
    /// Set in Init from the remaining time; it chooses the success or defeat music, the title text
    /// and the character's victory or idle pose.
    /// </summary>
    bool							m_bCleared = false;
    public Transform				TopLeftTrans;
    public Transform				BottomRightTrans;
    public GameObject				Particle_1;
    public GameObject				Particle_2;
    /// <summary>
    /// Set after the first EnterState, so later entries neither rebuild the screen nor restart the
    /// animations.
    /// </summary>
    bool							bResultShow = false;
	public GameObject				m_ExpEventSprite;           // 이벤트 레벨 아이콘
	public UIWidget[]				m_Widgets;

	/// <summary>
	/// One reward slot holding three alternative views; GoldAnResultSet hides all three and turns
	/// on at most one, chosen by reward type.
	/// </summary>
	[System.Serializable]
	public struct ClearItem
	{
		public TownInvenSummonIcon	SummonIcon;
		public TownInvenItemIcon	ItemIcon;
		public ETC_Icon				ETCIcon;
	};

	/// <summary>
	/// Generic view for rewards that are neither summons nor items; Parent toggles the whole view.
	/// </summary>
	[System.Serializable]
	public struct ETC_Icon
	{
		public GameObject			Parent;
		public UISprite				Icon;
		public UILabel				Info;
		public UISprite				InfoBG;
	}

	void Start()
    {
    }

	//키 옵션 없는 것은 자신이다 - 애니메이션 인덱스에서 관리 중
	public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        if(bResultShow == true)
            return;

		base.EnterState(key, arg1, arg2);

        GameUI gameUI = UIStateMachine.StaticUIMachine.GameUI;

        // Both arrays come from GameUI; AddExps needs at least five entries because Init reads
        // index 4.
        Init(gameUI.AddExp, gameUI.Exps);
        bResultShow = true;
	}

	public override void ExitState()
	{
		base.ExitState();
	}

	public override void UpdateState()
    {
    }

	public void GameClearBouns()
	{
    	m_Machine.fadeT = 0.5f; //0.5초 동안 페이드 아웃
		m_Machine.FadeIn(true);

		ClearCallFunc();
	}

	public void Init(int[] AddExps, int[] Exps )
	{
		if(ClientMode.None == ZenriMexMgr.ModeID)
		{
			return;
		}

        PveRankInfo rankInfo = GameMgr.Instance.m_PveMgr.GetPveRankInfo;

        // 네트워크로 클리어 시간이 넘어온다.
        // 이때 오는 값은 10을 곱한 값으로 넘어온다.
        // 남은 시간이 0 이하이면 클리어 실패로 처리한다.
        int lerftTime = Mathf.Max(0, (int)(PveMgr.TimeOverLimit * 10.0) - rankInfo.ClearTime);

        // Example: a limit of 180 seconds gives 1800 tenths, so a clear time of 1500 leaves 300
        // and counts as cleared, while a clear time of 1800 or more is clamped to 0 and counts as
        // failed.
        m_bCleared = lerftTime <= 0 ? false : true;

        // 클리어 사운드 
		if (m_bCleared)
		{
			BGMPlayer.instance.PlayBGM("BGM_success", false, 1, false);
		}
		else
		{
			BGMPlayer.instance.PlayBGM("BGM_defeat", false, 1, false);
		}
		
		// Each widget is anchored to the UI root so the layout follows the current screen.
		for ( byte i = 0; i < m_Widgets.Length; i++ )
		{
			m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
		}

        if(m_bCleared
			&& ZenriMexMgr.ModeID == ClientMode.None
			&& UIStateMachine.StaticUIMachine == null)
        {
        	GameObject.Instantiate(Particle_1, ParticlePos1.transform.position - Vector3.forward, Quaternion.identity);
        	GameObject.Instantiate(Particle_2, RewardAnim.transform.position - Vector3.forward, Quaternion.identity);
        	GameObject.Instantiate(Lv_SlideEffect.gameObject, Lv_SlideTarget.transform.position, Quaternion.identity);
        }

        LabelTitle.text = LocalizeArdor.GetUIString( m_bCleared == false ? "TITLE_PVE_FAIL" : "TITLE_PVE_CLEAR", "UI_ST" );

        User mySelf = ZenriMexMgr.MyUser;

        GuildText.text = string.Empty;

        StringBuilder stringBuilder = new StringBuilder();

		// 레벨
        stringBuilder.AppendFormat(LocalizeArdor.GetUIString("ENTER_MULTI_CONDITION", "UI_ST"), mySelf.Level);
        stringBuilder.AppendFormat(" ");
		// 닉네임
        stringBuilder.Append(mySelf.Name);

        InfoText.text = stringBuilder.ToString();

        // The one builder is emptied and reused for each label.
        stringBuilder.Remove(0, stringBuilder.Length);

        // 랭킹 숫자
        stringBuilder.AppendFormat(LocalizeArdor.GetUIString("UI_RANKING", "UI_ST"), rankInfo.CurrRanking);
        LabelRank.text = stringBuilder.ToString();

        stringBuilder.Remove(0, stringBuilder.Length);

		// 순위 상승, 하락 표기
        int differenceRank = Mathf.Abs(rankInfo.CurrRanking - rankInfo.PrevRanking);
		// A previous rank of 0 means there was no earlier rank, so it is shown as new. A smaller
		// number is a better rank, so going from 10 to 7 gives a red ▲3 and going from 7 to 10 a
		// blue ▼3; the bracketed colour tags are NGUI markup.
		if (rankInfo.PrevRanking == 0)
		{
			stringBuilder.AppendFormat(" [00ff00]{0}", LocalizeArdor.GetUIString("UI_RANK_NEW", "UI_ST"));
		}
		else if (rankInfo.CurrRanking == rankInfo.PrevRanking)
		{
			stringBuilder.Append(" [ffffff]ㅡ");
		}
		else if (rankInfo.CurrRanking < rankInfo.PrevRanking)
		{
			stringBuilder.AppendFormat(" [ff0000]▲{0}", differenceRank);
		}
		else
		{
			stringBuilder.AppendFormat(" [0000ff]▼{0}", differenceRank);
		}

        LabelRankInfo.text = stringBuilder.ToString();

		stringBuilder.Remove(0, stringBuilder.Length);
        
		// 클리어 타임 표기
		int msec = (lerftTime % 10) * 10;
        // lerftTime is in tenths of a second: 1234 gives msec 40, then 123 seconds, so minute 2
        // and second 3, shown as 2:03:40. The last field is hundredths built from the single
        // tenths digit.
        lerftTime /= 10;
        int minute = lerftTime / 60;
        int second = lerftTime % 60;
        stringBuilder.AppendFormat("{0}:{1:D2}:{2:D2}", minute, second, msec);
        LabelTime.text = stringBuilder.ToString();
        

        PVE pveInfo = ZenriMexMgr.MyUser.PVEInfo;

		// 티어 표기
        string tierName, itemName, infoString, key;
        float grade;
		// The total passed is at least the current rank, so the rank never exceeds the total; the
		// item name returned picks the tier sprite.
		CommFunc.RankNGUIData(rankInfo.CurrRanking, Mathf.Max(rankInfo.CurrRanking, pveInfo.TotalUser), false, out grade, out itemName, out tierName, out infoString, out key);
		m_SpriteMyGrade.atlas = UIDataMgr.Instance.GetRankAtlas();
		m_SpriteMyGrade.spriteName = itemName;

        float levelProgressMin = UserLevelProto.GetLevelExp(mySelf.Level);
        float levelProgressMax = UserLevelProto.GetLevelExp(mySelf.Level + 1);
        float expRatio = (mySelf.Exp - levelProgressMin) / (levelProgressMax - levelProgressMin);

        // The bar starts empty and LvUpCheck fills it later.
        ExpSlider.value = 0;

        sumExps = Exps;

        // Indexes 0, 1, 2 and 4 each have their own label, while both totals sum every entry, so
        // index 3 appears only in the totals.
        ExpHunter.text  = string.Format("{0:n0}", AddExps[0]);
        ExpPresist.text = string.Format("{0:n0}", AddExps[1]);
        ExpEvent.text   = string.Format("{0:n0}", AddExps[2]);
        ExpPosion.text  = string.Format("{0:n0}", AddExps[4]);
        ExpTotal.text   = string.Format("{0:n0}", AddExps.Sum());
		m_Exp.text 		= string.Format("{0:n0}", AddExps.Sum());

		// Index 2 is the event bonus; its icon shows only when that bonus is positive.
		if (AddExps[2] > 0)
		{
			NGUITools.SetActive(m_ExpEventSprite.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(m_ExpEventSprite.gameObject, false);
		}

        //Bonus Artifact
        byte[] rewardTypeArray =		UIStateMachine.StaticUIMachine.GameUI.RewardTypeList.ToArray();		// 타입
        int[] rewardValueArray =		UIStateMachine.StaticUIMachine.GameUI.RewardValueList.ToArray();		// 종류
		short[]	rewardCountArray =		UIStateMachine.StaticUIMachine.GameUI.RewardCountList.ToArray();		// 개수

        // Must run before GameClearBouns, because it sets m_ResultCount, which ResultAnim reads.
        GoldAnResultSet(rewardTypeArray, rewardValueArray, rewardCountArray);

        GameClearBouns();

		// Hides the next-act button once the act number reaches the number of PVE entries.
		if(ZenriMexMgr.ActNo >= PveGenProto.GetPveProtoListCount())
		{
			ButtonNextPve.SetActive(false);
		}
		
		for (int i = 0; i < m_ClearLabelBG.Length; i++)
		{
			m_ClearLabelBG[i].atlas = UIDataMgr.Instance.GetItemAtlas();
			m_ClearLabelBG[i].spriteName = "bg_itemListState";
		}

        // Outside PVP, hides the GameUI summary view and closes the condition detail panel if it
        // is open.
        if(ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
        {
            GameUI gameUI = UIStateMachine.StaticUIMachine.GameUI;

            if (gameUI != null && gameUI.SumVisual != null)
                NGUITools.SetActive(gameUI.SumVisual.gameObject, false);


            if (gameUI != null && gameUI.ConsitionInfo != null && gameUI.ConsitionInfo.DetailInfo.activeSelf == true)
                NGUITools.SetActive(gameUI.ConsitionInfo.DetailInfo, false);
        }
	}

	/// <summary>
	/// Fills the reward slots from the parallel arrays by index: slot i shows entry i, slots beyond
	/// the array length stay hidden, and entries beyond the slot count are ignored. Within the slot
	/// range, the value and count arrays must be at least as long as typeArray. m_ResultCount ends
	/// as the number of non-None entries that landed in a slot.
	/// </summary>
	void GoldAnResultSet(byte[] typeArray, int[] valueArray, short[] countArray)
	{
		m_ResultCount = 0;

		int gold = 0;
		for (byte i = 0; i < RewardItem.Length; i++)
		{
			TownInvenSummonIcon summonIcon =	RewardItem[i].SummonIcon;
			TownInvenItemIcon itemIcon =		RewardItem[i].ItemIcon;
			ETC_Icon etcIcon =					RewardItem[i].ETCIcon;

			NGUITools.SetActive(RewardItem[i].SummonIcon.gameObject, false);
			NGUITools.SetActive(RewardItem[i].ItemIcon.gameObject, false);
			NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, false);

			if (typeArray.Length > i)
			{
				int value =						valueArray[i];
				short count =					countArray[i];

				eRewardType type =				(eRewardType)typeArray[i];
				
				string str1 = string.Empty;
				string str2 = string.Empty;
				string str3 = string.Empty;
				UIAtlas atlas = new UIAtlas();
				eRewardType eetype =			type;
				int valueA =					value;
				string strCount =				string.Empty;

				// A None entry leaves its slot hidden and is not counted.
				if (eetype == eRewardType.None)
				{
					continue;
				}

				m_ResultCount++;

				// Gives the sprite name, atlas and count text used by the generic view; summons
				// and items ignore these and use their own icon setup.
				CommFunc.SummonItemEtcNGUIDataInfo(eetype, valueA, out str1, out str3, out str2, out atlas, out strCount);

				switch (type)
				{
					case eRewardType.Summons:
						{
							SummonsProtoInfo sInfo = SummonsProto.GetSummonsInfo(value);
							summonIcon.SummonIconProtoSet(sInfo, 0);
							NGUITools.SetActive(RewardItem[i].SummonIcon.gameObject, true);
						}
						break;
					case eRewardType.Item:
						{
							Item item = new ZenriMex.Item(new ItemInfo{ m_KindID = value });
							itemIcon.ItemIconSet(item, 0);
							NGUITools.SetActive(RewardItem[i].ItemIcon.gameObject, true);
						}
						break;
					default:
						{
							NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);
							etcIcon.Icon.atlas =	atlas;
							etcIcon.Icon.spriteName = str1;
							etcIcon.InfoBG.atlas =	UIDataMgr.Instance.GetItemAtlas();
							etcIcon.InfoBG.spriteName = "bg_itemListState";
							
							// Ticket rewards show the count text from the lookup; every other type
							// shows the raw count, for example x 5.
							if (eetype == eRewardType.SummonsTkt || eetype == eRewardType.ItemTkt )
							{
								etcIcon.Info.text = strCount;
							}
							else
							{
								etcIcon.Info.text = "x " + count;
							}

							if (type == eRewardType.Gold)
								gold += count;
						}
						break;
				}
			}
		}
	}

	/// <summary>
	/// Sets the town view to open on PVE, shows the loading screen and asks the server to leave
	/// reward mode.
	/// </summary>
	public void OnClickGoTown()
	{
        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.PVE;
        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);

		ArdorServerCaller.Instance.C2S_ExitRewardMode();
	}

	void PopupTicketWarning()
	{
		// NullSet resets the popup fields before only the close button and the title are set.
		CommonPopUp.PopupSet popupSet;
		popupSet = default(CommonPopUp.PopupSet);
		popupSet.NullSet();
		popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
		popupSet.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TICKET", "UI_ST"));
	}

	public void OnClickRestartDungeon()
	{
		User user = ZenriMexMgr.MyUser;

		// Retry goes ahead only if the resources to join the current act on Easy are available;
		// otherwise the ticket warning opens.
		if (user.mana.IsEnableJoinResource(eGameOpenType.PVE, ZenriMexMgr.ActNo, eGameDifficultyType.Easy))
		{
			UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
			ArdorServerCaller.Instance.C2S_ExitRewardMode(true);
		}
		else
		{
			PopupTicketWarning();
		}
	}

	public void OnClickGoToNextDungeon()
	{
		User user = ZenriMexMgr.MyUser;
		// Checks resources for the next act, the current one plus one, but sends the same exit
		// request with true as retry does.
		short nextAction = (short)(ZenriMexMgr.ActNo + 1);

		if (user.mana.IsEnableJoinResource(eGameOpenType.PVE, nextAction, eGameDifficultyType.Easy))
		{
			UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
			ArdorServerCaller.Instance.C2S_ExitRewardMode(true);
		}
		else
		{
			PopupTicketWarning();
		}
	}


	// 보상 연출 후 함수
	public void ClearCallFunc()
	{
		// Activates the screen, then replaces the shared 3D group with one showing the main
		// character holding the item in the first equip slot, or kind 0 when that slot is empty.
		NGUITools.SetActive(gameObject, true);

        // 3D캐릭터 보이기
        SummonsDeck deck =              ZenriMexMgr.MyUser.MainDeck;
		Character mainCharacter =		ZenriMexMgr.MyUser.MainCharacter;
		int equipItemKind =				0;
		if (mainCharacter.ItemEquipSlots[0] != null)
		{
			equipItemKind =				mainCharacter.ItemEquipSlots[0].KindID;
		}

		CommonUI3DGroup commonUI3DGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
		UIStateMachine.StaticUIMachine.m_UI3DGroup =
			SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(commonUI3DGroup, mainCharacter.KindID, TopLeftTrans, BottomRightTrans, 0.3f, equipItemKind);
		
		// 뎁스 올려줌.
		UIStateMachine.StaticUIMachine.m_UI3DGroup.GetComponentInChildren<Camera>().depth = GetComponent<UIWidget>().depth + 1;

        // The camera depth set above draws the 3D character one step over this widget; a clear
        // then loops the Vic clip and a failure loops the Idle clip.
        if(m_bCleared)		// 클리어할 경우
        {
			SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimClip( UIStateMachine.StaticUIMachine.m_UI3DGroup, "Vic", WrapMode.Loop );
        }
        else                // 실패할 경우
        {
			SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimClip( UIStateMachine.StaticUIMachine.m_UI3DGroup, "Idle", WrapMode.Loop );
        }

        ResultAnim();

		// Stopping by name first keeps only one LvUpCheck running if this method is called again.
		StopCoroutine("LvUpCheck");
		StartCoroutine("LvUpCheck");		
    }

    void ResultAnim()
    {
        // RewardClip is indexed by the reward count, so three rewards play clip index 2, and the
        // experience animation starts after that clip's length; with no rewards it starts at once.
        if(m_ResultCount > 0)
        {
            RewardAnim.PlayQueued(RewardClip[m_ResultCount - 1].name, QueueMode.PlayNow);
            Invoke("PlayExpAnim", RewardClip[m_ResultCount - 1].length);
        }
        else
        {
            PlayExpAnim();
        }
    }

    void PlayExpAnim()
    {
        ExpAnim.PlayQueued(ExpAnim.clip.name, QueueMode.PlayNow);
    }

    /// <summary>
    /// Sends the named message to every active GameObject found in the scene; objects without a
    /// matching method are passed over.
    /// </summary>
    void Broadcast(string funcName)
    {
        GameObject[] gos = FindObjectsOfType(typeof(GameObject)) as GameObject[];

        for (int i = 0, imax = gos.Length; i < imax; ++i)
        {
			gos[i].SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
    }

	public void OnDetailExpInfo()
	{
		DetailExpInfo(true);
	}

	public void OffDetailExpInfo()
	{
		DetailExpInfo(false);
	}

	/// <summary>
	/// Shows or hides the experience breakdown panel.
	/// </summary>
	void DetailExpInfo(bool bEnable)
	{
		NGUITools.SetActive(m_ExpPanel.gameObject, bEnable);
	}

	/// <summary>
	/// Turns total experience into the bar fill within its level: if a level starts at 100 and the
	/// next at 200, 150 gives 0.5, shown as 50.00%.
	/// </summary>
	void LevelProgressFunc(int _progess)
	{
		int level = UserLevelProto.CaclLevel(_progess);
		float levelProgressMin = UserLevelProto.GetLevelExp(level);
		float levelProgressMax = UserLevelProto.GetLevelExp(level + 1);
		float expRatio = (_progess - levelProgressMin) / (levelProgressMax - levelProgressMin);

		ExpSlider.value = expRatio;
		ExpText.text = string.Format("{0:n2}", expRatio * 100) + "%";
	}

	void LvUpPartucleFunc()
	{
		GameObject.Instantiate(Lv_SlideEffect.gameObject, Lv_SlideTarget.transform.position, Quaternion.identity);
		// Spawns the level-up display under the event root, copies the prefab's scale and the
		// target's local position, then shows the user's current level.
		m_LvUp = NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootEvent.gameObject, LvObject).GetComponent<InGameClearLvUp>();
		m_LvUp.transform.localScale = LvObject.transform.localScale;
		m_LvUp.transform.localPosition = Lv_UpTarget.transform.localPosition;
		m_LvUp.SetLvUp( ZenriMexMgr.MyUser.Level );
	}

	System.Collections.IEnumerator LvUpCheck()
	{
		User user = ZenriMexMgr.MyUser;
		// beforExp holds the experience before this run; 0 skips the animation and shows the final
		// value at once.
		int _before = cPersistData.Instance.beforExp;
		int _beforeLv = UserLevelProto.CaclLevel(_before);
		int _now = user.Exp;
		int _nowLv = user.Level;
		if(cPersistData.Instance.beforExp == 0)
		{
			LevelProgressFunc(_now);
			yield break;
		}
		// Each frame adds about _total times deltaTime, so the bar covers the gain in roughly one
		// second: 600 gained at 60 frames per second is 10 per frame over 60 frames. Once _progess
		// reaches _now, the exact final value is shown.
		int _total = _now - _before;
		int _progess = _before;
		int _exp;
		while(true)
		{
			if(_progess >= _now)
			{
				LevelProgressFunc(_now);
				break;
			}
			LevelProgressFunc(_progess);			
			// This step is rounded to an integer and kept at least 1, so the bar always moves.
			_exp = Mathf.Max(1, System.Convert.ToInt32((_total * Time.deltaTime)));
			_progess += _exp;			
			yield return null;
		}
		// The level-up effect plays only when the current level exceeds the level computed from
		// the old experience.
		if(_nowLv > _beforeLv)
		{
			LvUpPartucleFunc();
		}
		// Reset, so a later run shows the current value without animating, as in the zero case
		// above.
		cPersistData.Instance.beforExp = 0;
		yield return null;
	}
}
