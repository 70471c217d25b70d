/*
 * Builds the text of one label from the gemstone slots of a Summons: SetData blanks the label
 * first, so a null target leaves it empty, then lists each filled slot's first and second buff
 * descriptions line by line.
 */
using UnityEngine;
using ZenriMex;
using System.Text;

public class Container_Info : MonoBehaviour {

	#region Inspector Property
	public GameObject m_goBtnClose;
	public GameObject m_goBtnOpen;
	public UILabel m_ulOptionTxt;
	#endregion

	private StringBuilder m_txt = new StringBuilder();

	#region Custom MonoBehaviour Method
	private void Awake()
	{

	}
	#endregion
	
	// 초기 셋업
	private void Init()
	{
		m_ulOptionTxt.text = string.Empty;
	}
	
	// m_target 등록
	public void SetData( Summons m_target = null )
	{
		Init();
		
		// Summons targe 정보 유무검사
		if( m_target == null ) return;
		
		Gemstone[]	pGemStone	= m_target.GemStoneSlot;
	
		m_txt.Length = 0;
		for( byte i=0; i<pGemStone.Length; ++i )
		{
			if( pGemStone[i] != null )
			{
				// A newline separates a gem from earlier text; null slots are skipped and add
				// none.
				if( m_txt.Length > 0 ) m_txt.Append("\n");
				if (!string.IsNullOrEmpty(pGemStone[i].BuffID1Desc))
					m_txt.AppendFormat("{0}", pGemStone[i].BuffID1Desc);
				if (!string.IsNullOrEmpty(pGemStone[i].BuffID2Desc))
					m_txt.AppendFormat("\n{0}", pGemStone[i].BuffID2Desc);
			}
		}
		m_ulOptionTxt.text = m_txt.ToString();
	}
}
