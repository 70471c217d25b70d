/// <summary>
/// NHPopup_CrownConfirm
/// 
/// 내용 : 예, 아니오 팝업
///</summary>
public class NHPopup_CrownConfirm : NHGUIPopup<NHPopup_CrownConfirm> {
    #region 프로퍼티
    #endregion

    #region 이벤트
    #endregion

    #region 변수

	/// <summary>
	/// Yes runs OnOK, while No and Close are both wired to OnCancel in Awake, so those two act the
	/// same.
	/// </summary>
	public UIButton uiBtnYes;
	public UIButton uiBtnNo;
	public UIButton uiBtnClose;
	public UILabel uiLabTitle;
	public UILabel uiLabDescription;
	public UILabel uiLblCrown;
	#endregion

    #region 함수
    protected void Awake()
    {
        base.Awake();

        if(uiBtnYes != null)				EventDelegate.Add(uiBtnYes.onClick, OnOK);
		if(uiBtnNo != null)					EventDelegate.Add(uiBtnNo.onClick, OnCancel);
		// Each button is optional; a null reference just skips its handler.
		if(uiBtnClose != null)				EventDelegate.Add(uiBtnClose.onClick, OnCancel);
    }

    //팝업을 활성화 하고 셋팅하기 위해 만들어 놓은 함수
    private void ShowWindow(string _strDescription,string _strTitle, int _crown)
    {
		uiLabTitle.text = _strTitle;
		uiLabDescription.text = _strDescription;
		// The crown count is shown as plain int.ToString text, with no grouping or other
		// formatting.
		uiLblCrown.text = _crown.ToString();
	}
	
    #endregion
}
