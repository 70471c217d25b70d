/*
 * Loads the summon level table once into six experience maps and uses it to apply gained
 * experience. ReadXml fills maps keyed 0 to 5, each mapping a level to the experience needed at
 * that level. CalcSummonsLevel and GetExp call ReadXml first, so the table loads on first use.
 * Clear empties the outer map so the next call reloads.
 */
using System.Xml;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;

using ProtoData;


namespace ProtoData
{
    public class SummonsLevelProto
    {
    	/// <summary>
    	/// key0 : rank
    	/// key1 : level
    	/// value : Exp
    	/// </summary>

        private static Dictionary<byte, Dictionary<short, int>> m_SummonsExpMap = new Dictionary<byte, Dictionary<short, int>>();


        // Clear
        public static void Clear()
        {

            m_SummonsExpMap.Clear();
        }

        public static void ReadXml()
        {
            if (m_SummonsExpMap.Count > 0)
                return;
            
            XmlDocument xmlDoc = new XmlDocument();
            TextAsset dataFile = null;
            if (BundleDownLoader.isUseBundle == false)
            { dataFile = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/" + "xml/SummonsLevel.xml", typeof(TextAsset)) as TextAsset; }
            else
            {
                AssetBundle assetBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                dataFile = assetBundle.Load("SummonsLevel", typeof(TextAsset)) as TextAsset;
            }
            var sr = new StringReader( dataFile.ToString() );

            string xmlFileText = sr.ReadToEnd();

            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml( xmlFileText );
            XmlNodeList node = xmlDoc.SelectNodes("root/SummonsLevel");

            // Summons 진화 레벨
            for ( byte i=0; i<6; i++ )
            {
                // The six column maps exist before parsing; each row must then hold a level
                // followed by six integers in column order.
                m_SummonsExpMap.Add(i, new Dictionary<short,int>());
            }

           
            foreach ( XmlNode each_node in node )
            {
                int i=0;
                // [TOKEN] : Level	
                short Level = Convert.ToInt16( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : Normal
                for ( byte j=0; j<6; j++ )
                {
                    // A repeated level in the file makes Add throw.
                    m_SummonsExpMap[j].Add( Level, Convert.ToInt32( each_node.ChildNodes[i].InnerText ) );
                    i++;
                }
            } 
        }

        // Summons가 LevelUP 될때 지나갈 거
        public static void CalcSummonsLevel( byte Rank, short Level, int Exp, int AddExp, out short RetLevel, out int RetExp )
        {
            ReadXml();
            // Summos의 Info가 전달되어야 함
            // Grade ( 기본 레벨 제한 몇레벨..), Level
            RetLevel = Level;
            // Rank is used directly as the map key 0 to 5. If the rank or the starting level has
            // no entry, Level is returned with the summed exp unchanged.
            RetExp = Exp + AddExp;

            Dictionary<short,int> dptr = null;
            if ( ! m_SummonsExpMap.TryGetValue( Rank, out dptr ) )
                return;

            int data = 0;
            if ( ! dptr.TryGetValue( RetLevel, out data ) )
                return;

            // Carries leftover exp across levels. Example: level 3 needs 100 and level 4 needs
            // 150; Exp 80 plus AddExp 200 is 280, which becomes level 4 with 180, then level 5
            // with 30. The loop stops at the first level with no entry and keeps the remaining exp
            // there.
            while ( RetExp >=  data )
            {
                RetLevel = (short)(RetLevel + 1);
                RetExp = RetExp - data;
                if ( ! dptr.TryGetValue( RetLevel, out data ) )
                    break;
            }
        }

        public static int GetExp( byte Rank, short Level )
        {
            ReadXml();
            // Takes a 1-based rank and shifts it to the 0-based key, so rank 1 reads map 0; rank 0
            // wraps to 255, finds no map and returns 0, as does an unknown level.
            Rank = (byte)(Rank-1);
            Dictionary<short,int> dptr = null;
            if ( ! m_SummonsExpMap.TryGetValue( Rank, out dptr ) )
                return 0;

            int data = 0;
            if ( ! dptr.TryGetValue( Level, out data ) )
                return 0;
            return data;
        }
    }
}
