/*
 * Holds PvE stage data parsed from PVE.xml, stored in file order and addressed by a 1-based stage
 * number, and picks monster IDs for a run from it. InitMonsterID rolls one boss, up to three
 * keepers and fixed-size pools for the 60, 30 and 7 percent tiers into static arrays. GetMonsterID
 * then draws from those arrays for each spawn using weighted odds, so until InitMonsterID runs the
 * arrays hold their initial -1 values. ReadXml also attaches reset rewards from PvE_RP_RWD.xml by
 * row position. PvePasvProto separately loads a list of passive codes and returns one at random.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace ProtoData
{
    /// <summary>
    /// One PVE row. The list fields come from ';'-separated columns, and the reward array takes
    /// three consecutive columns.
    /// </summary>
    public class PveGenProtoInfo
    {
        //기본 정보
        public short m_PveID = 0;
        /// <summary>
        /// GetRandomSelectSceneName picks one of these at random for a stage.
        /// </summary>
        public List<string> m_SceanNames = new List<string>();

        //보상 정보
        public int[] m_aPveReward = new int[3];

        //충돌로 스폰됨
        public int m_MobStrongPoint = 0;
        public short m_MaxPoint = 0;

        //스폰됨
        public List<int> m_Rand60PerGroup = new List<int>();
        /// <summary>
        /// These pools never hold 0 or blank entries, because ConverToList drops them while
        /// parsing.
        /// </summary>
        public List<int> m_Rand30PerGroup = new List<int>();
        public List<int> m_Rand7PerGroup = new List<int>();

        //개별키퍼
        public List<int> m_KeepList = new List<int>();

        //Boss
        public List<int> m_BossList = new List<int>();

        //보핫 패시브
        public short m_PvePassive;
        //필요 마나
        public short m_NeedMana;

        public int m_AchievementID;

        //ResetPvE 보상
        public short m_ResetReward;
    }

    public static class PveGenProto
    {
        /// <summary>
        /// Percent weights for the four tiers. They sum to 100, so a roll in 0..99 always lands in
        /// one tier. Each index is cast to RandMonsterGroup in GetMonsterID, so this order must
        /// match that enum's values.
        /// </summary>
        private static int[] m_RandArray = { 60, 30, 7, 3 };
        /// <summary>
        /// Kill points for each tier, at the same index as m_RandArray: the last tier gives 18 and
        /// the others give 1.
        /// </summary>
        private static byte[] m_KillPoint = { 1, 1, 1, 18 };
        /// <summary>
        /// Stage rows in file order; stage number N is at index N - 1.
        /// </summary>
        private static List<PveGenProtoInfo> m_InfoList = new List<PveGenProtoInfo>();

        /// <summary>
        /// Set by InitMonsterID and reused by every GetMonsterID call until the next init; -1 means
        /// nothing was picked.
        /// </summary>
        private static int m_CurrentBossID = -1;
        /// <summary>
        /// Filled from the front, with -1 marking unused slots at the end. GetMonsterID counts
        /// leading non -1 slots to find how many keepers exist.
        /// </summary>
        private static int[] m_MonKeeper = { -1, -1, -1 };
        /// <summary>
        /// The array sizes (3, 2, 2) set how many monsters each tier can offer per run. Each slot
        /// is drawn on its own, so the same ID can fill several slots.
        /// </summary>
        private static int[] m_Mon60 = { -1, -1, -1 };
        private static int[] m_Mon30 = { -1, -1 };
        private static int[] m_Mon7 = { -1, -1 };

        public static void Clear()
        {
            m_InfoList.Clear();
        }

        //타운에서 초기화 해주어야함
        //이후 액션에서는 클라이언트 움직이는 몹들에서만 호출 해 준다	
        public static void InitMonsterID(int PveID)
        {
            ReadXml();

            PveGenProtoInfo Info;

            // PveID is 1-based; 0 or a value above the stage count throws an index exception.
            Info = m_InfoList[PveID - 1];

            // An empty boss list gives -1.
            m_CurrentBossID = RandomMonsterID(Info.m_BossList);

            // Fills at most three keeper slots. When the stage lists fewer, the slots past its
            // count are set to -1.
            for (int i = 0, MaxCount = Math.Min(m_MonKeeper.Length, Info.m_KeepList.Count); i < m_MonKeeper.Length; i++)
            {
                // Each filled slot draws from the whole keeper list, so repeats are possible. For
                // example, a list of two IDs fills slots 0 and 1 and sets slot 2 to -1.
                m_MonKeeper[i] = (i < MaxCount) ? RandomMonsterID(Info.m_KeepList) : -1;
            }

            for (int i = 0; i < m_Mon60.Length; i++)
            {
                m_Mon60[i] = RandomMonsterID(Info.m_Rand60PerGroup);
            }

            for (int i = 0; i < m_Mon30.Length; i++)
            {
                m_Mon30[i] = RandomMonsterID(Info.m_Rand30PerGroup);
            }

            for (int i = 0; i < m_Mon7.Length; i++)
            {
                m_Mon7[i] = RandomMonsterID(Info.m_Rand7PerGroup);
            }
        }

        public static int GetMonsterID(ZenriMex.ZenriMexObjectType ObjType, int PveID, out byte PveKillPoint, bool isBossMap)
        {
            ReadXml();

            int MonID = -1;

            PveGenProtoInfo Info;

            // PveID outside 1..stage count throws here, before any monster is picked.
            Info = m_InfoList[PveID - 1];

            // The boss path keeps this value of 0; only the tier roll sets a kill point.
            PveKillPoint = 0;

            switch (ObjType)
            {
                case ZenriMex.ZenriMexObjectType.Monster_Boss:
                    {
                        MonID = m_CurrentBossID;
                    }
                    break;

                case ZenriMex.ZenriMexObjectType.Monster_Normal1:
                default:
                    {
                        // Trace: the running sums are 60, 90, 97 and 100. A roll of 95 passes 60
                        // and 90 and stops at 97, giving tier 2 with 1 point. A roll of 98 gives
                        // tier 3 with 18 points.
                        int Value = UnityEngine.Random.Range(0, 100);

                        int UseRandType = 0;
                        int Sum = 0;

                        for (int i = 0; i < m_RandArray.Length; i++)
                        {
                            Sum += m_RandArray[i];

                            if (Value < Sum)
                            {
                                UseRandType = i;
                                PveKillPoint = m_KillPoint[i];
                                break;
                            }
                        }

                        switch ((RandMonsterGroup)UseRandType)
                        {
                            case RandMonsterGroup.Rand60PerGroup:
                                {
                                    MonID = m_Mon60[UnityEngine.Random.Range(0, m_Mon60.Length)];
                                }
                                break;

                            case RandMonsterGroup.Rand30PerGroup:
                                {
                                    MonID = m_Mon30[UnityEngine.Random.Range(0, m_Mon30.Length)];
                                }
                                break;

                            case RandMonsterGroup.Rand7PerGroup:
                                {
                                    MonID = m_Mon7[UnityEngine.Random.Range(0, m_Mon7.Length)];
                                }
                                break;

                            case RandMonsterGroup.RandKeeperGroup:
                                {
                                    //선택된 키퍼 몹이 있으면 지도상에 따라 강 몬스터 선택
                                    if (isBossMap)
                                    {
                                        // On boss maps, the keeper roll is sent to the 7 percent
                                        // pool, and its kill point of 1 replaces the keeper's 18.
                                        MonID = m_Mon7[UnityEngine.Random.Range(0, m_Mon7.Length)];
                                        PveKillPoint = m_KillPoint[(int)RandMonsterGroup.Rand7PerGroup];
                                    }
                                    else
                                    {
                                        int MaxCount;

                                        // Counts the filled keeper slots. If the keep list was
                                        // empty, MaxCount stays 0, Random.Range(0, 0) returns 0,
                                        // and the result is m_MonKeeper[0], which is -1.
                                        for (MaxCount = 0; MaxCount < m_MonKeeper.Length; MaxCount++)
                                        {
                                            if (m_MonKeeper[MaxCount] == -1) { break; }
                                        }

                                        // The integer form of Random.Range excludes its upper
                                        // bound, so only filled slots can be chosen.
                                        MonID = m_MonKeeper[UnityEngine.Random.Range(0, MaxCount)];
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }

            return MonID;
        }

        private static int RandomMonsterID(List<int> MonsterList)
        {
            ReadXml();

            int MonID = -1;

            // An empty list gives -1 instead of throwing.
            if (MonsterList.Count > 0)
            {
                MonID = MonsterList[UnityEngine.Random.Range(0, MonsterList.Count)];
            }

            return MonID;
        }

        /// <summary>
        /// Collects the current picks in the order: 30 tier, 60 tier, 7 tier, non -1 keepers, boss.
        /// It does not load XML and reflects whatever InitMonsterID last set. Repeated IDs and a
        /// boss of -1 are added as they are.
        /// </summary>
        public static List<int> GetMonsterIDList(int ActNm)
        {
            List<int> Result = new List<int>();

            for (int i = 0; i < m_Mon30.Length; i++)
            {
                Result.Add(m_Mon30[i]);
            }

            for (int i = 0; i < m_Mon60.Length; i++)
            {
                Result.Add(m_Mon60[i]);
            }

            for (int i = 0; i < m_Mon7.Length; i++)
            {
                Result.Add(m_Mon7[i]);
            }

            for (int i = 0; i < m_MonKeeper.Length; i++)
            {
                if (m_MonKeeper[i] != -1)
                {
                    Result.Add(m_MonKeeper[i]);
                }
            }

            Result.Add(m_CurrentBossID);

            return Result;
        }

        public static string GetRandomSelectSceneName(int ActNm)
        {
            ReadXml();

            List<string> SceanNameList = GetPveProtoInfo(ActNm).m_SceanNames;

            // If ActNm is above the stage count, GetPveProtoInfo returns null and this line
            // throws. An empty scene list also throws, because index 0 is read from it.
            string SceneName = SceanNameList[UnityEngine.Random.Range(0, SceanNameList.Count)];

            return SceneName;
        }

        public static int GetPveProtoListCount()
        {
            ReadXml();
            return m_InfoList.Count;
        }

        //기본 5액트 그외 액트는 ClearAct 다음번호
        public static int GetCurrentAct(int ClearAct)
        {
            ReadXml();

            // With 5 stages, ClearAct 3 gives 4, ClearAct 5 stays 5, and ClearAct 0 gives 1.
            if (m_InfoList.Count == ClearAct)
            {
                return ClearAct;
            }

            return (ClearAct + 1);
        }

        //Pve 정보 Class 가져오기
        public static PveGenProtoInfo GetPveProtoInfo(int ActNm)
        {
            ReadXml();

            // Only the upper bound is checked; ActNm of 0 or less throws an index exception.
            if (ActNm > m_InfoList.Count)
            {
                return null;
            }
            else
            {
                PveGenProtoInfo Info = m_InfoList[ActNm - 1];

                return Info;
            }
        }

        public static void ReadXml()
        {
            // ResetRewardReadXml is only reached through here, so reset rewards load once,
            // together with the stages.
            if (m_InfoList.Count > 0) { return; }

            /////////////
            /// EV - PVE 1
            /////////////

            XmlDocument xmlDoc = new XmlDocument();

            TextAsset txt;

            if (BundleDownLoader.isUseBundle == false)
            {
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/PVE.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle xmlbundle;
                xmlbundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = xmlbundle.Load("PVE", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(txt.ToString());
            string xmlText = sr.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);

            System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes("root/PVE");

            foreach (System.Xml.XmlNode nd in nodes)
            {
                PveGenProtoInfo Info = new PveGenProtoInfo();
                int Index = 0;

                // Child order per row: ID, three reward ints, scene list, max point, the 60, 30
                // and 7 pools, keeper list, boss list, strong point, passive, mana, achievement.
                Info.m_PveID = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                for (int i = 0; i < 3; ++i)
                {
                    Info.m_aPveReward[i] = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                    Index++;
                }

                ConverToList(nd.ChildNodes.Item(Index).InnerText, Info.m_SceanNames);
                Index++;

                Info.m_MaxPoint = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                ConverToList(nd.ChildNodes.Item(Index).InnerText, Info.m_Rand60PerGroup);
                Index++;

                ConverToList(nd.ChildNodes.Item(Index).InnerText, Info.m_Rand30PerGroup);
                Index++;

                ConverToList(nd.ChildNodes.Item(Index).InnerText, Info.m_Rand7PerGroup);
                Index++;

                ConverToList(nd.ChildNodes.Item(Index).InnerText, Info.m_KeepList);
                Index++;

                ConverToList(nd.ChildNodes.Item(Index).InnerText, Info.m_BossList);
                Index++;

                Info.m_MobStrongPoint = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_PvePassive = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                // m_NeedMana is a short, but ToByte parses it, so values outside 0..255 throw.
                Info.m_NeedMana = Convert.ToByte(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_AchievementID = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                // The stage number used by lookups is this list position, not m_PveID.
                m_InfoList.Add(Info);
            }

            sr.Close();

            /////////////
            /// PvE RESET - PVE 1
            /////////////

            ResetRewardReadXml();
        }

        /// <summary>
        /// Pairs reward rows with stage rows by position: row i must carry the same ID as stage i.
        /// It stops at the first mismatch or the first extra row. Rows already processed keep their
        /// reward, and every later stage keeps m_ResetReward at 0.
        /// </summary>
        private static void ResetRewardReadXml()
        {
            XmlDocument xmlDoc = new XmlDocument();

            TextAsset txt;

            if (BundleDownLoader.isUseBundle == false)
            {
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/PvE_RP_RWD.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle xmlbundle;
                xmlbundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = xmlbundle.Load("PvE_RP_RWD", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(txt.ToString());
            string xmlText = sr.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);

            System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes("root/PvE_RP_RWD");

            int i = 0;
            foreach (System.Xml.XmlNode nd in nodes)
            {
                if (i >= m_InfoList.Count)
                {
                    // PvE_RP_RWD.xml의 갯수가 PVE,xml 보다 많습니다!!!
                    return;
                }

                PveGenProtoInfo PveData = m_InfoList[i];
                int Index = 0;

                short PveID = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                if (PveData.m_PveID != PveID)
                {
                    // PvE_RP_RWD에 입력되어 있는 PVE ID가 일치하지 않음...
                    return;
                }

                PveData.m_ResetReward = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                ++i;
            }

            sr.Close();
        }

        //랜덤한 몬스터 ID를 가져오기 위해서 리스트로 바꿈
        private static void ConverToList(string str, List<int> list)
        {
            // Example: "101;;0;205" becomes [101, 205], because empty pieces and zeros are
            // skipped. A piece that is not a number makes Convert throw.
            string[] desStrArray = str.Split(new char[] { ';' });

            for (int i = 0, MaxCount = desStrArray.Length; i < MaxCount; i++)
            {
                if (desStrArray[i] != string.Empty)
                {
                    int ID = Convert.ToInt32(desStrArray[i]);

                    if (ID != 0)
                    {
                        list.Add(ID);
                    }
                }
            }
        }

        /// <summary>
        /// Example: "A;;B" becomes ["A", "B"]; empty pieces are skipped.
        /// </summary>
        private static void ConverToList(string str, List<string> list)
        {
            string[] desStrArray = str.Split(new char[] { ';' });

            for (int i = 0, MaxCount = desStrArray.Length; i < MaxCount; i++)
            {
                if (desStrArray[i] != string.Empty && desStrArray[i].Length > 0)
                {
                    list.Add(desStrArray[i]);
                }
            }
        }
    }

    /// <summary>
    /// Loads a flat list of passive codes from PVE_PASV.xml on first use and returns one at random.
    /// </summary>
    public static class PvePasvProto
    {
        private static List<short> m_InfoList = new List<short>();

        public static void Clear()
        {
            m_InfoList.Clear();
        }

        public static short GetRandomPasv()
        {
            ReadXml();

            // An empty list makes Random.Range(0, 0) return 0, and indexing an empty list throws.
            return m_InfoList[UnityEngine.Random.Range(0, m_InfoList.Count)];
        }

        public static void ReadXml()
        {
            if (m_InfoList.Count > 0) { return; }

            // Read *.xml

            XmlDocument xmlDoc = new XmlDocument();

            TextAsset txt;

            if (BundleDownLoader.isUseBundle == false)
            {
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/PVE_PASV.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle xmlbundle;
                xmlbundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = xmlbundle.Load("PVE_PASV", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(txt.ToString());
            string xmlText = sr.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);

            System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes("root/PVE_PASV");

            foreach (System.Xml.XmlNode nd in nodes)
            {
                int Index = 0;

                // The first child of each row is skipped; the passive code is the second child.
                Index++;

                short PasvCode = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                m_InfoList.Add(PasvCode);
            }
        }
    }
}
