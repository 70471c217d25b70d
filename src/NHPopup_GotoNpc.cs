/*
 * Popup that walks the controlled character to a named town NPC and then fires that NPC's event
 * trigger. ProcMove waits frame by frame for the NPC root, the NPC's actor and the control actor.
 * It then moves with player input off, faces the NPC, restores input, checks the event and closes.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class NHPopup_GotoNpc : NHGUIPopup<NHPopup_GotoNpc>
{
    public UILabel uiLabName;

    DataQuestTownNPC targetNPC;
    ScenarioActor targetActor;

    protected void Awake()
    {
        base.Awake();
    }

    void ShowWindow(DataQuestTownNPC _npc)
    {
        targetNPC = _npc;
        targetActor = null;

        uiLabName.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.QUEST_NPCGOING), TextLoader.Get(Files.DialogSpeakerName, _npc.DialogSpeakerID));

        StopCoroutine("ProcMove");
        StartCoroutine("ProcMove");
    }

    IEnumerator ProcMove()
    {
        GameObject NpcObject = null;
        while (null == NpcObject)
        {
            NpcObject = GameObject.Find("NPC");
            yield return null;
        }

        while (null == targetActor)
        {
            // Retried each frame until an actor whose name equals the NPC's GameObjectName exists
            // under the NPC root.
            targetActor = System.Array.Find<ScenarioActor>(NpcObject.GetComponentsInChildren<ScenarioActor>(), x => x.name == targetNPC.GameObjectName);
            yield return null;
        }

        while (null == Actor.ControlActor)
        {
            yield return null;
        }
        CharacterControl cContol = (CharacterControl)Actor.ControlActor;

        // Input state is saved so that it is restored as it was after the walk, rather than forced
        // on.
        bool BackupInputEnabled = cContol.InputEnabled;
        cContol.InputEnabled = false;

        Vector3 targetPos = targetActor.transform.position;
        cContol.MoveTo(targetPos, 3.5f);

        while (!cContol.IsTargetReached())
        {
            yield return null;
        }

        // Half a second pause after arriving, before the character turns to face the NPC.
        yield return new WaitForSeconds(0.5f);

        Quaternion qtr = Quaternion.LookRotation(targetPos - cContol.transform.position);
        cContol.SetRotation(qtr);
        cContol.InputEnabled = BackupInputEnabled;

        NHEventManager.Instance.CheckEvent(targetNPC.GetEventManagerTrigger(), null);
        NHUIHelper.curTownNpc = null;

        OnCancel();
    }
}
