/*
 * Runs the nickname entry panel. SetNickName limits input to 12 characters on one line, shows the
 * panel and plays its child tweens forward. InputFunc strips symbols from the input and ignores an
 * empty result. A banned name shows error message 63 through the UI state machine, or through
 * ErrPopUp when there is no machine. Any other name opens a yes/no confirmation whose Yes handler,
 * CreateNickName, shows the loading screen and sends the stripped name to the server.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;
using System;
using System.Text;

public class NickNMSet : MonoBehaviour
{
	public UIInput m_Input;

	public UIButton Btn;
	/// <summary>
	/// One popup set is reused for every popup, so each use calls NullSet first to drop earlier
	/// fields.
	/// </summary>
	CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet(); 

	/// <summary>
	/// InputFunc writes this name and CreateNickName reads it later when Yes is pressed.
	/// </summary>
	private string nickName = null;
	
    private UITweener[] m_tweener;

	public void SetNickName()
	{
		m_Input.characterLimit = 12;    // 닉네임 글자수 제한 적용
		m_Input.label.maxLineCount = 1; // 닉네임 줄바꿈 제한 적용

		NGUITools.SetActive(gameObject, true);
		TweenPlay();
	}

	public void InputFunc()
    {
		nickName = NGUIText.StripSymbols(m_Input.value) ;

		if(!string.IsNullOrEmpty(nickName))
		{
			// The name is passed by ref, so the check can change the value that is stored and
			// later sent.
			if (ProtoData.BanNickNameProto.IsBanNickName(ref nickName) == true)
			{
				// 금칙어를 포함
				if (UIStateMachine.StaticUIMachine != null)
				{
					// The loading screen is hidden so the error popup is not covered.
					if (UIStateMachine.StaticUIMachine.Loading != null)
						UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( false );
					
					//프로토 데이터가 설정된 후에 해야 함
					popupSet.NullSet ();
					popupSet.TitleText = LocalizeArdor.GetUIString("ERROR_MSG_TITLE", "UI_ST_LOGIN");
					popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST_LOGIN");

					UIStateMachine.StaticUIMachine.Popup.ErrorPopupSet(popupSet , ErrPopupMsgProto.GetPopupMsg(63));
				}
				else
					ErrPopUp.PopupOn( ErrPopupMsgProto.GetPopupMsg(63) , null);
			}
			else
			{
				popupSet.NullSet ();
				popupSet.TitleText = LocalizeArdor.GetUIString("NICKNAME_SET_TITLE", "UI_ST");
				popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
				popupSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
				popupSet.RightFunc = CreateNickName;//프로토 데이터가 설정된 후에 해야 함
				
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat(LocalizeArdor.GetUIString("NICKNAME_CREATE_RQ_INFO", "UI_ST"),  nickName);
				// Localized text holds a literal backslash-n, which is replaced with real line
				// breaks.
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet , sb.ToString().Replace("\\n","\n") );
			}
		}
    }
	
	private void CreateNickName( )
	{
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );
		ArdorServerCaller.Instance.C2S_CreateUser(nickName);
	}

    private void TweenEnable()
    {
        // Caches child tweens on first use, shared with TweenPlay. Without arguments,
        // GetComponentsInChildren skips inactive objects.
        if (m_tweener == null)
            m_tweener = GetComponentsInChildren<UITweener>();

        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].ResetToBeginning();
        }
    }

    private void TweenPlay()
    {
        // SetNickName activates the panel before this call, so tweens on the panel's active
        // children are found.
        if (m_tweener == null)
            m_tweener = GetComponentsInChildren<UITweener>();

        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].PlayForward();
        }
    }

}
