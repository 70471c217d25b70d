/*
 * Shows the selected item's name and short description in a bottom panel with two buttons. Their
 * enabled state, labels and click callbacks come from an optional BottomInfoSet, and Start wires
 * each button once to a handler that calls whichever callback InfoSet last stored.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class TownInvenBottom_Item : MonoBehaviour 
{
	public Animation InfoAnim;
	public UILabel TitleT;
	public UILabel InfoT;
	public UIButton LeftBtn;
	public UILabel LeftBtnT;
	public UIButton RightBtn;
	public UILabel RightBtnT;
	private TownInven.VoidFunc leftFunc;
	private TownInven.VoidFunc rightFunc;
	void Start () 
	{
		EventDelegate.Set(LeftBtn.onClick, LeftFuncAction);
		EventDelegate.Set(RightBtn.onClick, RightFuncAction);
	}

	void LeftFuncAction()
	{
		if(leftFunc != null)
			leftFunc();
	}
	void RightFuncAction()
	{
		if(rightFunc != null)
			rightFunc();
	}
    public void InfoSet(Item item, TownInven.BottomInfoSet? bottomSet = null)
	{
		// The open animation plays only when the panel goes from hidden to shown, so calls made
		// while it is visible just update the content.
		if(gameObject.activeSelf == false)
		{
			NGUITools.SetActive(gameObject, true);
			InfoAnim.PlayQueued(InfoAnim.clip.name, QueueMode.PlayNow);
		}

        if (item == null)
		{
			TitleT.text = string.Empty;
			InfoT.text = string.Empty;
			leftFunc = null;
			rightFunc = null;
			
			LeftBtn.isEnabled = false;
			RightBtn.isEnabled = false;
			return;
		}
        ProtoData.ItemProtoInfo info = ProtoData.ItemProto.GetItemInfo(item.KindID);
		TitleT.text = info.m_Name;
		InfoT.text = info.m_desc_Short;
		NGUITools.SetActive(LeftBtn.gameObject, true);
		NGUITools.SetActive(RightBtn.gameObject, true);
        // Without a BottomInfoSet both buttons are shown but disabled, and their labels and stored
        // callbacks are left unchanged.
        if (bottomSet == null)
		{
			LeftBtn.isEnabled = false;
			RightBtn.isEnabled = false;
		}
		else
		{
			LeftBtn.isEnabled = bottomSet.Value.LeftEnable;
			RightBtn.isEnabled = bottomSet.Value.RightEnable;
			LeftBtnT.text = bottomSet.Value.LeftText;
			RightBtnT.text = bottomSet.Value.RightText;
			leftFunc = bottomSet.Value.leftFunc;
			rightFunc = bottomSet.Value.rightFunc;
		}
	}
}
