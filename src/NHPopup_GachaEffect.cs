/*
 * Plays summon and item gacha result animations. The ShowWindow overloads accept server result
 * packets or raw info objects, with or without a sale percent and price. Packet forms unwrap to
 * their infos, single results go to InGachaEffect, and multiple results go to InGacha10Effect.
 * Sale forms play the effect first and then fill the two sale labels through UpdateSaleInfo. Both
 * effect components and the popup type are resolved in Awake, so every overload depends on Awake
 * having run.
 */
using UnityEngine;

public class NHPopup_GachaEffect : NHGUIPopup<NHPopup_GachaEffect>
{
	/// <summary>
	/// Invalid is -1 and holds until Awake resolves the type; the remaining members count up from 0
	/// in declaration order.
	/// </summary>
	public enum ePopupType
	{
		Invalid = -1,
		Popup_GachaEffect,
		Popup_Gacha10Effect,
		Popup_GachaEffect_Short,
		Popup_GachaFriend10Effect,
	}

	#region Fields

	public UILabel uiLabelSalePercent;
	public UILabel uiLabelSalePay;

	[NHInspectorDecorator("OnInspectorGUI", false, NHInspectorDecoratorEnableType.Both)]
	public int __InspectorGUI__;

	#endregion

	#region Fields

	private InGacha10Effect inGacha10Effect;
	private InGachaEffect inGachaEffect;

	private ePopupType popupType = ePopupType.Invalid;

	#endregion

	#region Unity Action

	protected void Awake()
	{
		base.Awake();

		popupType = PopupNameToEnum<ePopupType>(ePopupType.Invalid);
		inGachaEffect = GetComponent<InGachaEffect>();
		inGacha10Effect = GetComponent<InGacha10Effect>();
	}

	#endregion

	#region Framework & UI Action

	void ShowWindow(float salePercent, int salePay, NHAsyncServerCaller.Params_S2C_GachaResult gachaResult)
	{
		ShowWindow(gachaResult.Info);

		UpdateSaleInfo(salePercent, salePay);
	}

	void ShowWindow(float salePercent, int salePay, ZenriMex.SummonsInfo info)
	{
		ShowWindow(info);

		UpdateSaleInfo(salePercent, salePay);
	}

	void ShowWindow(NHAsyncServerCaller.Params_S2C_GachaResult gachaResult)
	{
		ShowWindow(gachaResult.Info);
	}

	void ShowWindow(ZenriMex.SummonsInfo info)
	{
		ZenriMex.Summons summons = new ZenriMex.Summons(info);

		inGachaEffect.SetSummonAnimFunc(summons, null, null);
	}

	void ShowWindow(float salePercent, int salePay, NHAsyncServerCaller.Params_S2C_GachaTenResult gachaTenResult)
	{
		ShowWindow(gachaTenResult.Infos);

		UpdateSaleInfo(salePercent, salePay);
	}

	void ShowWindow(float salePercent, int salePay, ZenriMex.SummonsInfo[] infos)
	{
		ShowWindow(infos);

		UpdateSaleInfo(salePercent, salePay);
	}

	void ShowWindow(NHAsyncServerCaller.Params_S2C_GachaTenResult gachaTenResult)
	{
		ShowWindow(gachaTenResult.Infos);
	}

	void ShowWindow(ZenriMex.SummonsInfo[] infos)
	{
		ZenriMex.User myUser = ZenriMex.ArdorServer.MyUser;

		// Holds the user's summons list as it stands when this overload runs, and is used below to
		// decide which results are marked new.
		System.Collections.Generic.List<ZenriMex.Summons> beforeSummons = myUser.SummonInven.summonsList;

		ZenriMex.Summons[] summons = new ZenriMex.Summons[infos.Length];
		for (int i = 0, countI = infos.Length; i < countI; ++i)
		{
			// A result is marked new only when the list holds exactly one summons of its KindID.
			// For example, if the list holds two summons of kind 7, a kind-7 result stays
			// unmarked, and it also stays unmarked when the list holds none.
			summons[i] = new ZenriMex.Summons(infos[i]);

			// 소환수 신규 등록 된시
			summons[i].isNew = (NHCommonUtils.CountIf(beforeSummons, delegate(ZenriMex.Summons s) { return s.KindID == summons[i].KindID; }) == 1);
		}

		inGacha10Effect.SetGacha10Effect(summons, null, null);
	}

	void ShowWindow(float salePercent, int salePay, NHAsyncServerCaller.Params_S2C_ItemGachaResult itemGachaResult)
	{
		ShowWindow(itemGachaResult.Info);

		UpdateSaleInfo(salePercent, salePay);
	}

	void ShowWindow(float salePercent, int salePay, ZenriMex.ItemInfo info)
	{
		ShowWindow(info);

		UpdateSaleInfo(salePercent, salePay);
	}

	void ShowWindow(NHAsyncServerCaller.Params_S2C_ItemGachaResult itemGachaResult)
	{
		ShowWindow(itemGachaResult.Info);
	}

	void ShowWindow(ZenriMex.ItemInfo info)
	{
		inGachaEffect.SetItemAnimFunc(new ZenriMex.Item(info), null, null);
	}

	void ShowWindow(float salePercent, int salePay, NHAsyncServerCaller.Params_S2C_GachaItemTenResult gachaItemTenResult)
	{
		ShowWindow(gachaItemTenResult);

		UpdateSaleInfo(salePercent, salePay);
	}

	void ShowWindow(NHAsyncServerCaller.Params_S2C_GachaItemTenResult gachaItemTenResult)
	{
		// Wraps each item info in an Item, keeping the packet's order and length, before handing
		// the whole array to the ten-result effect.
		ZenriMex.Item[] items = new ZenriMex.Item[gachaItemTenResult.Infos.Length];
		for (int i = 0, countI = gachaItemTenResult.Infos.Length; i < countI; ++i)
			items[i] = new ZenriMex.Item(gachaItemTenResult.Infos[i]);

		inGacha10Effect.SetItem10Effect(items);
	}

	public override bool OnPressAndroidBackKey()
	{
		// Resets the ten-result effect before the base back-key handling runs.
		inGacha10Effect.FxInit();
		return base.OnPressAndroidBackKey();
	}

	#endregion

	#region Command Private Methods

	void UpdateSaleInfo(float salePercent, int salePay)
	{
		// Mathf.RoundToInt rounds halves to the even integer, so 12.5 shows as "12%" and 13.5
		// shows as "14%".
		NHCommonUtils.Safe(uiLabelSalePercent).text = NHCommonUtils.Fmt("{0}%", Mathf.RoundToInt(salePercent));
		// N0 drops decimals and inserts group separators for the current culture, so 12345 shows
		// as "12,345" under an English culture.
		NHCommonUtils.Safe(uiLabelSalePay).text = NHCommonUtils.Fmt("{0:N0}", salePay);
	}

	#endregion
}
