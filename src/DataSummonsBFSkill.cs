/*
 * Holds summon buff and debuff skill rows indexed by ID, and turns them into display text, stat
 * changes and debuff kinds. A row's Type picks the buff category, and TypeID picks the stat or
 * status it affects. Only OptionVlu1 feeds stat changes. The table's lookups give a neutral result
 * for an unknown ID: no stat change, zero battle power, or eDebuffType.End.
 */
using UnityEngine;
using System.Collections.Generic;

using ZenriMex;
using System;

public class DataSummonsBFSkill
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Summons/SummonsBFSkill.txt";
	public readonly int ID;
	
	[GameDataField("SKILL_NAME")]	public readonly string m_Name;
	[GameDataField("SKILL_ELEMENT")]public readonly int SkillElement;
	[GameDataField("SKILL_TYPE")]	public readonly int Type;
	[GameDataField("TYPE_INDEX")]	public readonly int TypeID;
	[GameDataField("DMG")]			public readonly int Damage;
	[GameDataField("OPTION_TYPE_1")]public readonly int OptionType1;
	[GameDataField("OPTION_VLU_1")]	public readonly int OptionVlu1;
	[GameDataField("OPTION_TYPE_2")]public readonly int OptionType2;
	[GameDataField("OPTION_VLU_2")]	public readonly int OptionVlu2;
	[GameDataField("OPTION_TYPE_3")]public readonly int OptionType3;
	[GameDataField("OPTION_VLU_3")]	public readonly int OptionVlu3;
	[GameDataField("EFFECT_NM")]	public readonly string m_EffectNm;
	[GameDataField("BF_Position")]	public readonly int m_BuffPosIdx;

	[GameDataField("BattlePower")]	public readonly int m_BattlePower;

	/// <summary>
	/// Maps a three-letter token to text. TYP, TYI and OT1 to OT3 look codes up in TextLoader
	/// definition files, OV1 to OV3 and DMG print the number, and any other token gives an empty
	/// string.
	/// </summary>
	public string GetStrInfo(string _strParser)
	{
		switch(_strParser)
		{
		case "TYP":
			return TextLoader.Get(Files.SkillBuffTypeDefine, Type);
		case "TYI":
			return TextLoader.Get(Files.SkillBuffIndexDefine, TypeID);
		case "OT1":
			return TextLoader.Get(Files.SkillOptionTypeDefine, OptionType1);
		case "OT2":
			return TextLoader.Get(Files.SkillOptionTypeDefine, OptionType2);
		case "OT3":
			return TextLoader.Get(Files.SkillOptionTypeDefine, OptionType3);
		case "OV1":
			return OptionVlu1.ToString();
		case "OV2":
			return OptionVlu2.ToString();
		case "OV3":
			return OptionVlu3.ToString();
		case "DMG":
			return Damage.ToString();
		}

		return string.Empty;
	}
	/// <summary>
	/// Battle power is added for every row. Other stats change only for the StatPlusPer and
	/// StatPlus types, and only for the options listed, so any other type changes nothing else.
	/// </summary>
	public void CaclStatByPassive(ref UserStatInfo stat)
	{
		stat.m_BattlePower += m_BattlePower;

		switch((eBuffType)Type)
		{
		case eBuffType.StatPlusPer:{
			switch ((eBuffOptionID)TypeID)
			{
			// Percent options are stored in ten-thousandths: an OptionVlu1 of 500 adds 0.05.
			case eBuffOptionID.ATK:			stat.m_ATKPer		+= OptionVlu1 / 10000f; break;
			case eBuffOptionID.HP:			stat.m_HPPer		+= OptionVlu1 / 10000f; break;
			case eBuffOptionID.DEF:			stat.m_DEFPer		+= OptionVlu1 / 10000f; break;
			case eBuffOptionID.Cri:			stat.m_CRIPer		+= OptionVlu1 / 10000f; break;
			// Move speed gets a flat amount worked out from its current value: a speed of 300 with
			// a value of 500 gives ceil(300*500/10000) = 15. AttackSpeed here adds the raw value,
			// just as StatPlus does.
			case eBuffOptionID.MoveSpeed:	stat.m_MoveSpeed.r	+=	(short) Math.Ceiling((int)stat.m_MoveSpeed * OptionVlu1 / 10000f);			break;
			case eBuffOptionID.AttackSpeed:	stat.m_AtkSpeed.r	+= (short)OptionVlu1;	break;
			}
			break;}
		case eBuffType.StatPlus:{
			switch ((eBuffOptionID)TypeID)
			{
			// Flat bonuses add OptionVlu1 unchanged to each stat's r field.
			case eBuffOptionID.ATK:			stat.m_ATK.r		+= OptionVlu1;	break;
			case eBuffOptionID.HP:			stat.m_HP.r			+= OptionVlu1;	break;
			case eBuffOptionID.DEF:			stat.m_DEF.r		+= OptionVlu1;	break;
			case eBuffOptionID.Cri:			stat.m_CRI.r		+= OptionVlu1;	break;
			case eBuffOptionID.AttackSpeed:	stat.m_AtkSpeed.r	+= (short)OptionVlu1;	break;
			case eBuffOptionID.MoveSpeed:	stat.m_MoveSpeed.r	+= (short)OptionVlu1;	break;
			}
			break;}
		}
	}
}

