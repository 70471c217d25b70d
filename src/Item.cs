/*
 * Describes one item row and turns its IDs into display text: name, rank letter, base option
 * label, set title and option descriptions. Description text holds $...$ commands.
 * GetStrOptionDesc copies the plain text and hands each command to ConvertTextFromCommandByMath.
 * That method sums, and optionally divides, the values ConvertTextFromCommand reads from skill
 * rows chosen through the item's option fields or its set row. TableItem indexes items by ID, and
 * the reinforce tables give gold cost and rate by grade and reinforce step.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataItem
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Item/Item.txt";

	[GameDataField("NO")] public readonly int m_ID;
	public readonly string ITEM_NAME;
	[GameDataField("ITEM_GRADE")] public readonly byte m_Grade;
	[GameDataField("ITEM_TYPE")] public readonly eItemType m_Type;
	public readonly eItemOption ITEM_OPTION_1;
	public readonly int OPTION_1_VL;
	[GameDataField("ITEM_OPTION_2")] public readonly int m_OptionVl2;
	[GameDataField("ITEM_OPTION_3")] public readonly int m_OptionVl3;
	public readonly int SELL_VL;
	public readonly int ITEM_LV;
	public readonly string IconPrefab;
	public readonly int BUY_SW;
	[GameDataField("CST_IMG")] public readonly string m_CostumeName;
	public readonly int Limit_Time_info;
	[GameDataField("Set_Item_ID")] public readonly int m_SetItemID;
	public readonly int BattlePower;
	public readonly int BattlePower_Up;
	public readonly eCharacterKind ClassType;

	public readonly int OptionText; //세트아이템이 여러개의 옵션가지는데 다른 옵션값은 skill text에 정의하기로 데이터테이블링.

	//장착 슬롯
	public readonly eCharacterrEquipSlot SlotType;

	/// <summary>
	/// Costume types read the costume icon folder, and every other type, including the default
	/// None, reads the equip icon folder, giving "&lt;folder&gt;/&lt;IconPrefab&gt;.prefab".
	/// </summary>
	public string PrefabPath( eItemType _itemtype = eItemType.None )
	{
		switch(_itemtype)
		{
		case eItemType.Costume_Fighter://의상류 아이템
		case eItemType.Costume_Wizard:
		case eItemType.Costume_Archer:
			return string.Format("{0}/{1}.prefab", TableData<TableResourcePath,DataResourcePath>.Instance.FindPathByID(eResourcePath.EQUIPCOSTUMEITEM_ICON_PATH), IconPrefab);
		default:
			return string.Format("{0}/{1}.prefab", TableData<TableResourcePath,DataResourcePath>.Instance.FindPathByID(eResourcePath.EQUIPITEM_ICON_PATH), IconPrefab);
		}
	}

	public eCharacterrEquipSlot GetEquipSlot()
	{
		return SlotType;
	}
	
	public string GetStrName()
	{
		return TextLoader.Get(Files.ItemName, m_ID);
	}

	public string GetStrDesc()
	{
		return GetStrOptionDesc( TextLoader.Get(Files.SkillText, OptionText) );
	}

	public string GetStrRank()
	{
		// Grades 1 to 7 map to D, C, B, A, S, SS and SSS; any other value gives an empty string.
		switch (m_Grade)
		{
		case 1 :
			return "D";
		case 2 :
			return "C";
		case 3 :
			return "B";
		case 4 :
			return "A";
		case 5 :
			return "S";
		case 6 :
			return "SS";
		case 7:
			return "SSS";
		}
		return string.Empty;
	}

	public string GetStrOptionType()
	{
		// LUC is labeled with the critical text entry; options other than these four give an empty
		// string.
		switch (ITEM_OPTION_1)
		{
		case ZenriMex.eItemOption.ATK:
			return TextLoader.Get(eCommon.ITEM_BASEOPTION_ATK);
		case ZenriMex.eItemOption.DEF:
			return TextLoader.Get(eCommon.ITEM_BASEOPTION_DEF);
		case ZenriMex.eItemOption.HP:
			return TextLoader.Get(eCommon.ITEM_BASEOPTION_HP);
		case ZenriMex.eItemOption.LUC:
			return TextLoader.Get(eCommon.ITEM_BASEOPTION_CRI);
		}
		return string.Empty;
	}

	public bool IsEquipAble( eCharacterKind _classType )
	{
		// The End value acts as "any class", so such items fit every character kind.
		if( ClassType == eCharacterKind.End )
			return true;

		return _classType == ClassType;
	}

	public string GetSetItemTitle()
	{
		//세트가 없는 경우
		if( m_SetItemID <= 0 )
			return string.Empty;

		return TextLoader.Get(Files.SetItemName, m_SetItemID);
	}

	public string GetStrSetOptionDesc( DataSet_Item.SetGrade _Grade )
	{
		// Looks up the item's set row and picks the text ID for the requested tier; Max yields -1
		// from GetBaseTextByGrade.
		DataSet_Item setitem = TableData<TableSet_Item,DataSet_Item>.Instance.Find( m_SetItemID );
		int setItemTextID = setitem.GetBaseTextByGrade( _Grade );
		return GetStrOptionDesc( TextLoader.Get(Files.SkillText, setItemTextID) );
	}

	/// <summary>
	/// Example: "ATK $IB1_ATK$%" copies "ATK ", replaces IB1_ATK with its value, then copies "%".
	/// </summary>
	string GetStrOptionDesc( string _body )
	{
		//세트아이템이 여러개의 옵션가지는데 다른 옵션값은 skill text에 정의하기로 데이터테이블링.
		//거기에 옵션 명령어도 집어 넣게 함.

		// $SIB22_ATK$ 라는 형태로 들어옴.
		// '_' 이문자 기준으로 wrtie할 array를 지정해서 스트링연결시켜줌
		// 그리고 _있으면 별도처리.

		if( _body == null )
			return string.Empty;

		int length = _body.Length;
		// The builder is shared, so it is cleared first; ToString at the end returns a new string
		// that later calls don't change.
		NHCommonUtils.sb.Length = 0;
		int beginIndex = 0;
		bool find_dollor = false;
		for( int i = 0; i < length; ++i )
		{
			if( _body[i] == '$' )
			{
				if( find_dollor == false )
				{
					//1번째 달러
					if( 0 < i - beginIndex )
					{
						NHCommonUtils.sb.Append( _body.Substring(beginIndex, i - beginIndex) );
					}
					beginIndex = i + 1;
					find_dollor = true;
				}
				else
				{
					//2번째 달러
					string command = _body.Substring(beginIndex, i - beginIndex);

					NHCommonUtils.sb.Append(ConvertTextFromCommandByMath(command));
					beginIndex = i + 1;
					find_dollor = false;
				}
			}
		}

		// Whatever follows the last closing $, or the text after an unclosed $, is copied as plain
		// text without that $.
		if( 0 < length - beginIndex )
		{
			//마지막   달러 이후 이차피 문자처리할것 없으면 끝남.
			NHCommonUtils.sb.Append( _body.Substring(beginIndex, length - beginIndex) );
		}

		return NHCommonUtils.sb.ToString();
	}

	/// <summary>
	/// Example "IB1_ATK+IB2_ATK/3" with values 6 and 4 gives a sum of 10. Then (10*100/3)/100.0 =
	/// 333/100.0 = 3.33, so the result keeps two decimals, truncated. Only the part right after the
	/// first '/' is used as the divisor.
	/// </summary>
	string ConvertTextFromCommandByMath( string _command )
	{
		//+ 계산하고 나누기 계산하기
		int mathIndex1 = 1;	//수식 나누기 2차연산

		//우선 나누기 한번만 시도
		string[] splitDivide = _command.Split( new char[]{ '/' } );
		if( 1 < splitDivide.Length )
		{
			// If the divisor fails to parse, TryParse leaves mathIndex1 at 0, which later means no
			// division.
			int.TryParse(splitDivide[1], out mathIndex1);
		}

		//+를 찾고 + 가 없는 경우
		string[] splits = splitDivide[0].Split( new char[]{ '+' } );
		// A lone term whose value isn't an integer, such as a text value, is returned as is; a
		// numeric one falls through to the sum.
		if( splits.Length == 1 )
		{
			string result1 = ConvertTextFromCommand( splits[0] );

			int ttt = 0;
			if( !int.TryParse( result1, out ttt ) )
			{
				return result1;
			}
		}

		int mathIndex0 = 0;	//수식 더하기 3차연산.
		for( int i = 0, end = splits.Length; i < end; ++i )
		{
			string result = ConvertTextFromCommand( splits[i] );
			int resultNumber = 0;
			// Terms that don't parse as integers add nothing to the sum.
			if( int.TryParse( result, out resultNumber ) )
			{
				mathIndex0 += resultNumber;
			}
		}
		
		// A divisor of 1 or 0 returns the plain sum, so there is never a divide by zero.
		if( mathIndex1 == 1 || mathIndex1 == 0 ) //나눌필요가 없었다면 걍 반환
			return mathIndex0.ToString();

		return ( (mathIndex0 * 100 / mathIndex1) / 100.0 ).ToString(); //나누기 1차연산
	}
	
	string ConvertTextFromCommand( string _command )
	{
		DataSummonsBFSkill skillData = null;
		DataSet_Item itemData = null;

		// The part before the first '_' picks the skill source, and spl[1] is the field passed to
		// GetStrInfo.
		string[] spl = _command.Split(new char[]{'_'});
		string findKey = spl[0];

		switch( findKey )
		{
		// IB1 and IB2 read the skill named by the item's second and third option value.
		case "IB1" :
			skillData = TableData<TableSummonsBFSkill,DataSummonsBFSkill>.Instance.Find( m_OptionVl2 );
			break;
		case "IB2" :
			skillData = TableData<TableSummonsBFSkill,DataSummonsBFSkill>.Instance.Find( m_OptionVl3 );
			break;
		// The SIB keys pick one of the six effect IDs from the item's set row: 21 and 22 the first
		// tier, 41 and 42 the second, 61 and 62 the third.
		case "SIB21" :
			itemData = TableData<TableSet_Item,DataSet_Item>.Instance.Find( m_SetItemID );
			skillData = TableData<TableSummonsBFSkill,DataSummonsBFSkill>.Instance.Find( itemData.Set_Effect_1_1 );
			break;
		case "SIB22" :
			itemData = TableData<TableSet_Item,DataSet_Item>.Instance.Find( m_SetItemID );
			skillData = TableData<TableSummonsBFSkill,DataSummonsBFSkill>.Instance.Find( itemData.Set_Effect_1_2 );
			break;
		case "SIB41" :
			itemData = TableData<TableSet_Item,DataSet_Item>.Instance.Find( m_SetItemID );
			skillData = TableData<TableSummonsBFSkill,DataSummonsBFSkill>.Instance.Find( itemData.Set_Effect_2_1 );
			break;
		case "SIB42" :
			itemData = TableData<TableSet_Item,DataSet_Item>.Instance.Find( m_SetItemID );
			skillData = TableData<TableSummonsBFSkill,DataSummonsBFSkill>.Instance.Find( itemData.Set_Effect_2_2 );
			break;
		case "SIB61" :
			itemData = TableData<TableSet_Item,DataSet_Item>.Instance.Find( m_SetItemID );
			skillData = TableData<TableSummonsBFSkill,DataSummonsBFSkill>.Instance.Find( itemData.Set_Effect_3_1 );
			break;
		case "SIB62" :
			itemData = TableData<TableSet_Item,DataSet_Item>.Instance.Find( m_SetItemID );
			skillData = TableData<TableSummonsBFSkill,DataSummonsBFSkill>.Instance.Find( itemData.Set_Effect_3_2 );
			break;
		}

		// Unknown keys leave skillData null and give an empty string.
		if( skillData != null )
		{
			return skillData.GetStrInfo(spl[1]);
		}

		return string.Empty;
	}

	public int[] GetSearchSetItem()
	{
		// Returns the set's six member item IDs, the array TableSet_Item.Init stored.
		DataSet_Item setData = TableData<TableSet_Item,DataSet_Item>.Instance.Find( m_SetItemID );
		return setData.setItems;
	}
}

public class TableItem : TableData<TableItem, DataItem>
{
	Dictionary<int, DataItem> Dic = new Dictionary<int, DataItem>();
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		// Add throws on a repeated item number, so every NO must be unique.
		for( int i=0,end=Data.Length; i<end; ++i )
			Dic.Add(Data[i].m_ID, Data[i]);
		
		
		Data = null;
	}
	
	// 데이터 찾기
	public DataItem Find( int _id )
	{
		return (Dic.ContainsKey( _id )) ? Dic[_id] : null;
	}
}

/// <summary>
/// 아이템 레벨업 강화 테이블
/// </summary>
public class DataItemReinforce
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Item/ItemReinforce.txt";

	public readonly int Grade;
	public readonly int ReinforceGrade;
	public readonly int CostGold;
	public readonly int StatMulti_ATK;
	public readonly int StatMulti_DEF;
	public readonly int StatMulti_HP;
	public readonly int StatMulti_CRI;

	public DataItemReinforce(){}
}

public class TableItemReinforce : TableData<TableItemReinforce, DataItemReinforce>
{
	/// <summary>
	/// Two levels: item Grade, then ReinforceGrade, to the row.
	/// </summary>
	Dictionary<int, Dictionary<int, DataItemReinforce>> Dic = new Dictionary<int, Dictionary<int, DataItemReinforce>>();
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		for( int i=0,end=Data.Length; i<end; ++i )
		{
			if( !Dic.ContainsKey( Data[i].Grade) )
			{
				Dic.Add(Data[i].Grade,new Dictionary<int, DataItemReinforce>());
			}
			
			Dic[Data[i].Grade].Add(Data[i].ReinforceGrade,Data[i]);
		}
		
		Data = null;
	}
	
	//강화 가격
	public int GetCostGold( byte Grade, byte RGrade )
	{
		Dictionary<int, DataItemReinforce> ReinforceDic;
		
		// Gives 0 when either the grade or the step is missing, so a cost of 0 is also the
		// not-found result.
		if( !Dic.TryGetValue( Grade, out ReinforceDic ) )
		{
			return 0;
		}
		
		DataItemReinforce Reinforce;
		if( ReinforceDic.TryGetValue( RGrade, out Reinforce ) )
		{
			return Reinforce.CostGold;
		}
		
		return 0;
	}

	public DataItemReinforce GetInfo( byte Grade, byte ReinforceCount )
	{
		Dictionary<int, DataItemReinforce> ReinforceDic;
		DataItemReinforce Reinforce;

		// Same two-level lookup as GetCostGold, but returns the whole row or null.
		if( Dic.TryGetValue( Grade, out ReinforceDic ) && ReinforceDic.TryGetValue( ReinforceCount, out Reinforce))
		{
			return Reinforce;
		}
		return null;
	}


}



public class DataItemReinforceRate
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Item/ItemReinforceRate.txt";

	/// <summary>
	/// One rate entry per reinforce step, seven per row.
	/// </summary>
	[GameDataField("Grade", 7)] public readonly DataItemReinforceRate_Grade[] Grade;
	
	public DataItemReinforceRate(){}
}

public class DataItemReinforceRate_Grade
{
	public readonly int Rate; 
	public readonly int FailSaveRate;
	
	public DataItemReinforceRate_Grade(){}
}

public class TableItemReinforceRate : TableData<TableItemReinforceRate, DataItemReinforceRate>
{
	Dictionary<int, DataItemReinforceRate> Dic = new Dictionary<int, DataItemReinforceRate>();
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		for( int i=0,end=Data.Length; i<end; ++i )
		{
			// Rows are keyed by position, not by a column, so the first row in the file serves
			// grade 1.
			Dic.Add(i, Data[i]);
		}
		
		Data = null;
	}
	
	public void GetRate( byte Grade, byte MGrade, out int Rate)
	{
		DataItemReinforceRate RateTable;
		// Grade is 1-based, so Grade 1 reads row 0, and a missing row gives Rate 0. MGrade is also
		// 1-based, so 1 reads Grade[0]. FailSaveRate is not read here.
		if( !Dic.TryGetValue( Grade-1, out RateTable ) )
		{
			Rate = 0;
			return;
		}
		
		Rate = RateTable.Grade[MGrade - 1].Rate;
	}
}
