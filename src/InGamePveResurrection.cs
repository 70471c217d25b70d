/*
 * Counts the resurrection wait down on a label, one second at a time. GoToTown forwards to
 * InGameBtnMgr.GotoOption.
 */
using UnityEngine;
using System.Collections;

public class InGamePveResurrection : MonoBehaviour
{
	public UILabel		LabelInfoTime;
	
	private int			m_ReduceTime;
	
	public void GoToTown()
	{
		InGameBtnMgr ibtmgr = GameMgr.Instance.InGameUI.GetComponent<InGameBtnMgr>();
		if(ibtmgr)
		{
			ibtmgr.GotoOption();
		}

	}
	
	public void SetTimeInfo(int time)
	{
		LabelInfoTime.text = time.ToString();
		m_ReduceTime = time;
		
		StartCoroutine("UpdateResurrectionTime", 1.0f);	
	}
	
	IEnumerator UpdateResurrectionTime()
	{
		// The count drops before each wait, so a start of 5 shows 4 at once and reaches 0 after
		// about four seconds.
		while( m_ReduceTime > 0 )
		{
			--m_ReduceTime;
			LabelInfoTime.text = m_ReduceTime.ToString();
			yield return new WaitForSeconds(1.0f);
		}
	}
}
