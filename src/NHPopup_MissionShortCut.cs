/*
 * Lists the places where a mission target can be reached, as shortcut entries built from the
 * where-package table, or jumps straight to a scenario dungeon when that is possible.
 * ProcMissionShotCut is the entry point. It either goes to the dungeon or opens this popup through
 * Show with the title, mission title and where ID, the same arguments ShowWindow takes. ShowWindow
 * keeps a pool of list icons that grows as needed and hides surplus icons instead of destroying
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class NHPopup_MissionShortCut : NHGUIPopup<NHPopup_MissionShortCut>
{
    public UILabel uiTitle = null;
    public UILabel uiMissionTitle = null;
    public UIScrollView uiScvIdentified = null;
    public UIGrid uiGridIdentified = null;
    public GameObject uiGoObject = null;

    List<NHGUIItem_MissionShortCutList> loadedIcons = new List<NHGUIItem_MissionShortCutList>();

    protected void Awake()
    {
        base.Awake();
    }

    private void ShowWindow(string title, string missiontitle, int whereID)
    {
        if (uiTitle != null) { uiTitle.text = title; }
        if (uiMissionTitle != null) { uiMissionTitle.text = missiontitle; }

        // A where ID of zero hides every entry and leaves the grid layout as it was.
        if (whereID == 0)
        {
            loadedIcons.ForEach(x => x.gameObject.SetActive(false));
            return;
        }




        List<DataWherePackage> wheres = TableData<TableWherePackage, DataWherePackage>.Instance.GetWhereList(whereID);
        NHGUIItem_MissionShortCutList newIcon = null;
        for (int i = 0, count = wheres.Count; i < count; ++i)
        {
            // Creates an icon only when the pool is shorter than the list, so repeated showings
            // reuse earlier icons.
            if (loadedIcons.Count <= i)
            {
                newIcon = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoObject).GetComponent<NHGUIItem_MissionShortCutList>();
                loadedIcons.Add(newIcon);
            }
            else
            {
                newIcon = loadedIcons[i];
            }

            if (wheres.Count > i)
            {
                newIcon.SetMissionShortCut(wheres[i]);
                newIcon.gameObject.SetActive(true);
            }
            else
            {
                newIcon.gameObject.SetActive(false);
            }
        }

        // Hides pooled icons beyond the current list; for example, with 5 pooled icons and 3
        // entries, icons 3 and 4 are hidden.
        if (wheres.Count < loadedIcons.Count)
        {
            for (int i = wheres.Count, count = loadedIcons.Count; i < count; ++i)
            {
                newIcon = loadedIcons[i];
                newIcon.gameObject.SetActive(false);
            }
        }

        uiGridIdentified.Reposition();
        uiScvIdentified.ResetPosition();
    }

    public static void ProcMissionShotCut(string title, string missiontitle, int whereID, bool _bDirectGo = false)
    {
        List<DataWherePackage> wheres = TableData<TableWherePackage, DataWherePackage>.Instance.GetWhereList(whereID);
        // A null or empty list ends the call with no popup and no move.
        if (wheres == null)
            return;
        if (wheres.Count == 0)
            return;

        // Holds the last cleared act number for the entry's difficulty, which is used to find the
        // next stage.
        short targetStage;
        //흘려 바로 이동이 가능하냐?
        if (_bDirectGo && wheres.Count == 1 && wheres[0].Content == ZenriMex.eGameOpenType.ScenarioGame)
        {
            DataWherePackage dwp = wheres[0];
            targetStage = ZenriMex.ArdorServer.MyUser.clearedAct.GetLastClearedActNo(dwp.ScenarioDungeonDifficulty);
            DataScenarioGame targetTemp = TableData<TableScenarioGame, DataScenarioGame>.Instance.FindNextStage(dwp.ScenarioDungeonDifficulty, targetStage);

            // If no stage is found, there is no travel and no popup.
            if (targetTemp == null)
                return;

            // If the target act lies past the next stage, the player is asked whether to go to
            // that next stage instead. For example, a next stage of act 4 and a target of act 6
            // prompts for act 4, while a target of act 3 goes straight to act 3.
            if (dwp.ScenarioDungeonActNo > targetTemp.ActNo)
            {
                NHGUIPopup<NHPopup_YesNo>.Show(delegate (PopupReply param)
                {
                    if (param == PopupReply.Ok)
                    {
                        CommFunc.OnGotoDungeon(dwp.Content, targetTemp.ActNo);
                    }
                }, string.Format(TextLoader.Get(eCommon.QUEST_PROGRESSDESC), targetTemp.RegionID, targetTemp.ActID), TextLoader.Get(eCommon.QUEST_PROGRESSTITLE));
            }
            else
            {
                CommFunc.OnGotoDungeon(dwp.Content, dwp.ScenarioDungeonActNo);
            }
        }
        else
        {
            // Reached when direct travel is not requested, when there is more than one entry, or
            // when the single entry is not a scenario game.
            NHGUIPopup<NHPopup_MissionShortCut>.Show(title, missiontitle, whereID);
        }
    }
}
