/*
 * Loads the item table and its localized text table from XML into static maps keyed by item ID,
 * and groups item IDs by set ID. Every lookup runs through ReadXml, which first ensures the text
 * map is loaded and then builds items once. Names and descriptions are taken from the text map.
 * GetEquipSlot maps an item's type byte to an equipment slot, and one overload also checks that
 * class-specific weapons fit the character kind. CaclBaseStat feeds an item's two passive option
 * values into a stat block.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;


using System.IO;
using ZenriMex;

namespace ProtoData
{
	/// <summary>
	/// Item row: m_Name and both descriptions come from the localized text table, and the remaining
	/// fields come from Item.xml.
	/// </summary>
	public class ItemProtoInfo
	{
		public int m_ID;		// KindID
		public string m_Name;
		public byte m_Grade;
		public byte m_Type;	// 장비 분류 등급(무기, 갑옷, 반지, 목걸이 등
		
		public int m_Option1;	//기본 옵션 효과 ( 갑옷 , 체력등
		public int m_OptionVl1;	//기본 옵션 수치 
		public int m_OptionVl2;	//특수 옵션 패시브 효과 ( 치명타증가
		public int m_OptionVl3;	//특수 옵션 패시브 효과 ( 치명타증가 수치
		public int m_SellGold;	//판매금액
		public int m_ItemLv;	//기본 장비 레벨
		public string m_IconName;
		/// <summary>
		/// True only when the XML cell holds 1; any other number gives false.
		/// </summary>
		public bool m_buySW;
	    public string m_CostumeName;

        public string m_desc_Short;
	    public string m_desc_Long;

        /// <summary>
        /// Items sharing a positive value are grouped by ReadXml for GetSearchSetItem; a value of 0
        /// or less means no set.
        /// </summary>
        public int m_SetItemID;
	}
	
	public class ItemTextInfo
	{
		public int m_ID;
		public string m_Name;
		public string m_DescShort;
	    public string m_DescLong;
	}
	
	internal static class ItemProto
	{
		
	// 아이템 정보
		static Dictionary<int,ItemProtoInfo> m_InfoMap = new Dictionary<int,ItemProtoInfo>();
		static Dictionary<int, ItemTextInfo> m_TextInfoMap = new Dictionary<int, ItemTextInfo>();
		/// <summary>
		/// Maps each set ID to the IDs of its items, in file order.
		/// </summary>
		static Dictionary<int,List<int>> m_SetItemIDs = new Dictionary<int, List<int>>();

        /// <summary>
        /// Empties all three maps, so the next lookup reloads both text and items.
        /// </summary>
        public static void Clear()
        {
            m_InfoMap.Clear();
			m_TextInfoMap.Clear();
			m_SetItemIDs.Clear();
        }
		
		public static ItemProtoInfo GetItemInfo(int ID)
		{
			ReadXml();
			
			ItemProtoInfo _Retval = null;
			if( m_InfoMap.TryGetValue(ID, out _Retval) )
				return _Retval;
			
			return null;
		}

		/// <summary>
		/// Returns the cached list itself, not a copy, so a caller that changes it changes the
		/// table. Returns null for an unknown set.
		/// </summary>
		public static List<int> GetSearchSetItem(int setID)
		{
			ReadXml ();
			List<int> ItemList = null;
			if( m_SetItemIDs.TryGetValue(setID, out ItemList))
			{
				return ItemList;
			}
		
			return null;
		}
		
		/// <summary>
		/// Without reload it loads once. With reload it re-reads the text and patches names and
		/// descriptions into items already built. A null document leaves the map empty.
		/// </summary>
		public static void ReadTextXml(bool reload = false)
		{
			if(!reload)
			{
				if(m_TextInfoMap.Count > 0)
					return;
			}
			else
				m_TextInfoMap.Clear();
			
			XmlDocument doc = LocalizeArdor.GetXmlDoc("Item_ST");
			if(doc == null)
				return;
			
			XmlNodeList nodes = doc.SelectNodes("root/ITEM_ST");
			foreach (XmlNode node in nodes)
			{
				var index = 0;
				var Info = new ItemTextInfo();
				Info.m_ID = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index++;
				Info.m_Name = node.ChildNodes[index].InnerText;
				index++;
				Info.m_DescShort = node.ChildNodes[index].InnerText;
				index++;
				Info.m_DescLong = node.ChildNodes[index].InnerText;
				index++;
		
				if(reload && m_InfoMap.Count > 0 && m_InfoMap.ContainsKey (Info.m_ID))
				{
					m_InfoMap[Info.m_ID].m_Name = Info.m_Name;
					m_InfoMap[Info.m_ID].m_desc_Short = Info.m_DescShort;
					m_InfoMap[Info.m_ID].m_desc_Long = Info.m_DescLong;
				}
				// Add throws on a repeated ID in the text table.
				m_TextInfoMap.Add (Info.m_ID, Info);
			}
		}
		
		private static void ReadXml()
		{
			// Text must be ready before items, because names and descriptions are copied from it
			// rather than read from Item.xml.
			ReadTextXml(false);
			if( m_InfoMap.Count == 0 )
			{
				XmlDocument doc = new XmlDocument();
				TextAsset asset;
				
				if( !BundleDownLoader.isUseBundle )
					asset = cPersistData.Instance.WrapperLoadAssetAtPath( cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/xml/Item.xml", typeof(TextAsset) ) as TextAsset;	
				else
				{
					AssetBundle bdl = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
					asset = bdl.Load("Item", typeof(TextAsset)) as TextAsset;
				}
				
				StringReader strReader = new StringReader(asset.ToString()); 
				string src  = strReader.ReadToEnd();
				
				
				
				doc.XmlResolver = null;
				
				doc.LoadXml(src);
				XmlNodeList nodes = doc.SelectNodes("root/ItemTBL");
				foreach (XmlNode node in nodes)
				{
					var index = 0;
					var Info = new ItemProtoInfo();
					// Columns are read by position: ID, name, Grade, Type, four option values,
					// SellGold, ItemLv, IconName, buy flag, CostumeName, short and long
					// descriptions, one more column, then SetItemID. The name and description
					// cells are stepped over in favour of the text map.
					Info.m_ID = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;
					Info.m_Name = m_TextInfoMap.ContainsKey(Info.m_ID) ? m_TextInfoMap[Info.m_ID].m_Name : "None Text";
					index++;
					Info.m_Grade = Convert.ToByte(node.ChildNodes[index].InnerText);
					index++;
					Info.m_Type = Convert.ToByte(node.ChildNodes[index].InnerText);
					index++;
					Info.m_Option1 = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;
					Info.m_OptionVl1 = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;
					Info.m_OptionVl2 = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;
					Info.m_OptionVl3 = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;
					Info.m_SellGold = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;
					Info.m_ItemLv = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;
					// All spaces are removed, so "icon sword 01" is stored as "iconsword01";
					// CostumeName below is treated the same way.
					Info.m_IconName = node.ChildNodes[index].InnerText.Replace(" ",string.Empty);
					index++;
					Info.m_buySW = (Convert.ToByte(node.ChildNodes[index].InnerText) == 1) ? true : false ;
					index++;
			        Info.m_CostumeName = node.ChildNodes[index].InnerText.Replace(" ", string.Empty);
                    index++;
                    Info.m_desc_Short = 
						m_TextInfoMap.ContainsKey(Info.m_ID) ? m_TextInfoMap[Info.m_ID].m_DescShort : "None Text";
			        index++;
                    Info.m_desc_Long =
						m_TextInfoMap.ContainsKey(Info.m_ID) ? m_TextInfoMap[Info.m_ID].m_DescLong : "None Text";
                    // Two steps here: one past the long description column and one past a column
                    // that is not stored, landing on SetItemID.
                    index++;
                    index++;
                    Info.m_SetItemID = Convert.ToInt32(node.ChildNodes[index].InnerText);
                    index++;

					// Only positive set IDs are grouped; the first item of a set creates its list.
					if(Info.m_SetItemID > 0)
					{
						List<int> setItemArray;
						if(m_SetItemIDs.TryGetValue(Info.m_SetItemID, out setItemArray))
						{
							setItemArray.Add(Info.m_ID);
						}
						else
						{
							setItemArray = new List<int>();
							setItemArray.Add(Info.m_ID);
							m_SetItemIDs.Add(Info.m_SetItemID, setItemArray);
						}
					}
									
					// Add throws on a repeated item ID.
					m_InfoMap.Add (Info.m_ID, Info);
				}
			}
			
		}
		
		/// <summary>
		/// Passes the second and then the third option value to
		/// SummonsBFSkillProto.CaclStatByPassive. An unknown KindID leaves StatInfo untouched.
		/// </summary>
		public static void CaclBaseStat(int KindID,  ref UserStatInfo StatInfo)
		{
			ItemProtoInfo itemInfo = GetItemInfo( KindID );
			
			if( itemInfo != null )
			{
				SummonsBFSkillProto.CaclStatByPassive(itemInfo.m_OptionVl2, ref StatInfo);				
				SummonsBFSkillProto.CaclStatByPassive(itemInfo.m_OptionVl3, ref StatInfo);
			}
		}
		
		/// <summary>
		/// Weapons and sub-weapons return a slot only when their class fits charKind; a Bow for a
		/// Fighter breaks out of the switch and yields End. Armor, jewelry and costume types fit
		/// any kind. Unknown IDs or types give End.
		/// </summary>
		public static eCharacterrEquipSlot GetEquipSlot(int ItemID, eCharacterKind charKind)
		{
			ItemProtoInfo itemInfo = GetItemInfo(ItemID);
			
			if( itemInfo != null )
			{
				switch( (eItemType)itemInfo.m_Type )
				{
					case eItemType.Sword:  if( charKind == eCharacterKind.Fighter ) return eCharacterrEquipSlot.Weapon;  break;
					case eItemType.Bow:    if( charKind == eCharacterKind.Archer ) return eCharacterrEquipSlot.Weapon;  break;
					case eItemType.Staff:  if( charKind == eCharacterKind.Wizard ) return eCharacterrEquipSlot.Weapon; break;
					case eItemType.Armor: 
					case eItemType.Robe: 
					case eItemType.LeatherArmor:	return eCharacterrEquipSlot.Armor;
					
					case eItemType.Shield: if( charKind == eCharacterKind.Fighter ) return eCharacterrEquipSlot.SubWeapon; break;
					case eItemType.Quiver: if( charKind == eCharacterKind.Archer ) return eCharacterrEquipSlot.SubWeapon; break;
					case eItemType.MagicNote: if( charKind == eCharacterKind.Wizard ) return eCharacterrEquipSlot.SubWeapon; break;
					
					case eItemType.Ring:   return eCharacterrEquipSlot.Ring;
					case eItemType.Erring: return eCharacterrEquipSlot.Erring;
					case eItemType.Necklace: return eCharacterrEquipSlot.Necklace;
					case eItemType.Costume_Fighter:
					case eItemType.Costume_Wizard:
					case eItemType.Costume_Archer:	return eCharacterrEquipSlot.Costume;
				};
			}
			return eCharacterrEquipSlot.End;
		}
		
		/// <summary>
		/// Uses the same type mapping without the class check, so a Bow maps to Weapon for any
		/// character.
		/// </summary>
		public static eCharacterrEquipSlot GetEquipSlot(int ItemID)
		{
			ItemProtoInfo itemInfo = GetItemInfo(ItemID);
			
			if( itemInfo != null )
			{
				switch( (eItemType)itemInfo.m_Type )
				{
					case eItemType.Sword:
					case eItemType.Bow:
					case eItemType.Staff:
						return eCharacterrEquipSlot.Weapon;
					case eItemType.Armor:
					case eItemType.Robe:
					case eItemType.LeatherArmor:
						return eCharacterrEquipSlot.Armor;
					case eItemType.Shield:
					case eItemType.Quiver:
					case eItemType.MagicNote:
						return eCharacterrEquipSlot.SubWeapon;
					case eItemType.Ring:
						return eCharacterrEquipSlot.Ring;
					case eItemType.Erring:
						return eCharacterrEquipSlot.Erring;
					case eItemType.Necklace:
						return eCharacterrEquipSlot.Necklace;
					case eItemType.Costume_Fighter:
					case eItemType.Costume_Wizard:
					case eItemType.Costume_Archer:
						return eCharacterrEquipSlot.Costume;
					
					default:
						return eCharacterrEquipSlot.End;
				};			
			}
			return eCharacterrEquipSlot.End;
		}
	}
}
