/*
 * Indexes in-app purchase rows by CD_CODE and, while loading, also pulls out the gacha prices and
 * the summon inventory purchase value. Init fills three things from the rows: the code dictionary,
 * one price per gacha group and m_BuySummonInven. Later calls only read them. GetInAppGroup scans
 * the code dictionary for the rows of one group.
 */
using System;
using System.Collections.Generic;

using ZenriMex;

public class DataINAPTable
{
	public enum eCDType
	{
		None = 0,
		Cash,		//획득보석 (구매, 정기결제)
		Gold,		//게임머니, 획득골드 (쿠폰)
		FPoint,		//우정포인트 (우정뽑기)
		Mileage,	//여신 마일리지 (여신 소환)
	}

	public const string DATA_PATH = "Assets/BundleResources/GameData/INAPTable.txt";
	public readonly System.Int32 CD_CODE;
	public readonly eCDGroup CD_GROUP;
	public readonly System.Int32 CD_VL;
	public readonly System.Int32 CD_VL_B;
	public readonly System.Int32 CD_VL_E;
	public readonly System.String ITEM_NAME;
	public readonly eCDType CD_TYPE;
	public readonly System.Int32 CD_Pay;
	public readonly System.Int32 CD_Pay_Sale;
	public readonly System.String CD_Event_Start;
	public readonly System.String CD_Event_End;
	public readonly System.Int32 IMS_Code;
	public readonly Int32 IMS_Code2;
	public readonly Int32 GachaInfoID;
	public readonly Int32 FreeType;
	public readonly Int32 FreeCount;
	public readonly Int32 FreeCoolTime;

	/// <summary>
	/// An explicit int-to-byte cast keeps only the low 8 bits in an unchecked context, so a CD_CODE
	/// of 300 gives 44.
	/// </summary>
	public byte	cdCode { get { return (byte)CD_CODE; } }
}

public class TableINAPTable : TableData<TableINAPTable, DataINAPTable>
{
	private Dictionary<int, DataINAPTable> Dic = new Dictionary<int, DataINAPTable>();
	private Dictionary<eCDGroup, int> Dic_GachaPay = new Dictionary<eCDGroup, int>();
	private Int16 m_BuySummonInven = 0;
	protected override void Init()
	{
		DataINAPTable element = null;
		
		for (int nIndex = 0, nCount = Data.Length; nIndex < nCount; nIndex++)
		{
			element = Data[nIndex];
			// Only the first row with a given CD_CODE is kept; later rows with the same code are
			// skipped here but still pass through the group switch below.
			if (!Dic.ContainsKey(element.CD_CODE))
			{
				Dic.Add(element.CD_CODE, element);
			}

			//가챠 비용 테이블 일단 전부 저장
			switch (element.CD_GROUP)
			{
				case eCDGroup.GachaSummon:
				case eCDGroup.GachaSummonConDis:
				case eCDGroup.GachaItem:
				case eCDGroup.GachaItemConDis:
				case eCDGroup.GachaSummonFPoint:
				case eCDGroup.GachaItemFPoint:
				case eCDGroup.GachaSummonMileage:
				case eCDGroup.Gacha10Summon:
				case eCDGroup.Gacha10Item:
				case eCDGroup.Gacha10SummonCon:
				case eCDGroup.Gacha10ItemCon:
				case eCDGroup.Gacha10SummonsFpoint:
				case eCDGroup.Gacha10ItemFPoint:
					{
						// Dictionary.Add throws if two rows share one of these gacha groups, so
						// each group needs exactly one row.
						Dic_GachaPay.Add(element.CD_GROUP, element.CD_Pay);
					}
					break;
				case eCDGroup.BuySummonInven:
					{
						// Takes CD_VL truncated to Int16; if several BuySummonInven rows exist,
						// the last one wins.
						m_BuySummonInven = (Int16)element.CD_VL;
					}
					break;
			}
		}

		Data = null;
	}

	public Int16 BuyInvenCnt
	{
		get
		{
			return m_BuySummonInven;
		}
	}

	/// <summary>
	/// CDCode로 인앱 아이템 정보 획득
	/// </summary>
	/// <param name="CDCode"></param>
	/// <returns>null일 경우 해당 CDCode 정보 없음</returns>
	public DataINAPTable GetInfo(int CDCode)
	{
		if (!Dic.ContainsKey(CDCode))
		{
			return null;
		}

		return Dic[CDCode];
	}

	/// <summary>
	/// CDGroup으로 관련 인앱 아이템 정보들을 반환
	/// </summary>
	/// <param name="_group"></param>
	/// <returns></returns>
	public DataINAPTable[] GetInAppGroup(eCDGroup _group)
	{
		List<DataINAPTable> list = new List<DataINAPTable>();

		// Rows skipped in Init as duplicate codes are not found here, and the result follows the
		// dictionary's enumeration order.
		foreach (var val in Dic)
		{
			if (val.Value.CD_GROUP == _group)
			{
				list.Add(val.Value);
			}
		}

		return list.ToArray();
	}

	/// <summary>
	/// 가챠 비용 리턴
	/// </summary>
	/// <param name="CDGroup">가챠 CDGroupt</param>
	/// <param name="payVL">인앱 CD_Pay</param>
	/// <returns></returns>
	public bool GetGachaPay(eCDGroup CDGroup, out int payVL)
	{
		payVL = 0;
		// Returns false with payVL 0 for any group not stored in Init.
		if (!Dic_GachaPay.ContainsKey(CDGroup))
		{
			return false;
		}

		payVL = Dic_GachaPay[CDGroup];
		return true;
	}
}
