/// <summary>
/// Lists 26 content identifiers grouped by name prefix; none has an explicit value, so each is
/// numbered by its position from zero, and inserting or reordering members renumbers every later
/// one.
/// </summary>
public enum eContentType
{
	Town_SubMenuTray,
	Town_Tray_Summon,
	Town_Tray_Item,
	Town_Tray_Mission,
	Town_Tray_Library,
	Town_Tray_Post,
	Town_Tray_Friend,
	Town_Character,
	Town_Quest,
	Town_MultiReservation,
	Town_WorldMap,
	Mission_Daily,
	Mission_Weekly,
	Mission_Challenge,
	Mission_Costume,
	Post_Gift,
	Post_FriendPoints,
	Friend_List,
	Friend_Requests,
	WorldMap_TimeCrack,
	WorldMap_GoldDungeon,
	WorldMap_BossDungeon,
	WorldMap_PVPDungeon,
	WorldMap_PVEDungeon,
	Store_Free,
	Store_Event
}
