/*
 * Declares an enum whose only member, MAX, is 0.
 */
using UnityEngine;

public enum eDialogSpeakerName
{
    MAX,
}
