/*
 * Shows one summon in a PVP loading slot. SetSummonIcon first runs Init, which clears the atlas
 * and hides every class, star and element icon. Chartype -1, or an ID without proto data, stops at
 * that empty state. Otherwise it sets the summon sprite, centres up to six rank stars, and shows
 * one element icon and the class icon for chartype.
 */
using UnityEngine;
using ProtoData;


public class CommonLoadScenePvpSummonItem : MonoBehaviour {
	
	public UISprite Icon;
	public UISprite[] CharIcon;
	public UISprite[] stars;
	public UISprite[] AttriIconSet;
	
	public void SetSummonIcon( int chartype , int ID )
	{
		Init ( ) ;
		
		if ( chartype == -1)
			return ;
		
		SummonsProtoInfo summonProtoInfo = SummonsProto.GetSummonsInfo( ID );
		
		if ( summonProtoInfo == null )	return ;
		
		Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(summonProtoInfo.ID);
		Icon.spriteName = summonProtoInfo.File1 ;

		// Ranks of 7 or more are drawn as 6 stars.
		int rank = summonProtoInfo.Rank;
		int element = (int)summonProtoInfo.Element;
		
		//Rank
		if (summonProtoInfo.Rank >= 7)	{ rank = 6;	}
		//Star
		float startposi = rank%2 !=0 ? rank/2*-16 : (rank/2*-16)+8 ;
		// Stars are 16 units apart and centred on zero. Rank 3 starts at -16, giving -16, 0, 16.
		// Rank 4 starts at -32+8=-24, giving -24, -8, 8, 24. Hidden stars are moved as well.
		for(byte i=0; i<stars.Length; i++)
		{
			NGUITools.SetActive( stars[i].gameObject, i < rank);
			stars[i].transform.localPosition = new Vector3(startposi + i*16, stars[i].transform.localPosition.y, stars[i].transform.localPosition.z);
		}
			
		// Element is 1-based, so element 2 shows AttriIconSet[1].
		NGUITools.SetActive( AttriIconSet[(int)element-1].gameObject, true);
		
		// The sprite name is built from chartype, so chartype 2 gives "Char03".
		CharIcon[chartype].spriteName = "Char0" + (chartype+1).ToString() ;
		NGUITools.SetActive( CharIcon[chartype].gameObject , true );
	}
	
	void Init()
	{
		// Clearing the atlas keeps an empty slot from showing the previous summon.
		Icon.atlas = null;
		
		for(byte i=0; i<CharIcon.Length; i++)
		{
			NGUITools.SetActive( CharIcon[i].gameObject , false ) ;
		}
		
		for(byte i=0; i<stars.Length; i++)
		{
			NGUITools.SetActive( stars[i].gameObject , false ) ;
		}
		
		for(byte i=0; i<AttriIconSet.Length; i++)
		{
			NGUITools.SetActive( AttriIconSet[i].gameObject , false ) ;
		}
	}
	
}
