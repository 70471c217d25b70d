/*
 * Serializes values into a BinaryWriter for the message format, with one static encoder per
 * supported type, each tagged with PacketAttr naming the type it handles. Scalars and Unity
 * structs go as their raw fields. Primitive arrays carry a ushort element count and go empty when
 * their byte size exceeds MAX_PAYLOAD. Record lists carry a byte count capped at MAX_RECORD_CNT
 * and hand each record to Packet.StructToBuf. Strings share WriteString's ushort-length UTF-8
 * form, which the string encoder, UserStatInfo and WriteObject all use. WriteObject is the
 * self-describing path: a one-byte type tag before each value, arrays capped at 255 elements, and
 * object arrays recursing into itself.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using UnityEngine;

namespace ZenriMex
{
    /// <summary>
    /// Encodes values for a message, the mirror of ReadPacket: for each type it writes exactly the
    /// bytes that ReadPacket's reader for that type consumes. A value the reader would not take
    /// whole (a string or array over its limit, a list over 255 records) is written the way the
    /// reader reads it back: empty.
    /// </summary>
    public class WritePacket
    {
        /// <summary>
        /// Every encoder is static, so an instance carries no state.
        /// </summary>
        public WritePacket()
        {
        }

        /// <summary>
        /// Upper bound, in bytes, on a primitive array's payload and on a string's UTF-8 length;
        /// its value comes from CSDefine.
        /// </summary>
        const int MAX_PAYLOAD = CSDefine.MAX_PCK_SIZE;
        /// <summary>
        /// 255 is the largest count one byte can carry, and every byte-counted list is clipped to
        /// it before its count is written. Without the clip, casting 256 to byte would give 0, and
        /// the count would no longer match the records that follow.
        /// </summary>
        const int MAX_RECORD_CNT = byte.MaxValue;

                /// <summary>
                /// Each scalar encoder unboxes obj with an exact cast, so the boxed value must be
                /// of the attributed type: a boxed int handed to WriteByte throws
                /// InvalidCastException rather than narrowing. BinaryWriter writes multi-byte
                /// values little-endian.
                /// </summary>
                [PacketAttr(typeof(byte))]
                private static void WriteByte(BinaryWriter bw, object obj)
                {
                    bw.Write((byte)obj);
                }

                [PacketAttr(typeof(bool))]
                private static void WriteBool(BinaryWriter bw, object obj)
                {
                    // One byte, not the four of a marshalled bool.
                    bw.Write((bool)obj);
                }

                /// <summary>
                /// Two bytes, low byte first: 300 (0x012C) goes as 2C 01.
                /// </summary>
                [PacketAttr(typeof(short))]
                private static void WriteShort(BinaryWriter bw, object obj)
                {
                    bw.Write((short)obj);
                }

                [PacketAttr(typeof(ushort))]
                private static void Writeushort(BinaryWriter bw, object obj)
                {
                    bw.Write((ushort)obj);
                }

                [PacketAttr(typeof(int))]
                private static void WriteInt(BinaryWriter bw, object obj)
                {
                    bw.Write((int)obj);
                }

                [PacketAttr(typeof(uint))]
                private static void Writeuint(BinaryWriter bw, object obj)
                {
                    bw.Write((uint)obj);
                }

                [PacketAttr(typeof(long))]
                private static void WriteInt64(BinaryWriter bw, object obj)
                {
                    bw.Write((long)obj);
                }

                [PacketAttr(typeof(ulong))]
                private static void WriteUInt64(BinaryWriter bw, object obj)
                {
                    bw.Write((ulong)obj);
                }

                /// <summary>
                /// Four bytes per float; the Vector, Quaternion and Color encoders below reuse this
                /// width for each component.
                /// </summary>
                [PacketAttr(typeof(float))]
                private static void WriteFloat(BinaryWriter bw, object obj)
                {
                    bw.Write((float)obj);
                }

                [PacketAttr(typeof(double))]
                private static void WriteDouble(BinaryWriter bw, object obj)
                {
                    bw.Write((double)obj);
                }

                // Primitive arrays: a ushort count, then the elements. A payload over 1500 bytes
                // goes as an empty array.
                static int ArrayCount(Array arr, int elementSize)
                {
                    // All or nothing: an array whose bytes (Length × elementSize) exceed
                    // MAX_PAYLOAD reports 0, so the whole array is dropped, never a prefix.
                    // Example: a 10-element int[] is 40 bytes and returns 10 unless MAX_PAYLOAD is
                    // below 40. The test is strict, so an array of exactly MAX_PAYLOAD bytes still
                    // goes whole.
                    return (arr.Length * elementSize > MAX_PAYLOAD) ? 0 : arr.Length;
                }

                [PacketAttr(typeof(byte[]))]
                private static void Writebytearray(BinaryWriter bw, object obj)
                {
                    byte[] arr = (byte[])obj;
                    int size = ArrayCount(arr, sizeof(byte));
                    bw.Write((ushort)size);
                    // When size is 0 this writes nothing, leaving only the two zero count bytes.
                    bw.Write(arr, 0, size);
                }

                [PacketAttr(typeof(short[]))]
                private static void Writeshortarray(BinaryWriter bw, object obj)
                {
                    short[] arr = (short[])obj;
                    int size = ArrayCount(arr, sizeof(short));
                    // The ushort count is in elements, not bytes: a short[] of 5 writes 05 00 and
                    // then 10 bytes.
                    bw.Write((ushort)size);
                    for (int i = 0; i < size; ++i)
                        bw.Write(arr[i]);
                }

                [PacketAttr(typeof(ushort[]))]
                private static void Writeushortarray(BinaryWriter bw, object obj)
                {
                    ushort[] arr = (ushort[])obj;
                    int size = ArrayCount(arr, sizeof(ushort));
                    bw.Write((ushort)size);
                    for (int i = 0; i < size; ++i)
                        bw.Write(arr[i]);
                }

                [PacketAttr(typeof(int[]))]
                private static void Writeintarray(BinaryWriter bw, object obj)
                {
                    int[] arr = (int[])obj;
                    int size = ArrayCount(arr, sizeof(int));
                    bw.Write((ushort)size);
                    // Elements go in index order, each little-endian, and size is either the full
                    // length or 0.
                    for (int i = 0; i < size; ++i)
                        bw.Write(arr[i]);
                }

                [PacketAttr(typeof(uint[]))]
                private static void Writeuintarray(BinaryWriter bw, object obj)
                {
                    uint[] arr = (uint[])obj;
                    int size = ArrayCount(arr, sizeof(uint));
                    bw.Write((ushort)size);
                    for (int i = 0; i < size; ++i)
                        bw.Write(arr[i]);
                }

                [PacketAttr(typeof(long[]))]
                private static void WriteInt64array(BinaryWriter bw, object obj)
                {
                    long[] arr = (long[])obj;
                    int size = ArrayCount(arr, sizeof(long));
                    bw.Write((ushort)size);
                    for (int i = 0; i < size; ++i)
                        bw.Write(arr[i]);
                }

                /// <summary>
                /// Same layout as the other primitive arrays, but at eight bytes per element the
                /// byte limit is reached at an eighth as many elements as for byte[].
                /// </summary>
                [PacketAttr(typeof(ulong[]))]
                private static void WriteUInt64array(BinaryWriter bw, object obj)
                {
                    ulong[] arr = (ulong[])obj;
                    int size = ArrayCount(arr, sizeof(ulong));
                    bw.Write((ushort)size);
                    for (int i = 0; i < size; ++i)
                        bw.Write(arr[i]);
                }

                /// <summary>
                /// A ushort byte count, then the UTF-8 bytes. The reader takes 1 to 1499 bytes; a
                /// longer string goes as the empty string.
                /// </summary>
                private static void WriteString(BinaryWriter bw, string str)
                {
                    // The limit applies to encoded bytes, not characters: "é" is one char but two
                    // UTF-8 bytes. A null str makes GetBytes throw ArgumentNullException; callers
                    // below pass string.Empty in place of fields that may be null.
                    byte[] bytes = Encoding.UTF8.GetBytes(str);
                    // Unlike ArrayCount, this test is >=, so a string of exactly MAX_PAYLOAD bytes
                    // goes empty while a byte[] of that size goes whole.
                    if (bytes.Length >= MAX_PAYLOAD)
                    {
                        // An empty string and an oversized one yield identical bytes, two zeros.
                        bw.Write((ushort)0);
                        return;
                    }
                    // Example: "abc" goes as 03 00 61 62 63.
                    bw.Write((ushort)bytes.Length);
                    bw.Write(bytes);
                }

                [PacketAttr(typeof(string))]
                private static void Writeustring(BinaryWriter bw, object obj)
                {
                    WriteString(bw, (string)obj);
                }

                [PacketAttr(typeof(Vector2))]
                private static void WriteVectro2(BinaryWriter bw, object obj)
                {
                    Vector2 v = (Vector2)obj;
                    // Eight bytes, x then y, with no tag or count; the component order is the
                    // whole layout.
                    bw.Write(v.x); bw.Write(v.y);
                }

                [PacketAttr(typeof(Vector3))]
                private static void WriteVector3(BinaryWriter bw, object obj)
                {
                    Vector3 v = (Vector3)obj;
                    bw.Write(v.x); bw.Write(v.y); bw.Write(v.z);
                }

                [PacketAttr(typeof(Quaternion))]
                private static void WriteQuaternion(BinaryWriter bw, object obj)
                {
                    Quaternion q = (Quaternion)obj;
                    // Sixteen bytes in x, y, z, w order, so w comes last, following the field
                    // order.
                    bw.Write(q.x); bw.Write(q.y); bw.Write(q.z); bw.Write(q.w);
                }

                [PacketAttr(typeof(Color32))]
                private static void WriteColor32(BinaryWriter bw, object obj)
                {
                    Color32 c = (Color32)obj;
                    // Color32 channels are bytes, so this writes four bytes in r, g, b, a order;
                    // Color below has float channels and takes sixteen.
                    bw.Write(c.r); bw.Write(c.g); bw.Write(c.b); bw.Write(c.a);
                }

                [PacketAttr(typeof(Color))]
                private static void WriteColor(BinaryWriter bw, object obj)
                {
                    Color c = (Color)obj;
                    bw.Write(c.r); bw.Write(c.g); bw.Write(c.b); bw.Write(c.a);
                }

                [PacketAttr(typeof(DateTime))]
                private static void WriteDateTime(BinaryWriter bw, object obj)
                {
                    // Only Ticks are written, eight bytes. DateTime.Kind is not part of Ticks, so
                    // a UTC time and a local time with the same ticks encode identically.
                    bw.Write(((DateTime)obj).Ticks);
                }

                [PacketAttr(typeof(UserStatInfo))]
                private static void WriteUserStatInfo(BinaryWriter bw, object obj)
                {
                    // A fixed-order record with no field tags or version byte: moving, adding or
                    // retyping any line here changes the offset of every later field.
                    UserStatInfo info = (UserStatInfo)obj;
                    bw.Write(info.m_KindID);
                    bw.Write(info.m_Level);
                    // A null nickname goes as the empty string, two zero bytes, instead of
                    // reaching GetBytes.
                    WriteString(bw, info.m_NickName ?? string.Empty);
                    // These casts fix each field's width on the wire, whatever its declared type.
                    // m_Cri goes as short and m_CRI as int; they are two separate fields.
                    bw.Write((int)info.m_ATK);
                    bw.Write((int)info.m_DEF);
                    bw.Write((int)info.m_HP);
                    bw.Write((int)info.m_LUC);
                    bw.Write((short)info.m_Cri);
                    bw.Write((int)info.m_CRI);
                    bw.Write((short)info.m_AtkSpeed);
                    bw.Write((short)info.m_MoveSpeed);
                    // From here on, fields are written with their declared types, so their widths
                    // follow those declarations.
                    bw.Write(info.m_ATKPer);
                    bw.Write(info.m_DEFPer);
                    bw.Write(info.m_HPPer);
                    bw.Write(info.m_CRIPer);
                    bw.Write(info.m_AddCriDMG);
                    bw.Write(info.m_AddCriDMGPer);
                    bw.Write(info.m_BloodSucking);
                    bw.Write(info.m_Resurrection);
                    bw.Write(info.m_DPSPoint);
                    bw.Write(info.m_DEFPoint);
                    bw.Write(info.m_AddDPS);
                    bw.Write(info.m_BattlePower);
                    // No count precedes these values. The number written is each array's current
                    // Length, so the byte layout shifts if either array's length changes.
                    for (int i = 0; i < info.m_EquipItem.Length; ++i)
                        bw.Write(info.m_EquipItem[i]);
                    for (int i = 0; i < info.m_SummonsID.Length; ++i)
                        bw.Write(info.m_SummonsID[i]);
                    bw.Write(info.m_SummonsSkillLv);
                }

        /////////////////////// STRUCT ARRAY START

                /// <summary>
                /// Record lists: a byte count, then each record marshalled. Only the first 255
                /// records of a longer list go.
                /// </summary>
                private static void WriteStructArray(BinaryWriter bw, Array arr)
                {
                    // Example: 300 records write FF and then records 0 to 254; an empty array
                    // writes a single 00 byte and no records.
                    int count = Math.Min(arr.Length, MAX_RECORD_CNT);
                    bw.Write((byte)count);
                    // GetValue boxes each element, and StructToBuf writes it into the same writer,
                    // so the records follow the count back to back with no separator.
                    for (int i = 0; i < count; ++i)
                        Packet.StructToBuf(bw, arr.GetValue(i));
                }

                /// <summary>
                /// Each list encoder below only casts obj to Array and defers to WriteStructArray,
                /// so all of them share its byte count and 255-record cap.
                /// </summary>
                [PacketAttr(typeof(CharacterInfo[]))]
                private static void WriteCharacterInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(ItemInfo[]))]
                private static void WriteItemInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(SummonsInfo[]))]
                private static void WriteSummonsInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(TownInfo[]))]
                private static void WriteTownInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(eRewardType[]))]
                private static void WriteRewardTypeArray(BinaryWriter bw, object obj)
                {
                    // Not a record list: each element goes as a single byte of its enum value,
                    // without StructToBuf.
                    eRewardType[] arr = (eRewardType[])obj;
                    int count = Math.Min(arr.Length, MAX_RECORD_CNT);
                    bw.Write((byte)count);
                    // The byte cast keeps only the low eight bits of each enum value; values 0 to
                    // 255 go unchanged.
                    for (int i = 0; i < count; ++i)
                        bw.Write((byte)arr[i]);
                }

                [PacketAttr(typeof(DeckInfo[]))]
                private static void WriteDeckInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(BaseFriendInfo[]))]
                private static void WriteBaseFriendInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(RecommendFriendInfo[]))]
                private static void WriteRecommendFriendInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(QuestInfo[]))]
                private static void WriteQuestInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(MissionInfo[]))]
                private static void WriteMissionInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(ClearedActInfo[]))]
                private static void WriteClearedActInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(MailInfo[]))]
                private static void WriteMailInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(EvaluateInfo[]))]
                private static void WriteEvaluateInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(LimitedShopGood[]))]
                private static void WriteLimitedShopGoodList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(StackInfo[]))]
                private static void WriteStackInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(EventInfo[]))]
                private static void WriteEventInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(NoticeInfo[]))]
                private static void WriteNoticeInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(PVERankingInfo[]))]
                private static void WritePVERankingInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(PVPRankingInfo[]))]
                private static void WritePVPRankingInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(PVPBaseUserInfo[]))]
                private static void WritePVPBaseUserInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(PVPSummonsInfo[]))]
                private static void WritePVPTargetSummonsInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(ItemEquipInfo[]))]
                private static void WriteEquipItemInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(PVPItemInfo[]))]
                private static void WritePVPItemInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(PackageShopGood[]))]
                private static void WritePackageShopGoodList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(ItemEquipInfoForOtherUser[]))]
                private static void WriteItemEquipInfoForOtherUserList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(MultiDGRewardSaveInfo[]))]
                private static void WriteMultiDGRewardSaveInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(DailyPayInfo[]))]
                private static void WriteDailyPayInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(GemstoneInfo[]))]
                private static void WriteGemstoneInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(GemstoneEquipInfo[]))]
                private static void WriteGemstoneEquipInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(EquipedGemstoneInfo[]))]
                private static void WriteEquipedGemstoneInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }

                [PacketAttr(typeof(PVPGemstoneInfo[]))]
                private static void WritePVPGemstoneInfoList(BinaryWriter bw, object obj) { WriteStructArray(bw, (Array)obj); }
                /////////////////////// STRUCT ARRAY END

                [PacketAttr(typeof(object[]))]
                private static void WriteObjectArray(BinaryWriter bw, object obj)
                {
                    // ReadObjectArray reads one tagged value, so the array goes as tag 23.
                    WriteObject(bw, obj);
                }

        /// <summary>
        /// Writes one tagged value, the way ReadPacket.ReadObject reads it: a one-byte tag, then the
        /// value. An enum goes as its underlying number. A value with no tag (null, long, double,
        /// other types) goes as tag 0 and reads back as null.
        /// </summary>
        public static void WriteObject(BinaryWriter writer, object o)
        {
            // Enums are first converted to their underlying integer type so they fall into a
            // numeric branch. An enum over byte goes as tag 2 and one over int as tag 4, while one
            // over long or sbyte goes as tag 0. The null test comes first because GetType on null
            // would throw.
            if (o != null && o.GetType().IsEnum)
                o = Convert.ChangeType(o, Enum.GetUnderlyingType(o.GetType()));

            // Branches test exact boxed types, so a boxed short does not match int. Each branch
            // writes its tag and then the same bytes as the matching typed encoder above, except
            // that the arrays here use a one-byte count. Tag 7 strings, like the typed encoder, go
            // empty when oversized.
            if (o is bool) { writer.Write((byte)1); writer.Write((bool)o); }
            else if (o is byte) { writer.Write((byte)2); writer.Write((byte)o); }
            else if (o is ushort) { writer.Write((byte)3); writer.Write((ushort)o); }
            else if (o is int) { writer.Write((byte)4); writer.Write((int)o); }
            else if (o is uint) { writer.Write((byte)5); writer.Write((uint)o); }
            else if (o is float) { writer.Write((byte)6); writer.Write((float)o); }
            else if (o is string) { writer.Write((byte)7); WriteString(writer, (string)o); }
            else if (o is Vector2)
            {
                Vector2 v = (Vector2)o;
                writer.Write((byte)8); writer.Write(v.x); writer.Write(v.y);
            }
            else if (o is Vector3)
            {
                Vector3 v = (Vector3)o;
                writer.Write((byte)9); writer.Write(v.x); writer.Write(v.y); writer.Write(v.z);
            }
            else if (o is Vector4)
            {
                // Vector4 has no typed encoder above, so it can only be written through this
                // tagged path.
                Vector4 v = (Vector4)o;
                writer.Write((byte)10); writer.Write(v.x); writer.Write(v.y); writer.Write(v.z); writer.Write(v.w);
            }
            else if (o is Quaternion)
            {
                Quaternion q = (Quaternion)o;
                writer.Write((byte)11); writer.Write(q.x); writer.Write(q.y); writer.Write(q.z); writer.Write(q.w);
            }
            else if (o is Color32)
            {
                Color32 c = (Color32)o;
                writer.Write((byte)12); writer.Write(c.r); writer.Write(c.g); writer.Write(c.b); writer.Write(c.a);
            }
            else if (o is Color)
            {
                Color c = (Color)o;
                writer.Write((byte)13); writer.Write(c.r); writer.Write(c.g); writer.Write(c.b); writer.Write(c.a);
            }
            else if (o is DateTime) { writer.Write((byte)14); writer.Write(((DateTime)o).Ticks); }
            else if (o is IPEndPoint)
            {
                IPEndPoint ip = (IPEndPoint)o;
                byte[] addr = ip.Address.GetAddressBytes();
                writer.Write((byte)15);
                writer.Write((byte)addr.Length);
                writer.Write(addr);
                // The port fits a ushort because IPEndPoint keeps it within 0 to 65535.
                writer.Write((ushort)ip.Port);
            }
            else if (o is bool[])
            {
                bool[] arr = (bool[])o;
                // Tagged arrays cap at 255 elements and keep the prefix instead of going empty: a
                // 300-element bool[] writes 10 FF and then its first 255 values.
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)16); writer.Write((byte)num);
                for (int i = 0; i < num; i++) writer.Write(arr[i]);
            }
            else if (o is byte[])
            {
                // Differs from the typed byte[] encoder, which uses a ushort count and the
                // MAX_PAYLOAD rule; here there is one count byte and a 255-byte cap.
                byte[] arr = (byte[])o;
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)17); writer.Write((byte)num);
                writer.Write(arr, 0, num);
            }
            else if (o is ushort[])
            {
                ushort[] arr = (ushort[])o;
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)18); writer.Write((byte)num);
                for (int i = 0; i < num; i++) writer.Write(arr[i]);
            }
            else if (o is int[])
            {
                int[] arr = (int[])o;
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)19); writer.Write((byte)num);
                for (int i = 0; i < num; i++) writer.Write(arr[i]);
            }
            else if (o is uint[])
            {
                uint[] arr = (uint[])o;
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)20); writer.Write((byte)num);
                for (int i = 0; i < num; i++) writer.Write(arr[i]);
            }
            else if (o is float[])
            {
                float[] arr = (float[])o;
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)21); writer.Write((byte)num);
                for (int i = 0; i < num; i++) writer.Write(arr[i]);
            }
            else if (o is string[])
            {
                string[] arr = (string[])o;
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)22); writer.Write((byte)num);
                // A null element goes as an empty string instead of reaching GetBytes.
                for (int i = 0; i < num; i++) WriteString(writer, arr[i] ?? string.Empty);
            }
            else if (o is object[])
            {
                // By array covariance, any array of a reference type not matched above also lands
                // here, and each of its elements goes as its own tagged value. Because string[] is
                // tested first, it keeps tag 22.
                object[] arr = (object[])o;
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)23); writer.Write((byte)num);
                // Each element recurses through WriteObject, so a null element takes one byte (tag
                // 0), and a nested object[] opens with its own tag 23 and count.
                for (int i = 0; i < num; i++) WriteObject(writer, arr[i]);
            }
            else if (o is short) { writer.Write((byte)24); writer.Write((short)o); }
            else if (o is short[])
            {
                // short and short[] take tags 24 and 25 and are tested after object[]. Both are
                // value types, and arrays of value types are not covariant, so that order does not
                // change which branch they reach.
                short[] arr = (short[])o;
                int num = Math.Min(arr.Length, MAX_RECORD_CNT);
                writer.Write((byte)25); writer.Write((byte)num);
                for (int i = 0; i < num; i++) writer.Write(arr[i]);
            }
            else
            {
                // char, sbyte, ulong and arrays of unlisted value types such as long[] also end
                // here. The single zero byte is all that is written, with no payload after it.
                writer.Write((byte)0);
            }
        }
    }
}
