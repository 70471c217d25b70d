/*
 * Event variant of the big store entry, adding a notice label and a SetItem override that returns
 * early on null info.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;
using static CommonPopUp;

/// <summary>
/// 스토어 빅아이템 - 1차이벤트
/// </summary>
public class InStoreBigItemEvent : InStoreBigItem {
	public UILabel NoticeLabel;			//이벤트 공지

	public override void SetItem (ProtoData.INAPTableProto.InApprotoInfo info = null, Container_Store.InAppFunc func = null)
	{
		if(info == null) return;
		base.SetItem (info, func);
	}

}
