/*
 * Loads summon definitions and their localized text, then answers stat, reinforcement, evolution
 * and gacha queries from them. ReadXml loads the text table first, then parses the summon table
 * once, taking names and descriptions from the text by ID and deriving atlas indices. Most queries
 * reach ReadXml through GetSummonsInfo, so loading happens on first use. ReadTextXml with reload
 * true refreshes the text and copies it into records already loaded.
 */
using System.Xml;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ProtoData
{
    /// <summary>
    /// One row of the summon table; the loader reads child nodes strictly by position, not by
    /// element name.
    /// </summary>
    public class SummonsProtoInfo
    {
        public int ID; // 몬스터 ID
        public string Name; // 몬스터 이름
        public byte Rank; // 등급
        public byte BaseMaxLv;// 기본 초기 최대 레벨
        public byte Type; // 몬스터 속성
        public byte Element; // 몬스터 원소
        public short HP; // 기본 체력
        public short ATK; // 기본 공격력 
        public short DEF; // 기본 방어력
        public short LUC; // 운
        public byte StatMulti; // 스탯 상승율
        public byte Cost; // 활성화 비용

        // 강화 불가
        public int Gold; // 강화 가격( 추가 골드 )

        // 기본스킬
        public int BaseASkillNm1; // 기본 액티브 1
        public int BaseASkillNm2; // 기본 액티브 2
        public int BaseASkillNm3; // 기본 액티브 3
        public int BasePSkillNm1; // 기본 패시브 1
        public int BasePSkillNm2; // 기본 패시브 2
        public int BasePSkillNm3; // 기본 패시브 3

        public int BaseSkillCool; // 스킬 쿨타임

        // 몬스터 Gacha 가능 여부
        public bool EnableGacha;

        public int NextSummonsID; // 다음 진화 몬스터 ID

        public int LeaderSkill; // 리더 스킬

        // Resource Path
        public string File1;
        public string File2;
        public string File3;
        public string File4;
        public int File5;

        public string DescShort; // 카드에 설명창
        public string DescFull; // 상세설명

        public byte CriChance; //치명타
        /// <summary>
        /// Not read from the file; the loader sets it to 6 and SetAverage overwrites it.
        /// </summary>
        public byte Average;
        /// <summary>
        /// Derived from ID by the loader; only indices 1, 3 and 5 are assigned there, so 2 and 4
        /// stay 0.
        /// </summary>
        public int FileAtlasIdx1;
        public int FileAtlasIdx2;
        public int FileAtlasIdx3;
        public int FileAtlasIdx4;
        public int FileAtlasIdx5;
    }

    /// <summary>
    /// Localized name and two descriptions for one summon ID, read from the text table.
    /// </summary>
    public class SummonTextInfo
    {
        public int m_ID;
        public string m_Name;
        public string m_DescShort;
        public string m_DescLong;
    }

    static class SummonsProto
    {
        // 소환수 종족 (SummonsProtoInfo.Type), 1~16
        public enum eCharacterKind : byte
        {
            /// <summary>
            /// king starts at 1 and each following name is one higher, through wandering at 16.
            /// </summary>
            king = 1, queen, demon, dragon, angel, undead, leo, magicalMonster,
            elf, devil, yokai, spirit, hero, beastMan, monster, wandering,
        }

        // < Token, Data >
        static Dictionary<int, SummonTextInfo> m_TextInfoMap = new Dictionary<int, SummonTextInfo>();

        /// <summary>
        /// Summon records by ID; summonMaps triggers ReadXml before returning it.
        /// </summary>
        static Dictionary<int, SummonsProtoInfo> m_InfoMap = new Dictionary<int, SummonsProtoInfo>();
        public static Dictionary<int, SummonsProtoInfo> summonMaps{ get { ReadXml(); return m_InfoMap; } }
        
        /// <summary>
        /// IDs with rank at least Unique and an element other than Special; this is the pool
        /// RandomEnableGachaSimmonsID draws from.
        /// </summary>
        static List<int> m_LoadLevelViewList = new List<int>();
        /// <summary>
        /// Largest ID seen while loading; it starts at int.MinValue so the first record replaces
        /// it. Clear leaves it as is.
        /// </summary>
        static int m_MaxSummonsID = int.MinValue;
        public static int maxSummonsID { get { ReadXml(); return m_MaxSummonsID; } }

        public static void Clear()
        {
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
            m_LoadLevelViewList.Clear();
        }

        /// <summary>
        /// Loads on demand, then returns the record or null for an unknown ID.
        /// </summary>
        public static SummonsProtoInfo GetSummonsInfo(int ID)
        {
            ReadXml();
            SummonsProtoInfo info = null;
            if ( m_InfoMap.TryGetValue(ID, out info) )
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// Without reload, the text table is read only when empty. With reload, it is cleared and
        /// reread, and the name and descriptions are copied into summon records already loaded. If
        /// the localized document is null, the method returns and the map stays as it is.
        /// </summary>
        public static void ReadTextXml(bool reload=false)
        {
            if(!reload)
            {
                if ( m_TextInfoMap.Count > 0 )
                    return;
            }
            else
            {
                m_TextInfoMap.Clear();
            }
            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("Summon_ST");

            if (xmlDoc == null)
                return;
            XmlNodeList node = xmlDoc.SelectNodes("root/SUMMON_ST");

            foreach ( XmlNode each_node in node )
            {
                // Each row must give ID, name, short description and long description as its first
                // four children.
                int i=0;
                SummonTextInfo info = new SummonTextInfo();
                info.m_ID = Convert.ToInt32(each_node.ChildNodes[i].InnerText);
                i++;
                info.m_Name = each_node.ChildNodes[i].InnerText;
                i++;
                info.m_DescShort = each_node.ChildNodes[i].InnerText;
                i++;
                info.m_DescLong = each_node.ChildNodes[i].InnerText;
                i++;
                if(reload
                    && m_InfoMap.Count>0
                    && m_InfoMap.ContainsKey(info.m_ID))
                {
                    m_InfoMap[info.m_ID].Name = info.m_Name;
                    m_InfoMap[info.m_ID].DescShort = info.m_DescShort;
                    m_InfoMap[info.m_ID].DescFull = info.m_DescLong;
                }
                // A duplicate text ID makes Add throw.
                m_TextInfoMap.Add( info.m_ID, info );
           }
        }

        public static void ReadXml()
        {
            // Text must load first, because the parse below fills Name and the descriptions from
            // it by ID; IDs without text get "None Text".
            ReadTextXml();
            if (m_InfoMap.Count > 0)
                return;
            
            XmlDocument xmlDoc = new XmlDocument();
            TextAsset dataFile = null;
            // Reads from the resource root path when bundles are off, otherwise from the xml asset
            // bundle.
            if (BundleDownLoader.isUseBundle == false)
            { dataFile = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/" + "xml/Summons.xml", typeof(TextAsset)) as TextAsset; }
            else
            {
                AssetBundle assetBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                dataFile = assetBundle.Load("Summons", typeof(TextAsset)) as TextAsset;
            }
            var sr = new StringReader( dataFile.ToString() );

            string xmlFileText = sr.ReadToEnd();

            // With no resolver, the parser fetches no external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml( xmlFileText );
            XmlNodeList node = xmlDoc.SelectNodes("root/Summon");

            // Fields are read by child position, with i advanced after each. The Name, ResPath,
            // DescShort and DescFull columns are not parsed, but their positions still count, so
            // the file's column order must match exactly.
            foreach ( XmlNode each_node in node )
            {
                SummonsProtoInfo info = new SummonsProtoInfo();
                int i=0;

                // [TOKEN] : ID
                info.ID = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : Name
                info.Name = (!m_TextInfoMap.ContainsKey(info.ID)) ? "None Text" : m_TextInfoMap[info.ID].m_Name;
                i++;

                // [TOKEN] : Rank
                info.Rank = Convert.ToByte( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BaseMaxLv
                info.BaseMaxLv = Convert.ToByte( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : Type
                info.Type = Convert.ToByte( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : Element
                info.Element = Convert.ToByte( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : HP
                info.HP = Convert.ToInt16( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : ATK
                info.ATK = Convert.ToInt16( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : DEF
                info.DEF = Convert.ToInt16( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : LUC
                info.LUC = Convert.ToInt16( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : StatMulti
                info.StatMulti = Convert.ToByte( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : Cost
                info.Cost = Convert.ToByte( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : Gold
                info.Gold = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BaseASkillNm1
                info.BaseASkillNm1 = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BaseASkillNm2
                info.BaseASkillNm2 = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BaseASkillNm3
                info.BaseASkillNm3 = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BasePSkillNm1
                info.BasePSkillNm1 = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BasePSkillNm2
                info.BasePSkillNm2 = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BasePSkillNm3
                info.BasePSkillNm3 = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : BaseSkillCool
                info.BaseSkillCool = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : File1
                info.File1 = each_node.ChildNodes[i].InnerText;
                i++;

                // [TOKEN] : File2
                info.File2 = each_node.ChildNodes[i].InnerText;
                i++;

                // [TOKEN] : File3
                info.File3 = each_node.ChildNodes[i].InnerText;
                i++;

                // [TOKEN] : File4
                info.File4 = each_node.ChildNodes[i].InnerText;
                i++;

                // [TOKEN] : File5
                info.File5 = Convert.ToInt32(each_node.ChildNodes[i].InnerText);
                i++;

                // [TOKEN] : ResPath	
                i++;

                // [TOKEN] : DescShort
                info.DescShort = (!m_TextInfoMap.ContainsKey(info.ID)) ? "None Text" : m_TextInfoMap[info.ID].m_DescShort;
                i++;

                // [TOKEN] : DescFull
                info.DescFull = (!m_TextInfoMap.ContainsKey(info.ID)) ? "None Text" : m_TextInfoMap[info.ID].m_DescLong;
                i++;

                // [TOKEN] : EnableGacha
                info.EnableGacha = ( Convert.ToByte( each_node.ChildNodes[i].InnerText ) == 1 );
                i++;

                // [TOKEN] : NextSummonsID
                info.NextSummonsID = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : LeaderSkill
                info.LeaderSkill = Convert.ToInt32( each_node.ChildNodes[i].InnerText );
                i++;

                // [TOKEN] : CriChance
                info.CriChance = Convert.ToByte( each_node.ChildNodes[i].InnerText );
                i++;
                
                info.Average = 6;
                
                // IDs fall into blocks of 200, 70 and 36, capped at 2, 5 and 4. Example: ID 450
                // gives 449/200+1 = 3, capped to 2; 449/70+1 = 7, capped to 5; 449/36+1 = 13,
                // capped to 4. ID 1 gives 1 for all three.
                info.FileAtlasIdx1 = ((info.ID - 1) / 200) + 1;
                if (info.FileAtlasIdx1 > 2)
                    info.FileAtlasIdx1 = 2;

                info.FileAtlasIdx3 = ((info.ID - 1) / 70) + 1;
                if (info.FileAtlasIdx3 > 5)
                    info.FileAtlasIdx3 = 5;

                info.FileAtlasIdx5 = ((info.ID - 1) / 36) + 1;
                if (info.FileAtlasIdx5 > 4)
                    info.FileAtlasIdx5 = 4;

                // A duplicate ID makes Add throw partway through, and because the map is then
                // non-empty, later calls do not retry the load.
                m_InfoMap.Add( info.ID, info );
                // EnableGacha is not consulted here; rank and element alone decide pool
                // membership.
                if(info.Rank >= (byte)eSummonsRank.Unique
                    && info.Element != (byte)ZenriMex.eElementType.Special)
                {
                    m_LoadLevelViewList.Add(info.ID);
                }

                if (m_MaxSummonsID < info.ID)
                    m_MaxSummonsID = info.ID;
            }
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can come
        /// back. An empty pool makes the indexer throw.
        /// </summary>
        public static int RandomEnableGachaSimmonsID()
        {
            ReadXml();
            return m_LoadLevelViewList[UnityEngine.Random.Range(0, m_LoadLevelViewList.Count)];
        }
///////////////////////////////////////////// Protocol Utility /////////////////////////////////////////////////

        public static void CalcStat( int KindID, short Level, short Reinforce, byte MaxReinforce, ZenriMex.eCharacterKind CharKindID, out int HP, out ushort ATK, out ushort DEF, out short LUC )
        {
            // Outputs stay 0 for an unknown KindID. Base stats grow by StatMulti percent of the
            // base per level. Example: HP 1000, StatMulti 5, Level 10 gives 1000 + 50 x 10 = 1500.
            HP = 0;
            ATK = 0;
            DEF = 0;
            LUC = 0;
            SummonsProtoInfo info = GetSummonsInfo( KindID );
            if ( info != null )
            {
                HP  = (int)(info.HP + ( (float) info.HP * (float)info.StatMulti/100f ) * Level);
                ATK = (ushort)(info.ATK + ((float)info.ATK * (float)info.StatMulti/100f) * Level);
                DEF = (ushort)(info.DEF + ((float)info.DEF * (float)info.StatMulti/100f) * Level);
                LUC = info.LUC;

                // 강화 보너스 텀
                float BonusMulti = 0f;
                // Every 15 reinforce points count as one step, capped at Rank + 2 + MaxReinforce.
                // Example: Reinforce 100 gives 6 steps; with Rank 2 and MaxReinforce 1 the cap is
                // 5.
                int ReinforceNum = Reinforce / 15;  // 15마다 강화로 봄
                if ( ( info.Rank + 2 + MaxReinforce ) < ReinforceNum )
                    ReinforceNum = info.Rank + 2 + MaxReinforce;

                // The matching-kind step is added after the cap, so it can push the count one past
                // it.
                if ( (byte)CharKindID == info.Type ) // 추가 강화 보너스
                    ReinforceNum++;

                // Each step adds a fraction that depends on rank, such as 5 Unique steps giving 5
                // x 0.07 = 0.35; a rank outside the listed cases adds nothing.
                for ( int i=0; i<ReinforceNum; i++ )
                {
                    switch ( info.Rank )
                    {
                        case (byte)eSummonsRank.Normal :
                        case (byte)eSummonsRank.Rare : BonusMulti += (0.06f);break;
                        case (byte)eSummonsRank.Magic :
                        case (byte)eSummonsRank.Hero : BonusMulti += (0.065f) ; break;
                        case (byte)eSummonsRank.Unique : BonusMulti += (0.07f) ; break;
                        case (byte)eSummonsRank.Legend : BonusMulti += (0.09f) ; break;
                        case (byte)eSummonsRank.Myth : BonusMulti += (0.16f) ; break;
                    }
                }

                // Each bonus is rounded up, so a fractional gain such as 52.3 becomes 53; LUC gets
                // no bonus.
                HP = HP + (int)Math.Ceiling( HP * BonusMulti );
                ATK = (ushort)(ATK + (ushort)Math.Ceiling( ATK * BonusMulti ));
                DEF = (ushort)(DEF + (ushort)Math.Ceiling( DEF * BonusMulti ));
            }
        }

        /// <summary>
        /// Maps the summon's Type to a fixed label; a type outside 1 to 16 gives an empty string.
        /// Type is read without a null check, so id must exist.
        /// </summary>
        public static string GetTypeString( int id )
        {
            SummonsProtoInfo spi = GetSummonsInfo(id);
            switch((eCharacterKind)spi.Type)
            {
                case eCharacterKind.king:
                return "주신";
                
                case eCharacterKind.queen:
                return "여신";
           
                case eCharacterKind.demon:
                return "마신";

                case eCharacterKind.dragon:
                return "용";

                case eCharacterKind.angel:
                return "천사";

                case eCharacterKind.undead:
                return "악마";

                case eCharacterKind.leo:
                return "황도";

                case eCharacterKind.magicalMonster:
                return "환수";

                case eCharacterKind.elf:
                return "요정";

                case eCharacterKind.devil:
                return "마왕";

                case eCharacterKind.yokai:
                return "요괴";

                case eCharacterKind.spirit:
                return "정령";

                case eCharacterKind.hero:
                return "영웅";

                case eCharacterKind.beastMan:
                return "수인";

                case eCharacterKind.monster:
                return "야수";

                case eCharacterKind.wandering:
                return "방랑";
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Chance falls with the rank gap, target minus source: 0 gives 100, 1 gives 50, 2 gives
        /// 25, 3 gives 10, 4 gives 1, and any other gap, including a source ranked above the
        /// target, gives 0. Mileage is a fifth of that, truncated: 50 gives 10 and 1 gives 0.
        /// Returns false only when an ID is unknown.
        /// </summary>
        public static bool GetReinforceValue( int TargetID, int SrcID, out int SuccessPer, out byte Mileage )
        {
            SuccessPer = 0;
            Mileage = 0;
            SummonsProtoInfo targetInfo = GetSummonsInfo( TargetID );
            SummonsProtoInfo srcInfo = GetSummonsInfo( SrcID );

            if ( targetInfo == null || srcInfo == null )
                return false;

            // 타겟의 랭크가 재료가 된 몬스터보다 등급이 높다면( 빼기 )
            int Rank = targetInfo.Rank - srcInfo.Rank;
            switch ( Rank )
            {
                case 0 : SuccessPer = 100;break;
                case 1 : SuccessPer = 50;break;
                case 2 : SuccessPer = 25;break;
                case 3 : SuccessPer = 10;break;
                case 4 : SuccessPer = 1;break;
                default : SuccessPer = 0;break;
            }

            // 등급차이에 따른 퍼센테이지로 결정..
            Mileage = (byte)(SuccessPer * 0.2);
            return true;
        }

        /// <summary>
        /// Price doubles per rank from 100, so rank 1 gives 100 and rank 7 gives 6400; rank 0
        /// returns int.MaxValue. The seven initializer values compile only while eSummonsRank.Myth
        /// equals 7, and a rank above that throws.
        /// </summary>
        public static int GetReinforecPrice( byte Rank )
        {
            if ( Rank == 0 )
                return int.MaxValue;

            int[] RankPrice = new int[(int)eSummonsRank.Myth]{100,200,400,800,1600,3200,6400};

            return RankPrice[Rank-1];
        }

        // 다음 진화 몹
        public static int GetNextSummonsID( int ID )
        {
            // Reads m_InfoMap without calling ReadXml, so it returns 0 until something else has
            // loaded the table; 0 also means an unknown ID.
            SummonsProtoInfo data;
            if ( m_InfoMap.TryGetValue( ID, out data ) )
            {
                return data.NextSummonsID;
            }
            return 0;
        }

        // 기본 스탯 계산
        public static void CaclBaseStatByLeaderSkill( ref ZenriMex.UserStatInfo StatInfo, int SummonsID )
        {
            // 이 몬스터가 리더 몬스터인지는 클라에서 알고 있겠지 
            SummonsProtoInfo info = GetSummonsInfo( SummonsID );
            // For an unknown summon, StatInfo is left untouched; otherwise the summon's
            // LeaderSkill ID is applied as a passive through SummonsBFSkillProto.
            if ( info != null )
            {
                SummonsBFSkillProto.CaclStatByPassive( info.LeaderSkill, ref StatInfo );
            }
        }

        // 몬스터 MAX Exp
        public static int GetMaxExp( int ID )
        {
            // Returns one more than the max exp UserLevelProto gives for BaseMaxLv, or 0 for an
            // unknown ID.
            SummonsProtoInfo info = GetSummonsInfo( ID );
            if ( info != null )
            {
                int minExp = 0, maxExp = 0;
                UserLevelProto.GetMinMaxExp( info.BaseMaxLv, out minExp, out maxExp );
                return maxExp+1;
            }
            return 0;
        }
        /// <summary>
        /// Replaces the loader's default of 6 on a loaded record; an ID that isn't loaded is
        /// ignored, and this call does not trigger loading.
        /// </summary>
        public static void SetAverage(int kindID,byte Average)
        {
            SummonsProtoInfo num;
            
            if(m_InfoMap.TryGetValue(kindID, out num))
            {
                num.Average = Average;
            }
        }
///////////////////////////////////////////////////////////////////////////////////////////////////////////
    }
}
