/*
 * SetPvpUI resets every entry in the m_UInfo and m_TInfo panels and clears both team name labels.
 */
using UnityEngine;

public class InGamePvpMgr : MonoBehaviour {
	
	
	public UILabel 					m_UName;
	public InGamePvpUserInfo[]		m_UInfo;
	
	public UILabel 					m_TName;
	public InGamePvpUserInfo[]		m_TInfo;
	
	public void SetPvpUI()
	{
		Init();
	}

	void Init()
	{
		for(byte i = 0; i < m_UInfo.Length; ++i)
		{
			m_UInfo[i].Init();
		}
		
		for(byte i = 0; i < m_TInfo.Length; ++i)
		{
			m_TInfo[i].Init();
		}
		
		m_UName.text = string.Empty;
		m_TName.text = string.Empty;
		
	}

}
