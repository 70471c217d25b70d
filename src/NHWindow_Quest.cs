/*
 * Quest window whose close button and NPC navigation both leave the window, fading the screen out
 * first when there is no controlled actor. Each time the window comes to the front it selects the
 * main tab, shows the other-town button, and turns on the town 3D camera when one exists.
 * OnAwayGoTown reports whether the current scenario quest's next step lies in another town.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class NHWindow_Quest : NHGUIWindow {

    enum E_TAB_QUEST
    {
        E_TAB_MAIN = 0,
        E_TAB_SUB,
    }
    E_TAB_QUEST etabType;

    public UIButton uiBtnClose;
    public UIToggle[] uitoggle;
    public UIButton uiBtnOtherTown;

    public NHWindow_Quest_Going uinpcGoing;
    
    protected void Awake()
    {
        base.Awake();

        if (uiBtnClose != null)
        {
            EventDelegate.Set(uiBtnClose.onClick, () =>
            {
                // Without a controlled actor, the window closes behind a fade-out; otherwise it
                // closes at once.
                if (null == Actor.ControlActor)
                {
                    NHLevelTransaction.FadeOut(() =>
                    {
                        OnBack();
                    });
                }
                else OnBack();
            });
        }

        if (uiBtnOtherTown != null)
        {
            EventDelegate.Set(uiBtnOtherTown.onClick, () =>
            {
                NHGUIPopup<NHPopup_QuestOtherTown>.Show();
            });
        }
    }

    public override void OnFrontTop(bool forward)
    {
        base.OnFrontTop(forward);
        NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Quest);

        if (NHScene_TownUI.Instance.town3D != null)
        {
            NHScene_TownUI.Instance.town3D.SetVisibleCamera(true);
        }

        // The window always reopens on the main tab, whatever tab was chosen last.
        etabType = E_TAB_QUEST.E_TAB_MAIN;
        if (uitoggle != null && uitoggle.Length > 0)
        {
            uitoggle[(int)etabType].value = true;
        }

        uiBtnOtherTown.gameObject.SetActive(true);
    }

    //------------------------------------------------------------------------------------------------
    //< Window Define
    private IEnumerator ShowWindow()
    {
        NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterQuest, null);

        NHLevelTransaction.FadeIn();
        yield break;
    }

    bool OnAwayGoTown()
    {
        QuestMgr questMgr = ArdorServer.MyUser.questMgr;
        ScenarioQuest scenarioQuest = questMgr.CurScenarioQuest;

        DataMainQuest data = null;
        eTownType currentTown = ZenriMexMgr.TownType;
        eTownType openTown = currentTown;

        // With no current scenario quest there is nothing to travel to.
        if (scenarioQuest == null) return false;

        data = scenarioQuest.tableData;

        // A rewarded quest points to its data's start town, and only if a next quest exists; a
        // completed but unrewarded quest points to its end town. A quest still in progress keeps
        // the current town, so the result is false.
        if (scenarioQuest.isRewarded == true)
        {
            if (scenarioQuest.nextQuestID == 0) return false;
            openTown = (eTownType)(byte)data.StartTown;
        }
        else if (scenarioQuest.isComplete == true)
        {
            openTown = (eTownType)(byte)data.EndTown;
        }

        if (currentTown != openTown) return true;
        return false;
    }

    public void OnGoTownNpc(DataQuestTownNPC _npc)
    {
        // OnBack runs before the popup in both branches, so the popup opens after the window has
        // closed.
        if (null == Actor.ControlActor)
        {
            NHLevelTransaction.FadeOut(() =>
            {
                OnBack();
                NHGUIPopup<NHPopup_GotoNpc>.Show(_npc);
            });
        }
        else
        {
            OnBack();
            NHGUIPopup<NHPopup_GotoNpc>.Show(_npc);
        }
    }

    //< Button Events
    void ButtonEvent()
    {
    }
}
