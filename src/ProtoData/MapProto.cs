/*
 * Loads map object rows from an XML table into a static dictionary keyed by each row's first
 * column, and answers lookups from it. GetMapOBJInfo calls ReadXml first, so the table is parsed
 * on the first lookup and reused until Clear empties the cache. ReadXml takes the text asset from
 * a file path when BundleDownLoader.isUseBundle is false, and from the downloaded Xml asset bundle
 * otherwise. An unknown ID gives null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ProtoData
{
    public class MapOBJInfo
    {
        public int m_No;
        public int m_HP;
        public int m_DMG;
        public byte m_Element;
        public int m_SkillID;
        public string m_File;
    }

    static public class MapObjProto
    {
        static Dictionary<int, MapOBJInfo> m_InfoMap = new Dictionary<int, MapOBJInfo>();

        static public void Clear()
        {
            m_InfoMap.Clear();
        }

        static public MapOBJInfo GetMapOBJInfo(int ID)
        {
            ReadXml();
            MapOBJInfo info = null;
            if (m_InfoMap.TryGetValue(ID, out info))
            {
                return info;
            }
            return null;
        }

        static public void ReadXml()
        {

            // A non-empty dictionary is the only sign that loading has happened, so a table with
            // no rows is parsed again on every call.
            if (0 < m_InfoMap.Count)
            {
                //첨부터 한번만
                return;
            }

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            TextAsset xmlResource;
            if(!BundleDownLoader.isUseBundle)
            {
                xmlResource = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/MapOBJ.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                xmlResource = bundle.Load("MapOBJ", typeof(TextAsset)) as TextAsset;
            }
            // The whole text asset is read into one string before it is parsed.
            System.IO.StringReader reader = new System.IO.StringReader(xmlResource.ToString());
            string Xml = reader.ReadToEnd();
            
            // With no resolver, external DTDs and entities named in the document are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(Xml);

            XmlNodeList list = xmlDoc.SelectNodes("root/MapOBJ");
            foreach (XmlNode node in list)
            {
                MapOBJInfo info = new MapOBJInfo();
                int count = 0;

                // Only the ID is read outside the try, so a row whose first column is missing or
                // not numeric throws out of ReadXml.
                info.m_No = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                try
                {
                    // Child index 1 is stepped over: the fields read are at indexes 0, 2, 3, 4, 5
                    // and 6.
                    count++;
                    info.m_HP = Convert.ToInt32(node.ChildNodes[count].InnerText);
                    count++;
                    info.m_DMG = Convert.ToInt32(node.ChildNodes[count].InnerText);
                    count++;
                    info.m_Element = Convert.ToByte(node.ChildNodes[count].InnerText);
                    count++;
                    info.m_SkillID = Convert.ToInt32(node.ChildNodes[count].InnerText);
                    count++;
                    info.m_File = node.ChildNodes[count].InnerText;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The finally adds the row even when a later column failed, so that field and
                    // any after it keep their defaults. Add throws on a duplicate m_No, and rows
                    // added before it stay cached.
                    m_InfoMap.Add(info.m_No, info);
                }
            }
        }
    }
}
