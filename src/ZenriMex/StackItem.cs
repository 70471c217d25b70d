/*
 * Holds stackable item counts by item type. init loads a set of entries, update inserts or
 * overwrites one count, and GetCount returns 0 for a type never stored.
 */
using System.Collections.Generic;
using ProtoData;
using ZenriMex;
using UnityEngine;

namespace ZenriMex
{
public class StackItem
{
	Dictionary<eStackItemType, StackInfo>	m_items = new Dictionary<eStackItemType, StackInfo>();

    public StackItem()
	{
	}

	public short Potion
	{
		get{
			return GetCount(eStackItemType.Potion); 
		}
	}

	public short ResScroll
	{
		get{
			return GetCount(eStackItemType.ResScroll); 
		}
	}

	public short PartyResScroll
	{
		get{
			return GetCount(eStackItemType.PartyResScroll); 
		}
	}

	/// <summary>
	/// Uses Add, so a repeated ID in the array, or one already loaded, throws.
	/// </summary>
	public void init(StackInfo[] items)
	{
		foreach(StackInfo info in items)
		{
			m_items.Add(info.ID, info);
		}
	}

	public void update(eStackItemType itemID, short itemCount)
	{
		StackInfo info;

		info.ID 	= itemID;
		info.Count 	= itemCount;

		if(m_items.ContainsKey(itemID) == false)
		{
			m_items.Add(itemID, info);
		}
		else
		{
			m_items[itemID] = info;
		}
	}

	public short GetCount(eStackItemType itemID)
	{
		StackInfo	item;

		if(m_items.TryGetValue(itemID, out item))
		{
			return item.Count;
		}
		return 0;
	}

	/// <summary>
	/// True for any count other than zero, including a negative one.
	/// </summary>
	public bool IsUseBoostPotion(eStackItemType type)
	{
		if(GetCount(type) == 0)
		{
			return false;
		}
		return true;
	}
}
}
