/*
 * Shows one of the five deck slots and forwards taps to HomunUI.OnClickDeck with its slot index.
 * HomunUI fills summon and icon, and uses the Set*Active methods to show or hide each stat's label
 * and arrow together.
 */
using ZenriMex;
using UnityEngine;

public class SummonDeckInfo : MonoBehaviour
{
	public HomunUI homunUI;
	public byte idx;
	public Summons summon;
	
	public UISprite icon;
	public UISprite hpCompare;
	public UISprite atkCompare;
	public UISprite defCompare;
	public UISprite lucCompare;
	public UILabel hpLabel;
	public UILabel atkLabel;
	public UILabel defLabel;
	public UILabel lucLabel;
	
	void OnPress(bool isDown)
	{
		// Acts on press down rather than release, unlike banners and icons, so no drag check
		// applies here.
		if(isDown)
		{
			homunUI.OnClickDeck(idx);
		}
	}
	
	public void SetHpActive(bool bActive)
	{
		hpLabel.gameObject.SetActive(bActive);
		hpCompare.gameObject.SetActive(bActive);
	}
	
	public void SetAtkActive(bool bActive)
	{
		atkLabel.gameObject.SetActive(bActive);
		atkCompare.gameObject.SetActive(bActive);
	}
	
	public void SetDefActive(bool bActive)
	{
		defLabel.gameObject.SetActive(bActive);
		defCompare.gameObject.SetActive(bActive);
	}
	
	public void SetLucActive(bool bActive)
	{
		lucLabel.gameObject.SetActive(bActive);
		lucCompare.gameObject.SetActive(bActive);
	}
}
