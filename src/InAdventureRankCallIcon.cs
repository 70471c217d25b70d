/*
 * Fills one rank badge with a label, a medal sprite and a nickname, all taken from
 * CommFunc.RankNGUIData for the given rank and mode.
 */
using UnityEngine;
using System.Text;

public	class	InAdventureRankCallIcon : MonoBehaviour
{
	public	UILabel			m_Rank;

	public	UISprite		m_Icon;
	public	UILabel			m_NickName;

	private	StringBuilder	m_txt		=	new StringBuilder();

	public	void	SetCallIcon(int rank,bool pvp)
	{
		string MedalName	= null;
		string txt			= null;
		string RankName		= null;

		// iter is 100 for ranks 1 to 10 and 10000 above that.
		int iter = (rank <= 10) ? 100 : 10000;

		float Genuinerank = 0f;
		string temp;

		CommFunc.RankNGUIData(rank,iter,pvp,out Genuinerank,out MedalName,out txt, out RankName, out temp);

		m_txt.Remove(0,m_txt.Length);

		if(rank > 10)
		{
			// Removes three characters that start four from the end, which needs RankName to have
			// at least four characters.
			m_txt.AppendFormat("{0}",RankName.Remove(RankName.Length-4,3));
		}
		else
		{
			m_txt.AppendFormat("{0}",txt);
		}

		m_Rank.text	=	m_txt.ToString();
		m_Icon.spriteName = MedalName;
		m_NickName.text = temp;
	}
}
