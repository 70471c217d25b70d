/*
 * Drives the death screen shown while the player waits to revive or leave. EnterState wires both
 * buttons, starts every death animation, anchors the widget to the UI root and shows the
 * resurrection scroll count. The revive button is shown only when that count is above zero.
 * UpdateState hides the background once the animations finish. Each button opens a confirmation
 * popup, and its right-hand "yes" button sends either a use-scroll request or a leave-room request
 * to the server.
 */
using ZenriMex;
using UnityEngine;

public class Container_DieWait : UIStateActor
{
    public Animation[] DeathAnim;
    public UISprite BackGround;
    public UIButton ReviveBtn;
    public UIButton ExitBtn;
    public UILabel ReviveCnt;

    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        base.EnterState(key, arg1, arg2);

        // EventDelegate.Set replaces the handler list instead of adding to it, so entering the
        // state again does not stack duplicate click handlers.
        EventDelegate.Set(ReviveBtn.onClick, OnClickReviveFunc);
        EventDelegate.Set(ExitBtn.onClick, OnClickGoTownFunc);

        for (byte i = 0; i < DeathAnim.Length; i++)
            DeathAnim[i].Play();

        this.GetComponent<UIWidget>().SetAnchor(UIStateMachine.StaticUIMachine.root.transform);

        User user = ZenriMexMgr.MyUser;
        ReviveCnt.text = "X " + user.stackItem.ResScroll; // 부활 주문서 갯수

        // 부활 주문서가 없으면 부활 주문서 사용 버튼 비활성화.
        ReviveBtn.gameObject.SetActive(user.stackItem.ResScroll > 0);
    }

    public override void ExitState()
    {
        base.ExitState();
    }

    public override void UpdateState()
    {
        // Once the background is hidden, later frames return here and skip the animation scan.
        if (!BackGround.gameObject.activeSelf) return;

        // Any clip still playing keeps the background up. With an empty DeathAnim array the
        // background is hidden on the first update.
        for (byte i = 0; i < DeathAnim.Length; i++)
        {
            if (DeathAnim[i].isPlaying)
                return;
        }

        BackGround.gameObject.SetActive(false);
    }

    private void OnClickReviveFunc()
    {
        CommonPopUp.PopupSet pSet = new CommonPopUp.PopupSet();
        pSet.TitleText = LocalizeArdor.GetUIString("BUTTON_REVIVAL", "UI_ST");
        pSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
        pSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
        pSet.RightFunc = ReviveAction;
        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(pSet, LocalizeArdor.GetUIString("REVIVAL_INFO_QUEST", "UI_ST"));
    }

    private void OnClickGoTownFunc()
    {
        CommonPopUp.PopupSet pSet = new CommonPopUp.PopupSet();
        pSet.TitleText = LocalizeArdor.GetUIString("GOTO_TOWN_TITLE", "UI_ST");
        pSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
        pSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
        pSet.RightFunc = GoTownAction;
        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(pSet, LocalizeArdor.GetUIString("GOTO_TOWN_INFO", "UI_ST"));
    }

    private void ReviveAction()
    {
        User user = ZenriMexMgr.MyUser;

        // The scroll count is read again when the player confirms, rather than trusting the button
        // visibility set in EnterState.
        if (user.stackItem.ResScroll <= 0)
        {
            // 부활 주문서가 없으면 처리하지 않는다.
            return;
        }

        // The loading overlay is turned on before the request, and nothing in this class turns it
        // off.
        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);

        ArdorServerCaller.Instance.C2S_UseStackItem(eStackItemType.ResScroll);

        if (UIStateMachine.StaticUIMachine.GameUI != null)
            UIStateMachine.StaticUIMachine.GameUI.OnAutoAnimPlay(true);
    }

    private void GoTownAction()
    {
        ArdorServerCaller.Instance.C2S_LeaveRoom();

    }

}
