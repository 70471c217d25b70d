/*
 * Lists the evaluations of one DataSummons and lets the user post or delete their own. ShowWindow
 * stores the summon and calls ReflashState, which reads page 1 from user.Evaluation, fills the
 * input form from the user's own entry when it comes first, and feeds the list to NHWarpContent.
 * The wrap content calls OnEvaluationItem for each visible row, and that method requests further
 * pages as the scroll reaches them. Posting and deleting clear cached page 1 and rebuild the view
 * when the server answers with an evaluation list. The score is kept as a 0-based tab index and
 * sent as 1–5.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;
using System;
using System.Linq;
using Object = UnityEngine.Object;

public class NHPopup_EvaluationView :NHGUIPopup<NHPopup_EvaluationView>
{
	/// <summary>
	/// Tab index i stands for score i + 1; E_TAB_NONE means no score has been chosen yet.
	/// </summary>
	enum eTabEvaluation : int
	{
		E_TAB_NONE		=-1,
		E_TAB_SCORE_1 = 0,
		E_TAB_SCORE_2,
		E_TAB_SCORE_3,
		E_TAB_SCORE_4,
		E_TAB_SCORE_5,
		E_TAB_MAX,
	}
	
	eTabEvaluation							m_eTabEvaluate = eTabEvaluation.E_TAB_NONE;
	
	public UIScrollView						uiScvIdentified;
	public NHWarpContent 					uiWrapContent;
	public GameObject						uiGoPrefab;
	/// <summary>
	/// Row components keyed by the wrap item id; built lazily on the first OnEvaluationItem call.
	/// </summary>
	Dictionary<int, NHGUIItem_EvaluationView> loadedIcons;

	List<EvaluateInfo>  					loadedEvaluateList	= new List<EvaluateInfo>();	//호출된 평가 리스트
	/// <summary>
	/// Highest page requested so far; OnEvaluationItem requests a page only when it goes past this.
	/// </summary>
	int 									m_scrollPage		= 1;
	public UIToggle[] 						uitoggleScore;
	public UIInput  						uiinputMsg;
	public UIButton 						uiBtnDelete;
	public UIButton							uiBtnEvaluate;
	public UITweener[]						uiTweener;

	private DataSummons 					dataSummon;
	
	protected override void Awake()
	{
		base.Awake();
		

		if(uiBtnEvaluate != null) {
			EventDelegate.Set( uiBtnEvaluate.onClick, () =>	{ OnInputEvaluateSummon();});
		}
		
		if( uiBtnDelete != null ) {
			EventDelegate.Set( uiBtnDelete.onClick, ()	=>	{ OnDeleteEvaluateSummon();});
		}

		for(int i=0, max=uitoggleScore.Length; i<max; i++)
		{
			int idx = i;
			EventDelegate.Add(uitoggleScore[i].onChange, ()=>{
				// Choosing a toggle only records its index as the score; nothing is sent until the
				// evaluate button is pressed.
				m_eTabEvaluate = (eTabEvaluation)idx;
			});
		}
	}

	void OnEnable()
	{
		NHGlobalEvent.Add(ReflashState);
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	void ShowWindow(DataSummons _data)
	{
		dataSummon = _data;

		ReflashState(false);
	}

	void ReflashState(bool _onlyBody)
	{
		User user = ArdorServer.MyUser;
		
		EvaluateInfo[] evals = user.Evaluation.GetEavluate(dataSummon.ID, 1);
		// The user's own evaluation is only recognised when it is the first entry of page 1.
		if(evals == null || evals.Length == 0)
			OnMineEvaluation();
		else
			OnMineEvaluation(evals[0]);
		
		// Clearing the list and resetting to page 1 makes scrolling request page 2 onward again.
		loadedEvaluateList.Clear();
		m_scrollPage = 1;
		if (evals != null)
			loadedEvaluateList.InsertRange(0, evals.ToList());
		uiWrapContent.SetNHWrapContent(uiGoPrefab, loadedEvaluateList.Count, OnEvaluationItem);
		
		if(!_onlyBody)
		{
			uiScvIdentified.ResetPosition();
		}
	}
	
	//본인 평가
	void OnMineEvaluation(EvaluateInfo? info= null)
	{
		User user = ArdorServer.MyUser;
		
		// With no own entry, the form starts empty at score 3 (index 2). Delete is disabled and
		// evaluate is enabled.
		if(info == null || info.Value.Name != user.Name)
		{
			m_eTabEvaluate = eTabEvaluation.E_TAB_SCORE_3;
			uiinputMsg.value = string.Empty;
			uiBtnDelete.isEnabled= false;
			uiBtnEvaluate.isEnabled= true;
			
			if(uitoggleScore.Length>0)
			{
				uitoggleScore[(int)m_eTabEvaluate].value = true;
			}
		}
		else
		{
			// Stored scores 1–5 map back to indices 0–4; for example, Score 4 selects
			// E_TAB_SCORE_4 (index 3).
			m_eTabEvaluate = (eTabEvaluation)info.Value.Score-1;
			
			uiinputMsg.value = info.Value.Msg;
			uiBtnDelete.isEnabled= true;
			uiBtnEvaluate.isEnabled= false;
			
			if(uitoggleScore.Length>0)
			{
				uitoggleScore[(int)m_eTabEvaluate].value = true;
			}
		}
	}
	
	void OnInputEvaluateSummon()
	{
		if(dataSummon == null)
			return;
		
		if(string.IsNullOrEmpty(uiinputMsg.value))
			return;
		
		string msg = uiinputMsg.value;
		
		// 0-based index; 1 is added when sending, so index 2 is sent as score 3.
		byte score = (byte)m_eTabEvaluate;
		
		User user = ArdorServer.MyUser;
		user.Evaluation.OnPageClear(dataSummon.ID, 1);
		// msg is passed by ref, so the ban-word check can change the text before it is sent.
		TableData<TableBanChat, DataBanChat>.Instance.IsBanChat(ref msg);
		NHNet.Request(
			"C2S_EvaluateSummons",
			new object[] { dataSummon.ID, msg, (byte)(score+1)} ).OnReceived(
			(S2CMethodPacketID SRFCID, object parameters) =>
			{
				switch ( SRFCID )
				{
				case S2CMethodPacketID._S2C_EvaluateList :
					NHAsyncServerCaller.Params_S2C_EvaluateList data = parameters as NHAsyncServerCaller.Params_S2C_EvaluateList;
					
					ReflashState(false);
					return NHNet.eWait.Stop;
				case S2CMethodPacketID._S2C_ErrCode:
					NHAsyncServerCaller.Params_S2C_ErrCode err = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
					if( err.C2SPacketID == (ushort)C2SMethodPacketID._C2S_EvaluateSummons)
						return NHNet.eWait.Stop;
					return NHNet.eWait.Continue;
				default : return NHNet.eWait.Continue;
				}
			}
			);
	}
	
	void OnDeleteEvaluateSummon()
	{
		User user = ArdorServer.MyUser;
		
		if(dataSummon == null)
			return;
		
		if(loadedEvaluateList == null || loadedEvaluateList.Count == 0)
			return;
		
		// Deletion is only offered when the first loaded entry, the one ReflashState treats as the
		// user's own, carries the user's name.
		if(loadedEvaluateList[0].Name != user.Name)
			return;
		
		user.Evaluation.OnPageClear(dataSummon.ID, 1);
		NHNet.Request ( 
			"C2S_DeleteEvaluate",
			new object[] { dataSummon.ID}).OnReceived(
			(S2CMethodPacketID SRFCID, object parameters) =>
			{
				switch ( SRFCID )
				{
				case S2CMethodPacketID._S2C_EvaluateList :
					ReflashState(false);
					return NHNet.eWait.Stop;
				case S2CMethodPacketID._S2C_ErrCode:
					NHAsyncServerCaller.Params_S2C_ErrCode err = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
					if( err.C2SPacketID == (ushort)C2SMethodPacketID._C2S_DeleteEvaluate)
						return NHNet.eWait.Stop;
					return NHNet.eWait.Continue;
				default : return NHNet.eWait.Continue;
				}
			}
			);
	}
	
	/// <summary>
	/// Binds loaded entry listID to row object t, whose wrap id is itemID.
	/// </summary>
	private void OnEvaluationItem(Transform t, int itemID, int listID)
	{
		User user = ArdorServer.MyUser;

		if(loadedIcons == null)
		{
			loadedIcons = new Dictionary<int, NHGUIItem_EvaluationView>();
		}

		NHGUIItem_EvaluationView iconScript = null;
		if(!loadedIcons.TryGetValue(itemID, out iconScript))
		{
			loadedIcons.Add(itemID, t.GetComponent<NHGUIItem_EvaluationView>());
			iconScript = loadedIcons[itemID];
		}

		// The row component is cached even when listID is past the loaded entries.
		if(listID >= loadedEvaluateList.Count)
			return;
		
		EvaluateInfo info = loadedEvaluateList[listID];
		iconScript.SetEvaluation(info);
		
		// Ten entries per page. For example, listID 8 gives (9)/10+1 = 1, but listID 9 gives 2, so
		// showing the tenth entry requests page 2.
		int page = (listID+1)/10 + 1;
		
		// m_scrollPage only grows while the list is shown, so each page is requested once while
		// scrolling; ReflashState starts the list again from page 1.
		if(m_scrollPage < page)
		{
			m_scrollPage = page;
			
			user.Evaluation.OnPageClear(dataSummon.ID, m_scrollPage);
			NHNet.Request (
				"C2S_GetEvaluate",
				new object[] { dataSummon.ID, (byte)m_scrollPage}).OnReceived(
				(S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch ( SRFCID )
					{
					case S2CMethodPacketID._S2C_EvaluateList :
						
						EvaluateInfo[] evals = user.Evaluation.GetEavluate(dataSummon.ID, m_scrollPage);
						// New entries are appended after the ones already loaded, and the wrap
						// content is rebuilt with the larger count.
						loadedEvaluateList.InsertRange(loadedEvaluateList.Count, evals);
						
						uiWrapContent.SetNHWrapContent(uiGoPrefab, loadedEvaluateList.Count, OnEvaluationItem);
						return NHNet.eWait.Stop;
					case S2CMethodPacketID._S2C_ErrCode:
						NHAsyncServerCaller.Params_S2C_ErrCode err = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
						if( err.C2SPacketID == (ushort)C2SMethodPacketID._C2S_GetEvaluate)
							return NHNet.eWait.Stop;
						return NHNet.eWait.Continue;
					default : return NHNet.eWait.Continue;
					}
				}
				);
		}
	}
}
