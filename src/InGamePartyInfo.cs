/*
 * Lists the other player characters in the party with name and HP bar. FrameUpdate, called from
 * outside, only refreshes HP while the PC count is unchanged. When the count changes, it rebuilds
 * the slots from Actor.PCListIter, skips the controlled actor and hides unused slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGamePartyInfo : MonoBehaviour 
{
	[System.Serializable]
	public struct MemberInfo
	{
		public GameObject	Parent;
		public UILabel		Name;
		public UISlider		HpSlider;
		public CharacterControl		control;
		public uint			tnoID;
	}
	
	public MemberInfo[]		PartyInfo;
	
	List<uint>				m_DicKey;
	int						m_nOldCount;
	
	public void FrameUpdate()
	{
		if( Actor.PcActorCount == 0 )
		{
			return;
		}
		
		if(m_nOldCount == Actor.PcActorCount)
		{
			for( byte i = 0; i < PartyInfo.Length; ++i )
			{
				if(PartyInfo[i].control == null)
					continue;
				
				// The name is re-read from the control until the label has text.
				if(string.IsNullOrEmpty(PartyInfo[i].Name.text))
					PartyInfo[i].Name.text = PartyInfo[i].control.chaName;
					
				// HpPer is a 0 to 100 percentage, so 75 becomes a slider value of 0.75.
				PartyInfo[i].HpSlider.value = PartyInfo[i].control.HpPer/100f;
			}		
			return;
		}
		
		// 갯수가 변했을 경우 체크
		
		// World actors
		SetPartyEnable();
		
		int count = 0;
		var iter = Actor.PCListIter;
		while( iter.MoveNext() )
		{
			if(iter.Current == Actor.ControlActor)
			{
				// 자신의 케릭터는 pc party에서 제외
			}
			else
			{
				// PartyInfo needs one slot for each PC other than the controlled one, or this
				// index runs past the array.
				PartyInfo[count].control = iter.Current.GetComponent<CharacterControl>();
				PartyInfo[count].Name.text = PartyInfo[count].control.chaName;
				NGUITools.SetActive( PartyInfo[count].Parent, true );
				++count;
			}
		}
		
		for( int i = count; i < PartyInfo.Length; ++i )
		{
			PartyInfo[i].Parent.SetActive( false );
		}
		
		// Storing the count sends later frames down the refresh-only path until the count changes
		// again.
		m_nOldCount = Actor.PcActorCount;
	}
	
	public void SetPartyEnable()
	{
		for( int i = 0; i < PartyInfo.Length; ++i )
		{
			PartyInfo[i].Parent.SetActive( false );
		}
	}
	
	void Awake()
	{
	 	for( byte i = 0; i < PartyInfo.Length; ++i )
		{
			PartyInfo[i].Parent.SetActive( false );
		}
	}
}
