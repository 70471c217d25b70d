// What the store's popups' code finds in their own prefabs: the NH store's four columns of draw buttons and prices, the old
// store's widget, its black market's bonus icons, its Limit tab's list (its grid and pack row) and its purchase result's OK,
// its draw tab's item draws and its goods' buy taps, a package row's seven
// item places, the gacha result popups' reveal (the old UI's effect on the same object, InGachaEffect for one,
// InGacha10Effect for ten and one), its rank clips (blank: no art), the eleven icons with the animation each opens with,
// the rank sprites, and the buttons' calls as the prefab stores them (the NH popup's OK and Cancel are the ten-draw's
// draw-again and close buttons).
using System;
using UnityEngine;

public static partial class Windows
{
	// 등급 (1 ~ 7) 마다 하나씩: 빈 클립, 스프라이트.
	const int RANKS = 7;

	static void Store(GameObject go, Type component)
	{
		// 패키지 한 줄: 상품 자리 일곱 (PackageShopGood 의 상품 수), 각각 이름 글.
		if (component == typeof(NHGUIItem_StorePackage))
			for (int i = 0; i < ZenriMex.CSDefine.MAX_PACKAGESHOP_GOODS_CNT; i++)
				SceneObjects.Make<UILabel>("label", SceneObjects.Make("item[" + i + "]", go.GetComponent<NHGUIItem_StorePackage>().uiGoItem.transform).transform);
		// 옛 상점: 제 위젯 (창이 뿌리에 붙여 나타나게 한다), 분류 탭 (한 무리), 탭마다 제 뿌리 안의 목록 (작은 상품, 뽑기, 크라운:
		// 뿌리와 함께 켜지고 꺼진다), 블랙 마켓 보너스 목록의 아이콘 열다섯 (Icon/Icon01.., 각각 제 글).
		if (component == typeof(Container_Store))
		{
			Container_Store store = go.GetComponent<Container_Store>();
			go.AddComponent<UIWidget>();
			foreach (UIToggle tab in store.CategoryToggles)
				tab.group = go.GetInstanceID();
			store.SmallItemGrid.transform.parent = store.SmallParent.transform;
			store.CashGrid.transform.parent = store.CashParent.transform;
			store.CrownGrid.transform.parent = store.CrownParent.transform;
			foreach (LimitStoreBonusList list in go.GetComponentsInChildren<LimitStoreBonusList>(true))
			{
				Transform icons = SceneObjects.Make("Icon", list.transform).transform;
				for (int i = 1; i <= LimitStoreBonusList.MAX_ICON_CNT; i++)
					SceneObjects.Make<UILabel>("Label", SceneObjects.Make<UISprite>("Icon" + i.ToString("00"), icons).transform);
			}
			// 뽑기 탭의 큰 상품 칸 (CashGrid 아래, 제 상품 번호): 크라운 아이템 뽑기 (5), 우정 포인트 아이템 뽑기 (19); 누르면 제 상품을 산다.
			foreach (int code in new[] { 5, 19 })
			{
				InStoreBigItem card = (InStoreBigItem)SceneObjects.Add(SceneObjects.Make("InStoreBigItem" + code, store.CashGrid.transform), typeof(InStoreBigItem), true);
				card.m_Code = code;
				OnClick(card.gameObject.AddComponent<UIButton>(), card, "OnDrawFunc");
			}
			// 패키지 탭: 제 스크롤 뷰, 그 첫 자식의 줄 (UIGrid), 두 패키지 프리팹 (PackageStorePack, 상품 자리 일곱; 누르면 산다).
			PackStoreScrollView packs = store.m_PackStore.m_ScrollView;
			packs.gameObject.AddComponent<UIScrollView>();
			SceneObjects.Make<UIGrid>("Grid", packs.transform);
			foreach (GameObject pref in new[] { packs.goMonthPackPref, packs.goSpecialPackPref })
			{
				PackageStorePack pack = (PackageStorePack)SceneObjects.Add(pref, typeof(PackageStorePack), true);
				Grow(pack, "ulIcon", ZenriMex.CSDefine.MAX_PACKAGESHOP_GOODS_CNT);
				Grow(pack, "usIcon", ZenriMex.CSDefine.MAX_PACKAGESHOP_GOODS_CNT);
				OnClick(pref.AddComponent<UIButton>(), pack, "OnClickPurchase");
			}
			// 블랙 마켓 탭: 제 스크롤 뷰 (그 패널), 그 첫 자식의 줄 (UIGrid) 과 상품 줄의 틀 (LimitStoreLuckPack, 보너스 자리 여섯;
			// 누르면 산다); 보너스 판은 스크롤 밖 (탭의 뿌리), 목록의 있고 없음은 탭의 뿌리가 듣는다.
			LimitStoreScrollView limits = store.m_LimitStore.m_ScrollView;
			limits.gameObject.AddComponent<UIScrollView>();
			limits.gameObject.AddComponent<UIPanel>();
			UnityEngine.Object.DestroyImmediate(limits.goContainer_LimitStore);
			limits.goContainer_LimitStore = store.m_LimitStore.gameObject;
			limits.goBonusStorePanel.transform.parent = store.m_LimitStore.transform;
			limits.bonusList.transform.parent = limits.goBonusStorePanel.transform;
			LimitStoreLuckPack luck = (LimitStoreLuckPack)SceneObjects.Add(SceneObjects.Make("LimitStoreLuckPack", SceneObjects.Make<UIGrid>("Grid", limits.transform).transform), typeof(LimitStoreLuckPack), true);
			Grow(luck, "ulBonusIconLabel", LimitStoreLuckPack.MaxBonusItemCount);
			Grow(luck, "usBonusIcon", LimitStoreLuckPack.MaxBonusItemCount);
			OnClick(luck.gameObject.AddComponent<UIButton>(), luck, "OnClickPurchase");
		}
		// 새 상점의 탭 (크라운, 우정): 한 무리, 하나를 켜면 다른 것이 꺼진다. 뽑기 버튼과 가격 글은 창의 표 (gachaTypePackages)
		// 의 네 칸: 소환, 10 소환, 아이템, 10 아이템.
		if (component == typeof(NHWindow_Store))
		{
			foreach (UIToggle tab in go.GetComponent<NHWindow_Store>().uiTabs)
				tab.group = go.GetInstanceID();
			foreach (string field in new[] { "uiButtonCrownPackages", "uiButtonFriendPackages", "uiLabelCrownPrices", "uiLabelFriendPrices" })
				Grow(go.GetComponent<NHWindow_Store>(), field, 4);
		}
		// 블랙 마켓 구매 결과 팝업의 확인 버튼.
		if (component == typeof(Container_LimitStoreGacha))
			OnClick(SceneObjects.Make<UIButton>("OkBtn", go.transform), go.GetComponent<Container_LimitStoreGacha>(), "OkBtnFunc");
		// 옛 상점의 작은 상품 칸: 누르면 제 상품을 산다 (OnDrawFunc).
		if (component == typeof(InStoreSmallItem))
			OnClick(go.AddComponent<UIButton>(), go.GetComponent<InStoreSmallItem>(), "OnDrawFunc");
		if (component != typeof(NHPopup_GachaEffect))
			return;
		// 연출이 창보다 먼저 깬다: 옛 UI 가 있으면 연출의 Awake 가 (아직 부모 없는) 팝업을 옛 UI 의 뿌리로 옮기고, 창의
		// Awake 가 그것을 창들의 뿌리로 데려온다 (반대 순서면 연출이 창들의 뿌리째 옮기며 그 뿌리를 지운다).
		UnityEngine.Object.DestroyImmediate(go.GetComponent<NHPopup_GachaEffect>());
		while (go.transform.childCount > 0)
			UnityEngine.Object.DestroyImmediate(go.transform.GetChild(0).gameObject);
		if (go.name.Contains("10"))
			Gacha10Effect((InGacha10Effect)SceneObjects.Add(go, typeof(InGacha10Effect), true));
		else
			GachaEffect((InGachaEffect)SceneObjects.Add(go, typeof(InGachaEffect), true));
		SceneObjects.Add(go, typeof(NHPopup_GachaEffect), true);
	}

