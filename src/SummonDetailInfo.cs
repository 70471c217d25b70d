/*
 * Holds references to the summon detail popup's labels, sprites and buttons, which
 * HomunUI.OnClickSummonIcon fills in.
 */
using ZenriMex;
using UnityEngine;

public class SummonDetailInfo : MonoBehaviour
{
    public UILabel SummonsName;
	public UILabel levelLabel;
	public UILabel limitLabel;
	public UILabel costLabel;
	public UISprite attribute;
	public UILabel kindLabel;
	public UISprite[] grade;
	public UISlider exp;
	public UILabel hpLabel;
	public UILabel atkLabel;
	public UILabel defLabel;
	public UILabel lucLabel;
	public UISprite[] item;
	public UILabel limitPriceLabel;
	public UILabel levelPriceLabel;
	public UISprite illust;
	
	/// <summary>
	/// HomunUI enables limitBtn, disables levelBtn, and enables sellBtn only for unequipped
	/// summons.
	/// </summary>
	public UIButton limitBtn;
	public UIButton levelBtn;
	public UIButton sellBtn;
}
