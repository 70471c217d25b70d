/*
 * Drives one cost button that shows a ticket or mana icon with a value and runs the callback given
 * with it when clicked. SetSingleBtnInfo resets the button first, so icons and callbacks from an
 * earlier setup are cleared.
 */
using UnityEngine;

public class InDungeonButtonSet : MonoBehaviour {

	[System.Serializable]
	public struct ButtonSet
	{
		public UISprite	m_Ticket;
		public UISprite m_Mana;
		public UILabel	m_Value;
		public UIButton m_Btn;
		public System.Action m_Func;

		public void Init()
		{
			NGUITools.SetActive( m_Ticket.gameObject , false );
			NGUITools.SetActive( m_Mana.gameObject , false );
			m_Value.text = string.Empty;
			m_Func = null;
		}

		/// <summary>
		/// Turns on only one of the two icons and relies on Init having hidden the other, or both
		/// could show.
		/// </summary>
		public void SetBtnInfo( bool isTicket , int value , System.Action func )
		{
			if( isTicket )
			{
				NGUITools.SetActive( m_Ticket.gameObject , true );
			}
			else
			{
				NGUITools.SetActive( m_Mana.gameObject , true );
			}

			m_Value.text = System.Convert.ToString(value);
			m_Func = func;		
		}
	}

	public ButtonSet m_BtnSingle;

	public System.Action m_Func = null;

	public void SetSingleBtnInfo( bool isTicket , int value , System.Action func )
	{
		Init();

		m_BtnSingle.SetBtnInfo( isTicket , value , func );
	}

	public void SetLvBtnInfo( bool isLeftTicket , int leftValue , System.Action leftFunc , bool isRightTicket , int rightValue , System.Action rightFunc )
	{
	}   
	
	void Init()
	{
		// Set replaces the click list, so repeated resets leave one handler.
		EventDelegate.Set(m_BtnSingle.m_Btn.onClick, SingleBtnFunc);
		m_BtnSingle.Init();
		
		m_Func = null;
	}

	/// <summary>
	/// Runs the button's callback and then the outer one, which each reset clears.
	/// </summary>
	void SingleBtnFunc()
	{
		if( m_BtnSingle.m_Func != null )
			m_BtnSingle.m_Func();
		
		if( m_Func != null )
			m_Func();
	}
}
