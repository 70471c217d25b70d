/*
 * Holds one town NPC row: its prefab and icon locations, its town, the scene object name it is
 * matched by, and the speaker whose name text it shows.
 */
#region
using ZenriMex;
#endregion

public class DataQuestTownNPC
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/Event/QuestTownNPC.txt";

    #region Description
    public readonly int ID;
    public readonly string Path;
    public readonly string Prefab;
    public readonly eTownType TownType;
    public readonly string GameObjectName;
    public readonly int DialogSpeakerID;
    public readonly string NPCIconPath;
    public readonly string NPCIcon;

    #endregion Description

    public DataQuestTownNPC()
    { 
    }

    #region Func

    /// <summary>
    /// Joins the folder and prefab name without an extension, e.g. "A" and "B" give "A/B", while
    /// PrefabFacePath adds ".prefab".
    /// </summary>
    public string PrefabPath()
    {
        return string.Format("{0}/{1}", Path, Prefab);
    }

    public string PrefabFacePath()
    {
        return NHCommonUtils.Fmt("{0}/{1}.prefab", NPCIconPath, NPCIcon);
    }

    /// <summary>
    /// The NPC's ID is used directly as the event trigger, so an NPC with ID 40 maps to TalkMaid.
    /// </summary>
    public DataEvent.eTrigger GetEventManagerTrigger()
    {
        return (DataEvent.eTrigger)ID;
    }

    public string GetStrName()
    {
        return TextLoader.Get(Files.DialogSpeakerName, DialogSpeakerID);
    }
    #endregion Func
}
