/*
 * Builds and animates the defeat result screen. EnterState plays the defeat music for
 * non-anonymous modes, hides the summary visual and the boss bar, and fills the gold and
 * experience breakdown through SetFailedResult. It then spawns the failure effect and hides this
 * object, scheduling FailedAnim for when the effect clip ends. FailedAnim reactivates the object
 * and starts ResultAnim, which shows the character model, plays the gold and experience animations
 * and, once both have run their length, starts LvUpCheck to sweep the experience bar and show any
 * level-up. The button handlers choose where to return and send an exit-reward-mode request.
 */
using ZenriMex;
using ProtoData;
using SmoothMoves;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using LitJson;

public class Container_Failed : UIStateActor
{
    public UILabel GuildText;
    public UILabel InfoText;
    public UILabel ExpText;
    public UISlider ExpSlider;
    public Transform TopLeftTrans;
	public Transform BottomRightTrans;
    public GameObject Parent;
    // 실패시 나온 블루 사이 십자가 모양 커지는 이펙트.
    public GameObject InFailedAnim;
    private Animation m_InFailAnim;
    public Animation GoldAnim;
    public Animation ExpAnim;
    public GameObject m_GoldView;
    public UILabel GoldHunter;
    public UILabel GoldTreasure;
    public UILabel GoldAdd;
    public UILabel GoldPersist;
    public UILabel GoldEvent;
    public UILabel GoldPotion;
    public UILabel GoldPersent;
    public UILabel GoldTotal;
    public UISprite GoldIcon;
    public GameObject m_ExpView;
    public UILabel ExpHunter;
    public UILabel ExpPresist;
    public UILabel ExpEvent;
    public UILabel ExpPosion;
    public UILabel ExpTotal;
    public UILabel m_Gold;
    public UILabel m_Exp;
    public GameObject LvObject;
    private InGameClearLvUp m_LvUp;
    public GameObject Lv_SlideTarget;
    public GameObject Lv_SlideEffect;
    public GameObject Lv_UpTarget;
    public UIButton m_ReStartBtn;
    public GameObject[] m_EventMark;    // 골드는 0, 경험치는 1
    public UILabel m_MoveToBtnTxt;
    private StringBuilder m_txt = new StringBuilder();
    public UIWidget[] m_Widgets;

    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        base.EnterState(key, arg1, arg2);
        // BGM 재생
        if (ZenriMexMgr.ModeID != ClientMode.None)
            BGMPlayer.instance.PlayBGM("BGM_defeat", false , 1.0f, false);

        GameUI m_Parent = UIStateMachine.StaticUIMachine.GameUI;
        if (m_Parent != null && m_Parent.SumVisual != null)
            NGUITools.SetActive(m_Parent.SumVisual.gameObject, false);

