/*
 * Shows a selected summon's title and four stats, and drives two action buttons. The buttons'
 * labels, enabled states and callbacks come from an optional bottom-bar description. Start wires
 * the click handlers, and those handlers only invoke the callbacks that InfoSet stores, so InfoSet
 * decides what a click does. During the tutorial a click also drops its callback, so it fires once
 * until InfoSet supplies it again.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Text;

public class TownInvenBottom_Summon : MonoBehaviour
{
    public Animation InfoAnim;

    public UILabel TitleT;
    public UILabel ATK_T;
    public UILabel DEF_T;
    public UILabel HP_T;
    public UILabel LUC_T;

    public UIButton LeftBtn;
    public UILabel LeftBtnT;
    public UIButton RightBtn;
    public UILabel RightBtnT;

    /// <summary>
    /// Set only by InfoSet and cleared there when no summon is shown. When it is null, the click
    /// does nothing.
    /// </summary>
    public TownInven.VoidFunc leftFunc;
    public TownInven.VoidFunc rightFunc;

    void Start()
    {
        EventDelegate.Set(LeftBtn.onClick, LeftFuncAction);
        EventDelegate.Set(RightBtn.onClick, RightFuncAction);
    }

    void LeftFuncAction()
    {
        if (leftFunc != null)
        {
            leftFunc();
        }

        // 강화하기 튜토리얼 이슈 수정
        if ((MyQuestMgr.Instance.NowTutorialNo < MyQuestMgr.Instance.EndTutorialNo) &&
            MyQuestMgr.Instance.NowTutorialNo != 5)
        {
            // While the tutorial is unfinished and not at step 5, the callback is dropped after
            // one use, so repeated taps cannot repeat the action.
            leftFunc = null;
        }
    }


    void RightFuncAction()
    {
        if (rightFunc != null)
        {
            rightFunc();
        }

        // 강화하기 튜토리얼 이슈 수정
        if ((MyQuestMgr.Instance.NowTutorialNo < MyQuestMgr.Instance.EndTutorialNo) &&
            MyQuestMgr.Instance.NowTutorialNo != 5)
        {
            rightFunc = null;
        }
    }


    public void InfoSet(Summons summon, TownInven.BottomInfoSet? bottom = null)
    {
        // The intro animation plays only when the panel was inactive, so refreshing an open panel
        // does not restart it.
        if (!this.gameObject.activeSelf)
        {
            // Activate
            NGUITools.SetActive(this.gameObject, true);
            InfoAnim.PlayQueued(InfoAnim.clip.name, QueueMode.PlayNow);
        }

        if (summon == null)
        {
            TitleT.text = string.Empty;
            ATK_T.text = "0";
            DEF_T.text = "0";
            HP_T.text = "0";
            LUC_T.text = "0";

            leftFunc = null;
            rightFunc = null;

            if (bottom != null)
            {
                LeftBtnT.text = bottom.Value.LeftText;
                RightBtnT.text = bottom.Value.RightText;
            }
            else
            {
                LeftBtnT.text = string.Empty;
                RightBtnT.text = string.Empty;
            }

            // With no summon, both buttons stay disabled even when a description supplies their
            // labels.
            LeftBtn.isEnabled = false;
            RightBtn.isEnabled = false;

            return;
        }

        SummonsProtoInfo protoInfo = SummonsProto.GetSummonsInfo(summon.KindID);
        // An unknown kind leaves the previous contents on screen.
        if (protoInfo == null)
            return;

        StringBuilder _sb = new StringBuilder();
        // ReinforcePoint uses integer division: 37 points with fullReinforce 10 gives (3/10
        // followed by the localized suffix).
        _sb.AppendFormat("{0} ({1}/{2} {3})", protoInfo.Name, summon.ReinforcePoint / 10, summon.fullReinforce, LocalizeArdor.GetUIString("BUILDUP", "UI_ST"));
        TitleT.text = _sb.ToString();
        ATK_T.text = summon.ATK.ToString();
        DEF_T.text = summon.DEF.ToString();
        HP_T.text = summon.HP.ToString();
        LUC_T.text = summon.LUC.ToString();

        NGUITools.SetActive(LeftBtn.gameObject, true);
        NGUITools.SetActive(RightBtn.gameObject, true);

        if (!bottom.HasValue)
        {
            // Without a description, the buttons are shown but disabled, and their labels and
            // callbacks keep their previous values.
            LeftBtn.isEnabled = false;
            RightBtn.isEnabled = false;
            return;
        }
        LeftBtn.isEnabled = bottom.Value.LeftEnable;
        RightBtn.isEnabled = bottom.Value.RightEnable;
        LeftBtnT.text = bottom.Value.LeftText;
        RightBtnT.text = bottom.Value.RightText;
        leftFunc = bottom.Value.leftFunc;
        rightFunc = bottom.Value.rightFunc;
    }
}
