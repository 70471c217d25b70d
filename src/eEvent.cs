/*
 * Numbers trigger events from Trigger_Maid at 30001 up through Trigger_Lightman at 30014, so MAX
 * becomes 30015.
 */
using UnityEngine;

public enum eEvent
{
    Trigger_Maid = 30001,
    Trigger_SwordMaster,
    Trigger_WaterPriest,
    Trigger_Knight,
    Trigger_PhilosPrist,
    Trigger_Blacksmith,
    Trigger_Merchant,
    Trigger_Muchacha,
    Trigger_Fire_Mer,
    Trigger_Knight2_F,
    Trigger_Hanita,
    Trigger_Inn,
    Trigger_LightMer,
    Trigger_Lightman,
    MAX
}
