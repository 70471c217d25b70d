/*
 * Handles one icon in the collection grid. A release without drag opens the summon detail when a
 * summon is set, or the inventory expansion popup for a buy slot with idx -1. Drag detection works
 * the same way as on the banners.
 */
using ZenriMex;
using UnityEngine;

public class SummonIconInfo : MonoBehaviour
{
	public HomunUI homunUI;
	public int idx;
	public Summons summon;
	
	public UISprite icon;
	public UISprite skill;
	public UILabel levelLabel;

	UIScrollView scrollView;

	bool bDown = false;
	bool bScroll = false;

	// Use this for initialization
	void Start()
	{
		scrollView = this.gameObject.GetComponent<UIDragScrollView>().scrollView;
	}

	// Update is called once per frame
	void Update()
	{
		if (bDown)
		{
			if (scrollView.currentMomentum != Vector3.zero)
				bScroll = true;
		}
	}

	/// <summary>
	/// Restores the empty placeholder; HomunUI calls this for slots past the summon count.
	/// </summary>
	public void Init()
	{
		icon.spriteName = "homunculus_0000_icon";
		levelLabel.text = string.Empty;
	}

	void OnPress(bool isDown)
	{
		if(isDown)
		{
			bDown = true;
		}
		else
		{
			bDown = false;
			if(bScroll)
			{
				bScroll = false;
				return;
			}
			
			if(summon != null)
				homunUI.OnClickSummonIcon(idx);
			if(idx <= -1)
				homunUI.OnClickSummonIconSell();
		}
	}
}
