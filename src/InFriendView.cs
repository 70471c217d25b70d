/*
 * Shows another player's profile in a popup: combat totals, base stats, level and name, equipped
 * costume, items and summons, and a 3D model of the character. Awake puts SetFriendInfo in the
 * popup call table, and ShowWindow dispatches to it with a UserStatInfo and a Character.
 * SetFriendInfo clears the view through Init, fills it, builds the model and registers ExitFunc on
 * the UI state machine's back path, which ExitFunc removes again. Character tabs ask
 * ArdorServerCaller for another kind of the same player, and a persisted flag decides whether the
 * stat block is open. The summon detail popup hides the model, and OnCloseSummon rebuilds it from
 * the saved kind and costume.
 */
using UnityEngine;
using ZenriMex;
using System.Text;

#region<< 2014-11-22 >>

public class InFriendView : GUIPopupWindow {

#region public Var
	
	public UILabel m_PowerFulTxt;
	public UILabel m_ToughTxt;
	public UILabel m_ATKTxt;
	public UILabel m_DEFTxt;
	public UILabel m_HPTxt;
	public UILabel m_LUCTxt;
	public UILabel m_LvNameTxt;

	public UIWidget m_Stat; 
	public UIWidget m_StatOpen; 
	public UIWidget m_StatClose; 

	public Transform m_TopLeft;
	public Transform m_BottomRight;

	public UIToggle[] m_SelectTap;

	public TownInvenItemCostumeIcon m_CostumeItemIcon;
	public TownInvenItemIcon[] m_EquipItemIcon;
	public TownInvenSummonIcon[] m_SummonEquipIcon;
	#endregion

	private UITweener[]				m_tweener;
	/// <summary>
	/// Kind on screen: None after Init, then m_KindID cast to a kind. CharacterTapFunc compares
	/// against it, so clicking the shown tab sends nothing.
	/// </summary>
	private eCharacterKind			m_eNowCharacter = eCharacterKind.None;

	/// <summary>
	/// Costume kind used when the model is rebuilt after a summon popup. It is -1 until the first
	/// fill, 0 when slot 0 holds no costume, and otherwise that costume's KindID.
	/// </summary>
	private int						m_CostumeID = -1;
	/// <summary>
	/// Trimmed nickname, kept apart from the level label so CharacterTapFunc can send the bare
	/// name.
	/// </summary>
	private string					m_NickName = string.Empty;

	StringBuilder m_txt = new StringBuilder();
	Transform cachedTransform;


