/*
 * Writes localized text tables and a recommended-friend list to XML files under the persistent
 * data path, and reads the friend list back. Each Save_*_ST method gets a writer from
 * Save_Text_XML, which creates the language folder and opens the file. The method then writes a
 * root element and one record element per dictionary entry, and closes the document. Values go
 * through XMLWriter_Ardor as child elements rather than attributes. That is why
 * Load_RecommendFriend reads fields by child position, in the same order Save_RecommendFriend
 * writes them.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ZenriMex;

public class XMLDataMgr : SingletonUtil<XMLDataMgr>
{
	/// <summary>
	/// Runs the given enumerator as a coroutine hosted by this object and returns the handle, so
	/// code that is not a component itself can start a coroutine or yield on its result.
	/// </summary>
	public Coroutine StartCoroutiner(IEnumerator Func)
	{
		return StartCoroutine(Func);
	}

	//=========================================================//
	// Save_Text Function
	//=========================================================//
	#region Save_Text Function
	public void Save_ActLockUp_ST(string xmlFileName, Dictionary<Int16, ProtoData.ActLockupStringInfo> text)
	{
		Stream stream = null;
		// Save_Text_XML hands back the open stream through the out parameter; this method owns it
		// from here and closes it only after the writer is flushed.
		XmlWriter xmlWriter = Save_Text_XML(xmlFileName, out stream);
		
		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		// One root element wraps every record, so the file has a single document element even when
		// the dictionary is empty; that case gives just an empty root with newlines.
		xmlWriter.WriteStartElement("root");
		
		// Write text info.
		foreach (KeyValuePair<Int16, ProtoData.ActLockupStringInfo> v in text)
		{
			// Each record element is named after the file name passed in, so that name must be a
			// valid XML element name or the writer throws; the dictionary key is not written, only
			// the info's m_ID.
			xmlWriter.WriteStartElement(xmlFileName);
			// WriteAttribute emits a child element, so a record looks like
			// <name><ACTLOCK_NO>3</ACTLOCK_NO><ACTLOCK_NM>…</ACTLOCK_NM><ACTLOCK_DESC>…</ACTLOCK_DESC></name>.
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "ACTLOCK_NO", v.Value.m_ID);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "ACTLOCK_NM", v.Value.m_ActName);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "ACTLOCK_DESC", v.Value.m_ActDesc);
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}
		
		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		// Flush pushes the writer's buffered text into the stream; closing the stream before this
		// would drop whatever the writer still holds.
		xmlWriter.Flush();
		stream.Close();
	}

	/// <summary>
	/// Same layout as Save_ActLockUp_ST with Int32 keys and BOSSBTL_* field names.
	/// </summary>
	public void Save_BossBTL_ST(string xmlFileName, Dictionary<Int32, ProtoData.BossBTLTextInfo> text)
	{
		Stream stream = null;
		XmlWriter xmlWriter = Save_Text_XML(xmlFileName, out stream);
		
		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteStartElement("root");
		
		// Write text info.
		foreach (KeyValuePair<Int32, ProtoData.BossBTLTextInfo> v in text)
		{
			xmlWriter.WriteStartElement(xmlFileName);
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "BOSSBTL_NO", v.Value.m_ID);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "BOSSBTL_NM", v.Value.m_BossName);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "BOSSBTL_DESC", v.Value.m_BossDesc);
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}
		
		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
		stream.Close();
	}

	/// <summary>
	/// Same layout with MONSTER_* field names and four fields per record.
	/// </summary>
	public void Save_Monster_ST(string xmlFileName, Dictionary<Int32, ProtoData.MonsterTextInfo> text)
	{
		Stream stream = null;
		XmlWriter xmlWriter = Save_Text_XML(xmlFileName, out stream);
		
		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteStartElement("root");
		
		// Write text info.
		foreach (KeyValuePair<Int32, ProtoData.MonsterTextInfo> v in text)
		{
			xmlWriter.WriteStartElement(xmlFileName);
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "MONSTER_NO", v.Value.m_ID);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "MONSTER_NM", v.Value.m_Name);
			// MONSTER_DESC_1 is always written as an empty element, which gives Monster records
			// the same four-field shape as the Item, MQuest and Summon records without carrying a
			// short description.
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "MONSTER_DESC_1", string.Empty);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "MONSTER_DESC_2", v.Value.m_DescLong);
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}
		
		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
		stream.Close();
	}
	
	/// <summary>
	/// Item records carry both a short and a long description, as ITEM_DESC_1 and ITEM_DESC_2.
	/// </summary>
	public void Save_Item_ST(string xmlFileName, Dictionary<Int32, ProtoData.ItemTextInfo> text)
	{
		Stream stream = null;
		XmlWriter xmlWriter = Save_Text_XML(xmlFileName, out stream);
		
		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteStartElement("root");
		
		// Write text info.
		foreach (KeyValuePair<Int32, ProtoData.ItemTextInfo> v in text)
		{
			xmlWriter.WriteStartElement(xmlFileName);
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "ITEM_NO", v.Value.m_ID);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "ITEM_NM", v.Value.m_Name);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "ITEM_DESC_1", v.Value.m_DescShort);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "ITEM_DESC_2", v.Value.m_DescLong);
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}
		
		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
		stream.Close();
	}

	/// <summary>
	/// Same four-field layout as Save_Item_ST with MQUEST_* names.
	/// </summary>
	public void Save_MQuest_ST(string xmlFileName, Dictionary<Int32, ProtoData.QuestTextInfo> text)
	{
		Stream stream = null;
		XmlWriter xmlWriter = Save_Text_XML(xmlFileName, out stream);

		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteStartElement("root");

		// Write text info.
		foreach (KeyValuePair<Int32, ProtoData.QuestTextInfo> v in text)
		{
			xmlWriter.WriteStartElement(xmlFileName);
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "MQUEST_NO", v.Value.m_ID);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "MQUEST_NM", v.Value.m_Name);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "MQUEST_DESC_1", v.Value.m_DescShort);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "MQUEST_DESC_2", v.Value.m_DescLong);
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}
		
		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
		stream.Close();
	}

	public void Save_NPC_ST(string xmlFileName, Dictionary<Int32, ProtoData.NPCTextInfo> text)
	{
		Stream stream = null;
		XmlWriter xmlWriter = Save_Text_XML(xmlFileName, out stream);
		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteStartElement("root");
		// Write text info.
		foreach (var v in text)
		{
			xmlWriter.WriteStartElement(xmlFileName);
			// Unlike the other tables, these field names carry no table prefix: NO, Character_NM
			// and Character_DESC.
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "NO", v.Value.m_ID);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "Character_NM", v.Value.m_Name);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "Character_DESC", v.Value.m_Desc);
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}
		
		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
		stream.Close();
	}

	/// <summary>
	/// Same four-field layout as Save_Item_ST with SUMMON_* names.
	/// </summary>
	public void Save_Summon_ST(string xmlFileName, Dictionary<Int32, ProtoData.SummonTextInfo> text)
	{
		Stream stream = null;
		XmlWriter xmlWriter = Save_Text_XML(xmlFileName, out stream);
		
		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteStartElement("root");
		
		// Write text info.
		foreach (var v in text)
		{
			xmlWriter.WriteStartElement(xmlFileName);
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "SUMMON_NO", v.Value.m_ID);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "SUMMON_NM", v.Value.m_Name);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "SUMMON_DESC_1", v.Value.m_DescShort);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "SUMMON_DESC_2", v.Value.m_DescLong);
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}
		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
		stream.Close();
	}

	public void Save_SummonSkill_ST(string xmlFileName, Dictionary<Int32, ProtoData.SkillTextInfo> text)
	{
		Stream stream = null;
		XmlWriter xmlWriter = Save_Text_XML(xmlFileName, out stream);

		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteStartElement("root");
		
		// Write text info.
		foreach (var v in text)
		{
			xmlWriter.WriteStartElement(xmlFileName);
			// Skill records hold a single SKILL_DESC field rather than a short and long pair.
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "SKILL_NO", v.Value.m_ID);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "SKILL_NM", v.Value.m_Name);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "SKILL_DESC", v.Value.m_Desc);
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}
		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
		stream.Close();
	}

	/// <summary>
	/// Builds &lt;persistentDataPath&gt;/&lt;current language&gt;/StringTable, creating any missing
	/// folders, then opens &lt;xmlFileName&gt;.xml there. FileMode.Create replaces an existing
	/// file, so each save rewrites the whole table. The returned writer has already written the XML
	/// declaration; callers write everything else and close the stream.
	/// </summary>
	private XmlWriter Save_Text_XML(string xmlFileName, out Stream stream)
	{
		StringBuilder path = new StringBuilder();

		// Check and Create a directory..
		path.AppendFormat( "{0}/{1}/StringTable"
							, Application.persistentDataPath
							, LocalizeArdor.m_eNowLanguage.ToString());
		DirectoryInfo dInfo = new DirectoryInfo(path.ToString());
		if (!dInfo.Exists)
		{
			dInfo.Create();
		}

		// Prepare to save a file in the directory.
		path.Append("/");
		path.Append(xmlFileName);
		path.Append(".xml");
		stream = new FileStream(path.ToString(), FileMode.Create, FileAccess.Write);
		XmlWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
		// The declaration is written here, so callers must not start another document on this
		// writer.
		xmlWriter.WriteStartDocument();

		return xmlWriter;
	}
	#endregion
	

	/// <summary>
	/// Fills info from &lt;persistentDataPath&gt;/FriendInfo/RecommendFriend.xml. If the file is
	/// missing or empty, info is left exactly as passed in, possibly still null. Otherwise a null
	/// list is created and the list is cleared. One entry is then added for each RecommendFriend
	/// element under root.
	/// </summary>
	public void Load_RecommendFriend(ref List<ZenriMex.RecommendFriendInfo> info)
	{
		string fileText = string.Empty;

		StringBuilder path = new StringBuilder();
		path.AppendFormat("{0}/FriendInfo/RecommendFriend.xml", Application.persistentDataPath);

		if (File.Exists(path.ToString()))
		{
			StreamReader rFile = new StreamReader(path.ToString());
			string text = rFile.ReadToEnd();
			rFile.Close();

			fileText = text;
		}

		if (!string.IsNullOrEmpty(fileText))
		{
			if( null == info )
			{
				info = new List<ZenriMex.RecommendFriendInfo>();
			}

			// Clearing happens only once file text is in hand, so a missing file keeps the
			// caller's earlier entries.
			info.Clear();

			// set file xml.
			XmlDocument file = new XmlDocument();
			// With no resolver, the parser does not fetch external resources such as DTDs
			// referenced by the file.
			file.XmlResolver = null;
			file.LoadXml(fileText);
			if (null == file)
				return;

			// Only RecommendFriend children of root are read. Whitespace is not preserved by
			// default, so the newline the writer puts inside each record is dropped and ChildNodes
			// holds just the seven field elements.
			XmlNodeList nodes = file.SelectNodes("root/RecommendFriend");

			foreach (XmlNode node in nodes)
			{
				ZenriMex.RecommendFriendInfo ci;
				ci = new ZenriMex.RecommendFriendInfo();

				// Fields are read by position, so this order must match Save_RecommendFriend: OID,
				// name, summon id, exp, reinforce, skill-up, login tick. A record with fewer
				// children, or text that does not convert, throws and stops the load with info
				// only partly filled. For example, a skill-up of 300 overflows Convert.ToByte.
				int index = 0;
				ci.m_FriendOID			= Convert.ToUInt64(node.ChildNodes[index].InnerText); ++index;
				ci.m_Name				= node.ChildNodes[index].InnerText; ++index;
				ci.m_SummonsID			= Convert.ToInt32(node.ChildNodes[index].InnerText); ++index;
				ci.m_SummonsExp			= Convert.ToInt32(node.ChildNodes[index].InnerText); ++index;
				ci.m_SummonsReinforce	= Convert.ToInt16(node.ChildNodes[index].InnerText); ++index;
				ci.m_SummonsSkillUp		= Convert.ToByte(node.ChildNodes[index].InnerText); ++index;
				ci.m_LoginTimeTick		= Convert.ToInt64(node.ChildNodes[index].InnerText);++index;
				
				info.Add(ci);
			}
		}
	}

	/// <summary>
	/// Writes every entry of Infos to &lt;persistentDataPath&gt;/FriendInfo/RecommendFriend.xml,
	/// creating the folder if needed and replacing any earlier file. Infos must not be null; an
	/// empty array yields a root with no records.
	/// </summary>
	public void Save_RecommendFriend(ZenriMex.RecommendFriendInfo[] Infos)
	{
		StringBuilder path = new StringBuilder();

		// Check and Create a directory..
		path.AppendFormat( "{0}/FriendInfo", Application.persistentDataPath );

		DirectoryInfo dInfo = new DirectoryInfo(path.ToString());
		if (!dInfo.Exists)
		{
			dInfo.Create();
		}

		// Prepare to save a file in the directory.
		path.Append("/RecommendFriend.xml");
		Stream stream = new FileStream(path.ToString(), FileMode.Create, FileAccess.Write);
		XmlWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
		xmlWriter.WriteStartDocument();

		// Prepare to save the setting info.
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteStartElement("root");

		// Array order is kept in the file, and Load_RecommendFriend adds entries back in that same
		// order.
		for( int i=0; i<Infos.Length; ++i )
		{
			xmlWriter.WriteStartElement("RecommendFriend");
			// The 64-bit id, reinforce, skill-up and tick are written as decimal strings;
			// Load_RecommendFriend turns them back into numbers with Convert, which reads that
			// same decimal form.
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "F_OID", Infos[i].m_FriendOID.ToString());
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "F_NM", Infos[i].m_Name);
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "F_SUMID", Infos[i].m_SummonsID);
			XMLWriter_Ardor.WriteAttribute<int>(xmlWriter, "F_SUMEXP", Infos[i].m_SummonsExp);
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "F_SUMREIN", Infos[i].m_SummonsReinforce.ToString());
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "F_SUMSKILLUP", Infos[i].m_SummonsSkillUp.ToString());
			XMLWriter_Ardor.WriteAttribute<string>(xmlWriter, "F_LOGINTIMEITICK", Infos[i].m_LoginTimeTick.ToString());
			xmlWriter.WriteWhitespace("\n");
			xmlWriter.WriteEndElement();
		}

		// End of xml file..
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteWhitespace("\n");
		xmlWriter.WriteEndDocument();
		xmlWriter.Flush();
		stream.Close();
	}





	/// <summary>
	/// Returns the text of the named attribute; when the node lacks that attribute the lookup
	/// yields null and the call throws rather than returning an empty string.
	/// </summary>
	private static class XMLReader_Ardor
	{
		public static string ReadAttribute(XmlNode node, string name)
		{
			return node.Attributes[name].InnerText;
		}
	}

	private static class XMLWriter_Ardor
	{
		/// <summary>
		/// Writes a child element &lt;name&gt;value&lt;/name&gt; rather than an attribute;
		/// WriteValue formats the value in XML form, so an int 7 becomes 7 and string text is
		/// escaped.
		/// </summary>
		public static void WriteAttribute<T>(XmlWriter writer, string name, T value)
		{
			writer.WriteStartElement(name);
			writer.WriteValue(value);
			writer.WriteEndElement();
		}
	}
}