public class TableSummonsBFSkill : TableData<TableSummonsBFSkill, DataSummonsBFSkill>
{
	Dictionary<int, DataSummonsBFSkill> Dic = new Dictionary<int, DataSummonsBFSkill>();

	protected override void Init()
	{
		for(int i = 0, iMax = Data.Length; i < iMax; ++i) 
			Dic.Add(Data[i].ID, Data[i]);
		Data = null;
	}

	public DataSummonsBFSkill Find(int _id)
	{
		return Dic.ContainsKey(_id) ? Dic[_id] : null;
	}

	// (ifID) buffGroupID에 해당되는 디버프 타입을 뽑아본다.
	public eDebuffType GetDebuffType(int BuffID)
	{
		// End stands for no debuff. It is returned when the ID is unknown or when its type and
		// option have no mapping.
		eDebuffType returnType = eDebuffType.End;
		DataSummonsBFSkill info = Find(BuffID);
		if(info != null)
		{
			eBuffType BuffType	= (eBuffType)info.Type;
			switch(BuffType)
			{
			// Blood sucking maps to its debuff whatever the TypeID is.
			case eBuffType.BloodSuckingDebuff:	// 흡혈 디버프
				returnType = eDebuffType.BloodSucking; break;
			case eBuffType.Mesmerize:			// 메즈
				switch ((eBuffOptionID)info.TypeID)	
				{
				case eBuffOptionID.Poison:			returnType = eDebuffType.Poison;		break;
				case eBuffOptionID.Bleeding:		returnType = eDebuffType.Bleeding;		break;
				case eBuffOptionID.Fever:			returnType = eDebuffType.Fever;			break;
				case eBuffOptionID.Ice:				returnType = eDebuffType.Ice;			break;
				case eBuffOptionID.Electric:		returnType = eDebuffType.Electric;		break;
				case eBuffOptionID.Stone:			returnType = eDebuffType.Stone;			break;
				case eBuffOptionID.Confusion:		returnType = eDebuffType.Confusion;		break;
				case eBuffOptionID.Stun:			returnType = eDebuffType.Stun;			break;
				case eBuffOptionID.Paralysis:		returnType = eDebuffType.Paralysis;		break;
				case eBuffOptionID.Sleep:			returnType = eDebuffType.Sleep;			break;
				case eBuffOptionID.Attract:			returnType = eDebuffType.Attract;		break;
				case eBuffOptionID.UnMovevle:		returnType = eDebuffType.UnMovevle;		break;
				}
				break;
			// Flat and percent stat reductions both map by the affected stat. A stat with no case
			// here, such as Cri, leaves End.
			case eBuffType.StatMinus: case eBuffType.StatMinusPer:{		// 디버프
				switch ((eBuffOptionID)info.TypeID)							
				{
				case eBuffOptionID.ATK:				returnType = eDebuffType.ATK;			break;
				case eBuffOptionID.HP:				returnType = eDebuffType.HP;			break;
				case eBuffOptionID.AttackSpeed:		returnType = eDebuffType.ATKSpeed;		break;
				case eBuffOptionID.DEF:				returnType = eDebuffType.DEF;			break;
				case eBuffOptionID.MoveSpeed:		returnType = eDebuffType.Speed;			break;
				} 
				break;}
			}
		}
		return returnType;
	}
	/// <summary>
	/// Looks the row up and applies its passive to StatInfo. An unknown ID leaves StatInfo
	/// unchanged.
	/// </summary>
	public void CaclStatByPassive(int buffID, ref UserStatInfo StatInfo)
	{
		DataSummonsBFSkill DataSum = Find(buffID);
		if(DataSum != null)
		{
			DataSum.CaclStatByPassive(ref StatInfo);
		}
	}

	public int GetBattlePower(int buffID)
	{
		DataSummonsBFSkill DataSum = Find(buffID);
		if(DataSum != null)
			return DataSum.m_BattlePower;
		return 0;
	}
}
