/// <summary>
/// 전략대전 팀 편성 창의 장비 슬롯. PVP 장비(eDeckType.PVP)로 ReflashState 한다.
/// </summary>
public class NHGUIPVPEquipIconSlot : NHGUIEquipIconSlot
{
}
