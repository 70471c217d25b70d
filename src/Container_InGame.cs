/// <summary>
/// Turns every widget in other_Widgets on when the state is entered and off when it is left, and
/// hides the GameUI boss bar on entry. Unlike the other containers, it does not call the base
/// EnterState or ExitState.
/// </summary>
public class Container_InGame : UIStateActor
{
    public UIWidget[] other_Widgets;

    public bool AlphaComplete = false;

    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {


        for (byte i = 0; i < other_Widgets.Length; i++)
            other_Widgets[i].gameObject.SetActive(true);


        UIStateMachine.StaticUIMachine.GameUI.BossBar.gameObject.SetActive(false);
    }

    public override void ExitState()
    {

        for (byte i = 0; i < other_Widgets.Length; i++)
            other_Widgets[i].gameObject.SetActive(false);
    }

    public override void UpdateState()
    {

    }
}
