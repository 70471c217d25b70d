using UnityEngine;

// NHGUIPopup를 사용하는 예
public class NHPopup_YesNo : NHGUIPopup<NHPopup_YesNo>
{
	public UIButton uiBtnYes;
	public UIButton uiBtnNo;
	public UIButton uiBtnClose;
	
	// Label을 사용할 경우 
	public UILabel uiLabTitle;
	public UILabel uiLabDescription;
	public UILabel uiLabYes;
	public UILabel uiLabNo;
	
	// prefab을로 만들어 사용할 경우 instance method를 사용
	protected void Awake()
	{
		base.Awake();
		
		// 버튼 event
		if( uiBtnYes != null ) EventDelegate.Add(uiBtnYes.onClick, OnOK);
		if( uiBtnNo != null ) EventDelegate.Add(uiBtnNo.onClick, OnCancel);
		if( uiBtnClose != null ) EventDelegate.Add(uiBtnClose.onClick, OnCancel);
	}


	// 반드시 파라메터로 넘어오는 버젼을 사용
	void ShowWindow( 
	                string _strDescription
	                , string _strTitle
	                , string _strYes = null
	                , string _strNo = null
	                )
	{		
		// Label을 이용하는 방법
		uiLabTitle.text = _strTitle;
		uiLabDescription.text = _strDescription;
		
		// A null button text keeps whatever the label already shows, e.g. the text set in the
		// prefab.
		if( _strYes != null ) uiLabYes.text = _strYes;
		if( _strNo != null ) uiLabNo.text = _strNo;
	}
}
