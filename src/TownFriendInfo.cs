/*
 * Shows another player's stats, nickname, costume, items, summons and a 3D model in a popup, like
 * InFriendView but without a collapsible stat block or level prefix. Awake puts SetFriendInfo in
 * the popup call table, and ShowWindow dispatches to it. SetFriendInfo clears the view with Init,
 * fills it from a UserStatInfo and a Character, builds the model and registers ExitFunc on the
 * back path. The name label doubles as the name sent when another character tab is chosen. The
 * summon popup hides the model until OnCloseSummon rebuilds it.
 */
using UnityEngine;
using ZenriMex;
using System.Text;

#region<< 2013-04-14 >>

public class TownFriendInfo : GUIPopupWindow {

#region public Var

	public UIToggle[] m_SelectTap;

	public UILabel m_PowerFulTxt;
	public UILabel m_ToughTxt;
	
	public UILabel m_ATKTxt;
	public UILabel m_DEFTxt;
	public UILabel m_HPTxt;
	public UILabel m_LUCTxt;
	public UILabel m_LvNameTxt;

	public Transform m_TopLeft;
	public Transform m_BottomRight;

	public TownInvenItemCostumeIcon m_CostumeItemIcon;
	public TownInvenItemIcon[] m_EquipItemIcon;
	public TownInvenSummonIcon[] m_SummonEquipIcon;
#endregion

	private TownUI					m_tonwUI = null;
	private UITweener[]				m_tweener;
	/// <summary>
	/// Kind on screen, compared against the checked tab in CharacterTapFunc.
	/// </summary>
	private eCharacterKind			m_eNowCharacter = eCharacterKind.None;

	#region Method_Section_Singleton_Object
	private UIPanel					m_Panel;
	#endregion

	/// <summary>
	/// Costume kind for the model rebuild after a summon popup. Init and SetFriendInfo set it to 0,
	/// and a costume in slot 0 replaces that.
	/// </summary>
	private int						m_CostumeID = -1;


	StringBuilder m_txt = new StringBuilder();


