/*
 * Turns a press and release on one banner into a selection call on HomunUI, unless the list was
 * dragged while held or the summon is equipped. Update records any scroll momentum seen during the
 * press, and the release clears that record.
 */
using UnityEngine;
using ZenriMex;

public class SummonBannerInfo : MonoBehaviour
{
	public HomunUI homunUI;
	public int idx;
	public Summons summon;
	
	public UISprite board;
	public UISprite selected;
	public UISprite block;
	public UILabel levelLabel;
	public UILabel costLabel;
	public UILabel kindLabel;
	public UILabel stateLabel;
	
	UIScrollView scrollView;

	bool bDown = false;
	bool bScroll = false;
	
	// Use this for initialization
	void Start ()
	{
		// Requires a UIDragScrollView on this same object.
		scrollView = this.gameObject.GetComponent<UIDragScrollView>().scrollView;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(bDown)
		{
			if(scrollView.currentMomentum != Vector3.zero)
				bScroll = true;
		}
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
			if(bScroll || summon.bEquiped)
			{
				bScroll = false;
				return;
			}
			
			homunUI.OnClickSummonBanner(idx);
		}
	}
}
