/*
 * Drives one NGUI list cell that shows an owned summon, a summon table entry, an item or an empty
 * slot, and holds the static sort state and comparers used to order lists of such cells. A
 * Set*Info call stores the data and click callback and runs ReflashBaseData for the face icon,
 * rank and frame color. ReflashState then fills the instance-only parts: level, reinforce, skill
 * level, badge children and deck dimming. Sorting state lives in four static fields shared by
 * every cell; IconTapSort and IocnQuickSort change it, and IconSortInfo turns it into display
 * strings. Each OnIconSort* method sorts through OnConsistSortSoummonList, which orders by
 * instance and represent flags, then a task-specific eligibility test, then the chosen sort key.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class NHGUIItem_SummonIconLong : MonoBehaviour
{
	/// <summary>
	/// Comparison signature following the List.Sort contract: a negative result places x before y,
	/// a positive one places y first, and zero treats them as equal.
	/// </summary>
	public delegate int SortFunc(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y);

	/// <summary>
	/// Sort sub-keys share one enum: UP and DOWN give a direction, WATER through LIGHT pick an
	/// element and FIGHT through ARCHER pick a job. NONE tells IconTapSort to keep the stored
	/// sub-key.
	/// </summary>
	public enum eSortSubType
	{
		NONE = -1,
		UP,
		DOWN,
		WATER,
		FIRE,
		WIND,
		EARTH,
		DARK,
		LIGHT,
		FIGHT,
		WIZARD,
		ARCHER,
		END
	}

	/// <summary>
	/// Primary sort key; each value has its own branch in IconSortInfo and OnSortTypeSummonCompare.
	/// </summary>
	public enum eSortMainType
	{
		PICK,
		RANK,
		LEVEL,
		ELEMENT,
		JOB,
		REINFORCE,
		END
	}

	/// <summary>
	/// Display mode. Inven, the default set in Awake, is the only mode that dims summons already in
	/// a deck, and Info is the only mode that never greys the class icon.
	/// </summary>
	public enum eType
	{
		MainDeck,
		Inven,
		Info,
		Max
	}

	/// <summary>
	/// Static, so one job choice is shared by every cell; read when eMainType is JOB.
	/// </summary>
	public static NHGUIItem_SummonIconLong.eSortSubType eSubTypeJob = NHGUIItem_SummonIconLong.eSortSubType.FIGHT;

	/// <summary>
	/// Static element choice shared by every cell; read when eMainType is ELEMENT.
	/// </summary>
	public static NHGUIItem_SummonIconLong.eSortSubType eSubTypeElement = NHGUIItem_SummonIconLong.eSortSubType.WATER;

	public UILabel uiLabelInfo;

	public UIButton uiBtn;

	public UILabel uiLabLevel;

	public UILabel uiLabReinforce;

	public UILabel uiLabRank;

	public UILabel uiLabSkillLevel;

	public UISprite uiSprSelect;

	public GameObject uiFaceIconAnchor;

	public UILabel uiLabClassType;

	public UISprite uiSprFrame;

	/// <summary>
	/// Frame tint per rank, indexed by Rank minus one, so it needs at least as many entries as the
	/// highest rank shown.
	/// </summary>
	public UnityEngine.Color[] rankColor;

	/// <summary>
	/// Frame tint used when there is no positive rank.
	/// </summary>
	public UnityEngine.Color defaultColor = new UnityEngine.Color(1f, 1f, 1f, 1f);

	private GameObject m_thisGameObject;

	private Transform m_thisTransform;

	/// <summary>
	/// Face icon created under uiFaceIconAnchor on the first ReflashBaseData and reused afterwards.
	/// </summary>
	private IconPackage m_uiFaceIconPackge;

	/// <summary>
	/// Receives this cell when its button is clicked; when it is null, clicks do nothing.
	/// </summary>
	private Action<NHGUIItem_SummonIconLong> actionFunc;

	/// <summary>
	/// Owned summon instance. It is null for table-only entries, items and empty slots, which turns
	/// off every instance-only display and sort rule.
	/// </summary>
	private Summons instInfo;

	/// <summary>
	/// Table row for the summon kind; the rank, icon text and element checks read it.
	/// </summary>
	private DataSummons info;

	private UIWidget m_uiWidget;

	private NHGUIItem_SummonIconLong.eType itemMode;

	private bool bDimmingElement;

	/// <summary>
	/// Set only by SetItemInfo; every SetSummonInfo overload clears it, so an item and a summon are
	/// never shown together.
	/// </summary>
	private Item item;

	/// <summary>
	/// Chooses whether OnMainDeckDisable checks the PVE or the PVP deck.
	/// </summary>
	private eDeckType deckType;

	/// <summary>
	/// Badge child added while the summon is the user's main summon and destroyed otherwise.
	/// </summary>
	private GameObject representIcon;

	/// <summary>
	/// Badge child added while intimacy is at least 100 percent and destroyed otherwise.
	/// </summary>
	private GameObject friendShipIcon;

	/// <summary>
	/// Current primary sort key, static and shared by every list of these cells.
	/// </summary>
	public static NHGUIItem_SummonIconLong.eSortMainType eMainType = NHGUIItem_SummonIconLong.eSortMainType.PICK;

	/// <summary>
	/// Direction sub-key used by every main type except ELEMENT and JOB.
	/// </summary>
	public static NHGUIItem_SummonIconLong.eSortSubType eSubType = NHGUIItem_SummonIconLong.eSortSubType.UP;

	/// <summary>
	/// True when the cell holds an owned summon instance; the sort comparers use this to push other
	/// cells to the end.
	/// </summary>
	public bool IsInstSummons
	{
		get
		{
			return !(null == this.instInfo);
		}
	}

	public Summons GetSummons
	{
		get
		{
			return this.instInfo;
		}
	}

	public DataSummons GetDataSummons
	{
		get
		{
			return this.info;
		}
	}

	public GameObject cachedGameObject
	{
		get
		{
			return this.m_thisGameObject;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			return this.m_thisTransform;
		}
	}

	public UIWidget cachedWidget
	{
		get
		{
			return this.m_uiWidget;
		}
	}

	/// <summary>
	/// Table ID of the summon kind, or 0 when no table row is set.
	/// </summary>
	public int KindID
	{
		get
		{
			return (this.info != null) ? this.info.ID : 0;
		}
	}

	/// <summary>
	/// Icon prefab name of the table row, or "Empty"; it matches the game object name set by
	/// SetSummonInfo.
	/// </summary>
	public string Name
	{
		get
		{
			return (this.info == null) ? "Empty" : this.info.IconPrefab;
		}
	}

	/// <summary>
	/// Hooks the button click and caches the object, the transform and the first child widget
	/// before any Set*Info call. DisableColor writes to that widget, so the cell needs one to be
	/// dimmed.
	/// </summary>
	private void Awake()
	{
		if (this.uiBtn != null)
		{
			EventDelegate.Set(this.uiBtn.onClick, new EventDelegate.Callback(this.OnClickItem));
		}
		if (this.m_uiWidget == null)
		{
			this.m_uiWidget = base.gameObject.GetComponentInChildren<UIWidget>();
		}
		if (this.m_thisGameObject == null)
		{
			this.m_thisGameObject = base.gameObject;
		}
		if (this.m_thisTransform == null)
		{
			this.m_thisTransform = base.transform;
		}
		// Every cell starts in Inven mode; callers switch mode with SetMode.
		this.SetMode(NHGUIItem_SummonIconLong.eType.Inven);
		this.bDimmingElement = false;
	}

	public void SetMode(NHGUIItem_SummonIconLong.eType _type)
	{
		this.itemMode = _type;
	}

	/// <summary>
	/// Binds an owned summon and looks up its table row by KindID; a null summon leaves an empty
	/// slot. Only the base visuals are refreshed here, so callers run ReflashState afterwards for
	/// level, reinforce and badges. Always returns true.
	/// </summary>
	public bool SetSummonInfo(Summons _summon, Action<NHGUIItem_SummonIconLong> _callBack = null, eDeckType _deckType = eDeckType.PVE)
	{
		this.item = null;
		this.info = ((_summon != null) ? TableData<TableSummons, DataSummons>.Instance.Find(_summon.KindID) : null);
		this.instInfo = _summon;
		this.actionFunc = _callBack;
		this.deckType = _deckType;
		if (this.info != null)
		{
			// Naming the object after the prefab lets the hierarchy show which summon a cell
			// holds.
			base.gameObject.name = this.info.IconPrefab;
		}
		else
		{
			base.gameObject.name = "Empty";
		}
		this.ReflashBaseData();
		return true;
	}

	/// <summary>
	/// Binds a table row without an owned instance. Instance-only parts stay off, and the sort
	/// comparers treat the cell like an empty one. Always returns true.
	/// </summary>
	public bool SetSummonInfo(DataSummons _dataSummon, Action<NHGUIItem_SummonIconLong> _callBack = null, eDeckType _deckType = eDeckType.PVE)
	{
		this.item = null;
		this.info = _dataSummon;
		this.instInfo = null;
		this.actionFunc = _callBack;
		this.deckType = _deckType;
		if (this.info != null)
		{
			base.gameObject.name = this.info.IconPrefab;
		}
		else
		{
			base.gameObject.name = "Empty";
		}
		this.ReflashBaseData();
		return true;
	}

	/// <summary>
	/// Turns the cell into an empty slot that still keeps the click callback and the deck type.
	/// Always returns true.
	/// </summary>
	public bool SetSummonInfo(Action<NHGUIItem_SummonIconLong> _callBack = null, eDeckType _deckType = eDeckType.PVE)
	{
		this.item = null;
		this.info = null;
		this.instInfo = null;
		this.actionFunc = _callBack;
		this.deckType = _deckType;
		base.gameObject.name = "Empty";
		this.ReflashBaseData();
		return true;
	}

	/// <summary>
	/// Shows an item instead of a summon. A null item returns false after clearing item and leaves
	/// the previous summon, callback and deck type as they were. The object name is not changed
	/// here.
	/// </summary>
	public bool SetItemInfo(Item _item, Action<NHGUIItem_SummonIconLong> _callBack = null, eDeckType _deckType = eDeckType.PVE)
	{
		this.item = _item;
		if (this.item == null)
		{
			return false;
		}
		this.info = null;
		this.instInfo = null;
		this.actionFunc = _callBack;
		this.deckType = _deckType;
		this.ReflashBaseData();
		return true;
	}

	public void DisableColor(bool _bSet)
	{
		// True dims the cell to 0.3 alpha and false restores opaque white. All four button state
		// colors get the same value, so hover or press can't bring back full opacity.
		UnityEngine.Color color = (!_bSet) ? new UnityEngine.Color(1f, 1f, 1f, 1f) : new UnityEngine.Color(1f, 1f, 1f, 0.3f);
		this.m_uiWidget.alpha = color.a;
		if (this.uiBtn != null)
		{
			this.uiBtn.disabledColor = color;
			this.uiBtn.defaultColor = color;
			this.uiBtn.pressed = color;
			this.uiBtn.hover = color;
		}
	}

	/// <summary>
	/// Draws what is known without an instance: the face or item icon, the rank label and the frame
	/// color. It blanks the level and reinforce labels, so a reused cell shows no old numbers until
	/// ReflashState fills them.
	/// </summary>
	public void ReflashBaseData()
	{
		if (this.uiLabClassType != null)
		{
			// The class and element icon label only shows when there is a table row.
			this.uiLabClassType.cachedGameObject.SetActive(null != this.info);
		}
		if (this.m_uiFaceIconPackge == null)
		{
			this.m_uiFaceIconPackge = IconPackage.Load(this.uiFaceIconAnchor, "Face");
		}
		if (this.item != null)
		{
			// Items use their KindID as the icon key; with neither an item nor a row, the summon
			// face icon gets ID 0.
			this.m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Item, this.item.KindID);
		}
		else
		{
			this.m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Summon_Face, (this.info == null) ? 0 : this.info.ID);
		}
		// Rank comes from the summon row, or else from the item grade; 0 means no rank.
		int num = 0;
		if (this.info != null)
		{
			num = this.info.Rank;
		}
		else if (this.item != null)
		{
			num = (int)this.item.TableData.m_Grade;
			if (this.uiLabelInfo != null)
			{
				this.uiLabelInfo.text = this.item.TableData.GetStrName();
			}
		}
		if (this.uiLabRank != null)
		{
			// The rank label is hidden for rank 0.
			this.uiLabRank.cachedGameObject.SetActive(num > 0);
		}
		if (num > 0)
		{
			if (this.uiLabRank != null)
			{
				// The label shows rank minus one and the frame uses rankColor at the same index:
				// rank 3 shows "2" and takes rankColor[2].
				this.uiLabRank.text = (num - 1).ToString();
			}
			if (this.uiSprFrame != null)
			{
				this.uiSprFrame.color = ((0 < num) ? this.rankColor[num - 1] : this.defaultColor);
			}
		}
		else if (this.uiSprFrame != null)
		{
			this.uiSprFrame.color = this.defaultColor;
		}
		if (this.uiLabLevel != null)
		{
			this.uiLabLevel.text = string.Empty;
		}
		if (this.uiLabReinforce != null)
		{
			this.uiLabReinforce.text = string.Empty;
		}
	}

	/// <summary>
	/// Fills the parts that need an owned summon: skill level, level, reinforce, the intimacy and
	/// main-summon badges and deck dimming. It also hides the select sprite and rebuilds the icon
	/// text. Without an instance both badges are destroyed. Call it after a Set*Info method.
	/// </summary>
	public void ReflashState(bool _onlyBody = true)
	{
		if (this.uiLabSkillLevel != null)
		{
			// Skill level shows only above 1, so a level-1 skill shows nothing.
			this.uiLabSkillLevel.cachedGameObject.SetActive(this.instInfo != null && 1 < this.instInfo.skillLevel);
			if (this.instInfo != null)
			{
				this.uiLabSkillLevel.text = this.instInfo.skillLevel.ToString();
			}
		}
		if (this.uiSprSelect != null)
		{
			this.uiSprSelect.cachedGameObject.SetActive(false);
		}
		if (this.uiLabClassType != null)
		{
			this.uiLabClassType.text = this.GetIconString();
		}
		if (this.instInfo != null)
		{
			if (this.uiLabLevel != null)
			{
				// Level text goes through the localized GLOBAL_LEVEL format; reinforce shows as
				// "+" and the number, for example "+5".
				this.uiLabLevel.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.GLOBAL_LEVEL), this.instInfo.Level);
			}
			if (this.uiLabReinforce != null)
			{
				this.uiLabReinforce.text = NHCommonUtils.Fmt("+{0}", this.instInfo.ReinforceLevel);
			}
			bool flag = this.instInfo.IntimacyPer >= 100f;
			// The badge is loaded and added once, then kept until intimacy drops below 100.
			if (flag)
			{
				if (null == this.friendShipIcon)
				{
					string fileByID = TableData<TableResourceFile, DataResourceFile>.Instance.GetFileByID(eResourceFile.UIICON_SUMMON_FRIENDLY);
					GameObject gameObject = NHAssets.Load<GameObject>(fileByID);
					if (null != gameObject)
					{
						// NGUITools.AddChild resets the child's local position, so the prefab's
						// own position is read first and restored to keep the badge where it was
						// laid out.
						UnityEngine.Vector3 localPosition = gameObject.transform.localPosition;
						this.friendShipIcon = NGUITools.AddChild(base.gameObject, gameObject);
						this.friendShipIcon.transform.localPosition = localPosition;
					}
				}
			}
			else if (null != this.friendShipIcon)
			{
				NGUITools.Destroy(this.friendShipIcon);
				this.friendShipIcon = null;
			}
			User myUser = ArdorServer.MyUser;
			// The main-summon check uses the instance OID against the logged-in user's data.
			bool flag2 = myUser.GetMainSummonCheck(this.instInfo.OID);
			if (flag2)
			{
				if (null == this.representIcon)
				{
					string fileByID2 = TableData<TableResourceFile, DataResourceFile>.Instance.GetFileByID(eResourceFile.UIICON_SUMMON_REPRESENT);
					GameObject gameObject2 = NHAssets.Load<GameObject>(fileByID2);
					if (null != gameObject2)
					{
						UnityEngine.Vector3 localPosition2 = gameObject2.transform.localPosition;
						this.representIcon = NGUITools.AddChild(base.gameObject, gameObject2);
						this.representIcon.transform.localPosition = localPosition2;
					}
				}
			}
			else if (null != this.representIcon)
			{
				NGUITools.Destroy(this.representIcon);
				this.representIcon = null;
			}
			// Runs the deck dimming check now that the instance state is up to date.
			this.OnMainDeckDisable();
		}
		else
		{
			if (null != this.friendShipIcon)
			{
				NGUITools.Destroy(this.friendShipIcon);
				this.friendShipIcon = null;
			}
			if (null != this.representIcon)
			{
				NGUITools.Destroy(this.representIcon);
				this.representIcon = null;
			}
		}
	}

	/// <summary>
	/// In Inven mode, dims an owned summon already equipped in the current main character's deck,
	/// choosing the PVE or PVP deck by deckType. It returns without change in other modes, for
	/// empty cells or when no main character is set, leaving any earlier dimming as it was.
	/// </summary>
	public void OnMainDeckDisable()
	{
		if (this.itemMode != NHGUIItem_SummonIconLong.eType.Inven)
		{
			return;
		}
		if (this.instInfo == null)
		{
			return;
		}
		if (NHUIHelper.curMainChar == null)
		{
			return;
		}
		if (this.deckType == eDeckType.PVE)
		{
			this.DisableColor(NHUIHelper.curMainChar.summonsDeck.IsEquiped(this.instInfo.OID));
		}
		else
		{
			this.DisableColor(NHUIHelper.curMainChar.PVPsummonsDeck.IsEquiped(this.instInfo.OID));
		}
	}

	/// <summary>
	/// Greys the element icon when the summon's element differs from the given boss element. None
	/// only clears the flag and leaves the label text as it is until the next ReflashState or a
	/// call with an element. Cells without a table row are skipped.
	/// </summary>
	public void ApplyBossRecommandElement(eElement _element = eElement.None)
	{
		if (this.info == null)
		{
			return;
		}
		if (_element == eElement.None)
		{
			this.bDimmingElement = false;
			return;
		}
		this.bDimmingElement = (this.info.Element != (int)_element);
		if (this.uiLabClassType != null)
		{
			this.uiLabClassType.text = this.GetIconString();
		}
	}

	/// <summary>
	/// Builds the icon label from NGUI color tags. Outside Info mode, the class icon is greyed when
	/// the summon's job skill does not apply to the current main character's kind. The element icon
	/// is greyed by bDimmingElement, and the skill icon is always white.
	/// </summary>
	private string GetIconString()
	{
		if (this.info == null)
		{
			return string.Empty;
		}
		// The shared StringBuilder is cleared before use, and ToString returns a new string, so
		// the next caller can reuse the builder.
		StringBuilder sb = NHCommonUtils.sb;
		sb.Length = 0;
		bool flag = false;
		if (this.itemMode != NHGUIItem_SummonIconLong.eType.Info && NHUIHelper.curMainChar != null && !this.info.IsApplyJabSkill(NHUIHelper.curMainChar.KindID) && this.uiLabClassType != null)
		{
			flag = true;
		}
		sb.Append((!flag) ? "[FFFFFF]" : "[555555]");
		sb.Append(this.info.GetStrClassTypeIcon());
		sb.Append((!this.bDimmingElement) ? "[FFFFFF]" : "[555555]");
		sb.Append(this.info.GetStrElementIcon());
		sb.Append("[FFFFFF]");
		sb.Append(this.info.GetStrSkillIcon());
		return sb.ToString();
	}

	/// <summary>
	/// Button handler that forwards this cell to the callback from the last Set*Info call.
	/// </summary>
	private void OnClickItem()
	{
		if (this.actionFunc == null)
		{
			return;
		}
		this.actionFunc(this);
	}

	/// <summary>
	/// Sets the primary key and stores the sub-key in the slot the new main type reads: ELEMENT and
	/// JOB keep their own slots, and all others share eSubType. NONE switches the key but keeps the
	/// stored sub-key, so returning to ELEMENT restores the element chosen before.
	/// </summary>
	public static void IconTapSort(NHGUIItem_SummonIconLong.eSortMainType _tapValue, NHGUIItem_SummonIconLong.eSortSubType _subType = NHGUIItem_SummonIconLong.eSortSubType.NONE)
	{
		NHGUIItem_SummonIconLong.eMainType = _tapValue;
		if (_subType != NHGUIItem_SummonIconLong.eSortSubType.NONE)
		{
			switch (NHGUIItem_SummonIconLong.eMainType)
			{
			case NHGUIItem_SummonIconLong.eSortMainType.ELEMENT:
				NHGUIItem_SummonIconLong.eSubTypeElement = _subType;
				break;
			case NHGUIItem_SummonIconLong.eSortMainType.JOB:
				NHGUIItem_SummonIconLong.eSubTypeJob = _subType;
				break;
			default:
				NHGUIItem_SummonIconLong.eSubType = _subType;
				break;
			}
		}
	}

	/// <summary>
	/// Turns the static sort state into the tab index, a short quick-sort mark and a localized
	/// title. A sub-key that doesn't belong to the main type leaves both strings empty.
	/// </summary>
	public static void IconSortInfo(out int defalutValue, out string quickSort, out string titleSort)
	{
		defalutValue = (int)NHGUIItem_SummonIconLong.eMainType;
		quickSort = string.Empty;
		titleSort = string.Empty;
		switch (NHGUIItem_SummonIconLong.eMainType)
		{
		case NHGUIItem_SummonIconLong.eSortMainType.PICK:
			if (NHGUIItem_SummonIconLong.eSubType == NHGUIItem_SummonIconLong.eSortSubType.UP)
			{
				titleSort = TextLoader.Get(eCommon.SORT_NOWTAKE);
				// PICK uses the same "P" mark for both directions; only the title tells them
				// apart.
				quickSort = "P";
			}
			else if (NHGUIItem_SummonIconLong.eSubType == NHGUIItem_SummonIconLong.eSortSubType.DOWN)
			{
				titleSort = TextLoader.Get(eCommon.CHARACTER_ARRAY_GETARRAY);
				quickSort = "P";
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.RANK:
			if (NHGUIItem_SummonIconLong.eSubType == NHGUIItem_SummonIconLong.eSortSubType.UP)
			{
				titleSort = TextLoader.Get(eCommon.SORT_HIGHRANK);
				quickSort = "▲";
			}
			else if (NHGUIItem_SummonIconLong.eSubType == NHGUIItem_SummonIconLong.eSortSubType.DOWN)
			{
				titleSort = TextLoader.Get(eCommon.SORT_LOWRANK);
				quickSort = "▼";
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.LEVEL:
			if (NHGUIItem_SummonIconLong.eSubType == NHGUIItem_SummonIconLong.eSortSubType.UP)
			{
				titleSort = TextLoader.Get(eCommon.SORT_HIGHLEVEL);
				quickSort = "▲";
			}
			else if (NHGUIItem_SummonIconLong.eSubType == NHGUIItem_SummonIconLong.eSortSubType.DOWN)
			{
				titleSort = TextLoader.Get(eCommon.SORT_LOWLEVEL);
				quickSort = "▼";
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.ELEMENT:
			switch (NHGUIItem_SummonIconLong.eSubTypeElement)
			{
			// WATER and WIND both use "W" as their mark.
			case NHGUIItem_SummonIconLong.eSortSubType.WATER:
				titleSort = TextLoader.Get(eCommon.SORT_WATER);
				quickSort = "W";
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.FIRE:
				titleSort = TextLoader.Get(eCommon.SORT_FIRE);
				quickSort = "F";
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.WIND:
				titleSort = TextLoader.Get(eCommon.SORT_WIND);
				quickSort = "W";
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.EARTH:
				titleSort = TextLoader.Get(eCommon.SORT_LAND);
				quickSort = "E";
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.DARK:
				titleSort = TextLoader.Get(eCommon.SORT_DARK);
				quickSort = "D";
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.LIGHT:
				titleSort = TextLoader.Get(eCommon.SORT_LIGHT);
				quickSort = "L";
				break;
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.JOB:
			switch (NHGUIItem_SummonIconLong.eSubTypeJob)
			{
			case NHGUIItem_SummonIconLong.eSortSubType.FIGHT:
				titleSort = TextLoader.Get(eCommon.SORT_WARRIOR);
				quickSort = "F";
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.WIZARD:
				titleSort = TextLoader.Get(eCommon.SORT_WIZARD);
				quickSort = "W";
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.ARCHER:
				titleSort = TextLoader.Get(eCommon.SORT_ANCHER);
				quickSort = "A";
				break;
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.REINFORCE:
			if (NHGUIItem_SummonIconLong.eSubType == NHGUIItem_SummonIconLong.eSortSubType.UP)
			{
				titleSort = TextLoader.Get(eCommon.SORT_HIGHBUILD);
				quickSort = "▲";
			}
			else if (NHGUIItem_SummonIconLong.eSubType == NHGUIItem_SummonIconLong.eSortSubType.DOWN)
			{
				titleSort = TextLoader.Get(eCommon.SORT_LOWBUILD);
				quickSort = "▼";
			}
			break;
		}
	}

	/// <summary>
	/// Resolves which stored sub-key applies to a main type, matching where IconTapSort writes it.
	/// </summary>
	public static NHGUIItem_SummonIconLong.eSortSubType GetSubTypeBy(NHGUIItem_SummonIconLong.eSortMainType eMainType)
	{
		switch (eMainType)
		{
		case NHGUIItem_SummonIconLong.eSortMainType.ELEMENT:
			return NHGUIItem_SummonIconLong.eSubTypeElement;
		case NHGUIItem_SummonIconLong.eSortMainType.JOB:
			return NHGUIItem_SummonIconLong.eSubTypeJob;
		default:
			return NHGUIItem_SummonIconLong.eSubType;
		}
	}

	/// <summary>
	/// Advances the current sub-key one step. UP and DOWN toggle; elements cycle WATER, FIRE, WIND,
	/// EARTH, DARK, LIGHT and back; jobs cycle FIGHT, ARCHER, WIZARD and back. The slot written is
	/// chosen by the value read, so each cycle stays in its own slot.
	/// </summary>
	public static void IocnQuickSort()
	{
		switch (NHGUIItem_SummonIconLong.GetSubTypeBy(NHGUIItem_SummonIconLong.eMainType))
		{
		case NHGUIItem_SummonIconLong.eSortSubType.UP:
			NHGUIItem_SummonIconLong.eSubType = NHGUIItem_SummonIconLong.eSortSubType.DOWN;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.DOWN:
			NHGUIItem_SummonIconLong.eSubType = NHGUIItem_SummonIconLong.eSortSubType.UP;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.WATER:
			NHGUIItem_SummonIconLong.eSubTypeElement = NHGUIItem_SummonIconLong.eSortSubType.FIRE;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.FIRE:
			NHGUIItem_SummonIconLong.eSubTypeElement = NHGUIItem_SummonIconLong.eSortSubType.WIND;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.WIND:
			NHGUIItem_SummonIconLong.eSubTypeElement = NHGUIItem_SummonIconLong.eSortSubType.EARTH;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.EARTH:
			NHGUIItem_SummonIconLong.eSubTypeElement = NHGUIItem_SummonIconLong.eSortSubType.DARK;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.DARK:
			NHGUIItem_SummonIconLong.eSubTypeElement = NHGUIItem_SummonIconLong.eSortSubType.LIGHT;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.LIGHT:
			NHGUIItem_SummonIconLong.eSubTypeElement = NHGUIItem_SummonIconLong.eSortSubType.WATER;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.FIGHT:
			NHGUIItem_SummonIconLong.eSubTypeJob = NHGUIItem_SummonIconLong.eSortSubType.ARCHER;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.ARCHER:
			NHGUIItem_SummonIconLong.eSubTypeJob = NHGUIItem_SummonIconLong.eSortSubType.WIZARD;
			break;
		case NHGUIItem_SummonIconLong.eSortSubType.WIZARD:
			NHGUIItem_SummonIconLong.eSubTypeJob = NHGUIItem_SummonIconLong.eSortSubType.FIGHT;
			break;
		}
	}

	/// <summary>
	/// Sorts cells so that summons equipped on the current main character in the given deck come
	/// first, before the shared sort key decides.
	/// </summary>
	public static void OnIconSortFunc(ref List<NHGUIItem_SummonIconLong> _iconList, eDeckType _deckType)
	{
		Character character = NHUIHelper.curMainChar;
		NHGUIItem_SummonIconLong.OnConsistSortSoummonList(ref _iconList, delegate(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y)
		{
			int num = (x.IsInstSummons && x.GetSummons.isCharacterEquipCheck(_deckType, character)) ? 1 : 0;
			int num2 = (y.IsInstSummons && y.GetSummons.isCharacterEquipCheck(_deckType, character)) ? 1 : 0;
			// Maps two 0/1 scores to a comparison. With x=1 and y=0 it returns -1 and puts x
			// first; with x=0 and y=1 it returns 1; equal scores give 0, so the next rule decides.
			// The other OnIconSort comparers end the same way.
			return (num <= num2) ? ((num >= num2) ? 0 : 1) : -1;
		});
	}

	/// <summary>
	/// Puts summons usable for reinforcement first. Without a target, each summon is tested as a
	/// reinforce target with no materials. With a target, each summon is tested as one extra
	/// material added to materialList, which must then be non-null because Array.ForEach throws on
	/// null.
	/// </summary>
	public static void OnIconSortReinforce(ref List<NHGUIItem_SummonIconLong> _iconList, NHGUIItem_SummonIconLong target = null, NHGUIItem_SummonIconLong[] materialList = null)
	{
		User user = ArdorServer.MyUser;
		short goal = 0;
		int gold = 0;
		int num = 0;
		int num2 = 0;
		Character character = NHUIHelper.curMainChar;
		NHGUIItem_SummonIconLong.OnConsistSortSoummonList(ref _iconList, delegate(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y)
		{
			// The scores are reset on each comparison because the closure shares these locals
			// across calls.
			num = 0;
			num2 = 0;
			if (target == null || target.GetSummons == null)
			{
				if (x.IsInstSummons)
				{
					num = ((user.IsEnableReinforceSummons(x.GetSummons.OID, new ulong[0], out goal, out gold, false) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num2 = ((user.IsEnableReinforceSummons(y.GetSummons.OID, new ulong[0], out goal, out gold, false) != eError.NONE) ? 0 : 1);
				}
			}
			else
			{
				ulong oID = target.GetSummons.OID;
				// Rebuilt on each comparison from the current materials, so the candidate is
				// tested together with what is already chosen.
				List<ulong> matarial = new List<ulong>();
				Array.ForEach<NHGUIItem_SummonIconLong>(materialList, delegate(NHGUIItem_SummonIconLong arr)
				{
					if (arr.GetSummons != null)
					{
						matarial.Add(arr.GetSummons.OID);
					}
				});
				if (x.IsInstSummons)
				{
					matarial.Add(x.GetSummons.OID);
					num = ((user.IsEnableReinforceSummons(oID, matarial.ToArray(), out goal, out gold, false) != eError.NONE) ? 0 : 1);
					// The candidate is removed again so that x's OID doesn't count when y is
					// tested.
					matarial.Remove(x.GetSummons.OID);
				}
				if (y.IsInstSummons)
				{
					matarial.Add(y.GetSummons.OID);
					num2 = ((user.IsEnableReinforceSummons(oID, matarial.ToArray(), out goal, out gold, false) != eError.NONE) ? 0 : 1);
					matarial.Remove(y.GetSummons.OID);
				}
			}
			return (num <= num2) ? ((num >= num2) ? 0 : 1) : -1;
		});
	}

	/// <summary>
	/// Same layout as OnIconSortReinforce, using the skill-up check: without a target each summon
	/// is checked alone, otherwise as an extra material for the target.
	/// </summary>
	public static void OnIconSortSkillUp(ref List<NHGUIItem_SummonIconLong> _iconList, NHGUIItem_SummonIconLong target = null, NHGUIItem_SummonIconLong[] materialList = null)
	{
		User user = ArdorServer.MyUser;
		short goal = 0;
		int gold = 0;
		int num = 0;
		int num2 = 0;
		NHGUIItem_SummonIconLong.OnConsistSortSoummonList(ref _iconList, delegate(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y)
		{
			num = 0;
			num2 = 0;
			if (target == null || target.GetSummons == null)
			{
				if (x.IsInstSummons)
				{
					num = ((user.IsEnableSkillUp(x.GetSummons.OID, new ulong[0], out goal, out gold, false) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num2 = ((user.IsEnableSkillUp(y.GetSummons.OID, new ulong[0], out goal, out gold, false) != eError.NONE) ? 0 : 1);
				}
			}
			else
			{
				ulong oID = target.GetSummons.OID;
				List<ulong> matarial = new List<ulong>();
				Array.ForEach<NHGUIItem_SummonIconLong>(materialList, delegate(NHGUIItem_SummonIconLong arr)
				{
					if (arr.GetSummons != null)
					{
						matarial.Add(arr.GetSummons.OID);
					}
				});
				if (x.IsInstSummons)
				{
					matarial.Add(x.GetSummons.OID);
					num = ((user.IsEnableSkillUp(oID, matarial.ToArray(), out goal, out gold, false) != eError.NONE) ? 0 : 1);
					matarial.Remove(x.GetSummons.OID);
				}
				if (y.IsInstSummons)
				{
					matarial.Add(y.GetSummons.OID);
					num2 = ((user.IsEnableSkillUp(oID, matarial.ToArray(), out goal, out gold, false) != eError.NONE) ? 0 : 1);
					matarial.Remove(y.GetSummons.OID);
				}
			}
			return (num <= num2) ? ((num >= num2) ? 0 : 1) : -1;
		});
	}

	/// <summary>
	/// Same layout with the exp-up check; without a target the material argument is null rather
	/// than an empty array.
	/// </summary>
	public static void OnIconSortLevelUp(ref List<NHGUIItem_SummonIconLong> _iconList, NHGUIItem_SummonIconLong target = null, NHGUIItem_SummonIconLong[] materialList = null)
	{
		User user = ArdorServer.MyUser;
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		NHGUIItem_SummonIconLong.OnConsistSortSoummonList(ref _iconList, delegate(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y)
		{
			num2 = 0;
			num3 = 0;
			if (target == null || target.GetSummons == null)
			{
				if (x.IsInstSummons)
				{
					num2 = ((user.IsEnableExpUpSummons(x.GetSummons.OID, null, out num) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num3 = ((user.IsEnableExpUpSummons(y.GetSummons.OID, null, out num) != eError.NONE) ? 0 : 1);
				}
			}
			else
			{
				ulong oID = target.GetSummons.OID;
				List<ulong> matarial = new List<ulong>();
				Array.ForEach<NHGUIItem_SummonIconLong>(materialList, delegate(NHGUIItem_SummonIconLong arr)
				{
					if (arr.GetSummons != null)
					{
						matarial.Add(arr.GetSummons.OID);
					}
				});
				if (x.IsInstSummons)
				{
					matarial.Add(x.GetSummons.OID);
					num2 = ((user.IsEnableExpUpSummons(oID, matarial.ToArray(), out num) != eError.NONE) ? 0 : 1);
					matarial.Remove(x.GetSummons.OID);
				}
				if (y.IsInstSummons)
				{
					matarial.Add(y.GetSummons.OID);
					num3 = ((user.IsEnableExpUpSummons(oID, matarial.ToArray(), out num) != eError.NONE) ? 0 : 1);
					matarial.Remove(y.GetSummons.OID);
				}
			}
			return (num2 <= num3) ? ((num2 >= num3) ? 0 : 1) : -1;
		});
	}

	/// <summary>
	/// Puts fusion-eligible summons first. Without a target each summon is checked on its own; with
	/// a target the check pairs the target and the candidate. No material list is involved.
	/// </summary>
	public static void OnIconSortEvolve(ref List<NHGUIItem_SummonIconLong> _iconList, NHGUIItem_SummonIconLong target = null)
	{
		User user = ArdorServer.MyUser;
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		NHGUIItem_SummonIconLong.OnConsistSortSoummonList(ref _iconList, delegate(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y)
		{
			num2 = 0;
			num3 = 0;
			if (target == null || target.GetSummons == null)
			{
				if (x.IsInstSummons)
				{
					num2 = ((user.IsFusionSummon(x.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num3 = ((user.IsFusionSummon(y.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
			}
			else
			{
				ulong oID = target.GetSummons.OID;
				if (x.IsInstSummons)
				{
					num2 = ((user.IsEnableFusionSummons(oID, x.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num3 = ((user.IsEnableFusionSummons(oID, y.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
			}
			return (num2 <= num3) ? ((num2 >= num3) ? 0 : 1) : -1;
		});
	}

	/// <summary>
	/// Same as OnIconSortEvolve, using the random fusion checks.
	/// </summary>
	public static void OnIconSortCompose(ref List<NHGUIItem_SummonIconLong> _iconList, NHGUIItem_SummonIconLong target = null)
	{
		User user = ArdorServer.MyUser;
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		NHGUIItem_SummonIconLong.OnConsistSortSoummonList(ref _iconList, delegate(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y)
		{
			num2 = 0;
			num3 = 0;
			if (target == null || target.GetSummons == null)
			{
				if (x.IsInstSummons)
				{
					num2 = ((user.IsRandomFusionSummon(x.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num3 = ((user.IsRandomFusionSummon(y.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
			}
			else
			{
				ulong oID = target.GetSummons.OID;
				if (x.IsInstSummons)
				{
					num2 = ((user.IsEnableRandomFusionSummons(oID, x.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num3 = ((user.IsEnableRandomFusionSummons(oID, y.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
			}
			return (num2 <= num3) ? ((num2 >= num3) ? 0 : 1) : -1;
		});
	}

	/// <summary>
	/// Same pairing approach as OnIconSortEvolve, using the over-reinforce checks.
	/// </summary>
	public static void OnIconSortOverReinforce(ref List<NHGUIItem_SummonIconLong> _iconList, NHGUIItem_SummonIconLong target = null)
	{
		User user = ArdorServer.MyUser;
		byte b = 0;
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		NHGUIItem_SummonIconLong.OnConsistSortSoummonList(ref _iconList, delegate(NHGUIItem_SummonIconLong x, NHGUIItem_SummonIconLong y)
		{
			num2 = 0;
			num3 = 0;
			if (target == null || target.GetSummons == null)
			{
				if (x.IsInstSummons)
				{
					num2 = ((user.isOverReinforceSummon(x.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num3 = ((user.isOverReinforceSummon(y.GetSummons.OID, out num) != eError.NONE) ? 0 : 1);
				}
			}
			else
			{
				ulong oID = target.GetSummons.OID;
				if (x.IsInstSummons)
				{
					num2 = ((user.IsEnableOverReinforceSummon(oID, x.GetSummons.OID, out b, out num) != eError.NONE) ? 0 : 1);
				}
				if (y.IsInstSummons)
				{
					num3 = ((user.IsEnableOverReinforceSummon(oID, y.GetSummons.OID, out b, out num) != eError.NONE) ? 0 : 1);
				}
			}
			return (num2 <= num3) ? ((num2 >= num3) ? 0 : 1) : -1;
		});
	}

	/// <summary>
	/// Order applied by every OnIconSort method: owned instances before other cells, then represent
	/// summons first, then the given condition, then OnSortTypeSummonCompare with the current
	/// static main type and sub-key. Cells that are not instances compare equal, and List.Sort is
	/// not stable, so their relative order may change.
	/// </summary>
	private static void OnConsistSortSoummonList(ref List<NHGUIItem_SummonIconLong> _iconList, Func<NHGUIItem_SummonIconLong, NHGUIItem_SummonIconLong, int> condition)
	{
		// Example: both summons are owned, neither is a represent summon, the condition returns 0
		// and the sort is RANK UP, so the one with the higher Rank comes first.
		_iconList.Sort((NHGUIItem_SummonIconLong iconX, NHGUIItem_SummonIconLong iconY) => (!iconX.IsInstSummons || iconY.IsInstSummons) ? ((!iconX.IsInstSummons && iconY.IsInstSummons) ? 1 : ((!iconX.IsInstSummons || !iconY.IsInstSummons) ? 0 : ((!iconX.GetSummons.isRepresent || iconY.GetSummons.isRepresent) ? ((iconX.GetSummons.isRepresent || !iconY.GetSummons.isRepresent) ? ((condition(iconX, iconY) != 0) ? condition(iconX, iconY) : NHGUIItem_SummonIconLong.OnSortTypeSummonCompare(iconX.GetSummons, iconY.GetSummons, NHGUIItem_SummonIconLong.eMainType, NHGUIItem_SummonIconLong.GetSubTypeBy(NHGUIItem_SummonIconLong.eMainType))) : 1) : -1))) : -1);
	}

	/// <summary>
	/// Compares two owned summons by the given key. Most branches fall back to the higher
	/// ReinforcePoint, then the higher OID, so similar entries still get a fixed order. A
	/// combination with no branch, such as PICK with an element sub-key, returns 0.
	/// </summary>
	private static int OnSortTypeSummonCompare(Summons x, Summons y, NHGUIItem_SummonIconLong.eSortMainType _main, NHGUIItem_SummonIconLong.eSortSubType _sub)
	{
		switch (_main)
		{
		case NHGUIItem_SummonIconLong.eSortMainType.PICK:
			switch (_sub)
			{
			// UP puts the higher OID first, DOWN the lower.
			case NHGUIItem_SummonIconLong.eSortSubType.UP:
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.DOWN:
				if (x.OID < y.OID)
				{
					return -1;
				}
				if (x.OID > y.OID)
				{
					return 1;
				}
				break;
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.RANK:
			switch (_sub)
			{
			case NHGUIItem_SummonIconLong.eSortSubType.UP:
				if (x.Rank > y.Rank)
				{
					return -1;
				}
				if (x.Rank < y.Rank)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			// DOWN reverses only the rank; ties on ReinforcePoint and OID still put the higher
			// value first.
			case NHGUIItem_SummonIconLong.eSortSubType.DOWN:
				if (x.Rank < y.Rank)
				{
					return -1;
				}
				if (x.Rank > y.Rank)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.LEVEL:
			switch (_sub)
			{
			case NHGUIItem_SummonIconLong.eSortSubType.UP:
				if (x.Level > y.Level)
				{
					return -1;
				}
				if (x.Level < y.Level)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.DOWN:
				if (x.Level < y.Level)
				{
					return -1;
				}
				if (x.Level > y.Level)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.ELEMENT:
			switch (_sub)
			{
			// The chosen element comes first: with sub WATER, x Water and y Fire give num 1 and
			// num2 0, so the result is -1. The remaining elements follow eElement in ascending
			// order here.
			case NHGUIItem_SummonIconLong.eSortSubType.WATER:
			{
				int num = (x.element != eElement.Water) ? 0 : 1;
				int num2 = (y.element != eElement.Water) ? 0 : 1;
				if (num > num2)
				{
					return -1;
				}
				if (num < num2)
				{
					return 1;
				}
				if (x.element < y.element)
				{
					return -1;
				}
				if (x.element > y.element)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			case NHGUIItem_SummonIconLong.eSortSubType.FIRE:
			{
				int num3 = (x.element != eElement.Fire) ? 0 : 1;
				int num4 = (y.element != eElement.Fire) ? 0 : 1;
				if (num3 > num4)
				{
					return -1;
				}
				if (num3 < num4)
				{
					return 1;
				}
				if (x.element < y.element)
				{
					return -1;
				}
				if (x.element > y.element)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			case NHGUIItem_SummonIconLong.eSortSubType.WIND:
			{
				int num5 = (x.element != eElement.Wind) ? 0 : 1;
				int num6 = (y.element != eElement.Wind) ? 0 : 1;
				if (num5 > num6)
				{
					return -1;
				}
				if (num5 < num6)
				{
					return 1;
				}
				if (x.element < y.element)
				{
					return -1;
				}
				if (x.element > y.element)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			case NHGUIItem_SummonIconLong.eSortSubType.EARTH:
			{
				int num7 = (x.element != eElement.Earth) ? 0 : 1;
				int num8 = (y.element != eElement.Earth) ? 0 : 1;
				if (num7 > num8)
				{
					return -1;
				}
				if (num7 < num8)
				{
					return 1;
				}
				// For EARTH, DARK and LIGHT the remaining elements follow eElement in descending
				// order, the reverse of WATER, FIRE and WIND.
				if (x.element > y.element)
				{
					return -1;
				}
				if (x.element < y.element)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			case NHGUIItem_SummonIconLong.eSortSubType.DARK:
			{
				int num9 = (x.element != eElement.Dark) ? 0 : 1;
				int num10 = (y.element != eElement.Dark) ? 0 : 1;
				if (num9 > num10)
				{
					return -1;
				}
				if (num9 < num10)
				{
					return 1;
				}
				if (x.element > y.element)
				{
					return -1;
				}
				if (x.element < y.element)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			case NHGUIItem_SummonIconLong.eSortSubType.LIGHT:
			{
				int num11 = (x.element != eElement.Light) ? 0 : 1;
				int num12 = (y.element != eElement.Light) ? 0 : 1;
				if (num11 > num12)
				{
					return -1;
				}
				if (num11 < num12)
				{
					return 1;
				}
				if (x.element > y.element)
				{
					return -1;
				}
				if (x.element < y.element)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.JOB:
			switch (_sub)
			{
			// Summons whose job skill applies to the chosen character kind come first, then those
			// with the higher tableData.Type.
			case NHGUIItem_SummonIconLong.eSortSubType.FIGHT:
			{
				int num13 = (!x.tableData.IsApplyJabSkill(eCharacterKind.Fighter)) ? 0 : 1;
				int num14 = (!y.tableData.IsApplyJabSkill(eCharacterKind.Fighter)) ? 0 : 1;
				if (num13 > num14)
				{
					return -1;
				}
				if (num13 < num14)
				{
					return 1;
				}
				if (x.tableData.Type > y.tableData.Type)
				{
					return -1;
				}
				if (x.tableData.Type < y.tableData.Type)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			case NHGUIItem_SummonIconLong.eSortSubType.WIZARD:
			{
				int num15 = (!x.tableData.IsApplyJabSkill(eCharacterKind.Wizard)) ? 0 : 1;
				int num16 = (!y.tableData.IsApplyJabSkill(eCharacterKind.Wizard)) ? 0 : 1;
				if (num15 > num16)
				{
					return -1;
				}
				if (num15 < num16)
				{
					return 1;
				}
				if (x.tableData.Type > y.tableData.Type)
				{
					return -1;
				}
				if (x.tableData.Type < y.tableData.Type)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			case NHGUIItem_SummonIconLong.eSortSubType.ARCHER:
			{
				int num17 = (!x.tableData.IsApplyJabSkill(eCharacterKind.Archer)) ? 0 : 1;
				int num18 = (!y.tableData.IsApplyJabSkill(eCharacterKind.Archer)) ? 0 : 1;
				if (num17 > num18)
				{
					return -1;
				}
				if (num17 < num18)
				{
					return 1;
				}
				if (x.tableData.Type > y.tableData.Type)
				{
					return -1;
				}
				if (x.tableData.Type < y.tableData.Type)
				{
					return 1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			}
			break;
		case NHGUIItem_SummonIconLong.eSortMainType.REINFORCE:
			switch (_sub)
			{
			// Reinforce sorting breaks ties by the lower tableData.Type first, unlike JOB, which
			// takes the higher Type first; both directions then put the higher OID first.
			case NHGUIItem_SummonIconLong.eSortSubType.UP:
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return 1;
				}
				if (x.tableData.Type < y.tableData.Type)
				{
					return -1;
				}
				if (x.tableData.Type > y.tableData.Type)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			case NHGUIItem_SummonIconLong.eSortSubType.DOWN:
				if (x.ReinforcePoint < y.ReinforcePoint)
				{
					return -1;
				}
				if (x.ReinforcePoint > y.ReinforcePoint)
				{
					return 1;
				}
				if (x.tableData.Type < y.tableData.Type)
				{
					return -1;
				}
				if (x.tableData.Type > y.tableData.Type)
				{
					return 1;
				}
				if (x.OID > y.OID)
				{
					return -1;
				}
				if (x.OID < y.OID)
				{
					return 1;
				}
				break;
			}
			break;
		}
		// Reached when every key ties or no branch matches.
		return 0;
	}
}
