/*
 * Gift detail popup shown by TownPost.SetGiftInfo with a title and text, clearing both icon
 * atlases each time it opens. OK and close both hide it together with TownPost's backdrop.
 */
using UnityEngine;

public class TownPostGiftInfo : MonoBehaviour
{
	public UISprite FriendIcon;
	public UISprite ItemIcon;		// 256 * 128

	public UILabel	TitleText;
	public UILabel	InfoText;

	public UIButton CloseBtn;
	public UIButton	DeleteBtn;
	public UIButton	GiftReceiveBtn;
	public UIButton OkBtn;

	[HideInInspector]
	public TownPost TPost;

	void Start()
	{
		// OK and the close button share one handler.
		EventDelegate.Set(OkBtn.onClick, ExitFunc);
		EventDelegate.Set(CloseBtn.onClick, ExitFunc);
		EventDelegate.Set(DeleteBtn.onClick, DeleteFunc);
		EventDelegate.Set(GiftReceiveBtn.onClick, GiftReceiveFunc);
	}

	public void SetGiftInfo(string title = "-", string info = "-")
	{
		gameObject.SetActive(true);
		FriendIcon.atlas = null;
		ItemIcon.atlas = null;

		TitleText.text = title;
		InfoText.text = info;
	}

	private void DeleteFunc()
	{

	}

	private void GiftReceiveFunc()
	{

	}

	private void ExitFunc()
	{
		gameObject.SetActive(false);
		TPost.PopupBack.gameObject.SetActive(false);
	}
}
