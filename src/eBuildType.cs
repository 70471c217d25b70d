/*
 * Enumerates build store targets, ending with None and a closing Max.
 */
using UnityEngine;
using System.Collections; // IEnumerator

using ZenriMex; // Packet

[System.Serializable]
public enum eBuildType
{
    AppStore = 0,
    Google_Global,
    Google_China,
    Tstore,
    Olleh,
    Samsung_Apps,
    None,
    Max
};
