/*
 * NONE starts at 1, so MAX is 2 and no member is 0.
 */
using UnityEngine;

public enum eDialogSpeaker
{
    NONE = 1,
    MAX,
}