	/// <summary>
	/// Does nothing when no UI state machine exists, so the InFriendView_Info handler is only
	/// registered when one is present.
	/// </summary>
	protected void Awake() {
		if (UIStateMachine.StaticUIMachine == null) return;
		
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InFriendView_Info] = SetFriendInfo;
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, this.transform);
		
		// A panel already on the object is reused and one is added only when missing. Depth two
		// above the common popup root draws this window over it.
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null)
		{
			panel = gameObject.AddComponent<UIPanel>();
		}
		panel.depth = UIStateMachine.StaticUIMachine.rootPopupCommon_Child.depth + 2;
	}
	
    /// <summary>
    /// The type index picks the handler from deleCall; only InFriendView_Info is registered here, so
    /// any other type has no handler of its own.
    /// </summary>
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		base.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
		(deleCall[type])(arg1, arg2, arg3);
		
		eUIState nowState = UIStateMachine.StaticUIMachine.NowUIStateKey;
		if (nowState != eUIState.TW_FRIEND) return;
	}

	public void SetFriendInfo(object param1 = null, object param2 = null, object param3 = null) {

		UserStatInfo pUserStatInfo = (UserStatInfo)param1;
		Character pCharacter = (Character)param2;

		// Init runs before the null check, so a null UserStatInfo leaves a blank view and skips
		// the model, the back path and activation.
		Init();

		if (pUserStatInfo == null) return;

		// When the stat info is not null, the character is read with no check and must not be
		// null.
		SummonsDeck summons = pCharacter.summonsDeck;

		int chaKind = 0;
		m_CostumeID = chaKind;

		// n0 gives group separators and no decimals in the current culture; for example, 1234567
		// shows as 1,234,567 under an English culture.
		m_PowerFulTxt.text = string.Format("{0:n0}", pUserStatInfo.m_DPSPoint);
		m_ToughTxt.text = string.Format("{0:n0}", pUserStatInfo.m_DEFPoint);
		
		m_ATKTxt.text = string.Format("{0:n0}", pUserStatInfo.m_ATK);
		m_DEFTxt.text = string.Format("{0:n0}", pUserStatInfo.m_DEF);
		m_HPTxt.text = string.Format("{0:n0}", pUserStatInfo.m_HP);
		m_LUCTxt.text = string.Format("{0:n0}", pUserStatInfo.m_LUC);
		
		// The builder is cleared first, so level 12 with nickname "  abc " gives exactly "Lv.12
		// abc".
		m_txt.Remove(0, m_txt.Length);		
		m_NickName = pUserStatInfo.m_NickName.Trim();
		m_txt.AppendFormat("Lv.{0} {1}", pUserStatInfo.m_Level, m_NickName);
		m_LvNameTxt.text = m_txt.ToString();

		m_eNowCharacter = (eCharacterKind)pUserStatInfo.m_KindID;

		for(byte i = 0; i < m_SelectTap.Length; i++) {
			m_SelectTap[i].value = false;
		}
		
		// Kinds are 1-based and tabs 0-based: kind 1 checks tab 0, while kind 0 or a kind above
		// the tab count throws IndexOutOfRangeException.
		m_SelectTap[pUserStatInfo.m_KindID - 1].value = true;

		//Summons
		for (byte i = 0; i < 5; i++) {

			// Five slots are read, so m_SummonEquipIcon needs at least five entries. An empty slot
			// keeps Init's blank icon and gets no click handler.
			Summons o = summons.GetSummons(i);
			if (o == null) continue;
			m_SummonEquipIcon[i].clickFunc = OnClickSummonSlot;
			m_SummonEquipIcon[i].SummonIconSet(o, i, false);
		}

		for (byte i = 0; i < pCharacter.ItemEquipSlots.Length; i++) {
			Item item = pCharacter.ItemEquipSlots[i];
			if (item == null) continue;
		}

		//Item
		for (byte i = 0; i < m_EquipItemIcon.Length + 1; i++) {

			// Slot 0 is the costume and slot i feeds m_EquipItemIcon[i - 1]. With 6 item icons,
			// slots 0 to 6 are read, so ItemEquipSlots must hold at least 7 entries.
			Item itemEquip = pCharacter.ItemEquipSlots[i];

			if (itemEquip == null) continue;

			if (i == 0) {
				m_CostumeItemIcon.CostumeIconSet(itemEquip, 0);
				m_CostumeItemIcon.clickFunc = OnClickCostumeSlot;

				// The costume's KindID goes both to the model builder below and to m_CostumeID for
				// OnCloseSummon.
				chaKind = pCharacter.ItemEquipSlots[i].KindID;
				m_CostumeID = chaKind;
			}
			else {
				m_EquipItemIcon[i - 1].ItemIconSet(itemEquip, i - 1, string.Empty);
				m_EquipItemIcon[i - 1].clickFunc = OnClickItemSlot;
			}
		}

		// Both indicators are hidden, then only the one matching the persisted flag is shown, the
		// same layout StatOpenFunc keeps.
		NGUITools.SetActive(m_StatOpen.gameObject, false);
		NGUITools.SetActive(m_StatClose.gameObject, false);

		NGUITools.SetActive(m_Stat.gameObject, cPersistData.Instance.bFriendStatOpen);

		if (cPersistData.Instance.bFriendStatOpen) {
			NGUITools.SetActive(m_StatOpen.gameObject, true);
		}
		else {
			NGUITools.SetActive(m_StatClose.gameObject, true);
		}

		// The current group is passed in and the returned one replaces it, so ExitFunc and
		// OnClickSummonSlot deactivate the model now on screen.
		CommonUI3DGroup savCharGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
	
		UIStateMachine.StaticUIMachine.m_UI3DGroup 
			= SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(savCharGroup, m_eNowCharacter, m_TopLeft, m_BottomRight, 0.3f, chaKind);
		
		if (UIStateMachine.StaticUIMachine != null) {
			UIStateMachine.StaticUIMachine.AddPath(gameObject, new System.Action[] {
				ExitFunc
			});
		}

		// Only a hidden window is faded in and animated. A refill while visible changes the
		// contents without replaying the tweens. The object is activated before TweenEnable so the
		// tween lookup finds its children.
		if (gameObject.activeSelf == false) {
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);		
			NGUITools.SetActive(gameObject, true);
			TweenEnable();
			TweenPlay();
		}
	}
		
	public void ExitFunc() {
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);

		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(UIStateMachine.StaticUIMachine.m_UI3DGroup);
		HideWindow(null);

		if (UIStateMachine.StaticUIMachine != null) {
			UIStateMachine.StaticUIMachine.RemovePath(gameObject);		
		}		
	}

	/// <summary>
	/// The toggle index maps to character kind i + 1. A request goes only when the checked tab
	/// differs from the shown character, and the stored nickname is sent as the name for the lookup.
	/// </summary>
	public void CharacterTapFunc() {

		for (byte i = 0; i < m_SelectTap.Length; i++) {
			if (m_SelectTap[i].value) {
				eCharacterKind eChar = (eCharacterKind)(i + 1);
				if (eChar != m_eNowCharacter) {
					ArdorServerCaller.Instance.C2S_GetUserInfo(m_NickName, eChar);
					break;
				}
			}
		}
	}

	public void StatOpenFunc() {

		// The flag lives in cPersistData, so the choice also sets the layout on the next
		// SetFriendInfo.
		cPersistData.Instance.bFriendStatOpen = !cPersistData.Instance.bFriendStatOpen;
		
		NGUITools.SetActive(m_Stat.gameObject, cPersistData.Instance.bFriendStatOpen);

		if (cPersistData.Instance.bFriendStatOpen) {
			NGUITools.SetActive(m_StatOpen.gameObject, true);
			NGUITools.SetActive(m_StatClose.gameObject, false);
		}
		else {
			NGUITools.SetActive(m_StatOpen.gameObject, false);
			NGUITools.SetActive(m_StatClose.gameObject, true);
		}

	}

	private void Init() {

		m_PowerFulTxt.text = string.Empty;
		m_ToughTxt.text = string.Empty;

		m_ATKTxt.text = string.Empty;
		m_DEFTxt.text = string.Empty;
		m_HPTxt.text = string.Empty;
		m_LUCTxt.text = string.Empty;
		m_LvNameTxt.text = string.Empty;

		m_CostumeItemIcon.CostumeIconSet(null, -1);
		
		for (byte i = 0; i < m_EquipItemIcon.Length; i++)
		{
			m_EquipItemIcon[i].ItemIconSet(null, -1, string.Empty);
		}

		for (byte i = 0; i < m_SummonEquipIcon.Length; i++)
		{
			m_SummonEquipIcon[i].SummonIconSet(null, -1, false);
		}

		for (byte i = 0; i < m_SelectTap.Length; i++)
		{
			m_SelectTap[i].startsActive = false;
		}
		
		m_eNowCharacter = eCharacterKind.None;
	}



	private void OnClickSummonSlot(int idx)  
	{
		if (m_SummonEquipIcon[idx].summon == null) return;

		// The model is deactivated while the summon popup is open, and OnCloseSummon, handed to
		// the popup, builds it again.
		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, m_SummonEquipIcon[idx].summon, (System.Action)OnCloseSummon);
		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(UIStateMachine.StaticUIMachine.m_UI3DGroup);
	}

	private void OnCloseSummon()
	{
		// The costume kind in SetFriendInfo was a local value, so the rebuild reads m_CostumeID
		// instead. The fade is then turned back on.
		CommonUI3DGroup savCharGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
		
		UIStateMachine.StaticUIMachine.m_UI3DGroup 
			= SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(savCharGroup, m_eNowCharacter, m_TopLeft, m_BottomRight, 0.3f, m_CostumeID );
		
		if (UIStateMachine.StaticUIMachine != null)	NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
	}
	
	private void OnClickItemSlot(int idx)
	{
		if (m_EquipItemIcon[idx].item == null) return;
		
		UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, m_EquipItemIcon[idx].item, null);
	}

	private void OnClickCostumeSlot(int idx)
	{
		if (m_CostumeItemIcon.item == null) return;
		
		UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, m_CostumeItemIcon.item, null);
	}
	private void TweenEnable()
	{
		// The tweeners are looked up once and cached. GetComponentsInChildren without
		// includeInactive skips inactive objects, so tweeners inactive at the first call never
		// enter the cache.
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].ResetToBeginning();
		}
	}
	
	private void TweenPlay()
	{
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}
	}

	/// <summary>
	/// The window is reparented first, so ChangeLayersRecursively runs with this object already
	/// under the parent and its layer name.
	/// </summary>
	private void ChangeParentTranform(Transform parent)
	{
		if (cachedTransform == null)
			cachedTransform = this.transform;

		cachedTransform.parent = parent;
		
		UIStateMachine.ChangeLayersRecursively(parent, LayerMask.LayerToName(parent.gameObject.layer));
	}

}
#endregion<< 2014-11-22 >>
