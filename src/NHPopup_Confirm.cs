/// <summary>
/// NHPopup_Confirm
/// 
/// 내용 : 확인 팝업
///</summary>
public class NHPopup_Confirm : NHGUIPopup<NHPopup_Confirm> {
    #region 프로퍼티
    #endregion

    #region 이벤트
    #endregion

    #region 변수

	/// <summary>
	/// Confirm button, wired to OnOK in Awake; it may be left unassigned.
	/// </summary>
	public UIButton uiBtnConfirm;
	public UIButton uiBtnClose;
	public UILabel uiLabTitle;
	public UILabel uiLabDescription;
    #endregion

    #region 함수
    protected void Awake()
    {
        base.Awake();

        if(uiBtnConfirm != null)				EventDelegate.Add(uiBtnConfirm.onClick, OnOK);
		// EventDelegate.Add appends, so each button keeps any handlers already in its list.
		if(uiBtnClose != null)				EventDelegate.Add(uiBtnClose.onClick, OnCancel);
    }

    //팝업을 활성화 하고 셋팅하기 위해 만들어 놓은 함수
    private void ShowWindow(string _strDescription,string _strTitle)
    {
		// Both labels must be assigned; neither is null-checked here.
		uiLabTitle.text = _strTitle;
		uiLabDescription.text = _strDescription;
	}
	
    #endregion
}
