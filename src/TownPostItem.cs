/*
 * One row of the town post list. SetPostItem turns on the icon and button of one of three
 * variants. A click on the row reports its index through clickFunc.
 */
using UnityEngine;

public class TownPostItem : MonoBehaviour
{
	public delegate void VoidFunc(int idx);
	public VoidFunc clickFunc;

	public UISprite ItemIcon;	// 128 * 128

	public UILabel ItemTitle;
	public UILabel ItemInfo;

	[System.Serializable]
	public struct PostItem
	{
		public UISprite Icon;
		public UIButton Btn;
		public UILabel BtnT;
	}

	public PostItem FPItem;
	public PostItem GiftItem;
	public PostItem RecommendItem;
	public UISprite Select;

	[HideInInspector]
	public TownPost TPost;

	/// <summary>
	/// Index passed to clickFunc; -1 until SetPostItem runs.
	/// </summary>
	private int idx = -1;

	public enum ePostSet
	{
		FP,
		Gift,
		Recommend,
	}

	void Start()
	{
		// Gift buttons open the gift popup and recommend buttons open the friend point popup; the
		// friend point button gets no handler here.
		EventDelegate.Set(GiftItem.Btn.onClick, SetGiftPost);

		EventDelegate.Set(RecommendItem.Btn.onClick, SetFriendPointPost);
	}

	public void SetPostItem(ePostSet set, int id, string title, string info)
	{
		// Every variant is hidden first so only the chosen one shows after reuse.
		FPItem.Icon.gameObject.SetActive(false);
		FPItem.Btn.gameObject.SetActive(false);

		GiftItem.Icon.gameObject.SetActive(false);
		GiftItem.Btn.gameObject.SetActive(false);

		RecommendItem.Icon.gameObject.SetActive(false);
		RecommendItem.Btn.gameObject.SetActive(false);

		ItemTitle.text = title;
		ItemInfo.text = info;
		idx = id;

		switch ( set )
		{
		case ePostSet.FP:
			FPItem.Icon.gameObject.SetActive(true);
			FPItem.Btn.gameObject.SetActive(true);
			FPItem.BtnT.text = "포인트\n받기".Replace("\\n", "\n");
			// Clears the button's click handlers, so this variant's button does nothing when
			// pressed.
			FPItem.Btn.onClick = null;
			break;
		case ePostSet.Gift:
			GiftItem.Icon.gameObject.SetActive(true);
			GiftItem.Btn.gameObject.SetActive(true);
			GiftItem.BtnT.text = "편지\n받기".Replace("\\n", "\n");
			break;
		case ePostSet.Recommend:
			// Recommend shows only its button, not its icon.
			RecommendItem.Btn.gameObject.SetActive(true);
			break;
		}
	}

	private void SetGiftPost()
	{
		TPost.SetGiftInfo();
	}

	private void SetFriendPointPost()
	{
		TPost.SetFPointInfo();
	}

	/// <summary>
	/// Called by NGUI's click message on this object and reports the row index, which TownPost uses
	/// to move the highlight.
	/// </summary>
	private void OnClick()
	{
		if (clickFunc != null)
		{
			clickFunc(idx);
		}
	}
}
