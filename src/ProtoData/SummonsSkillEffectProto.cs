/*
 * Loads the skill effect table once into a map keyed by effect ID and looks entries up by ID.
 * GetInfo calls ReadXml, which returns at once while the map holds data, so only Clear forces a
 * reload. Each row is read by position: ID, base effect, instance effect, min and max range,
 * count, interval time.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;


namespace ProtoData
{
    public class SkillEffectProtoInfo
    {
        public int m_ID;
        public string m_BaseEffect;
        public string m_InstanceEffect;
        public short m_MinRange;
        public short m_MaxRange;
        public short m_Count;
        public int m_IntervalTime;
    }

    public static class SummonsSkillEffectProto
    {
        /// <summary>
        /// Public and mutable; code that reads it directly skips the lazy load in GetInfo and may
        /// find it empty.
        /// </summary>
        public static Dictionary<int, SkillEffectProtoInfo> m_InfoMap = new Dictionary<int, SkillEffectProtoInfo>();

        public static void Clear()
        {
            m_InfoMap.Clear();
        }

        public static SkillEffectProtoInfo GetInfo( int ID )
        {
            ReadXml();
            SkillEffectProtoInfo info = null;
            if ( m_InfoMap.TryGetValue(ID, out info) )
            {
                return info;
            }
            return null;
        }

        public static void ReadXml()
        {
            if (m_InfoMap.Count > 0)
                return;
            
            XmlDocument xmlDoc = new XmlDocument();
            TextAsset dataFile = null;
            // The table comes from the resource path when bundles are off, otherwise from the xml
            // asset bundle; if the asset is missing, dataFile stays null and the ToString call
            // below throws.
            if (BundleDownLoader.isUseBundle == false)
            { dataFile = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/" + "xml/SummonsSkillEffect.xml", typeof(TextAsset)) as TextAsset; }
            else
            {
                AssetBundle assetBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                dataFile = assetBundle.Load("SummonsSkillEffect", typeof(TextAsset)) as TextAsset;
            }
            var sr = new StringReader( dataFile.ToString() );

            string xmlFileText = sr.ReadToEnd();

            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml( xmlFileText );
            XmlNodeList node = xmlDoc.SelectNodes("root/SummonsSkillEffect");

            foreach ( XmlNode each_node in node )
            {
                SkillEffectProtoInfo info = new SkillEffectProtoInfo();
                int i=0;

                // [TOKEN] : ID
                info.m_ID = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BaseEffect
                info.m_BaseEffect = each_node.ChildNodes[i].InnerText;
                i++;

                // [TOKEN] : InstanceEffect
                info.m_InstanceEffect = each_node.ChildNodes[i].InnerText;
                i++;

                // [TOKEN] : MinRange
                info.m_MinRange = Convert.ToInt16( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : MaxRange
                info.m_MaxRange = Convert.ToInt16( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : Count
                info.m_Count = Convert.ToInt16( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : IntervalTime
                info.m_IntervalTime = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // A repeated ID makes Add throw partway through; the map is then non-empty, so
                // later calls do not retry.
                m_InfoMap.Add( info.m_ID, info );
            }
        }
    }
}
