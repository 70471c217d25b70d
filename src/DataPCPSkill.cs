/*
 * Holds one row of the PCPSkill data file: a character type, an open level and three skill IDs.
 */
using System;

public class DataPCPSkill
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/PCPSkill.txt";
 	public readonly Int32 Char_Type; 
 	public readonly Int32 Skill_Open_LV; 
 	public readonly Int32 P_Skill_1_ID; 
 	public readonly Int32 P_Skill_2_ID; 
 	public readonly Int32 P_Skill_3_ID; 
}
