/*
 * Loads summon skill records and localized passive-buff and summon-skill text from XML, then
 * serves lookups, formatted descriptions and stat adjustments from them. Three static collections
 * are filled lazily: the skill map by ReadXml, reached through GetBFSkillInfo, and the two text
 * lists by ReadTextXml. Each load is skipped once its collection is non-empty. Every text accessor
 * calls ReadTextXml(false) first, and CaclStatByPassive goes through GetBFSkillInfo, so callers
 * need no separate setup step. GetDebuffType is the exception: it reads the skill map as it
 * already stands. Clear empties all three collections so the next accessor reloads them.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;


namespace ProtoData
{
    /// <summary>
    /// All state lives in static fields, so every caller shares the same loaded data until Clear is
    /// called.
    /// </summary>
    public static class SummonsBFSkillProto
 	{
        /// <summary>
        /// Skill records keyed by ID, filled by ReadXml; an empty map is the signal that makes
        /// ReadXml load the file again.
        /// </summary>
        static Dictionary<int, SummonsBFSKillInfo> m_InfoMap = new Dictionary<int, SummonsBFSKillInfo>();
        //Skill Discription
        //Discription --> [Character]의 [Damage Up]
        static List<PASSIVE_Text> m_PassiveTextMap = new List<PASSIVE_Text>();
        /// <summary>
        /// Summon skill text rows kept in file order and searched linearly by skill type and type
        /// index in GetBassBFDesc.
        /// </summary>
        static List<SummonBFText> m_SummonBFTextMap = new List<SummonBFText>();


 		/// <summary>
 		/// Every loader tests its collection for emptiness, so after this the next accessor rereads
 		/// the XML rather than serving stale rows.
 		/// </summary>
 		public static void Clear()
        {
			m_InfoMap.Clear();
            m_PassiveTextMap.Clear();
            m_SummonBFTextMap.Clear();
		}


        /// <summary>
        /// Triggers the one-time load before the lookup; an unknown ID gives null rather than an
        /// exception.
        /// </summary>
        public static SummonsBFSKillInfo GetBFSkillInfo(int ID)
        {
            ReadXml();

			SummonsBFSKillInfo data;
            if (m_InfoMap.TryGetValue(ID, out data))
                return data;

            return null;
		}

        /// <summary>
        /// With reload true, each list is cleared and reread even if it already holds rows; with
        /// false, a filled list is left as is.
        /// </summary>
        public static void ReadTextXml(bool reload = false)
        {
            ReadPassiveTextXml(reload);
            ReadBFTextXml(reload);
        }
        private static void ReadPassiveTextXml(bool reload = false)
        {
            // An already filled list is kept unless a reload is forced, which is what makes
            // repeated accessor calls cheap.
            if ((!reload && m_PassiveTextMap.Count > 0))
            {
                return;
            }
            else
            {
                m_PassiveTextMap.Clear();
            }

            // If the localized document is missing, the list stays empty, so the next accessor
            // call tries the load again.
            XmlDocument doc = LocalizeArdor.GetXmlDoc("PassiveBF_ST");
            if (null == doc)
                return;
            XmlNodeList nodeList = doc.SelectNodes("root/PassiveBF_ST");

            foreach (XmlNode node in nodeList)
            {
                PASSIVE_Text ptext = new PASSIVE_Text();


                // Fields are read by child position, not by element name, so the XML column order
                // must be: type, option, index text, description, then the four optional columns.
                int index = 0;

                ptext.m_IDType = Convert.ToInt16(node.ChildNodes[index].InnerText);
                index += 1;
                ptext.m_IDOption = Convert.ToInt16(node.ChildNodes[index].InnerText);
                index += 1;
                ptext.m_IndexDesc = node.ChildNodes[index].InnerText;
                index += 1;
                ptext.m_Desc = node.ChildNodes[index].InnerText;
                index += 1;
                // The XmlNodeList indexer returns null past the last child, so a row with only
                // four children skips this block and leaves the short text, icon, check and gem
                // fields unset by this loader.
                if (null != node.ChildNodes[index])
                {
                    ptext.m_DescShort = node.ChildNodes[index].InnerText;
                    index += 1;
                    ptext.m_Icon = node.ChildNodes[index].InnerText;
                    index += 1;
                    // Any nonzero number reads as true and only "0" as false.
                    ptext.m_Check = (Convert.ToInt16(node.ChildNodes[index].InnerText) == 0) ? false : true;
                    index += 1;
                    // A missing eighth child yields an empty gem description rather than null.
                    ptext.m_GemDesc = (null == node.ChildNodes[index]) ? string.Empty : node.ChildNodes[index].InnerText;
                    index += 1;
                }

                // Rows are appended in file order, and lookups use List.Find, so the first row
                // with a given type and option is the one returned.
                m_PassiveTextMap.Add(ptext);
            }
        }

        private static void ReadBFTextXml(bool reload = false)
        {
            if ((!reload && m_SummonBFTextMap.Count > 0))
            {
                return;
            }
            else
            {
                m_SummonBFTextMap.Clear();
            }

            XmlDocument doc = LocalizeArdor.GetXmlDoc("SummonsBFSkill_ST");
            if (null == doc)
                return;
            XmlNodeList nodeList = doc.SelectNodes("root/SummonsBFSkill_ST");

            // Each row has three positional children: skill type, type index and description.
            foreach (XmlNode node in nodeList)
            {
                SummonBFText ptext = new SummonBFText();

                int index = 0;

                ptext.m_SkillType = Convert.ToInt16(node.ChildNodes[index].InnerText);
                index += 1;
                ptext.m_TypeIndex = Convert.ToInt16(node.ChildNodes[index].InnerText);
                index += 1;
                ptext.m_Desc = node.ChildNodes[index].InnerText;
                index += 1;

                m_SummonBFTextMap.Add(ptext);
            }
        }

        /// <summary>
        /// Identical to GetPassiveDesc except that it formats the gem variant of the template.
        /// </summary>
        public static string GetPassiveDescGem(short type, short option, int value)
        {
            return GetPassiveDesc(type, option, value, true);
        }

        /// <summary>
        /// Finds the template for the type and option pair, rescales the raw integer value
        /// according to the buff type, and substitutes it into either the normal or the gem
        /// template. Returns an empty string when no row matches.
        /// </summary>
        public static string GetPassiveDesc(short type, short option, int value, bool bGem = false)
        {
            ReadTextXml(false);

            StringBuilder builder = new StringBuilder();

            PASSIVE_Text ptext = m_PassiveTextMap.Find(x => x.m_IDType == type && x.m_IDOption == option);
            if (null == ptext)
                return string.Empty;

            string valuestr = string.Empty;

            // Counts which of {0} and {1} appear in the chosen template. Exactly one means the
            // template takes only the value; otherwise the index text fills {0} and the value
            // fills {1}.
            int iIndexCount = 0;
            for (byte i = 0; i < 2; ++i)//0, 1
            {
                int istr = (bGem) ? ptext.m_GemDesc.IndexOf("{" + i + "}") : ptext.m_Desc.IndexOf("{" + i + "}");
                if (istr > -1)
                    ++iIndexCount;
            }

            // The default display is the raw integer, so 250 shows as "250"; the switch below
            // rescales only the buff types it lists.
            float fvalue = System.Convert.ToSingle(value);
            valuestr = fvalue.ToString();

            switch ((ZenriMex.eBuffType)type)
            {
                case ZenriMex.eBuffType.StatPlus:
                case ZenriMex.eBuffType.StatMinus:
                    {
                        // For these two types only option 19 is shown as a percentage. For
                        // example, 1500 becomes 15 and displays as "15(%)". Every other option
                        // keeps the raw value.
                        if (option == 19)
                        {
                            fvalue /= 100f;
                            valuestr = fvalue + "(%)";
                        }
                    }
                    break;

					// Values for these types are stored in hundredths, so 1500 displays as "15"
					// and 125 displays as "1.25".
					case ZenriMex.eBuffType.ReflectDmg:   //공격 Dmg 반사
					case ZenriMex.eBuffType.BloodSuckingBUff: // Blood Sucking
					case ZenriMex.eBuffType.BloodSuckingDebuff: // Blood Sucking
					case ZenriMex.eBuffType.ResistancePer: // 디버프 저항
					case ZenriMex.eBuffType.DeBuff_ResistancePer: // 디버프 저항 확률
					case ZenriMex.eBuffType.StatPlusPer:
				    case ZenriMex.eBuffType.StatMinusPer:
				    
				    case ZenriMex.eBuffType.ElementDmgDecPer:
				    
				    case ZenriMex.eBuffType.ElementDmgPlus:
				    case ZenriMex.eBuffType.ElementDmgPlusPer:
				    
				    case ZenriMex.eBuffType.DmgDecPer:

				    case ZenriMex.eBuffType.CooltimmeDecPer:
				    
				    case ZenriMex.eBuffType.HealPlusPer:
				    
				    case ZenriMex.eBuffType.BuffPlusPer:
				    

				    case ZenriMex.eBuffType.DebuffPlusPer:
				    

				    case ZenriMex.eBuffType.IgnoreDEF:
						case ZenriMex.eBuffType.MoreDmgBossPer:
				    case ZenriMex.eBuffType.MoreDmgCirPer:
						case ZenriMex.eBuffType.Resurrection:
						case ZenriMex.eBuffType.ExpPer:
						case ZenriMex.eBuffType.GoldPer:
						case ZenriMex.eBuffType.ElementAttackPlusPer:
                    {
                        fvalue /= 100f;
                        valuestr = fvalue.ToString();
                    }
                    break;
				    
                // Values for these types are stored in thousandths, so 2500 displays as "2.5".
                case ZenriMex.eBuffType.MesmerizeDurationAdd: // 상태이상지속시간 전체 증가
				    case ZenriMex.eBuffType.MesmerizeDurationDec: // 상태이상지속시간 감소
				    case ZenriMex.eBuffType.CooltimeDec: // 쿨타임 감소
				    case ZenriMex.eBuffType.BuffDuration:
				    case ZenriMex.eBuffType.DebuffDuration:

				    case ZenriMex.eBuffType.DebuffDurationDec:

				    case ZenriMex.eBuffType.Provocation:
				    {
					    fvalue /=1000f;
					    valuestr = fvalue.ToString();
				    }
				     break;
            }

            // A template with a single placeholder receives only the scaled value.
            if (iIndexCount == 1)//value
            {
                if (!bGem)
                    builder.AppendFormat(ptext.m_Desc, valuestr);
                else
                {
                    // An empty gem template produces an empty result instead of a format call.
                    if (!string.IsNullOrEmpty(ptext.m_GemDesc))
                        builder.AppendFormat(ptext.m_GemDesc, valuestr);
                }
            }
            else//서브옵션 보유 0 index, value 1 index
            {
                // A template with zero placeholders also lands in this branch, where AppendFormat
                // simply ignores the surplus arguments.
                if (!bGem)
                    builder.AppendFormat(ptext.m_Desc, ptext.m_IndexDesc, valuestr);
                else
                {
                    if (!string.IsNullOrEmpty(ptext.m_GemDesc))
                        builder.AppendFormat(ptext.m_GemDesc, ptext.m_IndexDesc, valuestr);
                }
            }
            return builder.ToString();
        }


        /// <summary>
        /// Returns the short description for the first matching type and option row, or an empty
        /// string when none matches.
        /// </summary>
        public static string GetBuffDesc(ZenriMex.eBuffType type, ZenriMex.eBuffOptionID optionID)
        {
            ReadTextXml(false);

            PASSIVE_Text ptext = m_PassiveTextMap.Find(x => x.m_IDType == (int)type && x.m_IDOption == (int)optionID);
            if (null == ptext)
                return string.Empty;

            return ptext.m_DescShort;
        }

        /// <summary>
        /// Returns the icon name for the first matching row, or an empty string when none matches.
        /// </summary>
        public static string GetBuffIcon(ZenriMex.eBuffType type, ZenriMex.eBuffOptionID optionID)
        {
            ReadTextXml(false);

            PASSIVE_Text ptext = m_PassiveTextMap.Find(x => x.m_IDType == (int)type && x.m_IDOption == (int)optionID);
            if (null == ptext)
                return string.Empty;

            return ptext.m_Icon;
        }
        /// <summary>
        /// Returns the check flag of the first matching row; an unmatched pair counts as false.
        /// </summary>
        public static bool GetBuffCheck(ZenriMex.eBuffType type, ZenriMex.eBuffOptionID optionID)
        {
            ReadTextXml(false);

            PASSIVE_Text ptext = m_PassiveTextMap.Find(x => x.m_IDType == (int)type && x.m_IDOption == (int)optionID);
            if (null == ptext)
                return false;

            return ptext.m_Check;
        }

        /// <summary>
        /// Returns the unformatted description of the first row matching type and index, or an
        /// empty string when none matches.
        /// </summary>
        public static string GetBassBFDesc(short type, short index)
        {
            ReadTextXml(false);

            StringBuilder builder = new StringBuilder();

            SummonBFText ptext = m_SummonBFTextMap.Find(x => x.m_SkillType == type && x.m_TypeIndex == index);
            if (null == ptext)
                return string.Empty;

            return ptext.m_Desc;
        }



        /// <summary>
        /// Loads the skill table only while m_InfoMap is empty. If the file yields no rows, the map
        /// stays empty and every later GetBFSkillInfo call parses the file again.
        /// </summary>
        public static void ReadXml()
		{
            if (m_InfoMap.Count > 0)
                return;


            XmlDocument doc = new XmlDocument();

            Object asset; 
            // The source depends on BundleDownLoader.isUseBundle: either a path under the bundle
            // resource root, or the "SummonsBFSkill" asset inside Xml.assetBundle.
            if( !BundleDownLoader.isUseBundle )
                asset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/SummonsBFSkill.xml", typeof(UnityEngine.TextAsset));
            else
            {
                UnityEngine.AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                asset = bundle.Load("SummonsBFSkill", typeof(UnityEngine.TextAsset));
            }

            UnityEngine.TextAsset textAsset = asset as UnityEngine.TextAsset;

            StringReader stringReader = new StringReader(textAsset.ToString());
            string text = stringReader.ReadToEnd();

            // With no resolver set, loading does not fetch any external resources that the XML
            // refers to.
            doc.XmlResolver = null;
            doc.LoadXml(text);
            XmlNodeList nodeList = doc.SelectNodes("root/SummonsBFSkill");

			foreach (XmlNode node in nodeList)
			{
				SummonsBFSKillInfo info = new SummonsBFSKillInfo();

                int index = 0;

                // The first column is the ID; the next two columns are stepped over, so the
                // element value comes from the fourth child.
                info.ID = Convert.ToInt32(node.ChildNodes[index].InnerText);
                index += 1; // Skill Name
                index += 1; // Skill Desc
				info.SkillElement = (ZenriMex.eElement)Convert.ToByte(node.ChildNodes[index].InnerText);
				index += 1;
				info.Type = Convert.ToInt16(node.ChildNodes[index].InnerText);
				index += 1;
				info.TypeID = Convert.ToInt16(node.ChildNodes[index].InnerText);
				index += 1;
				info.Damage = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index += 1;
				// Four option type and value pairs sit in consecutive columns. CaclStatByPassive
				// reads OptionVlu1 for most buff types and OptionVlu2 for BuffPlus and
				// BuffPlusPer.
				info.OptionType1 = Convert.ToByte(node.ChildNodes[index].InnerText);
				index += 1;
				info.OptionVlu1 = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index += 1;
				info.OptionType2 = Convert.ToByte(node.ChildNodes[index].InnerText);
				index += 1;
				info.OptionVlu2 = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index += 1;
				info.OptionType3 = Convert.ToByte(node.ChildNodes[index].InnerText);
				index += 1;
				info.OptionVlu3 = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index += 1;
				info.OptionType4 = Convert.ToByte(node.ChildNodes[index].InnerText);
				index += 1;
				info.OptionVlu4 = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index += 1;

                info.m_EffectNm = node.ChildNodes[index].InnerText;
				index += 1;

                // 버프 보여지는 순서
                info.m_BuffPosIdx = Convert.ToInt32(node.ChildNodes[index].InnerText);
                index += 1;

                // Add throws on a duplicate ID. The empty catch drops that row, keeping the first
                // record for each ID, and loading continues with the next row.
                try
				{
					m_InfoMap.Add(info.ID, info);
				}
				catch
				{
				}
			}

            stringReader.Dispose();
            stringReader.Close();
            stringReader = null;
            doc = null;
            textAsset = null;
            asset = null;
		}
        /// <summary>
        /// Maps a skill's buff type and option ID to a debuff category. It returns End when the ID
        /// is unknown or the pair has no mapping. It reads m_InfoMap without calling ReadXml, so it
        /// finds records only after something has loaded the map.
        /// </summary>
        public static ZenriMex.eDebuffType GetDebuffType(int BuffID)
        {
            ZenriMex.eDebuffType debuffType = ZenriMex.eDebuffType.End;
            SummonsBFSKillInfo info = null;
            if (m_InfoMap.TryGetValue(BuffID, out info))
            {
                ZenriMex.eBuffType BuffType = (ZenriMex.eBuffType)info.Type;
                switch (BuffType)
                {
                    case ZenriMex.eBuffType.BloodSuckingDebuff:
                        debuffType = ZenriMex.eDebuffType.BloodSucking;
                        break;
                    // For Mesmerize skills, the option ID alone selects the status category;
                    // option IDs not listed leave End.
                    case ZenriMex.eBuffType.Mesmerize:
                        {
                            switch ((ZenriMex.eBuffOptionID)info.TypeID)
                            {
                                case ZenriMex.eBuffOptionID.Poison:
                                    debuffType = ZenriMex.eDebuffType.Poison;
                                    break;
                                case ZenriMex.eBuffOptionID.Bleeding:
                                    debuffType = ZenriMex.eDebuffType.Bleeding;
                                    break;
                                case ZenriMex.eBuffOptionID.Fever:
                                    debuffType = ZenriMex.eDebuffType.Fever;
                                    break;
                                case ZenriMex.eBuffOptionID.Ice:
                                    debuffType = ZenriMex.eDebuffType.Ice;
                                    break;
                                case ZenriMex.eBuffOptionID.Electric:
                                    debuffType = ZenriMex.eDebuffType.Electric;
                                    break;
                                case ZenriMex.eBuffOptionID.Stone:
                                    debuffType = ZenriMex.eDebuffType.Stone;
                                    break;
                                case ZenriMex.eBuffOptionID.Confusion:
                                    debuffType = ZenriMex.eDebuffType.Confusion;
                                    break;
                                case ZenriMex.eBuffOptionID.Stun:
                                    debuffType = ZenriMex.eDebuffType.Stun;
                                    break;
                                case ZenriMex.eBuffOptionID.Paralysis:
                                    debuffType = ZenriMex.eDebuffType.Paralysis;
                                    break;
                                case ZenriMex.eBuffOptionID.Sleep:
                                    debuffType = ZenriMex.eDebuffType.Sleep;
                                    break;
                                case ZenriMex.eBuffOptionID.Attract:
                                    debuffType = ZenriMex.eDebuffType.Attract;
                                    break;
                                case ZenriMex.eBuffOptionID.UnMovevle:
                                    debuffType = ZenriMex.eDebuffType.UnMovevle;
                                    break;
                            }
                        }
                        break;
                    // Flat and percentage stat reductions map to the same category, chosen by
                    // which stat the option ID names.
                    case ZenriMex.eBuffType.StatMinus:
                    case ZenriMex.eBuffType.StatMinusPer:
                        {
                            switch ((ZenriMex.eBuffOptionID)info.TypeID)
                            {
                                case ZenriMex.eBuffOptionID.ATK:
                                    debuffType = ZenriMex.eDebuffType.ATK;
                                    break;
                                case ZenriMex.eBuffOptionID.HP:
                                    debuffType = ZenriMex.eDebuffType.HP;
                                    break;
                                case ZenriMex.eBuffOptionID.AttackSpeed:
                                    debuffType = ZenriMex.eDebuffType.ATKSpeed;
                                    break;
                                case ZenriMex.eBuffOptionID.DEF:
                                    debuffType = ZenriMex.eDebuffType.DEF;
                                    break;
                                case ZenriMex.eBuffOptionID.MoveSpeed:
                                    debuffType = ZenriMex.eDebuffType.Speed;
                                    break;
                            }
                        }
                        break;
                }
            }
            return debuffType;
        }
        /// <summary>
        /// Adds the stat effect of skill BuffID to stat in place, and an ID of 0 means no skill.
        /// Buff types not listed, and those listed with empty cases, leave stat unchanged.
        /// </summary>
        public static void CaclStatByPassive(int BuffID, ref ZenriMex.UserStatInfo stat)
	    {
            if (BuffID == 0)
                return;

            // Goes through GetBFSkillInfo so the skill table is loaded on first use.
            SummonsBFSKillInfo info = GetBFSkillInfo(BuffID);

		    ZenriMex.eBuffType BuffType = (ZenriMex.eBuffType)info.Type;

		    switch(BuffType)
		    {
                // Percentages are in ten-thousandths of the current stat and are rounded up. ATK
                // 2000 with OptionVlu1 1500 adds ceiling(300.0) = 300, while ATK 1234 with
                // OptionVlu1 100 adds ceiling(12.34) = 13.
                case ZenriMex.eBuffType.StatPlusPer:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            case ZenriMex.eBuffOptionID.ATK:
                                {
                                    stat.m_ATK.r += (int)System.Math.Ceiling((int)(HerculesBase)stat.m_ATK * info.OptionVlu1 / 10000.0f);
                                }
                                break;
                            case ZenriMex.eBuffOptionID.HP:
                                {
                                    stat.m_HP.r += (int)System.Math.Ceiling((int)(HerculesBase)stat.m_HP * info.OptionVlu1 / 10000.0f);
                                }
                                break;
                            case ZenriMex.eBuffOptionID.DEF:
                                {
                                    stat.m_DEF.r += (int)System.Math.Ceiling((int)(HerculesBase)stat.m_DEF * info.OptionVlu1 / 10000.0f);
                                }
                                break;
                            case ZenriMex.eBuffOptionID.Cri:
                                {
                                    stat.m_Cri.r += (short)System.Math.Ceiling((int)(HerculesBase)stat.m_Cri * info.OptionVlu1 / 10000.0f);
                                }
                                break;
                            case ZenriMex.eBuffOptionID.MoveSpeed:
                                {
                                    stat.m_MoveSpeed.r += (short)System.Math.Ceiling((int)(HerculesBase)stat.m_MoveSpeed * info.OptionVlu1 / 10000.0f);
                                }
                                break;
                            // Attack speed adds the value directly, unlike the other stats in this
                            // percentage group.
                            case ZenriMex.eBuffOptionID.AttackSpeed:
                                {
                                    stat.m_AtkSpeed.r += (short)info.OptionVlu1;
                                }
                                break;
                        }
                    }
                    break;
                // Flat bonuses add OptionVlu1 truncated to a short, with no scaling.
                case ZenriMex.eBuffType.StatPlus:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            case ZenriMex.eBuffOptionID.ATK:
                                {
                                    stat.m_ATK.r += (short)info.OptionVlu1;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.HP:
                                {
                                    stat.m_HP.r += (short)info.OptionVlu1;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.DEF:
                                {
                                    stat.m_DEF.r += (short)info.OptionVlu1;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.Cri:
                                {
                                    stat.m_Cri.r += (short)info.OptionVlu1;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.AttackSpeed:
                                {
                                    stat.m_AtkSpeed.r += (short)info.OptionVlu1;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.MoveSpeed:
                                {
                                    stat.m_MoveSpeed.r += (short)info.OptionVlu1;
                                }
                                break;
                        }
                    }
                    break;
                // These cases read OptionVlu2. Division order matters: OptionVlu2 * 2 / 16 is
                // integer division that truncates before the float step. So OptionVlu2 100 adds
                // 100/16/5 = 1.25 to AddDPS, but only 12/5 = 2.4 to DEFPoint.
                case ZenriMex.eBuffType.BuffPlus:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            case ZenriMex.eBuffOptionID.AllBuff:
                                {
                                    stat.m_AddDPS += info.OptionVlu2 / 16.0f / 5.0f;
                                    stat.m_DEFPoint += info.OptionVlu2 * 2 / 16 / 5.0f;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.ATK:
                                {
                                    stat.m_AddDPS += info.OptionVlu2 / 16.0f / 7.0f;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.Cri:
                                {
                                    stat.m_AddDPS += info.OptionVlu2 / 16.0f / 5.0f * 0.3f;
                                }
                                break;
                            // Here too the integer division comes first: OptionVlu2 100 gives
                            // 100/16 = 6, then 6/7 is about 0.857.
                            case ZenriMex.eBuffOptionID.HP:
                                {
                                    stat.m_DEFPoint += info.OptionVlu2 / 16 / 7.0f;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.DEF:
                                {
                                    stat.m_DEFPoint += info.OptionVlu2 / 16 / 7.0f;
                                }
                                break;
                        }
                    }
                    break;
                // Every step here is in float. OptionVlu2 1000 with AllBuff adds 1000/10/16/5/2 =
                // 0.625 to AddDPS and twice that, 1.25, to DEFPoint.
                case ZenriMex.eBuffType.BuffPlusPer:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            case ZenriMex.eBuffOptionID.AllBuff:
                                {
                                    stat.m_AddDPS += info.OptionVlu2 / 10.0f / 16.0f / 5.0f / 2.0f;
                                    stat.m_DEFPoint += info.OptionVlu2 * 2.0f / 10.0f / 16.0f / 5.0f / 2.0f;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.ATK:
                                {
                                    stat.m_AddDPS += info.OptionVlu2 / 10.0f / 16.0f / 5.0f / 4.0f;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.Cri:
                                {
                                    stat.m_AddDPS += info.OptionVlu2 / 10.0f / 16.0f / 5.0f * 0.3f;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.HP:
                                {
                                    stat.m_DEFPoint += info.OptionVlu2 * 2.0f / 10.0f / 16.0f / 5.0f / 4.0f;
                                }
                                break;
                            case ZenriMex.eBuffOptionID.DEF:
                                {
                                    stat.m_DEFPoint += info.OptionVlu2 * 2.0f / 10.0f / 16.0f / 5.0f / 4.0f;
                                }
                                break;
                        }
                    }
                    break;
                // OptionVlu1 1600 adds 1600/100/16 = 1 to AddDPS.
                case ZenriMex.eBuffType.IgnoreDEF:
                    {
                        stat.m_AddDPS += info.OptionVlu1 / 100.0f / 16.0f;
                    }
                    break;
                case ZenriMex.eBuffType.MoreDmgBoss:
                    {
                        // OptionVlu1 640 adds 640/16/4 = 10 to AddDPS.
                        stat.m_AddDPS += info.OptionVlu1 / 16.0f / 4.0f;
                    }
                    break;
                case ZenriMex.eBuffType.MoreDmgBossPer:
                    {
                        stat.m_AddDPS += info.OptionVlu1 / 100.0f / 16.0f / 4.0f;
                    }
                    break;
                // Critical damage bonuses accumulate the raw value without scaling.
                case ZenriMex.eBuffType.MoreDmgCri:
                    {                        
                        stat.m_AddCriDMG += info.OptionVlu1;
                    }
                    break;
                case ZenriMex.eBuffType.MoreDmgCirPer:
                    {
                        stat.m_AddCriDMGPer += info.OptionVlu1;
                    }
                    break;
                case ZenriMex.eBuffType.BloodSuckingBUff:
                    {
                        stat.m_BloodSucking += info.OptionVlu1;
                    }
                    break;
                case ZenriMex.eBuffType.ElementDmgDec:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            // AllElement counts five times a single element. OptionVlu1 600 adds
                            // 500 here, against 100 in the default branch.
                            case ZenriMex.eBuffOptionID.AllElement:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 * 5.0f / 6.0f;
                                }
                                break;
                            default:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 6.0f;
                                }
                                break;
                        }
                    }
                    break;
                case ZenriMex.eBuffType.ElementDmgDecPer:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            case ZenriMex.eBuffOptionID.AllElement:
                                {
                                    // OptionVlu1 1000 gives 60000 / (10000 - 5000) = 12.
                                    stat.m_DEFPoint += (60000.0f) / (10000.0f - (info.OptionVlu1 * 5.0f));
                                }
                                break;
                            default:
                                {
                                    // OptionVlu1 1000 gives 1000*1000*10 / (10000*1000/2) =
                                    // 10,000,000 / 5,000,000 = 2.
                                    stat.m_DEFPoint += (info.OptionVlu1 * info.OptionVlu1 * 10.0f) / (10000.0f * info.OptionVlu1 / 2.0f);
                                }
                                break;
                        }
                    }
                    break;
                case ZenriMex.eBuffType.DmgDec:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            // AllEnemy counts three times a single enemy kind. OptionVlu1 200 adds
                            // 10 here, against about 3.33 in the default branch.
                            case ZenriMex.eBuffOptionID.AllEnemy:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 20.0f;
                                }
                                break;
                            default:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 20.0f/3.0f;
                                }
                                break;
                        }
                    }
                    break;
                case ZenriMex.eBuffType.DmgDecPer:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            // OptionVlu1 500 adds 10 for AllEnemy, against about 3.33 for any
                            // other option.
                            case ZenriMex.eBuffOptionID.AllEnemy:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 50.0f;
                                }
                                break;
                            default:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 50.0f / 3;
                                }
                                break;
                        }
                    }
                    break;
                case ZenriMex.eBuffType.MesmerizeDurationDec:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            // OptionVlu1 1000 adds 1 for AllMes, against 1/16 = 0.0625 for a
                            // single status in the default branch.
                            case ZenriMex.eBuffOptionID.AllMes:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 1000.0f;
                                }
                                break;
                            default:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 1000.0f / 16.0f;
                                }
                                break;
                        }
                    }
                    break;
                case ZenriMex.eBuffType.MesmerizeDurationAdd:
                    {
                        switch ((ZenriMex.eBuffOptionID)info.TypeID)
                        {
                            // The same thousandths scale applies, but a single status divides by
                            // 8: OptionVlu1 1000 adds 0.125.
                            case ZenriMex.eBuffOptionID.AllMes:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 1000.0f;
                                }
                                break;
                            default:
                                {
                                    stat.m_DEFPoint += info.OptionVlu1 / 1000.0f / 8.0f;
                                }
                                break;
                        }
                    }
                    break;
                // Resurrection accumulates the raw value without scaling.
                case ZenriMex.eBuffType.Resurrection:
                    {
                        stat.m_Resurrection += info.OptionVlu1;
                    }
                    break;
                // These buff types are recognized but leave stat unchanged.
                case ZenriMex.eBuffType.BuffDuration:
                    break;
                case ZenriMex.eBuffType.DebuffPlus:
                    break;
                case ZenriMex.eBuffType.DebuffPlusPer:
                    break;
                case ZenriMex.eBuffType.DebuffDuration:
                    break;
                case ZenriMex.eBuffType.DebuffDurationDec:
                    break;
            }
	    }

	}
}
