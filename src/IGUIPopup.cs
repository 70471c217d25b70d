using System;
using UnityEngine;

/// <summary>
/// NHGUIManager가 팝업을 다룰 때 쓰는 인터페이스. NHGUIPopup&lt;T&gt;가 구현한다.
/// </summary>
public interface IGUIPopup
{
	bool InScenePopup { get; }

	Action<PopupReply> onResult { get; set; }
	Action onResultEx { get; set; }
	void CallPopupActions(PopupReply reply);

	NHPopupModalState modalState { get; set; }
	PopupReply lastModalReply { get; }
	void ClearLastModalReply();

	Coroutine BeginModal(Action<PopupReply> onResult, Action onResultEx, params object[] args);
	void EndModal();
}