	// 한 번 뽑기의 연출: 등급마다 빈 클립 (등급 애니메이션에 그 이름의 상태).
	static void GachaEffect(InGachaEffect effect)
	{
		effect.RankClip = new AnimationClip[RANKS];
		for (int i = 0; i < RANKS; i++)
		{
			effect.RankClip[i] = new AnimationClip { name = "Rank" + (i + 1) };
			effect.RankAnim.AddClip(effect.RankClip[i], effect.RankClip[i].name);
		}
	}

	// 11 연 뽑기의 연출: 열한 칸 (각각 여는 애니메이션), 등급 스프라이트, 버튼들 (모두 열기, 다시 뽑기, 닫기).
	static void Gacha10Effect(InGacha10Effect effect)
	{
		effect.m_GachaIcon = new InGachaSummonIcon[11];
		for (int i = 0; i < effect.m_GachaIcon.Length; i++)
		{
			GameObject icon = SceneObjects.Make("m_GachaIcon[" + i + "]", effect.transform);
			icon.AddComponent<Animation>().AddClip(effect.m_GachaClip, effect.m_GachaClip.name);
			effect.m_GachaIcon[i] = (InGachaSummonIcon)SceneObjects.Add(icon, typeof(InGachaSummonIcon), true);
		}
		effect.m_RankSprite = new UISprite[RANKS];
		for (int i = 0; i < RANKS; i++)
			effect.m_RankSprite[i] = SceneObjects.Make<UISprite>("m_RankSprite[" + i + "]", effect.transform);
		effect.m_Gacha.clip.length = 3f;	// 빈 도입 클립도 3 초는 돈다: 그동안 모두 열기를 누를 수 있다
		// 아이콘 무리의 클립 (도입과 함께): 처음에 칸마다 오라 (TotalIconPaticle), 이어 칸을 하나씩 연다 (_ChoiceIcon_1..11);
		// 그 이벤트를 받는 것은 InGacha10AnimKey.
		effect.m_IconTotal.gameObject.AddComponent<InGacha10AnimKey>().m_Gacha10Effect = effect;
		effect.m_Rank = SceneObjects.Make("m_Rank", effect.transform).AddComponent<Animation>();	// 마지막 칸의 등급 애니메이션 (제 것)
		effect.m_Rank.clip = new AnimationClip { name = "Rank" };
		effect.IconAuraFxName = "FX_UI_GachaIconAura";	// 칸의 효과 (FX_UI 번들의 빈 효과 프리팹: BattleScenes 의 FX/)
		effect.IconOpenFxName = "FX_UI_GachaIconOpen";
		effect.IconSpecialFxName = "FX_UI_GachaIconSpecial";
		effect.m_IconTotal.clip.length = effect.m_Gacha.clip.length;
		effect.m_IconTotal.clip.AddEvent(new AnimationEvent { functionName = "TotalIconPaticle" });
		for (int i = 1; i <= effect.m_GachaIcon.Length; i++)
			effect.m_IconTotal.clip.AddEvent(new AnimationEvent { functionName = "_ChoiceIcon_" + i, time = 0.2f * i });
		OnClick(effect.AllOpenBtn, effect, "AllOpenFunc");
		OnClick(effect.PriceBtn, effect, "ReDrawFunc");
		OnClick(effect.CloseBtn, effect, "CloseFunc");
		// NH 상점의 팝업: 다시 뽑기가 창의 OK, 닫기가 창의 Cancel (창이 깨며 두 버튼의 부름을 제 것으로 바꾼다).
		NHPopup_GachaEffect popup = effect.gameObject.AddComponent<NHPopup_GachaEffect>();
		popup.uiButtonOK = effect.PriceBtn;
		popup.uiButtonCancel = effect.CloseBtn;
	}

	// 버튼이 누르면 부르는 것, 프리팹에 저장된 대로 (대상과 메서드 이름: 복제본에서는 복제본의 것).
	static void OnClick(UIButton button, MonoBehaviour target, string method)
	{
		EventDelegate call = new EventDelegate();
		call.Set(target, method);
		button.onClick.Add(call);
	}
}
