/*
 * Declares init-state and game-type enums, and two structs holding player and bot names and
 * levels.
 */
using UnityEngine;

public enum IniState
{
    InitStart,
    Initing,
    InitSuccess,
    InitFail,
}
public enum GameType
{
    GT_None,
    GT_Make,
    GT_Join,
}
public struct BasePlayerInfo
{
    public string m_NickNmae;
    public short m_Level;
}
public struct AIBotInfo
{
    public short m_Lv;
    public ZenriMex.Character m_Character;
    public string m_Name;
}
