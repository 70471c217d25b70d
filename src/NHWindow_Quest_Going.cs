/*
 * Overlay shown while the controlled actor walks to a town NPC. SetScenarioActorGo finds the NPC's
 * ScenarioActor under the "NPC" object and starts the move. Update then fires the NPC's event and
 * closes the quest window once the actor is within 5 units, and tapping the background cancels the
 * walk.
 */
using UnityEngine;

public class NHWindow_Quest_Going : MonoBehaviour
{
    public NHWindow_Quest m_uiQuestMgr;

    public GameObject uiGoBg;
    public UIWidget[] uiWidgets;
    public UILabel uiLabName;

    void Awake()
    {
        UIEventListener.Get(uiGoBg).onClick = (GameObject obj) => 
        {
            OnCancelFunc();
        };

        if (m_uiQuestMgr == null)
        {
            m_uiQuestMgr = gameObject.GetComponentInParent<NHWindow_Quest>();
        }
    }

    void OnCancelFunc()
    {
        current = null;
        for (int i = 0, max = uiWidgets.Length; i < max; ++i)
        {
            uiWidgets[i].color = new Color(1f, 1f, 1f, 1f);
        }
        gameObject.SetActive(false);

        // The walk stops by setting the move target to the actor's own position before switching
        // to idle.
        Actor.ControlActor.rvoController.SetTargetPos(Actor.ControlActor.transform.position);
        Actor.ControlActor.ChangeState(eActorStateID.Idle);
    }

    DataQuestTownNPC current;
    ScenarioActor actor;

    void Update()
    {
        if (actor == null) return;

        if (Vector3.Distance(Actor.ControlActor.transform.position, actor.transform.position) < 5.0f)
        {
            // The NPC data is kept here before OnCancelFunc clears current, because the event
            // trigger still needs it.
            DataQuestTownNPC reserveCurrent = current;

            OnCancelFunc();
            NHEventManager.Instance.CheckEvent(reserveCurrent.GetEventManagerTrigger());

            if (m_uiQuestMgr != null)
            {
                m_uiQuestMgr.OnBack();
            }
        }
    }

    public void SetScenarioActorGo(DataQuestTownNPC _npc)
    {
        for (int i = 0, max = uiWidgets.Length; i < max; ++i)
        {
            // Widgets start fully transparent; OnCancelFunc restores full opacity.
            uiWidgets[i].color = new Color(1f, 1f, 1f, 0f);
        }
        gameObject.SetActive(true);

        GameObject goGameObjectParent = GameObject.Find("NPC");
        actor = System.Array.Find(goGameObjectParent.GetComponentsInChildren<ScenarioActor>(), x => x.name == _npc.GameObjectName);

        // If no NPC has that name, no move starts and Update does nothing while actor is null.
        if (actor == null) return;

		Actor.ControlActor.m_MoveTargetPos = actor.transform.position;
		Actor.ControlActor.ChangeState(eActorStateID.Move);

		current = _npc;

        uiLabName.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.QUEST_NPCGOING), TextLoader.Get(Files.DialogSpeakerName, _npc.DialogSpeakerID));
    }
}
