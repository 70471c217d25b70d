/*
 * Decodes values from a BinaryReader, which reads multi-byte numbers in little-endian order, by
 * two routes. The private static readers each carry a PacketAttr naming the type they yield, and
 * each reads one value of a type the caller already knows, with no tag byte. ReadObject instead
 * reads a one-byte type tag and then that tag's payload, and it calls itself for tag 23 so that
 * object arrays can nest. Length prefixes differ by route: the typed array and string readers take
 * an unsigned 16-bit count checked against a 1500-byte cap, while the struct lists and
 * ReadObject's arrays take a one-byte count. Every reader takes bytes in sequence from the shared
 * reader, so each must run exactly where the sender wrote that field.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using UnityEngine;

namespace ZenriMex
{
    /// <summary>
    /// Holds only static readers and an empty constructor, so an instance carries no state; every
    /// method works solely on the BinaryReader passed in.
    /// </summary>
    public class ReadPacket
    {
        public ReadPacket()
        {
        }

                [PacketAttr(typeof(byte))]
                private static object ReadByte(BinaryReader br)
                {
                    // The result is boxed into object, as in every reader here, so callers cast it
                    // back to the type named in PacketAttr; BinaryReader throws
                    // EndOfStreamException when too few bytes remain for any fixed-width read.
                    return br.ReadByte();
                }

                [PacketAttr(typeof(bool))]
                private static object ReadBool(BinaryReader br)
                {
                    // ReadBoolean consumes one byte and yields true for any nonzero value, so a
                    // byte of 2 reads as true.
                    return br.ReadBoolean();
                }

                [PacketAttr(typeof(short))]
                private static object ReadShort(BinaryReader br)
                {
                    // Two bytes, little-endian and signed: the bytes FE FF give -2.
                    return br.ReadInt16();
                }

                [PacketAttr(typeof(ushort))]
                private static object Readushort(BinaryReader br)
                {
                    // Reads the same two bytes as ReadShort but unsigned, so FE FF gives 65534
                    // instead of -2.
                    return br.ReadUInt16();
                }

                [PacketAttr(typeof(int))]
                private static object ReadInt(BinaryReader br)
                {
                    // Four bytes, little-endian: 01 00 00 00 gives 1.
                    return br.ReadInt32();
                }

                [PacketAttr(typeof(uint))]
                private static object Readuint(BinaryReader br)
                {
                    // Unsigned 32-bit read, so values above int.MaxValue come through intact,
                    // which ReadInt could not represent.
                    return br.ReadUInt32();
                }

                [PacketAttr(typeof(long))]
                private static object ReadInt64(BinaryReader br)
                {
                    // Eight bytes, little-endian, signed.
                    return br.ReadInt64();
                }

                [PacketAttr(typeof(ulong))]
                private static object ReadUInt64(BinaryReader br)
                {
                    // Unsigned counterpart of ReadInt64: the same eight bytes, read without a
                    // sign.
                    return br.ReadUInt64();
                }

                [PacketAttr(typeof(float))]
                private static object ReadFloat(BinaryReader br)
                {
                    // Four-byte IEEE 754 single, stored little-endian.
                    return br.ReadSingle();
                }

                [PacketAttr(typeof(double))]
                private static object ReadDouble(BinaryReader br)
                {
                    // Eight-byte IEEE 754 double, stored little-endian.
                    return br.ReadDouble();
                }


                [PacketAttr(typeof(byte[]))]
                private static object Readbytearray(BinaryReader br)
                {
                    // The unsigned count is widened to int, and even 65535 times the element size
                    // fits in an int, so the cap test below cannot overflow.
                    int size = br.ReadUInt16();

                    // The prefix is an unsigned 16-bit count, from 0 to 65535. A payload over 1500
                    // bytes gives an empty array, and its bytes are skipped. For example,
                    // 1500 is kept, but 1501 becomes 0.
                    if (size * sizeof(byte) > 1500)
                    {
                        // Reading and discarding the oversized payload leaves the reader
                        // positioned at the field that follows.
                        br.ReadBytes(size);
                        size = 0;
                    }

                    // The zero-length array is the result when size is 0 or was dropped, so
                    // callers get an empty array, never null.
                    byte[] val = new byte[size];

                    // When size is positive, ReadBytes replaces the placeholder array; at the end
                    // of the stream it returns fewer bytes than requested instead of throwing.
                    if (size > 0)
                        val = br.ReadBytes(size);

                    return val;
                }

                [PacketAttr(typeof(short[]))]
                private static object Readshortarray(BinaryReader br)
                {
                    // Elements are two bytes each, so the 1500-byte cap allows up to 750 of them:
                    // a count of 750 is read in full, while 751 needs 1502 bytes and gives an
                    // empty array.
                    int size = br.ReadUInt16();

                    if (size * sizeof(short) > 1500)
                        size = 0;

                    short[] sequs = new short[size];

                    // Elements are read one after another as signed 16-bit values, so a kept array
                    // spans count times 2 bytes.
                    for (int i = 0; i < size; ++i)
                        sequs[i] = br.ReadInt16();

                    return sequs;
                }

                [PacketAttr(typeof(ushort[]))]
                private static object Readushortarray(BinaryReader br)
                {
                    // ushort is also two bytes, so the same 750-element limit as Readshortarray
                    // applies; elements are read unsigned.
                    int size = br.ReadUInt16();

                    if (size * sizeof(short) > 1500)
                        size = 0;

                    ushort[] sequs = new ushort[size];

                    for (int i = 0; i < size; ++i)
                        sequs[i] = br.ReadUInt16();

                    return sequs;
                }

                [PacketAttr(typeof(int[]))]
                private static object Readintarray(BinaryReader br)
                {
                    // At four bytes per element the cap keeps up to 375 elements; a count of 376
                    // needs 1504 bytes and gives an empty array.
                    int size = br.ReadUInt16();

                    if (size * sizeof(int) > 1500)
                        size = 0;

                    int[] sequs = new int[size];

                    for (int i = 0; i < size; ++i)
                        sequs[i] = br.ReadInt32();

                    return sequs;
                }

                [PacketAttr(typeof(uint[]))]
                private static object Readuintarray(BinaryReader br)
                {
                    // sizeof(int) equals sizeof(uint), so the 375-element limit matches
                    // Readintarray; only the sign of each element differs.
                    int size = br.ReadUInt16();

                    if (size * sizeof(int) > 1500)
                        size = 0;

                    uint[] sequs = new uint[size];

                    for (int i = 0; i < size; ++i)
                        sequs[i] = br.ReadUInt32();

                    return sequs;
                }

                [PacketAttr(typeof(long[]))]
                private static object ReaduInt64array(BinaryReader br)
                {
                    // Eight bytes per element: 187 elements (1496 bytes) pass, while 188 elements
                    // (1504 bytes) give an empty array. Each element is read as a signed 64-bit
                    // value.
                    int size = br.ReadUInt16();

                    if (size * sizeof(long) > 1500)
                        size = 0;

                    long[] sequs = new long[size];

                    for (int i = 0; i < size; ++i)
                        sequs[i] = br.ReadInt64();

                    return sequs;
                }

                [PacketAttr(typeof(ulong[]))]
                private static object ReaduUInt64array(BinaryReader br)
                {
                    // Same 187-element limit as ReaduInt64array, with each element read as an
                    // unsigned 64-bit value.
                    int size = br.ReadUInt16();

                    if (size * sizeof(ulong) > 1500)
                        size = 0;

                    ulong[] sequs = new ulong[size];

                    for (int i = 0; i < size; ++i)
                        sequs[i] = br.ReadUInt64();

                    return sequs;
                }


                [PacketAttr(typeof(string))]
                private static object Readustring(BinaryReader br)
                {
                    // The length counts UTF-8 bytes, not characters: a prefix of 6 followed by six
                    // bytes holding two three-byte characters decodes to a two-character string.
                    int size = br.ReadUInt16();

                    // This accepts 1 to 1499 bytes. The array readers accept a payload of exactly
                    // 1500 bytes, so the two bounds differ by one. When the length is out of
                    // range, its bytes are skipped, and the result is string.Empty,
                    // never null.
                    if (size != 0 && size < 1500)
                    {
                        byte[] temp = br.ReadBytes(size);
                        // Encoding.UTF8 replaces invalid byte sequences with a replacement
                        // character and does not throw, so any bytes in range yield some string.
                        return Encoding.UTF8.GetString(temp);
                    }
                    else
                    {
                        // For a length of 0 this reads nothing; for 1500 or more it moves the
                        // reader past the unused bytes.
                        br.ReadBytes(size);
                        return string.Empty;
                    }
                }

                [PacketAttr(typeof(Vector2))]
                private static object ReadVectro2(BinaryReader br)
                {
                    // C# evaluates arguments from left to right, so the first float read becomes x
                    // and the second becomes y; eight bytes in all.
                    return new Vector2(br.ReadSingle(), br.ReadSingle());
                }

                [PacketAttr(typeof(Vector3))]
                private static object ReadVector3(BinaryReader br)
                {
                    // Twelve bytes, read in x, y, z order.
                    return new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                }

                [PacketAttr(typeof(Quaternion))]
                private static object ReadQuaternion(BinaryReader br)
                {
                    // Four floats in x, y, z, w order, matching the Quaternion constructor; values
                    // are kept as sent, with no normalization.
                    return new Quaternion(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                }

                [PacketAttr(typeof(Color32))]
                private static object ReadColor32(BinaryReader br)
                {
                    // Four single bytes in r, g, b, a order, each from 0 to 255.
                    return new Color32(br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte());
                }

                [PacketAttr(typeof(Color))]
                private static object ReadColor(BinaryReader br)
                {
                    // Four floats in r, g, b, a order, sixteen bytes in all; the constructor does
                    // not clamp them to 0 to 1.
                    return new Color(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                }

                [PacketAttr(typeof(DateTime))]
                private static object ReadDateTime(BinaryReader br)
                {
                    // The 64-bit value is taken as a count of 100-nanosecond ticks from the start
                    // of DateTime's range, with Kind left Unspecified; a negative count or one
                    // above DateTime.MaxValue.Ticks makes the constructor throw.
                    return new DateTime(br.ReadInt64());
                }

                /// <summary>
                /// A class, not a marshalled struct: its fields in declaration order, the guarded
                /// ones as their plain values and the arrays at their fixed lengths, uncounted.
                /// </summary>
                [PacketAttr(typeof(UserStatInfo))]
                private static object ReadUserStatInfo(BinaryReader br)
                {
                    // The fields are filled in wire order, so moving, adding or removing any read
                    // below shifts every field after it.
                    UserStatInfo info = new UserStatInfo();
                    info.m_KindID = br.ReadByte();
                    info.m_Level = br.ReadInt16();
                    // The nickname goes through Readustring, so it has a 16-bit byte length and
                    // comes back as string.Empty, not null, when that length is out of range.
                    info.m_NickName = (string)Readustring(br);
                    info.m_ATK = br.ReadInt32();
                    info.m_DEF = br.ReadInt32();
                    info.m_HP = br.ReadInt32();
                    info.m_LUC = br.ReadInt32();
                    // m_Cri is read as two bytes and m_CRI as four; they are separate fields with
                    // different widths.
                    info.m_Cri = br.ReadInt16();
                    info.m_CRI = br.ReadInt32();
                    info.m_AtkSpeed = br.ReadInt16();
                    info.m_MoveSpeed = br.ReadInt16();
                    // The four Per values and the point values that follow are 32-bit floats,
                    // unlike the integer stats before them.
                    info.m_ATKPer = br.ReadSingle();
                    info.m_DEFPer = br.ReadSingle();
                    info.m_HPPer = br.ReadSingle();
                    info.m_CRIPer = br.ReadSingle();
                    info.m_AddCriDMG = br.ReadInt32();
                    info.m_AddCriDMGPer = br.ReadInt32();
                    info.m_BloodSucking = br.ReadInt32();
                    info.m_Resurrection = br.ReadInt32();
                    info.m_DPSPoint = br.ReadSingle();
                    info.m_DEFPoint = br.ReadSingle();
                    info.m_AddDPS = br.ReadSingle();
                    info.m_BattlePower = br.ReadSingle();
                    // These loop counts come from the lengths of the arrays already on the new
                    // instance, not from the stream, so UserStatInfo must allocate m_EquipItem,
                    // m_SummonsID and m_SummonsSkillLv itself, and resizing them changes how many
                    // bytes are consumed.
                    for (int i = 0; i < info.m_EquipItem.Length; ++i)
                        info.m_EquipItem[i] = br.ReadInt32();
                    for (int i = 0; i < info.m_SummonsID.Length; ++i)
                        info.m_SummonsID[i] = br.ReadInt32();
                    for (int i = 0; i < info.m_SummonsSkillLv.Length; ++i)
                        info.m_SummonsSkillLv[i] = br.ReadByte();
                    return info;
                }

        /////////////////////// STRUCT ARRAY START

                [PacketAttr(typeof(CharacterInfo[]))]
                private static object ReadCharacterInfoList(BinaryReader br)
                {
                    // A one-byte count limits the list to 255 elements, and a count of 0 gives an
                    // empty array. Each element is decoded by Packet.BufToStruct from the same
                    // reader and cast to CharacterInfo, so the stream must hold count records back
                    // to back.
                    byte count = br.ReadByte();
                    var list = new CharacterInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (CharacterInfo)Packet.BufToStruct (br, typeof(CharacterInfo));
                    return list;
                }

                [PacketAttr(typeof(ItemInfo[]))]
                private static object ReadItemInfoList(BinaryReader br)
                {
                    // Same layout as the CharacterInfo list: one count byte, then that many
                    // ItemInfo records read through Packet.BufToStruct.
                    byte count = br.ReadByte();
                    var list = new ItemInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (ItemInfo)Packet.BufToStruct (br, typeof(ItemInfo));
                    return list;
                }
        
                [PacketAttr(typeof(SummonsInfo[]))]
                private static object ReadSummonsInfoList(BinaryReader br)
                {
                    // One count byte, then that many SummonsInfo records, each decoded in turn
                    // from the shared reader.
                    byte count = br.ReadByte();
                    var list = new SummonsInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (SummonsInfo)Packet.BufToStruct (br, typeof(SummonsInfo));
                    return list;
                }

                [PacketAttr(typeof(TownInfo[]))]
                private static object ReadITownInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new TownInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (TownInfo)Packet.BufToStruct (br, typeof(TownInfo));
                    return list;
                }

                [PacketAttr(typeof(eRewardType[]))]
                private static object ReadRewardTypeArray(BinaryReader br)
                {
                    // Unlike the lists around it, each element here is a single byte cast directly
                    // to eRewardType. Any value from 0 to 255 is accepted, defined member or not:
                    // a count of 3 followed by 1, 2, 5 gives three elements.
                    byte count = br.ReadByte();
                    var list = new eRewardType[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (eRewardType)br.ReadByte();
                    return list;
                }

                [PacketAttr(typeof(DeckInfo[]))]
                private static object ReadIDeckInfoList(BinaryReader br)
                {
                    // Same count-then-records pattern; the count byte is read before any DeckInfo,
                    // so a count of 0 consumes just that one byte.
                    byte count = br.ReadByte();
                    var list = new DeckInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (DeckInfo)Packet.BufToStruct (br, typeof(DeckInfo));
                    return list;
                }

                [PacketAttr(typeof(BaseFriendInfo[]))]
                private static object ReadBaseFriendInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new BaseFriendInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (BaseFriendInfo)Packet.BufToStruct (br, typeof(BaseFriendInfo));
                    return list;
                }

                [PacketAttr(typeof(RecommendFriendInfo[]))]
                private static object ReadRecommendFriendInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new RecommendFriendInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (RecommendFriendInfo)Packet.BufToStruct (br, typeof(RecommendFriendInfo));
                    return list;
                }

                [PacketAttr(typeof(QuestInfo[]))]
                private static object ReadQuestInfoList(BinaryReader br)
                {
                    // At most 255 QuestInfo records, each cast from the object that BufToStruct
                    // returns.
                    byte count = br.ReadByte();
                    var list = new QuestInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (QuestInfo)Packet.BufToStruct (br, typeof(QuestInfo));
                    return list;
                }

                [PacketAttr(typeof(MissionInfo[]))]
                private static object ReadMissionInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new MissionInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (MissionInfo)Packet.BufToStruct (br, typeof(MissionInfo));
                    return list;
                }

                [PacketAttr(typeof(ClearedActInfo[]))]
                private static object ReadClearedActInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new ClearedActInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (ClearedActInfo)Packet.BufToStruct (br, typeof(ClearedActInfo));
                    return list;
                }

                [PacketAttr(typeof(MailInfo[]))]
                private static object ReadMailInfoList(BinaryReader br)
                {
                    // The count byte is followed by count MailInfo records, and the reader ends up
                    // just past the last of them.
                    byte count = br.ReadByte();
                    var list = new MailInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (MailInfo)Packet.BufToStruct (br, typeof(MailInfo));
                    return list;
                }

                [PacketAttr(typeof(EvaluateInfo[]))]
                private static object ReadEvaluateInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new EvaluateInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (EvaluateInfo)Packet.BufToStruct (br, typeof(EvaluateInfo));
                    return list;
                }

                [PacketAttr(typeof(LimitedShopGood[]))]
                private static object ReadLimitedShopGoodList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new LimitedShopGood[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (LimitedShopGood)Packet.BufToStruct (br, typeof(LimitedShopGood));
                    return list;
                }

                [PacketAttr(typeof(StackInfo[]))]
                private static object ReadStackInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new StackInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (StackInfo)Packet.BufToStruct (br, typeof(StackInfo));
                    return list;
                }

                [PacketAttr(typeof(EventInfo[]))]
                private static object ReadEventInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new EventInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (EventInfo)Packet.BufToStruct (br, typeof(EventInfo));
                    return list;
                }

                [PacketAttr(typeof(NoticeInfo[]))]
                private static object ReadNoticeInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new NoticeInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (NoticeInfo)Packet.BufToStruct (br, typeof(NoticeInfo));
                    return list;
                }

                [PacketAttr(typeof(PVERankingInfo[]))]
                private static object ReadPVERankingInfoList(BinaryReader br)
                {
                    // Same one-byte count and record-by-record decode, here for PVERankingInfo.
                    byte count = br.ReadByte();
                    var list = new PVERankingInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (PVERankingInfo)Packet.BufToStruct (br, typeof(PVERankingInfo));
                    return list;
                }

                [PacketAttr(typeof(PVPRankingInfo[]))]
                private static object ReadPVPRankingInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new PVPRankingInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (PVPRankingInfo)Packet.BufToStruct (br, typeof(PVPRankingInfo));
                    return list;
                }

                [PacketAttr(typeof(PVPBaseUserInfo[]))]
                private static object ReadPVPBaseUserInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new PVPBaseUserInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (PVPBaseUserInfo)Packet.BufToStruct (br, typeof(PVPBaseUserInfo));
                    return list;
                }

                [PacketAttr(typeof(PVPSummonsInfo[]))]
                private static object ReadPVPTargetSummonsInfoList(BinaryReader br)
                {
                    // Builds a PVPSummonsInfo array from a count byte followed by that many
                    // records.
                    byte count = br.ReadByte();
                    var list = new PVPSummonsInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (PVPSummonsInfo)Packet.BufToStruct (br, typeof(PVPSummonsInfo));
                    return list;
                }

                [PacketAttr(typeof(ItemEquipInfo[]))]
                private static object ReadEquipItemInfoList(BinaryReader br)
                {
                    // The elements are ItemEquipInfo records read through Packet.BufToStruct, one
                    // per count.
                    byte count = br.ReadByte();
                    var list = new ItemEquipInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (ItemEquipInfo)Packet.BufToStruct (br, typeof(ItemEquipInfo));
                    return list;
                }

                [PacketAttr(typeof(PVPItemInfo[]))]
                private static object ReadPVPItemInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new PVPItemInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (PVPItemInfo)Packet.BufToStruct (br, typeof(PVPItemInfo));
                    return list;
                }

                [PacketAttr(typeof(PackageShopGood[]))]
                private static object ReadPackageShopGoodList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new PackageShopGood[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (PackageShopGood)Packet.BufToStruct (br, typeof(PackageShopGood));
                    return list;
                }

                [PacketAttr(typeof(ItemEquipInfoForOtherUser[]))]
                private static object ReadItemEquipInfoForOtherUserList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new ItemEquipInfoForOtherUser[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (ItemEquipInfoForOtherUser)Packet.BufToStruct (br, typeof(ItemEquipInfoForOtherUser));
                    return list;
                }

                [PacketAttr(typeof(MultiDGRewardSaveInfo[]))]
                private static object ReadMultiDGRewardSaveInfoList(BinaryReader br)
                {
                    // One count byte, then MultiDGRewardSaveInfo records in sequence.
                    byte count = br.ReadByte();
                    var list = new MultiDGRewardSaveInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (MultiDGRewardSaveInfo)Packet.BufToStruct (br, typeof(MultiDGRewardSaveInfo));
                    return list;
                }

                [PacketAttr(typeof(DailyPayInfo[]))]
                private static object DailyPayInfoList(BinaryReader br)
                {
                    // Built the same way as the Read-prefixed lists: a count byte, then that many
                    // DailyPayInfo records.
                    byte count = br.ReadByte();
                    var list = new DailyPayInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (DailyPayInfo)Packet.BufToStruct (br, typeof(DailyPayInfo));
                    return list;
                }
        
                [PacketAttr(typeof(GemstoneInfo[]))]
                private static object GemstoneInfoList(BinaryReader br)
                {
                    // A count byte, then GemstoneInfo records, each decoded in turn.
                    byte count = br.ReadByte();
                    var list = new GemstoneInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (GemstoneInfo)Packet.BufToStruct (br, typeof(GemstoneInfo));
                    return list;
                }

                [PacketAttr(typeof(GemstoneEquipInfo[]))]
                private static object GemstoneEquipInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new GemstoneEquipInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (GemstoneEquipInfo)Packet.BufToStruct (br, typeof(GemstoneEquipInfo));
                    return list;
                }

                [PacketAttr(typeof(EquipedGemstoneInfo[]))]
                private static object EquipedGemstoneInfoList(BinaryReader br)
                {
                    byte count = br.ReadByte();
                    var list = new EquipedGemstoneInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (EquipedGemstoneInfo)Packet.BufToStruct (br, typeof(EquipedGemstoneInfo));
                    return list;
                }

                [PacketAttr(typeof(PVPGemstoneInfo[]))]
                private static object PVPGemstoneInfoList(BinaryReader br)
                {
                    // The last of the struct lists: a count byte, then up to 255 PVPGemstoneInfo
                    // records.
                    byte count = br.ReadByte();
                    var list = new PVPGemstoneInfo[count];
                    for (int i = 0; i < count; ++i)
                        list [i] = (PVPGemstoneInfo)Packet.BufToStruct (br, typeof(PVPGemstoneInfo));
                    return list;
                }
                /////////////////////// STRUCT ARRAY END

                [PacketAttr(typeof(object[]))]
                private static object ReadObjectArray(BinaryReader br)
                {
                    // The value comes from a single ReadObject call, so the stream must begin with
                    // a type tag; only tag 23 actually yields an object[], and any other tag
                    // yields whatever that tag decodes to, or null.
                    return ReadObject(br);
                }

        /// <summary>
        /// Reads one tag byte and switches on it; each case consumes exactly its own payload and
        /// leaves the reader at the next value. A tag with no case, such as 0 or 26, leaves o null
        /// after consuming only the tag byte.
        /// </summary>
        public static object ReadObject(BinaryReader reader)
        {
            object o = null;

            switch (reader.ReadByte())
            {
                case 1: // bool
                    o = reader.ReadBoolean();
                    break;
                case 2: // byte
                    o = reader.ReadByte();
                    break;
                case 3: // ushort
                    o = reader.ReadUInt16();
                    break;
                case 4: // int
                    o = reader.ReadInt32();
                    break;
                case 5: //uint
                    o = reader.ReadUInt32();
                    break;
                case 6: // float
                    o = reader.ReadSingle();
                    break;
                // This case follows the same rule as Readustring. Only lengths from 1 to 1499
                // bytes are decoded. For other lengths, the bytes are skipped.
                case 7: // string (ProtoString)
                {
                    int len = reader.ReadUInt16();
                    // Any length from 0 to 65535 is consumed, so the reader always ends up past
                    // the string's bytes.
                    if (len != 0 && len < 1500)
                    {
                        byte[] temp = reader.ReadBytes(len);
                        o = Encoding.UTF8.GetString(temp);
                    }
                    else
                    {
                        reader.ReadBytes(len);
                        o = string.Empty;
                    }
                }
                break;
                case 8: // Unity.Vector2
                    // C# evaluates arguments from left to right, so the components are read in
                    // constructor order, here x then y.
                    o = new Vector2(reader.ReadSingle(), reader.ReadSingle());
                    break;
                case 9: // Unity.Vector3
                    o = new Vector3(reader.ReadSingle(), reader.ReadSingle(),
                        reader.ReadSingle());
                    break;
                case 10: // Unity.Vector4
                    // Tag 10 yields a Vector4 from four floats in x, y, z, w order, a type that
                    // has no typed reader in this class.
                    o = new Vector4(reader.ReadSingle(), reader.ReadSingle(),
                        reader.ReadSingle(), reader.ReadSingle());
                    break;
                case 11: // Unity.Quaternion
                    o = new Quaternion(reader.ReadSingle(), reader.ReadSingle(),
                        reader.ReadSingle(), reader.ReadSingle());
                    break;
                case 12: // Unity.Color32
                    o = new Color32(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
                    break;
                case 13: // Unity.Color
                    o = new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                    break;
                case 14: // System.DateTime
                    // Same tick encoding as ReadDateTime: eight bytes taken as 100-nanosecond
                    // ticks.
                    o = new DateTime(reader.ReadInt64());
                    break;
                case 15: // ProtoEndPoint
                {
                    // The address length comes from one byte, and the IPAddress constructor
                    // accepts only 4 bytes (IPv4) or 16 bytes (IPv6) and throws for any other
                    // count. The inner ReadByte runs before ReadBytes, so the layout is a length
                    // byte followed by the address bytes.
                    byte[] ipBytes = reader.ReadBytes(reader.ReadByte());
                    // The port follows the address as an unsigned 16-bit little-endian value,
                    // which always falls within IPEndPoint's 0 to 65535 range.
                    IPEndPoint iPEndPoint = new IPEndPoint(new IPAddress(ipBytes), reader.ReadUInt16());
                    o = iPEndPoint;
                }
                break;
                case 16: // bool[]
                {
                    // Array counts in ReadObject are a single byte, so each array holds at most
                    // 255 elements and has no 1500-byte cap; each bool takes one byte.
                    byte num = reader.ReadByte();
                    bool[] array = new bool[(int) num];
                    for (int i = 0; i < num; i++)
                    {
                        array[i] = reader.ReadBoolean();
                    }
                    o = array;
                }
                break;
                case 17: // byte[]
                {
                    // The length here is one byte, so at most 255 bytes, unlike the 16-bit prefix
                    // read by Readbytearray.
                    byte len = reader.ReadByte();
                    o = reader.ReadBytes(len);
                }
                break;
                case 18: // ushort[]
                {
                    // Up to 255 elements of two bytes each, at most 510 bytes of payload.
                    byte num = reader.ReadByte();
                    ushort[] array = new ushort[(int) num];
                    for (int i = 0; i < num; i++)
                    {
                        array[i] = reader.ReadUInt16();
                    }
                    o = array;
                }
                break;
                case 19: // int[]
                {
                    // A count byte, then four bytes per element: the bytes 2, 01 00 00 00, 02 00
                    // 00 00 give the array {1, 2}.
                    byte num = reader.ReadByte();
                    int[] array = new int[(int) num];
                    for (int i = 0; i < num; i++)
                    {
                        array[i] = reader.ReadInt32();
                    }
                    o = array;
                }
                break;
                case 20: // uint[]
                {
                    // Same layout as tag 19, with each element read unsigned.
                    byte num = reader.ReadByte();
                    uint[] array = new uint[(int) num];
                    for (int i = 0; i < num; i++)
                    {
                        array[i] = reader.ReadUInt32();
                    }
                    o = array;
                }
                break;
                case 21: // float[]
                {
                    // A count byte, then four-byte floats, at most 1020 bytes of payload.
                    byte num = reader.ReadByte();
                    float[] array = new float[(int) num];
                    for (int i = 0; i < num; i++)
                    {
                        array[i] = reader.ReadSingle();
                    }
                    o = array;
                }
                break;
                case 22: // string[]
                {
                    // The count is one byte, but each element carries its own 16-bit length, which
                    // is decoded only when it falls between 1 and 1499.
                    byte num = reader.ReadByte();
                    string[] array = new string[(int) num];
                    for (int i = 0; i < num; i++)
                    {
                        int len = reader.ReadUInt16();
                        if (len != 0 && len < 1500)
                        {
                            byte[] temp = reader.ReadBytes(len);
                            array[i] = Encoding.UTF8.GetString(temp);
                        }
                        else
                        {
                            // Elements outside that range become string.Empty, so the array never
                            // holds null entries.
                            array[i] = string.Empty;
                        }
                    }
                    o = array;
                }
                break;
                case 23: // object[]
                {
                    // Each element is a complete tagged value read by a recursive call, so arrays
                    // can nest: after the tag, the bytes 2, 4, 05 00 00 00, 23, 0 give an object[]
                    // holding the int 5 and an empty object[].
                    byte num = reader.ReadByte();
                    object[] array = new object[(int) num];
                    for (int i = 0; i < num; i++)
                    {
                        array[i] = ReadObject(reader);
                    }
                    o = array;
                }
                break;
                case 24: // short
                    // Tags 24 and 25 come after object[] in number; the tag value alone decides
                    // the type, not the order of the cases.
                    o = reader.ReadInt16();
                    break;
                case 25: // short[]
                {
                    // A count byte, then signed 16-bit elements, at most 255 of them.
                    byte num = reader.ReadByte();
                    short[] array = new short[(int) num];
                    for (int i = 0; i < num; i++)
                    {
                        array[i] = reader.ReadInt16();
                    }
                    o = array;
                }
                break;
            }

            // Value types come back boxed, so callers must cast to the type their tag implies;
            // null means the tag matched no case.
            return o;
        }
    }
}
