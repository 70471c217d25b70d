/*
 * Runs the gem-crafting panel. Picked inventory gems collect in m_Item, up to 10, and are laid out
 * as icons. Each change recomputes the possible outcomes from the gems' kind IDs and shows the
 * three most likely distinct type/grade results with percentages. Adding follows IconClick →
 * CheckItem, then an optional confirm popup, then EquipItem → Copy2TmpItem → SettingSlot →
 * SettingItemPosition. OnClickEquipItem reverses it and returns the gem to the inventory by OID.
 * CreateResSuccess and CreateResFail replace the chance display with the crafting result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class JewelContainer_Create : MonoBehaviour {

	public Container_JewelManagement m_JewelManagement;

	
	/// <summary>
	/// Holds up to 10 placed-gem icons, one per m_Item entry; CheckMaxCount caps m_Item at the same
	/// 10.
	/// </summary>
	public TownInvenItemIcon[] m_ItemList = new TownInvenItemIcon[10];
	/// <summary>
	/// Static and shared; JewelAnimCtrl also uses it to bound its slot loop.
	/// </summary>
	public static int MaxSlotCnt = 3;
	/// <summary>
	/// Indexed in parallel with m_ulJChance, so InitSlotData needs m_ulJChance to be at least as
	/// long.
	/// </summary>
	public UISprite[] m_uiJSlot;
	public UILabel[] m_ulJChance;
	private List<ZenriMex.Item> m_Item = new List<ZenriMex.Item>();
	/// <summary>
	/// Returns the live list itself, so callers see later adds and removals.
	/// </summary>
	public List<ZenriMex.Item> Item
	{
		get { return m_Item; }
	}

	/// <summary>
	/// Kind IDs mirroring m_Item in order; Copy2TmpItem rebuilds it and it is the input to the
	/// chance lookup.
	/// </summary>
	private List<int> m_TmpItem = new List<int>();		//일단한번 리스트에 담아서 보내는게 좋을거 같아서

	
	public GameObject[] m_goIocnParent;
	/// <summary>
	/// Holds one result icon per m_goIocnParent entry, created by CreateJewelIcon.
	/// </summary>
	private InJewelIcon[] m_goResJewelIcon;
	public GameObject m_goResPanel;
	public UILabel m_ulRes;

	public UILabel m_ulCompleteMsg;
	public UILabel m_ulInfoMsg;

	private List<ProtoData.GemStoneMakingInfo> m_ResItemChance 
		= new List<ProtoData.GemStoneMakingInfo>();
	private Dictionary<ulong, List<ProtoData.GemStoneMakingInfo>> m_ItemChanceHistory = new Dictionary<ulong, List<ProtoData.GemStoneMakingInfo>>();

	private CommonPopUp.PopupSet	m_PopUpSet = new CommonPopUp.PopupSet();
	private StringBuilder	m_txt = new StringBuilder();
	/// <summary>
	/// Serializes IconClick, so the checks and the add run as one step.
	/// </summary>
	private object lockObj = new object();

	#region Field

	/// <summary>
	/// Index into the inventory's Items, stored by CheckItem so that EquipItem can still find the
	/// gem after the confirm popup.
	/// </summary>
	private int m_iSelectIdx;
	private TownInvenItemIcon myTownInvenItemIcon;
	private InJewelInvenItem m_InJewelInvenItem;


	private string m_ChanceCreateJewelName;

	/// <summary>
	/// Make-gold of the last added or removed gem's grade; the cost button receives it added or
	/// subtracted.
	/// </summary>
	private int m_iCost;

	#endregion

	#region Method
	private void Awake()
	{
		Init();
	}

	/// <summary>
	/// Shows this container and hides the STR and Evol sibling containers.
	/// </summary>
	public void Show()
	{	
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);		
		
		m_JewelManagement.m_JewelContainer_STR.gameObject.SetActive(false);
		
		m_JewelManagement.m_JewelContainer_Evol.gameObject.SetActive(false);
	}

	public void Init()
	{	
		//결과 슬롯만들기
		CreateJewelIcon();
		// Result icons are created first so later resets find them in place; the chance lists
		// cleared at the end exist already through their field initializers.
		InitSlotData();

		for (int i = 0; i < m_ItemList.Length; i++)
		{
			if (m_ItemList[i] != null)
			{
				m_ItemList[i].clickFuncParam = OnClickEquipItem;
				m_ItemList[i].Init(-1);
				m_ItemList[i].gameObject.SetActive(false);
			}
		}

		if (m_Item != null)
			m_Item.Clear();

		if (m_TmpItem != null)
			m_TmpItem.Clear();

		if (m_ItemChanceHistory != null)
			m_ItemChanceHistory.Clear();

		m_InJewelInvenItem = null;
		m_iSelectIdx = -1;
		myTownInvenItemIcon = null;
		m_goResPanel.SetActive(false);

		m_ResItemChance.Clear();
		ShowInfoMsg(true);
		m_iCost = 0;
		m_TmpResItemChance.Clear();
		m_TmpChancePerInfos.Clear();
	}

	public void ShowInfoMsg(bool active)
	{
		m_ulInfoMsg.gameObject.SetActive(active);
		m_ulCompleteMsg.gameObject.SetActive(!active);
	}

	public void InitSlotData()
	{
		for (int i= 0; i < m_uiJSlot.Length; i++)
		{
			if (m_uiJSlot[i] != null) m_uiJSlot[i].spriteName = string.Empty;
			if (m_ulJChance[i] != null) m_ulJChance[i].text = string.Empty;
		}
	}

	public void IconClick(object param)
	{
		lock (lockObj)
		{
			TownInvenItemIcon icon = (TownInvenItemIcon)param;
			
			if (icon.idx == -1)
				return;
			
			if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
				return;
			
			//잼인벤토리에서 선택한 아이템이 있는지 확인
			m_InJewelInvenItem = m_JewelManagement.m_InJewelInvenCtrl.m_InJewelInvenItem;
			// When an inventory is selected, the clicked idx must match one of its icons that
			// still holds an item.
			if (m_InJewelInvenItem != null)
			{
				TownInvenItemIcon tmpItem = m_InJewelInvenItem.Icons.Find(x => x.idx == icon.idx);
				if (tmpItem == null || tmpItem.item == null)
					return;
			}

			// PreventClick is checked last, after the inventory reference has been refreshed.
			if (m_JewelManagement.PreventClick)
				return;

			
			CheckItem(icon);
		}
	}


	private void CheckItem(TownInvenItemIcon icon)
	{		
		if (m_InJewelInvenItem != null)
		{

			if (m_InJewelInvenItem.Items.Count <= 0) return;
			ZenriMex.Item item = m_InJewelInvenItem.Items[icon.idx];
			if (item == null) return;
		}

		if (CheckMaxCount() == false) return;
			
		m_iSelectIdx = icon.idx;
		myTownInvenItemIcon = icon;		

		// An equipped gem needs confirmation: ItemEquip runs from the popup's yes button and reads
		// the m_iSelectIdx and myTownInvenItemIcon stored above.
		if (icon.item.isEquiped) {
			m_PopUpSet.NullSet();
			m_PopUpSet.TitleText = LocalizeArdor.GetUIString("JEWEL_MANAGER", "UI_ST");
			m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");		//"아니오"
			m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
			m_PopUpSet.RightFunc = ItemEquip;

			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST"), LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_5", "UI_ST"));
			// Replace turns literal backslash-n sequences in the localized text into real line
			// breaks.
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet	, m_txt.ToString().Replace(@"\n", "\n"));
		}
		else
		{
			InitSlotData();			
			EquipItem();
		}
	}

	private bool CheckMaxCount()
	{
		if (m_Item.Count >= 10)
		{
			m_PopUpSet.NullSet();
			m_PopUpSet.TitleText = LocalizeArdor.GetUIString("JEWEL_CREATE", "UI_ST"); //"젬 제조"
			m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");		//"닫기"
			
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_1", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet	, m_txt.ToString().Replace(@"\n", "\n"));
			
			return false;
		}
		
		return true;
	}

	private void ItemEquip()
	{
		InitSlotData();		
		EquipItem();
	}

	/// <summary>
	/// Removes the clicked placed gem from m_Item; icon.idx is its position in m_Item and in
	/// m_ItemList.
	/// </summary>
	private void OnClickEquipItem(object param)
	{
		TownInvenItemIcon icon = (TownInvenItemIcon)param;

		if (icon.idx == -1)
			return;

		if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
			return;

		if (m_Item.Count <= 0) return;
		
		if (m_JewelManagement.PreventClick)
			return;

		ulong oid = 0;
		// Finds the OID of m_Item[icon.idx] before removal so the gem can be handed back to the
		// inventory.
		for (int i = 0; i < m_Item.Count; i++)
		{
			if (i == icon.idx)
			{
				ZenriMex.Item item = m_Item[i];
				if (item != null)
				{
					oid = item.OID;
				}
				break;
			}
		}

		// The cost is read from the clicked icon's grade before the list changes, so it can be
		// subtracted.
		m_iCost = ProtoData.GemMakeGoldProto.GetMakeGold(icon.item.grade);

		// With gems remaining, the chances are recomputed and SettingSlot subtracts the cost.
		// Removing the last gem instead clears the slots and history and subtracts the cost
		// directly.
		if (m_Item.Count > 1)
		{
			m_Item.RemoveAt(icon.idx);
			Copy2TmpItem();
			SettingSlot(icon.item.OID, false);
			SettingItemPosition();
			if (m_InJewelInvenItem != null)
				m_InJewelInvenItem.IconAdd(oid);
		}
		else
		{
			m_Item.Clear();
			InitSlotData();
			m_ItemChanceHistory.Clear();
			SettingItemPosition();
			m_JewelManagement.ChangeBtnCost(-m_iCost);
			if (m_InJewelInvenItem != null)
				m_InJewelInvenItem.IconAdd(oid);
		}
	}

	/// <summary>
	/// Adds the stored selection to m_Item, recomputes chances with the cost added, lays the icons
	/// out again and takes the gem out of the inventory view.
	/// </summary>
	private void EquipItem()
	{
		if (m_InJewelInvenItem == null) return;
		ZenriMex.Item item = m_InJewelInvenItem.Items[m_iSelectIdx];
		if (item == null) return;

		m_Item.Add(item);
		m_iCost = ProtoData.GemMakeGoldProto.GetMakeGold(item.grade);

		Copy2TmpItem();
		SettingSlot(myTownInvenItemIcon.item.OID, true);
		SettingItemPosition();
		
		if (m_InJewelInvenItem != null)
			m_InJewelInvenItem.IconRemove(item.OID);
	}

	List<ProtoData.GemStoneMakingInfo> m_TmpResItemChance 
			= new List<ProtoData.GemStoneMakingInfo>();
	public List<ProtoData.GemStoneMakingInfo> TmpResItemChance
	{
		get { return m_TmpResItemChance; }
	}

	Dictionary<ZenriMex.eGemType, ProtoData.GemMakeChancePerInfo> m_TmpChancePerInfos
			= new Dictionary<ZenriMex.eGemType, ProtoData.GemMakeChancePerInfo>();

	/// <summary>
	/// Rebuilds the outcome list. Each gem type returned for the current kinds gives four entries,
	/// at grade offsets -1, 0, +1 and +2 from baseGemGrade; base grade 3, for example, yields
	/// grades 2, 3, 4 and 5. With no chance info it returns before changing the cost or the slots.
	/// </summary>
	private void SettingSlot(ulong oid, bool equip)
	{
		//나온 확률정보를 합치면서 순서대로 로컬변수에 담는다
		m_ResItemChance.Clear();
		m_TmpResItemChance.Clear();
		m_TmpChancePerInfos.Clear();

		byte baseGemGrade = 0;
		ProtoData.GemMakeChanceProto.GetMakeGemChange(m_TmpItem, out baseGemGrade, out m_TmpChancePerInfos);

		if (m_TmpChancePerInfos.Count == 0) return;

		foreach (var item in m_TmpChancePerInfos)
		{
			InsertMakingInfo(item, baseGemGrade, item.Value.m_MinusGradePer, -1, ref m_TmpResItemChance);
			InsertMakingInfo(item, baseGemGrade, item.Value.m_EqualGradePer, 0, ref m_TmpResItemChance);
			InsertMakingInfo(item, baseGemGrade, item.Value.m_PlusGradePer, 1, ref m_TmpResItemChance);
			InsertMakingInfo(item, baseGemGrade, item.Value.m_2PlusGradePer, 2, ref m_TmpResItemChance);

		}

		if (equip)
			m_JewelManagement.ChangeBtnCost(m_iCost);
		else
			m_JewelManagement.ChangeBtnCost(-m_iCost);


		//여기 확률이 제일 높은 3가지로 준다
		m_TmpResItemChance.Sort((x, y) => SortingTotResItemChance(x, y));

		InitSlotData();
		int iCnt = 0;
		for (int i = 0; i < m_TmpResItemChance.Count; i++ )
		{
			ProtoData.GemStoneMakingInfo item = m_TmpResItemChance[i];

			// Clamping can give one type/grade twice; with base grade 1, offsets -1 and 0 both
			// become grade 1. Only the first, higher-chance entry is shown.
			if (SameExistCheck(i, m_TmpResItemChance, item)) continue;

			m_uiJSlot[iCnt].atlas
				= SingletonDontD<UIDataMgr>.Instance.GetJewelIcon((byte)item.m_GemType);

			m_uiJSlot[iCnt].spriteName
				= cJewelManager.Instance.GetSpriteName((byte)item.m_GemType, item.m_Grade);

			// m_MakePer is divided by 100, so 2500 shows as "25%" and 1250 as "12.5%".
			m_ulJChance[iCnt].text = (item.m_MakePer/100f).ToString() + "%";

			iCnt++;	//화면에 표시될 개수

			// At most three slots are filled; m_uiJSlot and m_ulJChance need at least three
			// entries.
			if (iCnt >= 3)
				return;

		}

	}

	/// <summary>
	/// Builds one outcome whose grade is base plus offset, clamped to 1–6: base 5 with +2 gives 7,
	/// stored as 6, and base 1 with -1 gives 0, stored as 1.
	/// </summary>
	private void InsertMakingInfo(System.Collections.Generic.KeyValuePair<ZenriMex.eGemType, ProtoData.GemMakeChancePerInfo> data,
	                              byte BaseGemGrade, int GradePer, int Grade, ref List<ProtoData.GemStoneMakingInfo> GemList)
	{
		ProtoData.GemStoneMakingInfo gem = new ProtoData.GemStoneMakingInfo();
		
		gem.m_GemType = data.Key;
		gem.m_MakePer = GradePer;
		gem.m_Grade = (byte)(BaseGemGrade + Grade);
		
		if (gem.m_Grade <= 1) //min 1
		{
			gem.m_Grade = 1;			
		}
		
		if (gem.m_Grade >= 6)
		{			
			gem.m_Grade = 6;
		}

		GemList.Add(gem);
	}

	/// <summary>
	/// Reports whether any entry before index cnt has the same gem type and grade.
	/// </summary>
	private bool SameExistCheck(int cnt, List<ProtoData.GemStoneMakingInfo> list, ProtoData.GemStoneMakingInfo gem)
	{
		for (int i = cnt - 1; i >= 0; i--)
		{
			if (list[i].m_GemType == gem.m_GemType
			    && list[i].m_Grade == gem.m_Grade)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Descending order by m_MakePer; equal values compare as 0, so List.Sort does not fix their
	/// order.
	/// </summary>
	private int SortingTotResItemChance(ProtoData.GemStoneMakingInfo x,
	                                    ProtoData.GemStoneMakingInfo y)
	{
		if(x.m_MakePer == y.m_MakePer) {
			return 0;
		} 
		else if(x.m_MakePer < y.m_MakePer) {
			return 1; 
		}
		else {
			return -1; 
		}
	}
		
	private void Copy2TmpItem()
	{
		m_TmpItem.Clear();
		for (int i = 0; i < m_Item.Count; i++)
		{			
			m_TmpItem.Add(m_Item[i].KindID);
		}
		
	}

	#region ItemListFunc
	private void ShowItemList(bool show)
	{
		for (int i = 0; i < m_ItemList.Length; i++)
		{
			if (m_ItemList[i] != null)
				m_ItemList[i].gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Places the first m_Item.Count icons at y 25. One icon sits at x 0. Two sit at -135 and 65.
	/// Three sit at -200, 0 and 200. Four or more spread evenly over -210..210; with 5 icons the
	/// gap is 105, giving -210, -105, 0, 105 and 210.
	/// </summary>
	private void SettingItemPosition()	//개수만큼 설정되서 존재 
	{
		int real_cnt = m_Item.Count;

		ShowItemList(false);

		for (int i = 0; i < m_ItemList.Length; i++)
		{	
			if (i <= real_cnt -1)
			{
				m_ItemList[i].ItemIconSet(m_Item[i], i, string.Empty); 	
				
				if (real_cnt == 1)
				{
					m_ItemList[i].transform.localPosition = new Vector3(0f, 25f, 0f);	
				}
				else if (real_cnt < 4)
				{
					float fStart = (real_cnt % 2 == 0)? -135f : -200f;
					m_ItemList[i].transform.localPosition = new Vector3(fStart + (200f * i), 25f, 0f);	
				}
				else
				{
					float fStart = -210f;
					float fGap = 420f / (real_cnt - 1);
					m_ItemList[i].transform.localPosition = new Vector3(fStart + (fGap * i), 25f, 0f);	
				}
				NGUITools.SetActive(m_ItemList[i].gameObject, true);			
			}
		}
	}
	#endregion

	/// <summary>
	/// Hides the panel and result icons, then shows one icon and slot sprite per returned gem.
	/// Infos.Length must not exceed the result icons or slots. Leftover slot sprites up to
	/// MaxSlotCnt and all chance labels are cleared before the panel reopens.
	/// </summary>
	public void CreateResSuccess(ZenriMex.GemstoneInfo[] Infos)
	{
		m_goResPanel.SetActive(false);

		for (int i = 0; i < m_goResJewelIcon.Length; i++)
		{
			m_goResJewelIcon[i].gameObject.SetActive(false);			
		}

		ShowInfoMsg(false);
		m_txt.Remove(0, m_txt.Length);
		// The localized format receives the number of gems made as {0}.
		m_txt.AppendFormat(LocalizeArdor.GetUIString("JEWEL_CREATE_RES_MSG", "UI_ST"), Infos.Length);
		m_ulCompleteMsg.text = m_txt.ToString();

		for (int i = 0; i < Infos.Length; i++)
		{
			m_goResJewelIcon[i].gameObject.SetActive(true);
			m_goResJewelIcon[i].SetJewel(i, new ZenriMex.Gemstone(Infos[i]));

			m_uiJSlot[i].atlas 
					= SingletonDontD<UIDataMgr>.Instance.GetJewelIcon(Infos[i].m_GemType);

			m_uiJSlot[i].spriteName
					= cJewelManager.Instance.GetSpriteName(Infos[i].m_GemType, Infos[i].m_Grade);

			NGUITools.SetActive(m_goResJewelIcon[i].m_select.gameObject, true);		
		}

		for (int i = Infos.Length; i < MaxSlotCnt; i++)
		{
			m_uiJSlot[i].spriteName = string.Empty;
		}

		for (int i = 0; i < m_ulJChance.Length; i++)
		{
			m_ulJChance[i].text = string.Empty;
		}

		m_goResPanel.SetActive(true);
		m_ulRes.text = LocalizeArdor.GetUIString("JEWEL_CREATE_RES_SUC", "UI_ST");
	}

	/// <summary>
	/// Clears the chance slots and result icons and shows the failure texts.
	/// </summary>
	public void CreateResFail()
	{
		InitSlotData();			

		ShowInfoMsg(false);
		m_ulCompleteMsg.text = LocalizeArdor.GetUIString("JEWEL_CREATE_FAIL", "UI_ST");
		
		for (int i = 0; i < m_goResJewelIcon.Length; i++)
		{
			m_goResJewelIcon[i].gameObject.SetActive(false);			
		}

		m_goResPanel.SetActive(true);
		m_ulRes.text = LocalizeArdor.GetUIString("JEWEL_CREATE_RES_FAIL", "UI_ST");
	}
	#endregion

	/// <summary>
	/// Allocates the icon array on first use and creates only missing icons, so repeated Init calls
	/// reuse them. The first three stack downward 83 units apart at y 296, 213 and 130; any further
	/// index stays at 0.
	/// </summary>
	private void CreateJewelIcon()
	{
		for (int i = 0; i < m_goIocnParent.Length; i++)
		{
			if (m_goResJewelIcon == null)
				m_goResJewelIcon = new InJewelIcon[m_goIocnParent.Length];

			if (m_goResJewelIcon[i] == null)
			{
				m_goResJewelIcon[i] = NGUITools.AddChild(m_goIocnParent[i], m_JewelManagement.m_goJeewlIcon).GetComponent<InJewelIcon>();
				
				float fStart = 0.0f;
				switch(i)
				{
				case 0:
					fStart = 296.0f;
					break;
				case 1:
					fStart = 213.0f;
					break;
				case 2:
					fStart = 130.0f;
					break;
				}
				
				m_goResJewelIcon[i].transform.localPosition = new Vector3(0.0f, fStart, 0.0f);
			}
			
			m_goResJewelIcon[i].gameObject.SetActive(false);			
		}
	}
}
