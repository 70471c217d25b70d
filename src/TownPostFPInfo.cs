/*
 * Friend point detail popup. SetFPInfo shows it with a title and text and clears the icon atlas,
 * and closing it also hides the backdrop owned by TownPost.
 */
using UnityEngine;

public class TownPostFPInfo : MonoBehaviour
{
	public UISprite	FriendIcon;
	public UILabel	TitleText;
	public UILabel	InfoText;

	public UIButton CloseBtn;
	public UIButton	DeleteBtn;
	public UIButton	AcceptBtn;

	[HideInInspector]
	public TownPost TPost;

	void Start()
	{
		EventDelegate.Set(CloseBtn.onClick, ExitFunc);
		EventDelegate.Set(DeleteBtn.onClick, DeleteFunc);
		EventDelegate.Set(AcceptBtn.onClick, AcceptFunc);
	}

	public void SetFPInfo(string title = "-", string info = "-")
	{
		gameObject.SetActive(true);

		FriendIcon.atlas = null;
		TitleText.text = title;
		InfoText.text = info;
	}

	private void DeleteFunc()
	{

	}

	private void AcceptFunc()
	{

	}

	private void ExitFunc()
	{
		gameObject.SetActive(false);
		// TPost is assigned in TownPost.Start and must be set before the popup closes.
		TPost.PopupBack.gameObject.SetActive(false);
	}
}
