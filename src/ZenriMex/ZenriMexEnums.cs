/*
 * Byte-backed enums for client mode, user-creation result and object type, plus an int-backed
 * connection state; members count up from zero unless a value is set.
 */
using UnityEngine;

namespace ZenriMex
{
    public enum ClientMode : byte
    {
        Login,

        CreateUser,

        InTown,

        InGame,

        None

    };
    public enum CreateUserResult : byte
    {
        Fail,

        Success,

        DuplicateID,
    };
    public enum ZenriMexObjectType : byte
    {
        Player = 0,

        Box,

        /// <summary>
        /// Setting Monster_Normal1 to 2 repeats its implicit value, so the members that follow
        /// continue at 3, 4 and onward, up to AIPlayer at 20.
        /// </summary>
        Monster_Normal1=2,
        Monster_Normal2,
        Monster_Normal3,

        Monster_Keep,

        Monster_Boss,

        MapObject,

        Monster_Normal1_1,
        Monster_Normal1_2,
        Monster_Normal1_3,

        Monster_Normal2_1,
        Monster_Normal2_2,
        Monster_Normal2_3,

        Monster_Normal3_1,
        Monster_Normal3_2,
        Monster_Normal3_3,

        SummonSkill_Monster,

        Turret,

        Wall,

        AIPlayer,
        //max 255
    };
    public enum ConState
    {
        NotConnected,
        Connecting,
        Connected,
        End
    };
   
}
