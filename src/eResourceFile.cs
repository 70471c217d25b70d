/// <summary>
/// Resource file ids fall into two explicit blocks: reward, equip, package, face-icon, camera and
/// summon UI icons at 156–166, then summon reinforce, fusion and over-reinforce steps and item
/// fusion steps at 600–607, so MAX is 608.
/// </summary>
public enum eResourceFile
{
    ITEM_REWARD_SUMMONLONG = 156,
    ITEM_REWARD_SUMMON = 157,
    ITEM_REWARD_EQUIP = 158,
    ITEM_REWARD_COMMON = 159,
    ITEM_EQUIP = 160,
    ICON_PACKAGE = 161,
    REWARDITEM_PACKAGE = 162,
    ITEM_NPCFACEICON    = 163,
    PLAYMAKER_CAMERA	= 164,
	UIICON_SUMMON_FRIENDLY	= 165,
	UIICON_SUMMON_REPRESENT	= 166,
    SUMMON_REINFORCE = 600,
    SUMMON_FUSION_STEP_1 = 601,
    SUMMON_FUSION_STEP_2 = 602,
    SUMMON_OVERREINFORCE_STEP_1 = 603,
    SUMMON_OVERREINFORCE_STEP_2 = 604,
    SUMMON_OVERREINFORCE_STEP_3 = 605,
    ITEM_FUSION_STEP_1 = 606,
    ITEM_FUSION_STEP_2 = 607,
    MAX
}
