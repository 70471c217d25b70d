/*
 * Records which quest marker state a scenario actor shows, along with the sub-quest ID and object
 * ID when a sub-quest is involved.
 */
using UnityEngine;

public class QuestActor {

    public ScenarioActor m_Actor;
    public GameObject m_SubMarkReceive;
    public GameObject m_SubMarkReward;
    public QuestActor.eQUEST_STATE m_QState;

    public int m_nSubQID = 0;
    public ulong m_uSubQOID;

    public enum eQUEST_STATE
	{
		NONE = 0,
		SUB_RECEIVE,
		SUB_REWARD,
		RECEIVE,
		REWARD,
    }

    /// <summary>
    /// Every setter calls this first, so any field a setter leaves alone reads as -1 for the ID, 0
    /// for the OID and NONE for the state.
    /// </summary>
    public void Init()
    {
        m_uSubQOID = 0;
        m_nSubQID = -1;
        m_QState = eQUEST_STATE.NONE;
    }

    public void SubQuestReceive(int ID)
    {
        Init();
        m_uSubQOID = 0;
        m_nSubQID = ID;
        
        m_QState = eQUEST_STATE.SUB_RECEIVE;
    }

    public void SubQuestReward(int id, ulong OID)
    {
        Init();
        m_nSubQID = id;
        m_uSubQOID = OID;

        m_QState = eQUEST_STATE.SUB_REWARD;
    }

    public void MainQuestReceive()
    {
        Init();
        m_QState = eQUEST_STATE.RECEIVE;
    }

    public void MainQuestReward()
    {
        Init();
        m_QState = eQUEST_STATE.REWARD;
    }
}