        for (byte r = 0; r < m_Widgets.Length; r++)
            m_Widgets[r].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);

        // SetFailedResult reads the AddExp and AddGolds arrays held by GameUI.
        SetFailedResult(m_Parent.AddExp, m_Parent.AddGolds);

        if (m_Parent.BossBar != null && m_Parent.BossBar.gameObject.activeSelf)
            NGUITools.SetActive(m_Parent.BossBar.gameObject, false);

        NGUITools.SetActive(GoldAnim.gameObject, false);
        NGUITools.SetActive(ExpAnim.gameObject, false);

        if (Parent == null)
            Parent = UIStateMachine.StaticUIMachine.root.gameObject;

        // The failure effect is created only on the first entry and reused afterwards.
        if (m_InFailAnim == null)
        {
            GameObject mm = NGUITools.AddChild(Parent, InFailedAnim);
            m_InFailAnim = mm.GetComponent<Animation>();
        }
        // 애니메이션 시작 처리.
        m_InFailAnim.PlayQueued(m_InFailAnim.clip.name, QueueMode.PlayNow);
        NGUITools.SetActive(m_InFailAnim.gameObject, true);
        NGUITools.SetActive(m_ExpView, false);
        NGUITools.SetActive(m_GoldView, false);
        // The delay equals the effect clip length, so the result panel reappears when the cross
        // effect ends.
        Invoke("FailedAnim", m_InFailAnim.clip.length);
        // The panel stays hidden until FailedAnim turns it back on.
        NGUITools.SetActive(this.gameObject, false);
    }

    public override void ExitState()
    {
        base.ExitState();
    }

    public override void UpdateState()
    {

    }

    public void SetFailedResult(int[] Exps, int[] Golds)
    {
        SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.DungeonFail);

        User user = ZenriMexMgr.MyUser;
        
        this.GuildText.text = string.Empty;
        this.InfoText.text = "Lv. " + user.Level + " " + user.Name;
        float beforExpLv = UserLevelProto.GetLevelExp(user.Level);
        float nextLvExp = UserLevelProto.GetLevelExp(user.Level + 1);
        // Fraction of the current level already earned. For example, with level exp 100, next
        // level 200 and user exp 150 it gives (150-100)/(200-100) = 0.5, and the label shows
        // "50%".
        float nowLvExp = (user.Exp - beforExpLv) / (nextLvExp - beforExpLv);
        this.ExpSlider.value = nowLvExp;
        this.ExpText.text = string.Format("{0:F0}", nowLvExp * 100) + "%";
        
        GoldHunter.text = string.Format("{0:n0}", Golds[0]);
        GoldTreasure.text = string.Format("{0:n0}", Golds[1]);
        // GoldAdd shows index 6, which also serves as the divisor in the percentage line below.
        GoldAdd.text = string.Format("{0:n0}", Golds[6]);
        GoldPersist.text = string.Format("{0:n0}", Golds[2]);

        // m_txt is one shared builder, cleared before each label is composed.
        m_txt.Remove(0, m_txt.Length);
        m_txt.Append(Golds[3]);
        if (Golds[3] > 0)
        {
            ZenriMex.EventInfo gEvent = new ZenriMex.EventInfo();
            if (ZenriMexMgr.MyUser.evnetList.GetEventInfo(eEventType.GameReward, ref gEvent))
            {
                m_txt.Remove(0, m_txt.Length);
                // RewardValue is a percentage, so 150 shows as "x1.5", giving for example "120 -
                // x1.5". If no GameReward event is found, the plain number stays.
                m_txt.AppendFormat("{0} - x{1}", Golds[3], gEvent.RewardValue * 0.01f);
            }
        }
        GoldEvent.text = m_txt.ToString();
        

        if (Golds[5] > 0)
        {
            m_txt.Remove(0, m_txt.Length);
            // The potion multiplier is always shown as a fixed "x2".
            m_txt.AppendFormat("{0} - x2", Golds[5]);
            GoldPotion.text = m_txt.ToString();
        }

        else
            GoldPotion.text = string.Format("{0:n0}", Golds[5]);

        if (Golds[4] > 0)
        {
            // The cast to float comes before the division, which avoids integer truncation. For
            // example, (300 + 100) / 800 * 100 = 50, shown as "Golds[4] - 50%".
            float cGold = (float)(Golds[0] + Golds[1]) / Golds[6] * 100f;
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0} - {1}%", Golds[4], cGold);
            GoldPersent.text = m_txt.ToString();
        }
        else
            GoldPersent.text = "0";
        

        // The total sums every entry in the array, including entries that have no label of their
        // own.
        GoldTotal.text = string.Format("{0:n0}", Golds.Sum());

        // 전체 골드
        m_Gold.text = GoldTotal.text;

        GoldIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
        GoldIcon.spriteName = "icon_gold";

        ExpHunter.text = string.Format("{0:n0}", Exps[0]);
        ExpPresist.text = string.Format("{0:n0}", Exps[1]);

        // Exps needs at least 5 entries (eExpRewardType); index 3 (Multi) is not shown on its own
        // but still counts in the total.
        m_txt.Remove(0, m_txt.Length);
        m_txt.Append(Exps[2]);
        if (Exps[2] > 0)
        {
            // The experience event: PlusReward of reward type 1, as the dungeon view reads it (+50% shows x1.5).
            int expRate;
            if (ZenriMexMgr.MyUser.evnetList.IsPlusRewardEventCheck(1, 100, out expRate))
            {
                m_txt.Remove(0, m_txt.Length);
                m_txt.AppendFormat("{0} - x{1}", Exps[2], expRate * 0.01f);
            }
        }
        ExpEvent.text = m_txt.ToString();

        ExpPosion.text = string.Format("{0:n0}", Exps[4]);
        if (Exps[4] > 0)
        {
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0} - x2", Exps[4]);
            ExpPosion.text = m_txt.ToString();
        }
        ExpTotal.text = string.Format("{0:n0}", Exps.Sum());

        // 전체 경험치
        m_Exp.text = string.Format("{0:n0}", Exps.Sum());

        if (ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
            m_MoveToBtnTxt.text = LocalizeArdor.GetUIString("BUTTON_MOVETO_WORLDMAP", "UI_ST");
        else
            m_MoveToBtnTxt.text = LocalizeArdor.GetUIString("BUTTON_MOVETO_ADVENTURE_MENU", "UI_ST");

        // The restart button is hidden here for every non-scenario game, and this method never
        // turns it back on.
        if (ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame)
            NGUITools.SetActive(m_ReStartBtn.gameObject, false);
    }

    void FailedAnim()
    {
        // The object must be active before StartCoroutine, because Unity cannot start a coroutine
        // on an inactive GameObject.
        NGUITools.SetActive(this.gameObject, true);
        StartCoroutine("ResultAnim");
    }


    IEnumerator ResultAnim()
    {
        Character character = ZenriMexMgr.MyUser.MainCharacter;

		// 캐릭터 보이는 처리.
		int id = 0;

		// The KindID of equip slot 0 is passed to the model builder, or 0 when that slot is empty.
		if(character.ItemEquipSlots[0] != null)
			id = character.ItemEquipSlots[0].KindID;
		
		CommonUI3DGroup mainGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
		// The returned group replaces the shared m_UI3DGroup on the state machine.
		UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(mainGroup,character.KindID, TopLeftTrans, BottomRightTrans, 0.3f, id);

		SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimClip(UIStateMachine.StaticUIMachine.m_UI3DGroup,"Idle",WrapMode.Loop);
        NGUITools.SetActive(m_InFailAnim.gameObject, false);
        NGUITools.SetActive(gameObject, true);
        NGUITools.SetActive(GoldAnim.gameObject, true);
        NGUITools.SetActive(ExpAnim.gameObject, true);

        GoldAnim.PlayQueued(GoldAnim.clip.name, QueueMode.PlayNow);
        ExpAnim.PlayQueued(ExpAnim.clip.name, QueueMode.PlayNow);
        float goldT = GoldAnim.clip.length;        
        float expT = ExpAnim.clip.length;

        float passT = 0f;
        // The loop exits once the elapsed time exceeds both clip lengths, that is, the longer one.
        // With gold 1.2s and exp 0.8s it waits about 1.2s.
        while (true)
        {
            if ((goldT < passT) && (expT < passT))
                break;

            passT += Time.deltaTime;
            yield return null;
        }
        // Stopping first ensures only one LvUpCheck sweep runs at a time.
        StopCoroutine("LvUpCheck");
        StartCoroutine("LvUpCheck");
    }

    
    /// <summary>
    /// 레벨업 체크.
    /// </summary>
    IEnumerator LvUpCheck()
    {
        User user = ZenriMexMgr.MyUser;

        int _before = cPersistData.Instance.beforExp;
        int _beforeLv = UserLevelProto.CaclLevel(_before);

        int _now = user.Exp;
        int _nowLv = user.Level;

        // A stored previous exp of 0 means there is nothing to sweep from, so the bar jumps
        // straight to the current value.
        if (cPersistData.Instance.beforExp == 0)
        {
            LevelProgressFunc(_now);
            yield break;
        }

        int _total = _now - _before;
        int _progess = _before;
        while(true)
        {
            if(_progess >= _now)
            {
                LevelProgressFunc(_now);
                break;
            }
                
            LevelProgressFunc(_progess);

            // Each frame advances by total times deltaTime, with a minimum of 1, so the sweep
            // takes about one second whatever the gain. For example, a 600 exp gain at 60 fps
            // moves about 10 per frame. The final pass clamps to _now.
            int _exp = Mathf.Max(1, System.Convert.ToInt32(_total * Time.deltaTime));
            _progess += _exp;

            yield return null;
        }

        // The level-up effect plays only when the current level is above the level computed from
        // the previous exp.
        if (_nowLv > _beforeLv)
            LvUpPartucleFunc();

        // The stored value is cleared so a later entry without a new value snaps instead of
        // sweeping.
        cPersistData.Instance.beforExp = 0;

        yield return null;
    }

    void LvUpPartucleFunc()
    {
        Instantiate(Lv_SlideEffect.gameObject, Lv_SlideTarget.transform.position, Quaternion.identity);
        m_LvUp = NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootEvent.gameObject, LvObject).GetComponent<InGameClearLvUp>();
        m_LvUp.transform.localScale = LvObject.transform.localScale;
        m_LvUp.transform.localPosition = Lv_UpTarget.transform.localPosition;
        m_LvUp.SetLvUp(ZenriMexMgr.MyUser.Level);
    }

    void LevelProgressFunc(int _progess)
    {
        // The level is derived from the swept exp, so the bar restarts from zero each time the
        // sweep crosses a level boundary. This label uses two decimals, unlike the whole percent
        // in SetFailedResult.
        int _Lv = ProtoData.UserLevelProto.CaclLevel(_progess);
        float _beforeLvExp = ProtoData.UserLevelProto.GetLevelExp(_Lv);
        float _nextLvExp = ProtoData.UserLevelProto.GetLevelExp(_Lv + 1);
        float _nowLvExp = (_progess - _beforeLvExp) / (_nextLvExp - _beforeLvExp);
        ExpSlider.value = _nowLvExp;
        ExpText.text = string.Format("{0:n2}", _nowLvExp * 100) + "%";
    }

    public void GoToTown()
    {
        // 익명사용자는 클릭해도 넘어가지 않도록.
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        switch(ZenriMexMgr.gameOpenType)
        {
            // Difficulties other than Easy and Normal, and game types not listed, leave
            // m_eShowTownView as it was.
            case eGameOpenType.BossGame:
                {
                    if (ZenriMexMgr.gameDiffType == eGameDifficultyType.Easy)
                        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.BossSingle;
                    else if (ZenriMexMgr.gameDiffType == eGameDifficultyType.Normal)
                        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.BossMulti;
                    break;
                }
            case eGameOpenType.Week:
                {
                    if (ZenriMexMgr.gameDiffType == eGameDifficultyType.Easy)
                        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.DaySingle;
                    else if (ZenriMexMgr.gameDiffType == eGameDifficultyType.Normal)
                        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.DayMulti;
                    break;
                }

            case eGameOpenType.ScenarioGame:
                GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.SingleAct;
                break;
        }
        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
        // The argument false means leave, while OnClickRestartDungeon passes true to restart.
        ArdorServerCaller.Instance.C2S_ExitRewardMode(false);
    }

    public void OnClickRestartDungeon()
    {
        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
        ArdorServerCaller.Instance.C2S_ExitRewardMode(true);
    }

    public void GoToItemStore()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        // 아이템 구매 화면으로 바로 넘어가도록
        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.Item_Store;
        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
        ArdorServerCaller.Instance.C2S_ExitRewardMode(false);
    }

    public void GoldViewOpen()
    {
        NGUITools.SetActive(m_GoldView, true);
    }

    public void ExpViewOpen()
    {
        NGUITools.SetActive(m_ExpView, true);
    }

    /// <summary>
    /// Closes both detail panels opened by GoldViewOpen and ExpViewOpen.
    /// </summary>
    public void ViewClose()
    {
        NGUITools.SetActive(m_GoldView, false);
        NGUITools.SetActive(m_ExpView, false);
    }
}
