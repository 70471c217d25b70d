/*
 * Overrides close only to call the base, which destroys the object.
 */
using UnityEngine;

public class QuestUIMgr : BaseUIMgr {

    public override void CloseWindow()
    {
        base.CloseWindow();
    }
}
