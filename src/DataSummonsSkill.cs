/*
 * Holds summon active skill rows and indexes them by ID. Init also packs each row's four option
 * type and option value columns into arrays, so callers can loop over them by index. GetStrInfo
 * turns a short token into display text, and the table reports a skill's battle power, with 0 for
 * an unknown ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataSummonsSkill
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Summons/SummonsSkill.txt";
	
	[GameDataField("ID")]			public readonly int m_ID;
	[GameDataField("SKILL_ELEMENT")]public readonly int m_Element;
	[GameDataField("SKILL_TYPE")]	public readonly int m_Type;	
	[GameDataField("DMG")]			public readonly int m_Damage;
	[GameDataField("ATK_RANGE")]	public readonly int m_Range;
	[GameDataField("IMEDIATLY_END")]public readonly int m_DelayTime;
	public readonly short OPTION_TYPE_1;
	public readonly short OPTION_VLU_1;
	public readonly short OPTION_TYPE_2;
	public readonly short OPTION_VLU_2;
	public readonly short OPTION_TYPE_3;
	public readonly short OPTION_VLU_3;
	public readonly short OPTION_TYPE_4;
	public readonly short OPTION_VLU_4;
	[GameDataField("EFFECT_NM")]	public readonly string m_EffectName;
	[GameDataField("T_EFFECT_NM")]	public readonly string m_HitEffectName;
	[GameDataField("MISILE_NM")]	public readonly int m_ProjectileID;
	[GameDataField("TRACKING_SW")]	public readonly bool m_bTracking;
	[GameDataField("NB_TYPE")]		public readonly int m_HitType;

	public readonly int BattlePower;

	/// <summary>
	/// Filled in TableSummonsSkill.Init rather than read from the file. Indexes 0 to 3 match
	/// OPTION_TYPE_1 to OPTION_TYPE_4, and m_optionValue pairs with this array index for index.
	/// </summary>
	[NoneGameDataField]	public short[]		m_OptionType;
	[NoneGameDataField]	public short[]		m_optionValue;
	
	/// <summary>
	/// ELE, TYP and OT1 to OT4 look codes up in TextLoader definition files, OV1 to OV4 and DMG
	/// print the number, and any other token gives an empty string.
	/// </summary>
	public string GetStrInfo(string _strParser)
	{
		switch(_strParser)
		{
		case "ELE":
			return TextLoader.Get(Files.SkillElementDefine, m_Element);
		case "TYP":
			return TextLoader.Get(Files.SkillActiveTypeDefine, m_Type);
		case "OT1":
			return TextLoader.Get(Files.SkillOptionTypeDefine, OPTION_TYPE_1);
		case "OT2":
			return TextLoader.Get(Files.SkillOptionTypeDefine, OPTION_TYPE_2);
		case "OT3":
			return TextLoader.Get(Files.SkillOptionTypeDefine, OPTION_TYPE_3);
		case "OT4":
			return TextLoader.Get(Files.SkillOptionTypeDefine, OPTION_TYPE_4);
		case "OV1":
			return OPTION_VLU_1.ToString();
		case "OV2":
			return OPTION_VLU_2.ToString();
		case "OV3":
			return OPTION_VLU_3.ToString();
		case "OV4":
			return OPTION_VLU_4.ToString();
		case "DMG":
			return m_Damage.ToString();
		}

		return string.Empty;
	}

	public string GetStrName()
	{
		return "(임시)스킬이름";
	}

	public string GetStrDesc()
	{
		return "(임시)스킬 설명";
	}

}

public class TableSummonsSkill : TableData<TableSummonsSkill, DataSummonsSkill>
{
	Dictionary<int, DataSummonsSkill> Dic = new Dictionary<int, DataSummonsSkill>();
	
	protected override void Init()
	{
		for(int i = 0, iMax = Data.Length; i < iMax; ++i) 
		{
			Data[i].m_OptionType = new short[]{
				Data[i].OPTION_TYPE_1, 
				Data[i].OPTION_TYPE_2, 
				Data[i].OPTION_TYPE_3, 
				Data[i].OPTION_TYPE_4
			};
					                     
			Data[i].m_optionValue = new short[]{
				Data[i].OPTION_VLU_1, 
				Data[i].OPTION_VLU_2, 
				Data[i].OPTION_VLU_3, 
				Data[i].OPTION_VLU_4
			};

			// A repeated m_ID makes Add throw. The option arrays are built before this line, so
			// every stored row has them.
			Dic.Add(Data[i].m_ID, Data[i]);
		}

		Data = null;
	}
	
	public DataSummonsSkill Find(int _id)
	{
		return Dic.ContainsKey(_id) ? Dic[_id] : null;
	}

	public int GetBattlePower(int skillID)
	{
		DataSummonsSkill DataSum = Find(skillID);
		if(DataSum != null)
			return DataSum.BattlePower;
		return 0;
	}
}
