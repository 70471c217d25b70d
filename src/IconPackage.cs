/*
 * Spawns one UI icon under a GameObject from an icon category and a table ID. Load instantiates a
 * shared icon-package prefab as a child of the given parent and returns its IconPackage; the
 * prefab is cached in a static field after its first successful load. SetIcon resolves a prefab
 * through GetPrefab, which looks the ID up in the item, summon, monster or town NPC tables or in
 * the resource-file table, and instantiates it as the single child named "loadedIcon". The current
 * category and ID are kept so that repeating the same request does nothing, and IconClear removes
 * the child and resets both.
 */
using System;
using UnityEngine;

public class IconPackage : MonoBehaviour
{


    /// <summary>
    /// Icon categories understood by GetPrefab; InValid and Max fall to its default branch and
    /// yield no prefab.
    /// </summary>
    public enum eIconType
    {
        InValid = -1,

        Summon_Face ,
        Summon_ActiveSkill ,
        Summon_Class,
        Summon_Element,
        Summon_SkillTurnOnIllust,
        Item,
        Reward_Gold,
        Reward_Mana,
        Reward_Ticket,
        Reward_Cash,
        Reward_StackItem,
        Reward_SummonsTkt,
        Reward_ItemTkt,
        Reward_Heart,
        CharacterFace_Cricle,
        CharacterSkill_Circle,
        Store_Gold,
        Store_Crown,
        NPC_Face,
        Indicator,
        Town,
        Event,
        Store_Ticket,
        Store_Token,
        Monster_Face,

        Max
    }
  

    /// <summary>
    /// Shared by every IconPackage. It stays null after a failed load, so the next Load call tries
    /// again.
    /// </summary>
    public static GameObject pfSavedIconPackage = null;

    /// <summary>
    /// Category and ID of the icon currently shown, with InValid and -1 meaning none. SetIcon
    /// compares against these to skip reloading.
    /// </summary>
    protected	eIconType	IconType = eIconType.InValid;
    protected	int			ID = -1;

	/// <summary>
	/// The one instantiated icon child, or null when none is shown.
	/// </summary>
	protected	GameObject			icon=null;


    /// <summary>
    /// Returns null if the package prefab cannot be loaded or the child cannot be added. Otherwise
    /// it returns the IconPackage component of the new child, which is null if the prefab lacks
    /// one. Each call adds a new child, so two calls under one parent give two packages.
    /// </summary>
    static public IconPackage Load(GameObject goParent, string name)
    {
        string szPath;

        if (null == pfSavedIconPackage)
        {
            // The path comes from the resource-file table entry ICON_PACKAGE and is looked up only
            // while no prefab is cached.
            szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFileByID(eResourceFile.ICON_PACKAGE);
            pfSavedIconPackage = NHAssets.Load<GameObject>(szPath);
        }

        if (null == pfSavedIconPackage)
        {
            return null;
        }

        GameObject instance = NGUITools.AddChild(goParent, pfSavedIconPackage);
        if (instance == null)
        {
            return null;
        }
        // A null or empty name gives the child the name "Empty"; SetIcon later renames the object
        // after the loaded icon prefab.
        instance.name = !string.IsNullOrEmpty(name) ? name : "Empty";

        return instance.GetComponent<IconPackage>();
    }

    /// <summary>
    /// Example: after SetIcon(Item, 5), calling SetIcon(Item, 5) again returns at once.
    /// SetIcon(Item, 6) destroys the item-5 child and looks up item 6; if the table has no item 6,
    /// no icon remains and the state resets to InValid and -1. The old icon is destroyed before the
    /// new prefab is known, so a failed lookup still clears what was shown.
    /// </summary>
    public void SetIcon(eIconType _eType, int _ID)
    {

        // Also returns immediately for InValid and -1 while nothing is shown.
        if (IconType == _eType && ID == _ID)
            return;

        if (null != icon)
        {

            if (_eType != IconType || _ID != ID)
            {
                NGUITools.Destroy(icon);
                icon = null;
            }

        }
        GameObject pfIcon = GetPrefab(_eType, _ID);

        // On failure the GameObject keeps its previous name; only the type and ID are reset.
        if (null == pfIcon)
        {
            IconType = eIconType.InValid;
            ID = -1;
            return;
        }

        // The icon is instantiated under this package's own GameObject, not under the parent
        // passed to Load. The package object then takes the prefab's name.
        icon = NGUITools.AddChild(gameObject, pfIcon);
        icon.name = "loadedIcon";
		gameObject.name = pfIcon.name;
        IconType = _eType;
        ID = _ID;
    }

    /// <summary>
    /// Does nothing when no icon child exists, so the tracked type and ID are reset only together
    /// with an actual destroy.
    /// </summary>
    public void IconClear()
    {
        if (null != icon)
        {
            NGUITools.Destroy(icon);
            IconType = eIconType.InValid;
            ID = -1;
            icon = null;
        }
    }