	protected void Awake() {
		if (UIStateMachine.StaticUIMachine == null) return;
		
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InFriendView_Info] = SetFriendInfo;
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, this.transform);
		
		// m_Panel is set only here, so on a fresh object a panel is added, three above the common
		// popup root.
		if (m_Panel == null)
		{
			m_Panel = gameObject.AddComponent<UIPanel>();
			m_Panel.depth = UIStateMachine.StaticUIMachine.rootPopupCommon_Child.depth + 3;
		}
	}
	
    /// <summary>
    /// The type index chooses the handler. For InFriendView_Info, arg1 must be a UserStatInfo and
    /// arg2 a Character, or the casts throw InvalidCastException.
    /// </summary>
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		base.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
		(deleCall[type])(arg1, arg2, arg3);
	}

	public void SetFriendInfo(object param1 = null, object param2 = null, object param3 = null) {

		UserStatInfo pUserStatInfo = (UserStatInfo)param1;
		Character pCharacter = (Character)param2;

		// Clearing comes first, so a null UserStatInfo leaves a blank view with no model, no back
		// path and no activation.
		Init();

		if (pUserStatInfo == null) return;

		// With non-null stat info, the character is read with no check and must not be null.
		SummonsDeck summons = pCharacter.summonsDeck;

		int chaKind = 0;
		m_CostumeID = chaKind;

		// n0 gives group separators and no decimals; for example, 98765 shows as 98,765 in an
		// English culture.
		m_PowerFulTxt.text = string.Format("{0:n0}", pUserStatInfo.m_DPSPoint);
		m_ToughTxt.text = string.Format("{0:n0}", pUserStatInfo.m_DEFPoint);
		
		m_ATKTxt.text = string.Format("{0:n0}", pUserStatInfo.m_ATK);
		m_DEFTxt.text = string.Format("{0:n0}", pUserStatInfo.m_DEF);
		m_HPTxt.text = string.Format("{0:n0}", pUserStatInfo.m_HP);
		m_LUCTxt.text = string.Format("{0:n0}", pUserStatInfo.m_LUC);
		
		// CharacterTapFunc reads this text back as the lookup name, so the label holds only the
		// trimmed nickname.
		m_LvNameTxt.text = pUserStatInfo.m_NickName.Trim();

		m_eNowCharacter = (eCharacterKind)pUserStatInfo.m_KindID;

		for(byte i = 0; i < m_SelectTap.Length; i++) {
			m_SelectTap[i].value = false;
		}
		
		// Tab index is kind minus one: kind 2 checks tab 1, and kind 0 throws.
		m_SelectTap[pUserStatInfo.m_KindID - 1].value = true;

		//Summons
		for (byte i = 0; i < 5; i++) {

			// Five fixed summon slots; an empty one keeps Init's blank icon and no click handler.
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

			// Slot 0 goes to the costume icon and slot i to m_EquipItemIcon[i - 1], so
			// ItemEquipSlots needs one more entry than m_EquipItemIcon.
			Item itemEquip = pCharacter.ItemEquipSlots[i];

			if (itemEquip == null) continue;

			if (i == 0) {
				m_CostumeItemIcon.CostumeIconSet(itemEquip, 0);
				m_CostumeItemIcon.clickFunc = OnClickCostumeSlot;

				chaKind = pCharacter.ItemEquipSlots[i].KindID;
				m_CostumeID = chaKind;
			}
			else {
				m_EquipItemIcon[i - 1].ItemIconSet(itemEquip, i - 1, string.Empty);
				m_EquipItemIcon[i - 1].clickFunc = OnClickItemSlot;
			}
		}

		// The returned group replaces the stored one, so ExitFunc and OnClickSummonSlot act on the
		// model now shown.
		CommonUI3DGroup savCharGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
	
		UIStateMachine.StaticUIMachine.m_UI3DGroup 
			= SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(savCharGroup, m_eNowCharacter, m_TopLeft, m_BottomRight, 0.3f, chaKind );
		
		if (UIStateMachine.StaticUIMachine != null) {
			UIStateMachine.StaticUIMachine.AddPath(gameObject, new System.Action[] {
				ExitFunc
			});
		}

		// Fade, activation and tweens run only when the window is hidden, so a refill while open
		// changes the contents without replaying the opening.
		if (gameObject.activeSelf == false) {
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);		
			NGUITools.SetActive(gameObject, true);
			TweenEnable();
			TweenPlay();
		}
	}
		
	public void ExitFunc() {
		// Undoes SetFriendInfo's setup and drops the back-path entry that AddPath made.
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);

		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(UIStateMachine.StaticUIMachine.m_UI3DGroup);
		HideWindow(null);

		if (UIStateMachine.StaticUIMachine != null) {
			UIStateMachine.StaticUIMachine.RemovePath(gameObject);		
		}		
	}

	public void CharacterTapFunc() {

		for (byte i = 0; i < m_SelectTap.Length; i++) {
			if (m_SelectTap[i].value) {
				eCharacterKind eChar = (eCharacterKind)(i + 1);
				if (eChar != m_eNowCharacter) {
					// Sends the label text, which SetFriendInfo set to the trimmed nickname.
					ArdorServerCaller.Instance.C2S_GetUserInfo(m_LvNameTxt.text, eChar);
					break;
				}
			}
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
		// Costume kind 0 stands until a costume turns up in slot 0.
		m_CostumeID = 0;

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
		if (m_tonwUI == null) m_tonwUI = UIStateMachine.StaticUIMachine.TownUI;
		if (m_SummonEquipIcon[idx].summon == null) return;

		// The model is deactivated once the summon popup opens, and OnCloseSummon, handed to the
		// popup, builds it again.
		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, m_SummonEquipIcon[idx].summon, (System.Action)OnCloseSummon);
		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(UIStateMachine.StaticUIMachine.m_UI3DGroup);
	}

	private void OnCloseSummon()
	{
		// Rebuilds the model with the saved kind and m_CostumeID, then restores the fade.
		CommonUI3DGroup savCharGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
		
		UIStateMachine.StaticUIMachine.m_UI3DGroup 
			= SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(savCharGroup, m_eNowCharacter, m_TopLeft, m_BottomRight, 0.3f, m_CostumeID );
		
		if (UIStateMachine.StaticUIMachine != null)	NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
	}
	
	private void OnClickItemSlot(int idx)
	{
		if (m_tonwUI == null) m_tonwUI = UIStateMachine.StaticUIMachine.TownUI;
		if (m_EquipItemIcon[idx].item == null) return;
		
		UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, m_EquipItemIcon[idx].item, null);
	}

	private void OnClickCostumeSlot(int idx)
	{
		if (m_tonwUI == null) m_tonwUI = UIStateMachine.StaticUIMachine.TownUI;
		if (m_CostumeItemIcon.item == null) return;
		
		UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, m_CostumeItemIcon.item, null);
	}
	private void TweenEnable()
	{
		// Tweeners are cached on the first call, and GetComponentsInChildren skips inactive
		// objects, so the window is activated before these run.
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
}
#endregion
