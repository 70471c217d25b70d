/*
 * Loads boss skill rows from the BossSkill XML asset on first use and answers lookups by boss and
 * slot. Every public getter calls ReadXml first, and ReadXml does nothing once the cache holds an
 * entry. Clear empties the cache, so the next getter call reparses the asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

using ZenriMex;

namespace ProtoData
{
    static public class BossSkillProto
    {
        /// <summary>
        /// Boss ID, then slot number, mapped to that slot's skill row.
        /// </summary>
        static Dictionary<int, Dictionary<int, BossSkillInfo>> m_InfoMap = new Dictionary<int, Dictionary<int, BossSkillInfo>>();

        static public void Clear()
        {
            m_InfoMap.Clear();
        }

        /// <summary>
        /// Returns a new list of the boss's slot rows, or null when the boss has no rows; the rows
        /// in the list are the cached objects.
        /// </summary>
        static public List<BossSkillInfo> GetBossSkillInfos(int ID)
        {
            ReadXml();
            Dictionary<int, BossSkillInfo> skillinfos = null;
            if (m_InfoMap.TryGetValue(ID, out skillinfos))
                return skillinfos.Values.ToList();
            return null;
        }

        static public BossSkillInfo GetBossSkillInfo(int BossID, int SlotNo)
        {
            ReadXml();
            Dictionary<int, BossSkillInfo> skillinfos = null;
            BossSkillInfo skillinfo = null;
            // Both lookups must succeed. A known boss with an unknown slot also yields null.
            if (m_InfoMap.TryGetValue(BossID, out skillinfos) && skillinfos.TryGetValue(SlotNo,out skillinfo))
                return skillinfo ;
            return null;
        }

        static void ReadXml()
        {
            // The Count guard is the only load check, so a file with no BossSkill rows is reparsed
            // on every call.
            if (m_InfoMap.Count > 0)
                return;
            XmlDocument xmlDoc = new XmlDocument();

            TextAsset textAsset;
            // Outside bundle mode the file is read by path under the resource root; in bundle mode
            // it is taken from Xml.assetBundle by asset name.
            if (BundleDownLoader.isUseBundle == false)
            {
                textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/BossSkill.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                textAsset = xmlBundle.Load("BossSkill", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(textAsset.ToString());
            string strXml = sr.ReadToEnd();

            // With no resolver, the parser does not fetch any external resource the XML refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList Root = xmlDoc.SelectNodes("root/BossSkill");

            foreach (XmlNode entry in Root)
            {

                        BossSkillInfo info = new BossSkillInfo();
	
						int i = 0;
                        // Columns are read by child position, not by element name, so the child
                        // order in each row must match this sequence.
                        info.BossID = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                        info.SlotNo = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
						// Any nonzero value marks the skill passive.
						info.IsPassive =  (System.Convert.ToInt32(entry.ChildNodes[i].InnerText) == 0) ? false : true; i++;
                        info.m_CoolTIme = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                        info.m_ActiveSkill1 = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                        info.m_ActiveSkill2 = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                        info.m_ActiveSkill3 = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                        info.m_BuffSkill1 = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                        info.m_BuffSkill2 = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                        info.m_BuffSkill3 = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                        info.m_BossSkillDesc = entry.ChildNodes[i].InnerText; i++;

                        if (m_InfoMap.ContainsKey(info.BossID) == false)
                            m_InfoMap.Add(info.BossID, new Dictionary<int, BossSkillInfo>());

                        // Dictionary.Add throws on a repeated boss and slot pair, so each pair may
                        // appear only once in the file.
                        m_InfoMap[info.BossID].Add(info.SlotNo,info);
            }
        }
    }
}