    /// <summary>
    /// Maps a category and ID to a loaded prefab. It returns null when the ID is not in its table
    /// or the category has no branch. All summon-based categories read the same summons row and
    /// differ only in which field picks the resource: the prefab path for faces, or SkillInfo, Type
    /// or Element as keys into the resource-file table for the others.
    /// </summary>
    private GameObject GetPrefab(eIconType _eType, int _ID)
    {


        switch (_eType)
        {

            case eIconType.Item:
                {

                    DataItem item = TableData<TableItem, DataItem>.Instance.Find(_ID);
                    if (item == null)
                        return null;
                    // The item's own type selects which prefab path the row returns.
                    string szPath = item.PrefabPath(item.m_Type);

                    return NHAssets.Load<GameObject>(szPath);
                }

            case eIconType.Summon_Face:
                {
                    DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(_ID);
                    if (data == null)
                        return null;
                    return NHAssets.Load<GameObject>(data.PrefabPath());
                }

            case eIconType.Monster_Face:
                {
                    DataMonster data = TableData<TableMonster, DataMonster>.Instance.Find(_ID);
                    if (data == null)
                        return null;
                    return NHAssets.Load<GameObject>(data.PrefabPath());
                }

            case eIconType.Summon_ActiveSkill:
                {
                    DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(_ID);
                    if (data == null)
                        return null;
                    string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(DataResourceFile.eType.SkillInfo, data.SkillInfo);
                    return NHAssets.Load<GameObject>(szPath);
                }
            case eIconType.Summon_Class:
                {
                    DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(_ID);
                    if (data == null)
                        return null;
                    string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(DataResourceFile.eType.SkillType, data.Type);
                    return NHAssets.Load<GameObject>(szPath);
                }
            case eIconType.Summon_Element:
                {
                    DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(_ID);
                    if (data == null)
                        return null;
                    string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(DataResourceFile.eType.SkillElements, data.Element);
                    return NHAssets.Load<GameObject>(szPath);
                }
            case eIconType.Summon_SkillTurnOnIllust:
                {
                    DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(_ID);
                    if (data == null)
                        return null;
                    string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(DataResourceFile.eType.SkillTurnOnIllust, data.Element);
                    return NHAssets.Load<GameObject>(szPath);
                }

            // These categories need no data table. ConvertFrom maps the category to a
            // resource-file type and the ID is passed straight to GetFile. For example,
            // Reward_Gold with ID 3 calls GetFile(RewardType_Gold, 3).
            case eIconType.Reward_Gold:
            case eIconType.Reward_Mana:
            case eIconType.Reward_Ticket:
            case eIconType.Reward_Cash:
            case eIconType.Reward_StackItem:
            case eIconType.Reward_SummonsTkt:
            case eIconType.Reward_ItemTkt:
            case eIconType.Reward_Heart:
            case eIconType.CharacterFace_Cricle:
            case eIconType.CharacterSkill_Circle:
            case eIconType.Indicator:
            case eIconType.Town:
            case eIconType.Event:
                {
                    DataResourceFile.eType type = ConvertFrom(_eType);
                    // Each case listed above has a mapping in ConvertFrom, so this returns null
                    // only if a case is added to this group without one.
                    if (type == DataResourceFile.eType.InValid)
                        return null;


                    string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(type, _ID);
                    return NHAssets.Load<GameObject>(szPath);
                }

            // Store categories skip ConvertFrom: they name their resource-file type directly and
            // pass the ID through unchanged.
            case eIconType.Store_Gold:
                {
                    string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(DataResourceFile.eType.Store_Gold, _ID);
                    return NHAssets.Load<GameObject>(szPath);
                } 
                
            case eIconType.Store_Crown:
                {
                    string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(DataResourceFile.eType.Store_Crown, _ID);
                    return NHAssets.Load<GameObject>(szPath);
                }

			case eIconType.Store_Ticket:
				{
					string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(DataResourceFile.eType.Store_Ticket, _ID);
					return NHAssets.Load<GameObject>(szPath);
				}
			case eIconType.Store_Token:
				{
					string szPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFile(DataResourceFile.eType.Store_Token, _ID);
					return NHAssets.Load<GameObject>(szPath);
				}


            // NPC faces come from the town NPC table's face prefab path.
            case eIconType.NPC_Face:
                {
                    DataQuestTownNPC data = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find(_ID);
                    if (data == null)
                        return null;

                    string szPath = data.PrefabFacePath();
                    return NHAssets.Load<GameObject>(szPath);
                }

            // Covers InValid, Max and any category without a branch here.
            default: return null;

        }

    }

    /// <summary>
    /// Translates icon categories to resource-file types. It returns InValid for every category
    /// outside the thirteen that GetPrefab handles together.
    /// </summary>
    private DataResourceFile.eType ConvertFrom(eIconType _eType)
    {
        switch(_eType)
        {
            case eIconType.Reward_Gold: 
                return DataResourceFile.eType.RewardType_Gold;
            case eIconType.Reward_Mana: 
                return DataResourceFile.eType.RewardType_Mana;
            case eIconType.Reward_Ticket: 
                return DataResourceFile.eType.RewardType_Ticket;
            case eIconType.Reward_Cash: 
                return DataResourceFile.eType.RewardType_Cash;
            case eIconType.Reward_StackItem: 
                return DataResourceFile.eType.RewardType_StackItem;
            case eIconType.Reward_SummonsTkt: 
                return DataResourceFile.eType.RewardType_SummonsTkt;
            case eIconType.Reward_ItemTkt:
                return DataResourceFile.eType.RewardType_ItemTkt;
            case eIconType.Reward_Heart:
                return DataResourceFile.eType.RewardType_Heart;
            case eIconType.CharacterFace_Cricle:
                return DataResourceFile.eType.CharacterFace_Circle;
            case eIconType.CharacterSkill_Circle:
                return DataResourceFile.eType.CharacterSkill_Circle;
            case eIconType.Indicator:
                return DataResourceFile.eType.Indicator;
            case eIconType.Town:
                return DataResourceFile.eType.Town;
            case eIconType.Event:
                return DataResourceFile.eType.Event;
            default:
                return  DataResourceFile.eType.InValid;
        }
    }

}
