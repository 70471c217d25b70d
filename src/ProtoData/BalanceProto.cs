/*
 * Serves integer game-balance settings from a table parsed out of the Balance XML asset, each
 * looked up by an eBalanceType key. Every public property and both indexed methods go through
 * GetVlu, which first calls ReadXml. ReadXml fills the shared static map and returns at once
 * whenever the map already holds an entry. Clear empties the map, so the next lookup parses the
 * asset again. A key absent from the table reads as 0, so a caller cannot tell a missing row from
 * a stored zero.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace ProtoData
{
    //밸런스 관련 변수들 넣어놓기 따로 있어도 뭐하고 해도 되고..... 
    public static class BalanceProto
    {
        /// <summary>
        /// Shared cache from balance key to value: ReadXml fills it, Clear empties it, and GetVlu
        /// reads it under a lock. Its being non-empty is the only thing that stops a reparse.
        /// </summary>
        static Dictionary<eBalanceType, int> m_BalaceVluMap = new Dictionary<eBalanceType, int>();

        #region 방치형 게임 마나 타임
        /// <summary>
        /// Like every property below, this getter keeps no value of its own. Each read goes through
        /// GetVlu, so the first read of any balance value triggers the XML load, and a key missing
        /// from the file yields 0.
        /// </summary>
        public static int ManaReTime
        {//마나가 몇 초에 한번씩 차야할지
            get 
            {
                return GetVlu(eBalanceType.MANA_RE_TIME);
            }
        }        
        #endregion

        #region 마법사 스킬 마나 충전
        public static int RegenMana
        {//충전시 몇씩 늘려줄것인지
            get 
            {
                return GetVlu(eBalanceType.MAKE_MANA_VAL);
            }
        }        
        #endregion

        #region  일반 몬스터 경험치 줄음 비율
      
            public static int ExpBrake//너무 튀니 경험치 줄여준다.
        {
            get
            {
                return GetVlu(eBalanceType.GET_EXP_BRAKE);//너무 튀니 경험치 줄여준다.
            }
        }
        #endregion

        #region 룰렛 가격 밸런스 조정
        public static int SummonRoulette//소환룰렛
        {
            get
            {
                return GetVlu(eBalanceType.SUMMON_ROULETTE);
            }
        }
        public static int ItemRoulette//아이템룰렛
        {
            get
            {
                return GetVlu(eBalanceType.ITEM_ROULETTE);
            }
        }
        public static int GoldRoulette//골드룰렛
        {
            get
            {
                return GetVlu(eBalanceType.GOLD_ROULETTE);
            }
        }

        #endregion

        #region 룰렛 발동 주기
        /// <summary>
        /// The four F_Roulet values are separate keys in the table. This class does not relate them
        /// to each other or check what they add up to.
        /// </summary>
        public static int F_Roulet_4
        {
            get
            {
                return GetVlu(eBalanceType.F_ROULET_4);//Item,Equip
            }
        }
        public static int F_Roulet_3
        {
            get
            {
                return GetVlu(eBalanceType.F_ROULET_3);//gold
            }
        }
        public static int F_Roulet_2
        {
            get
            {
                return GetVlu(eBalanceType.F_ROULET_2);//wait2
            }
        }
        public static int F_Roulet_1
        {
            get
            {
                return GetVlu(eBalanceType.F_ROULET_1);//wait1
            }
        }
        #endregion

        #region 버프룰렛 자원양 관련
        public static int V_Roulet_Lmt
        {
            get
            {
                return GetVlu(eBalanceType.V_ROULET_LMT);//계정 소유량이 이값보다 작으면 빈도를 증가 시켜준다.
            }
        }
        public static int V_Roulet_Evt
        {
            get
            {
                return GetVlu(eBalanceType.V_ROULET_EVT);//이벤트
            }
        }
        public static int V_Roulet_Sp
        {
            get
            {
                return GetVlu(eBalanceType.V_ROULET_SP);//특정 세트
            }
        }
        public static int V_Roulet_7
        {
            get
            {
                return GetVlu(eBalanceType.V_ROULET_7);
            }
        }
        public static int V_Roulet_6
        {
            get
            {
                return GetVlu(eBalanceType.V_ROULET_6);
            }
        }
        public static int V_Roulet_5
        {
            get
            {
                return GetVlu(eBalanceType.V_ROULET_5);
            }
        }
        public static int V_Roulet_4
        {
            get
            {
                return GetVlu(eBalanceType.V_ROULET_4);
            }
        }
        #endregion

        #region 장비룰렛 등급별 확률
        /// <summary>
        /// Each getter fetches only its own key, so the declaration order here (6, 5, 4, 7, 3) has
        /// no effect on the values returned.
        /// </summary>
        public static int VEquip_Roulet_6
        {
            get
            {
                return GetVlu(eBalanceType.VEQUIP_ROULET_6);
            }
        }

        public static int VEquip_Roulet_5
        {
            get
            {
                return GetVlu(eBalanceType.VEQUIP_ROULET_5);
            }
        }

        public static int VEquip_Roulet_4
        {
            get
            {
                return GetVlu(eBalanceType.VEQUIP_ROULET_4);
            }
        }

        public static int VEquip_Roulet_7
        {
            get
            {
                return GetVlu(eBalanceType.VEQUIP_ROULET_7);
            }
        }

        public static int VEquip_Roulet_3
        {
            get
            {
                return GetVlu(eBalanceType.VEQUIP_ROULET_3);
            }
        }
        #endregion

        #region 장비룰렛 자원양 관련
        public static int FEquip_Roulet_4
        {
            get
            {
                return GetVlu(eBalanceType.FEQUIP__ROULET_4);//영웅의 주문서 1~3부터 계산된다.
            }
        }
        public static int FEquip_Roulet_3
        {
            get
            {
                return GetVlu(eBalanceType.FEQUIP__ROULET_3);
            }
        }
        public static int FEquip_Roulet_2
        {
            get
            {
                return GetVlu(eBalanceType.FEQUIP__ROULET_2);
            }
        }
        public static int FEquip_Roulet_1
        {
            get
            {
                return GetVlu(eBalanceType.FEQUIP__ROULET_1);
            }
        }
        
        #endregion

        #region 1.5 신규룰렛에서 적용
        public static int MulTicktRulette
        {//TicketRoulette*1.5 만큼 확률이 증가되게.... Ticket증정, 무료2회, 무료3회 룰렛에 적용
            get 
            {
                return GetVlu(eBalanceType.MUL_TICKT_ROULETTE);
            }
        }
        public static int MulSummonRoulette
        {
            get
            { return GetVlu(eBalanceType.MUL_SUMMON_ROULETTE); }
        }
        public static int MulItemRoulette
        {
            get
            { return GetVlu(eBalanceType.MUL_ITEM_ROULETTE); }
        }
        public static int MulGoldRoulette
        {
            get
            { return GetVlu(eBalanceType.MUL_GOLD_ROULETTE); }
        }
        #endregion
        
        #region 보스룰렛 확률
        public static int BossTicktRulette
        {
            get { return GetVlu(eBalanceType.BOSS_TICKT_ROULETTE);}
        }
        public static int BossSummonRoulette
        {
            get { return GetVlu(eBalanceType.BOSS_SUMMON_ROULETTE);}
        }
        public static int BossItemRoulette
        {
            get { return GetVlu(eBalanceType.BOSS_ITEM_ROULETTE);}
        }
        public static int BossGoldRoulette
        {
            get { return GetVlu(eBalanceType.BOSS_GOLD_ROULETTE);}
        }
        #endregion

        #region TicketRoulette 소환분야 확률
        public static int TktSummonRoulet_6
        {
            get { return GetVlu(eBalanceType.TKT_SUMMON_ROULET_6);}
        }
        public static int TktSummonRoulet_5
        {
            get { return GetVlu(eBalanceType.TKT_SUMMON_ROULET_5);}
        }
        public static int TktSummonRoulet_4
        {
            get { return GetVlu(eBalanceType.TKT_SUMMON_ROULET_4);}
        }
        public static int TktSummonRoulet_3
        {
            get { return GetVlu(eBalanceType.TKT_SUMMON_ROULET_3);}
        }
        public static int TktSummonRoulet_2
        {
            get { return GetVlu(eBalanceType.TKT_SUMMON_ROULET_2);}
        }
        public static int TktSummonRoulet_1
        {
            get { return GetVlu(eBalanceType.TKT_SUMMON_ROULET_1);}
        }
        #endregion

        #region TicketRoulette 장비분야 확률
        public static int TktEquipRoulet_6
        {
            get { return GetVlu(eBalanceType.TKT_EQUIP_ROULET_6);}//vv
        }
        public static int TktEquipRoulet_5
        {
            get { return GetVlu(eBalanceType.TKT_EQUIP_ROULET_5);}//bb
        }
        public static int TktEquipRoulet_4
        {
            get { return GetVlu(eBalanceType.TKT_EQUIP_ROULET_4);}//ff
        }
        public static int TktEquipRoulet_3
        {
            get { return GetVlu(eBalanceType.TKT_EQUIP_ROULET_3);}//영웅의 주문서
        }
        public static int TktEquipRoulet_2
        {
            get { return GetVlu(eBalanceType.TKT_EQUIP_ROULET_2);}
        }
        public static int TktEquipRoulet_1
        {
            get { return GetVlu(eBalanceType.TKT_EQUIP_ROULET_1);}
        }
        #endregion

        #region FreeRoulette 2회 무료룰렛
        public static int PlusOneSummonRoulte_6
        {
            get { return GetVlu(eBalanceType.PULS_ONE_SUMMON_ROULET_6);}
        }
        public static int PlusOneSummonRoulte_5
        {
            get { return GetVlu(eBalanceType.PULS_ONE_SUMMON_ROULET_5);}
        }
        
        #endregion

        #region 일반보석 획득량 +1 비율
        public static int GiftFPoint
        {
            get { return GetVlu(eBalanceType.GIFT_FPOINT);}
        }
        #endregion

        #region 스킬업 확률
        public static int SkillUPPoint_1
        {//현재. 스킬을 찍고있는 스킬중. 하나가 10%로 레벨업.
            get { return GetVlu(eBalanceType.SKILLUP_POINT_1);}
        }
        public static int SkillUPPoint_2
        {//현재와 같은 계열 스킬 중, 찍고있지않은 스킬 중 하나에게 1%로 레벨업.
            get { return GetVlu(eBalanceType.SKILLUP_POINT_2);}
        }
        public static int SkillUPPoint_3
        {//현재 스킬과 같은 클래스 스킬, 찍고있지 않은 스킬 중 하나에게 0.1%로 레벨업.
            get { return GetVlu(eBalanceType.SKILLUP_POINT_3);}
        }
        public static int SkillUPPoint_4
        {//현재 스킬, 같은 계열, 다른계열 모든 스킬 중 하나에게 0.1%로 레벨엽.
            get { return GetVlu(eBalanceType.SKILLUP_POINT_4);}
        }
        public static int SkillUPPoint_5
        {//그이상.((전신 특수 룰렛일경우) 현재 스킬 클래스 포함 모든 클래스 스킬중 하나가 0.1%로 레벨업.
            get { return GetVlu(eBalanceType.SKILLUP_POINT_5);}
        }
        public static int SkillUPPoint_6
        {
            get { return GetVlu(eBalanceType.SKILLUP_POINT_6);}
        }
        public static int SkillUPPoint_7
        {
            get { return GetVlu(eBalanceType.SKILLUP_POINT_7);}
        }
        #endregion


        public static int PveBoxMakeRate { get { return GetVlu(eBalanceType.PVE_BOX_MAKE_RATE); } }

        /// <summary>
        /// idx is added to the enum value of PVE_RESURRECTION_TIME1, so idx 0 reads TIME1, idx 1 the
        /// next member, and so on. This only works while those enum members stay consecutive; an
        /// idx past the last one reads an unrelated key or falls back to 0.
        /// </summary>
        public static int PveResurrectionTime(int idx) { return GetVlu(eBalanceType.PVE_RESURRECTION_TIME1 + idx); }
        /// <summary>
        /// Same offset rule as PveResurrectionTime, based on PVE_RESURRECTION_HPRATE1.
        /// </summary>
        public static int PveResurrectionHpRate(int idx) { return GetVlu(eBalanceType.PVE_RESURRECTION_HPRATE1 + idx); }

        public static int PvEOpenCondition { get { return GetVlu(eBalanceType.PVE_OPEN_CONDITION); } }
        public static int PvPOpenCondition { get { return GetVlu(eBalanceType.PVP_OPEN_CONDITION); } }
        public static int PvPGiftFriendPoint { get { return GetVlu(eBalanceType.PVP_GIVE_FRIEND_POINT); } }

        public static int ScenarioGoldLevelInfo { get { return GetVlu(eBalanceType.SCENARIO_GOLD_LEVEL_INFO); } }
        public static int SingleDayGoldLevelInfo { get { return GetVlu(eBalanceType.SINGLE_DAY_GOLD_LEVEL_INFO); } }
        public static int MultiDayGoldLevelInfo { get { return GetVlu(eBalanceType.MULTI_DAY_GOLD_LEVEL_INFO); } }

        public static int WaveTokenRes { get { return GetVlu(eBalanceType.WAVE_TOKEN_RES); } }

        /// <summary>
        /// Empties the cache without reloading it. The next property read calls ReadXml, which sees
        /// Count == 0 and parses the asset again, so a changed Balance.xml is picked up then.
        /// </summary>
        public static void Clear()
        {
            m_BalaceVluMap.Clear();            
        }

        /// <summary>
        /// Parses Balance.xml into m_BalaceVluMap. The early return on a non-empty map is the
        /// load-once guard. If the file yields no rows, the map stays empty and every later lookup
        /// repeats the full load and parse.
        /// </summary>
        static void ReadXml()
        {
            if (m_BalaceVluMap.Count > 0)
                return;

            XmlDocument doc = new XmlDocument();

            TextAsset tex = null;
            // Chooses the source. Outside bundle mode, the TextAsset is loaded by project path
            // through cPersistData. In bundle mode, it is taken by name from Xml.assetBundle. If
            // either route yields nothing castable to TextAsset, tex stays null and tex.ToString()
            // below throws.
            if (!BundleDownLoader.isUseBundle)
                tex = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Balance.xml", typeof(TextAsset)) as TextAsset;
            else
            {
                AssetBundle xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                tex = xmlBundle.Load("Balance", typeof(TextAsset)) as TextAsset;
            }

            StringReader sr = new StringReader(tex.ToString());
            string html = sr.ReadToEnd();

            // With a null resolver, XmlDocument does not fetch external DTDs or entities
            // referenced by the text. LoadXml throws XmlException on malformed input, before any
            // row is added, so the map stays empty.
            doc.XmlResolver = null;
            doc.LoadXml(html);

            // Each root/Balance element is one row; elements anywhere else in the document are
            // ignored.
            XmlNodeList idxNodes = doc.SelectNodes("root/Balance");

            foreach (XmlNode node in idxNodes)
            {
                // Columns are read by child position, not by element name. index is incremented
                // before the first read, so child 1 is parsed as the eBalanceType number and child
                // 2 as the value; child 0 and any later children are skipped. For example,
                // children (x, 7, 30) store key 7 with value 30. Casting an int to the enum
                // succeeds even if no member has that number, so such rows are stored anyway. An
                // empty or non-numeric cell throws FormatException.
                int index = 0;

                index++;    //ID*
                eBalanceType eType = (eBalanceType)Convert.ToInt32(node.ChildNodes[index].InnerText);
                index++;    //Name
                int nVlu = Convert.ToInt32(node.ChildNodes[index].InnerText);
                index++;    //Desc

                // Dictionary.Add throws ArgumentException on a repeated key. Two rows with the
                // same type number therefore stop the load partway, with the earlier rows already
                // in the map. Because the map is then non-empty, later calls do not load again.
                m_BalaceVluMap.Add(eType, nVlu);
            }
        }

        /// <summary>
        /// Central lookup behind every accessor. It loads first, then reads under a lock on the
        /// map. On a miss, TryGetValue sets nRet to 0, and the final return 0 gives the same
        /// result. For example, with no MANA_RE_TIME row in the table, ManaReTime returns 0.
        /// </summary>
        static int GetVlu(eBalanceType type)
        {
            ReadXml();
            int nRet = 0;
            lock (m_BalaceVluMap)
            {
                if (m_BalaceVluMap.TryGetValue(type, out nRet))
                    return nRet;
            }
            return 0;
        }

    }
} //end namespace
