/*
 * Pairs a ushort ID with a target object and a reflected MethodInfo.
 */
using UnityEngine;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZenriMex
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CachedFunc
    {
        public ushort id;

        public object obj;

        public MethodInfo func;
    }
}
