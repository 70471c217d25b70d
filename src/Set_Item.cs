/*
 * Holds set-item rows: member item IDs, three piece-count thresholds, two buff effects per tier
 * and a text ID per tier. TableSet_Item.Init fills setItems and setCount from the raw columns, so
 * those stay empty or zero until it runs. Items look up their set here by No.
 */
using System;
using System.Collections.Generic;
using ZenriMex;

public class DataSet_Item
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Item/Set_Item.txt";
	
	public readonly int No;
	public readonly string Set_NM;

	//여기서 다른값이 더 들어옴 ;이걸로 잘라 넣어줌
	public readonly string Set_Count;
	[NoneGameDataField] public int[] setCount = new int[3];

	public readonly int Set_Effect_1_1;
	public readonly int Set_Effect_1_2;
	public readonly int Set_Effect_2_1;
	public readonly int Set_Effect_2_2;
	public readonly int Set_Effect_3_1;
	public readonly int Set_Effect_3_2;
	public readonly int Set_Item_ID_1;	//item 테이블에 등록해둔 자기고유 키값 item. NO 컬럼값을 의미.
	public readonly int Set_Item_ID_2;
	public readonly int Set_Item_ID_3;
	public readonly int Set_Item_ID_4;
	public readonly int Set_Item_ID_5;
	public readonly int Set_Item_ID_6;
	public readonly int Set_Text1;
	public readonly int Set_Text2;
	public readonly int Set_Text3;
	
	[NoneGameDataField]public int[] setItems;

	public enum	SetGrade
	{
		Set1, //2세트에 조건 도달
		Set2, //4세트에 조건 도달
		Set3, //6세트에 조건도달
		Max,
	}

	public int	GetBaseTextByGrade( SetGrade _Grade )
	{
		// Max, or any other value, returns -1.
		switch( _Grade )
		{
		case SetGrade.Set1:
			return Set_Text1;
		case SetGrade.Set2:
			return Set_Text2;
		case SetGrade.Set3:
			return Set_Text3;
		}

		// 없을 수는 없다.
		return -1;
	}
	public void GetBuffIDList( int setCount, ref List<int> retList )
	{
		// Adds two effect IDs per reached tier and never clears retList. With thresholds {2, 4,
		// 6}, a count of 4 appends the first- and second-tier effects, four IDs in all.
		if( setCount >= this.setCount[0] )		
		{
			retList.Add(Set_Effect_1_1);
			retList.Add(Set_Effect_1_2);
		}

		if( setCount >= this.setCount[1] )		
		{
			retList.Add(Set_Effect_2_1);
			retList.Add(Set_Effect_2_2);
		}

		if( setCount >= this.setCount[2] )		
		{
			retList.Add(Set_Effect_3_1);
			retList.Add(Set_Effect_3_2);
		}
	}

	public int GetSetCount( int _loopindex )
	{
		// Index 0 to 2 reads the tier thresholds in order.
		return setCount[_loopindex];
	}
}

public class TableSet_Item : TableData<TableSet_Item, DataSet_Item>
{
	Dictionary<int, DataSet_Item> Dic = new Dictionary<int, DataSet_Item>();
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		for( int i=0,end=Data.Length; i<end; ++i )
		{
			Dic.Add(Data[i].No, Data[i]);

			Data[i].setItems = new int[]{ Data[i].Set_Item_ID_1, Data[i].Set_Item_ID_2, Data[i].Set_Item_ID_3, Data[i].Set_Item_ID_4, Data[i].Set_Item_ID_5, Data[i].Set_Item_ID_6 };
			// "2;4;6" becomes setCount {2, 4, 6}. Fewer than three parts, or a part that is not a
			// number, makes the index or int.Parse throw.
			string[] setsplit = Data[i].Set_Count.Split( new char[]{';'} );
			Data[i].setCount[0] = int.Parse(setsplit[0]);
			Data[i].setCount[1] = int.Parse(setsplit[1]);
			Data[i].setCount[2] = int.Parse(setsplit[2]);
		}
		
		Data = null;
	}
	
	// 데이터 찾기
	public DataSet_Item Find( int _id )
	{
		return (Dic.ContainsKey( _id )) ? Dic[_id] : null;
	}
}
