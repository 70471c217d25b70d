/*
 * Runs 110001–110003, skips to 110007 for Monologue_004, so MAX is 110008.
 */
using UnityEngine;

public enum eMonologueEvent
{
    Monologue_001 = 110001,
    Monologue_002,
    Monologue_003,
    Monologue_004 = 110007,
    MAX
}
