/*
 * Loads projectile definitions from an XML text asset into a static dictionary keyed by ID, then
 * returns them by ID. The asset comes from a path on disk when bundles are off, and from the
 * "Xml.assetBundle" bundle otherwise. Parsing happens on the first GetInfo call and is skipped
 * while the map holds any entry, so calling Clear makes the next lookup parse the file again.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;

using UnityEngine;

namespace ProtoData
{
    /// <summary>
    /// One Projectile row; ReadXml fills the fields in the same order as the XML columns.
    /// </summary>
    public class ProjectileProtoInfo
    {
        public int m_ID;
        public string m_Name;

        public short m_LifeTime;
        public short m_Speed;

        public string m_HeadEffectName;
        public string m_TailEffectName;

        public byte m_Type;
    };

    public static class ProjectileProto
    {
        /// <summary>
        /// Public and filled lazily, so code that reads it directly before any GetInfo call sees an
        /// empty map.
        /// </summary>
        public static Dictionary<int, ProjectileProtoInfo> m_InfoMap = new Dictionary<int, ProjectileProtoInfo>();
        //--------------------------------------------------------------------------
        // 함수
        //--------------------------------------------------------------------------
        public static void Clear()
        {
            m_InfoMap.Clear();
        }

        public static ProjectileProtoInfo GetInfo(int ID)
        {
            // This lazy load does nothing once the map has any entry.
            ReadXml();

            ProjectileProtoInfo Info;

            if (m_InfoMap.TryGetValue(ID, out Info))
            {
                return Info;
            }

            // An unknown ID returns null rather than throwing, so callers must check the result.
            return null;
        }

        public static void ReadXml()
        {
            // An empty map is the only sign that loading is needed; a file with no rows is parsed
            // again on every call.
            if (m_InfoMap.Count > 0) { return; }

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            TextAsset txt;

            if (BundleDownLoader.isUseBundle == false)
            {
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Projectile.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle xmlbundle;
                xmlbundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = xmlbundle.Load("Projectile", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(txt.ToString());

            string xmlText = sr.ReadToEnd();
            // With no resolver, external DTDs and entities named in the text are not fetched while
            // loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);

            System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes("root/Projectile");

            foreach (System.Xml.XmlNode nd in nodes)
            {
                ProjectileProtoInfo Info = new ProjectileProtoInfo();

                // Fields are read by child position, not element name, so each row's children must
                // stay in order: ID, name, lifetime, speed, head effect, tail effect, type.
                // Lifetime and speed must fit in a short, and type in 0..255, or Convert throws.
                int Index = 0;

                Info.m_ID = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_Name = nd.ChildNodes.Item(Index).InnerText;
                Index++;

                Info.m_LifeTime = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_Speed = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_HeadEffectName = nd.ChildNodes.Item(Index).InnerText;
                Index++;

                Info.m_TailEffectName = nd.ChildNodes.Item(Index).InnerText;
                Index++;

                Info.m_Type = Convert.ToByte(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                // When an ID appears twice, the first row is kept and later rows are skipped.
                if (!m_InfoMap.ContainsKey(Info.m_ID))
                {
                    m_InfoMap.Add(Info.m_ID, Info);
                }
            }
        }
    };
};
