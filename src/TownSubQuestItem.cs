/*
 * One row of the sub quest list, showing a quest name plus the state label and button for New, Ing
 * or Complate. SetInfo picks the state from the user's quest manager and stores the quest ID and
 * the server OID. The New button passes the ID to recvFunc and the Complate button passes the OID
 * to rewardFunc. A click on the row itself passes idx to clickFunc.
 */
using UnityEngine;
using System.Text;
using ProtoData;
using ZenriMex;

public class TownSubQuestItem : MonoBehaviour
{
	/// <summary>
	/// The values double as indexes into SubQuestInfos, so that array needs at least three entries
	/// in this order.
	/// </summary>
	public enum eSubQuestItemstate
	{
		Complate	= 0,
		Ing			= 1,
		New			= 2,
	};
	
	[System.Serializable]
	public struct SubQuestInfo
	{
		public UILabel	stateT;
		public UIButton	Btn;
	}

	public SubQuestInfo[]	SubQuestInfos;
	public UILabel			QuestInfoT;
	public GameObject		Select;
	
	public delegate void 	VoidFunc(int idx);
	public VoidFunc			clickFunc;
	public VoidFunc			recvFunc;
	public delegate void 	VoidFuncLong(ulong oid);
	public VoidFuncLong		rewardFunc;
	
	public int				idx;
	public int				m_QuestID;
	private ulong			m_QuestOID;
	

	//==================================
	void Start()
	{	
		EventDelegate.Set(SubQuestInfos[(int)eSubQuestItemstate.New].Btn.onClick, OnClickRecvFunc);	// 내용 - 임무받기
		EventDelegate.Set(SubQuestInfos[(int)eSubQuestItemstate.Complate].Btn.onClick, OnClickRewardFunc);	// 내용 - 임무완료
	}
	
	
	public void SetInfo(int questId, short actNo)
	{
		ProtoData.SubQuestProtoInfo info	= ProtoData.SubQuestProto.GetInfo(questId);
	
		QuestMgr	tempQuestMgr			= ZenriMexMgr.MyUser.questMgr;

		m_QuestID	= questId;
		// A receivable quest has no instance yet, so its OID is reset to 0.
		if (tempQuestMgr.IsEnableRecv(questId, ZenriMex.eQuestType.SubQuest, ZenriMexMgr.MyUser.clearedAct.ClearAcDiff, ZenriMexMgr.MyUser.clearedAct.ClearActNo))
		{
			m_QuestOID			= 0;
			QuestInfoT.text		= info.m_Name;
			SubStateSet(eSubQuestItemstate.New);
		}
		else if (tempQuestMgr.GetSubQuest(m_QuestID) != null)
		{
			// A held quest stores its OID for the reward request; a quest neither receivable nor
			// held matches no branch, and the row keeps the name, OID and state from its last use.
			ZenriMex.SubQuest	tempSubQuest	= tempQuestMgr.GetSubQuest(m_QuestID);

			m_QuestOID							= tempSubQuest.OID;

			StringBuilder		pCongestion		= new StringBuilder();
			pCongestion.Append(info.m_Name);
			// The row label is set from the builder holding the quest name.
			QuestInfoT.text				= pCongestion.ToString();

			if (!tempSubQuest.isComplete)
			{
				SubStateSet(eSubQuestItemstate.Ing);
			}
			else
			{
				SubStateSet(eSubQuestItemstate.Complate);
			}
		}
	}
	
	private void SubStateSet(eSubQuestItemstate state)
	{
		// Hides every state's label and button, shows the chosen pair, then hides the Ing button
		// again, so Ing rows show only their label.
		for (byte i = 0; i < SubQuestInfos.Length; i++)
		{
			SubQuestInfos[i].stateT.gameObject.SetActive(false);
			SubQuestInfos[i].Btn.gameObject.SetActive(false);
		}
		SubQuestInfos[(byte)state].stateT.gameObject.SetActive(true);
		SubQuestInfos[(byte)state].Btn.gameObject.SetActive(true);
		
		// 이어가기는 사용안함
		SubQuestInfos[(int)eSubQuestItemstate.Ing].Btn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Called by NGUI's OnClick message when the row itself is clicked.
	/// </summary>
	void OnClick()
	{
		if( clickFunc != null )
			clickFunc(idx);
	}
	
	void OnClickRecvFunc()
	{
		if( recvFunc != null ) recvFunc(m_QuestID);
	}

	void OnClickRewardFunc()
	{
		if( rewardFunc != null ) rewardFunc(m_QuestOID);
	}
}
