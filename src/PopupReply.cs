/// <summary>
/// 팝업 결과. NHGUIPopup의 '확인' 버튼은 Ok, '취소' 버튼은 Cancel을 준다.
/// Wait는 팝업이 떠 있는 동안(모달 대기), Any는 어떤 결과든 받는 액션의 키.
/// </summary>
public enum PopupReply
{
	Invalid = 0,
	Wait,
	Ok,
	Cancel,
	Any,

	// 예/아니오 팝업(NHPopup_YesNo)의 '예'는 OnOK, '아니오'는 OnCancel 이므로 같은 값이다.
	YES = Ok,
	No = Cancel,
}
