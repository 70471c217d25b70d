/*
 * Exercises Item and Inventory against game tables that the test fills itself. The static
 * constructor runs once before any test here. It adds one sword kind to the private static maps of
 * ProtoData.ItemProto through reflection, and gives TableItemReinforce seven step rows whose
 * public fields are set by name. Each test then builds items with NewItem, using its own OID, and
 * checks values that come from those rows.
 */
using System;
using System.Collections;
using System.Reflection;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests of the item model members the newer UI calls (equip checks, reinforce level and limit,
	/// option value). Items read their kind from the Item.xml cache (ProtoData.ItemProto), which
	/// the tests fill with rows of their own; the reinforce steps come from TableItemReinforce.
	/// </summary>
	public class ModelTests
	{
		const int KIND_SWORD = 990001;	// grade 3, ATK 100
		const byte GRADE = 3;

		static ModelTests()
		{
			Type proto = typeof(Item).Assembly.GetType("ProtoData.ItemProto");
			IDictionary text = (IDictionary)proto.GetField("m_TextInfoMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			IDictionary info = (IDictionary)proto.GetField("m_InfoMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			// IDictionary.Add throws on a key already present, so each map is checked first. This
			// keeps the constructor from failing if the kind is already there.
			lock (info)
			{
				if (!text.Contains(KIND_SWORD))
					text.Add(KIND_SWORD, new ProtoData.ItemTextInfo { m_ID = KIND_SWORD });
				if (!info.Contains(KIND_SWORD))
					info.Add(KIND_SWORD, new ProtoData.ItemProtoInfo { m_ID = KIND_SWORD, m_Grade = GRADE, m_Type = (byte)eItemType.Sword, m_Option1 = (int)eItemOption.ATK, m_OptionVl1 = 100 });
			}

			// Grade 3 has five reinforce steps, grade 4 two; step 2 of grade 3 gives 120 percent ATK.
			DataItemReinforce[] rows = new DataItemReinforce[7];
			// Rows 0 to 4 are grade 3, steps 1 to 5. Rows 5 and 6 are grade 4, steps 1 and 2.
			// StatMulti_ATK is 100 plus 10 per step, so row 1 gives step 2 and 120.
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = new DataItemReinforce();
				Set(rows[i], "Grade", i < 5 ? 3 : 4);
				Set(rows[i], "ReinforceGrade", i < 5 ? i + 1 : i - 4);
				Set(rows[i], "StatMulti_ATK", 100 + 10 * (i < 5 ? i + 1 : i - 4));
			}
			// The grade 4 rows share the table, so FullReinforce must count only the item's own
			// grade to get 5 and not 7.
			TableItemReinforce.Create(rows);
		}

		/// <summary>
		/// Looks up a public instance field by name. A misspelled name makes GetField return null,
		/// and SetValue then throws NullReferenceException.
		/// </summary>
		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field).SetValue(target, value);
		}

		/// <summary>
		/// The item's grade and option come from the map entry added in the static constructor,
		/// found through m_KindID.
		/// </summary>
		static Item NewItem(ulong oid, byte reinforce)
		{
			ItemInfo info = new ItemInfo();
			info.m_OID = oid;
			info.m_KindID = KIND_SWORD;
			info.m_Reinforce = reinforce;
			return new Item(info);
		}

		[Fact]
		public void EquipCheckFollowsTheDeckAndTheCharacter()
		{
			Item item = NewItem(1, 0);
			Inventory inven = new Inventory(10);
			inven.AddItem(item);
			// Equip is recorded per deck and per character. The inventory finds the item by kind
			// only in the deck it is equipped in.
			item.Equiped(7, eDeckType.PVE);

			Assert.True(item.isCharacterEquipCheck(eDeckType.PVE));
			Assert.False(item.isCharacterEquipCheck(eDeckType.PVP));
			Assert.True(item.isCharacterEquipCheck(eDeckType.PVE, 7));
			Assert.False(item.isCharacterEquipCheck(eDeckType.PVE, 8));
			// The check answers false for eDeckType.None even though the item is equipped.
			Assert.False(item.isCharacterEquipCheck(eDeckType.None));
			Assert.Same(item, inven.isEquipItem(KIND_SWORD, eDeckType.PVE));
			Assert.Null(inven.isEquipItem(KIND_SWORD, eDeckType.PVP));

			// UnEquiped clears both views: the item's own check and the inventory lookup.
			item.UnEquiped(7, eDeckType.PVE);
			Assert.False(item.isCharacterEquipCheck(eDeckType.PVE, 7));
			Assert.Null(inven.isEquipItem(KIND_SWORD, eDeckType.PVE));
		}

		[Fact]
		public void ReinforcePreviewIsTheSameItemOneLevelUp()
		{
			Item item = NewItem(2, 1);
			// Clone(1) gives a separate item one reinforce level up, with the same OID and kind.
			// The original stays at level 1.
			Item preview = item.Clone(1);

			Assert.Equal(1, item.Reinforce);
			Assert.Equal(2, preview.Reinforce);
			Assert.Equal(item.OID, preview.OID);
			Assert.Equal(item.KindID, preview.KindID);
		}

		[Fact]
		public void FullReinforceIsTheStepCountOfTheGrade()
		{
			// Grade 3 has rows for steps 1 to 5, so the full level is 5.
			Assert.Equal(5, NewItem(3, 0).FullReinforce);
		}

		[Fact]
		public void ReinforcedOptionValueUsesTheStepPercent()
		{
			Assert.Equal(eItemOption.ATK, NewItem(4, 0).optionType);
			Assert.Equal(100, NewItem(4, 0).optionValue);
			// Level 2 reads the grade 3 step 2 row, and 120 percent of the base 100 gives 120.
			// Level 0 has no row and returns the base value unchanged.
			Assert.Equal(120, NewItem(5, 2).optionValue);
		}
	}
}
