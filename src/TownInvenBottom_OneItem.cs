/*
 * Fills a three-slot item strip from the player's stack-item counts and offers an optional
 * shortcut to the town store. InfoSet picks one of two fixed layouts by its flag and writes each
 * slot's tint, localized title, icon atlas, sprite and count. Start only wires the store button.
 */
using UnityEngine;
using ZenriMex;

public class TownInvenBottom_OneItem : MonoBehaviour
{
    public Animation InfoAnim;


    [System.Serializable]
    public struct SlotInfo
    {
        public UIWidget m_Parent;
        public UILabel m_Title;
        public UISprite m_Icon;
        public UILabel m_Value;
    }

    /// <summary>
    /// Slots are filled in a fixed order by InfoSet. Each slot needs all four widgets assigned,
    /// because InfoSet writes to every one of them.
    /// </summary>
    public SlotInfo m_Slot_1;
    public SlotInfo m_Slot_2;
    public SlotInfo m_Slot_3;
    public UIButton GotoShopBtn;

    void Start()
    {
        // The store button is optional; when it is unassigned, no click handler is registered.
        if (GotoShopBtn != null)
        {
            EventDelegate.Set(GotoShopBtn.onClick, GotoShopFunc);
        }
    }

    void GotoShopFunc()
    {
        UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store, null);
    }


    /// <summary>
    /// Defaults to the stack layout. Passing false selects the other titles, the limit-store icons
    /// and counts read by item type through GetCount.
    /// </summary>
    public void InfoSet(bool stack = true)
    {
        // With no client mode the method returns before touching any slot, so whatever was shown
        // last stays on screen.
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        User userInfo = ZenriMexMgr.MyUser;
        if (!stack)
        {
            // Each branch resets all three tints. Switching back from the stack layout, which dims
            // the third slot, therefore restores full opacity.
            m_Slot_1.m_Parent.color = new Color(1, 1, 1, 1f);
            m_Slot_2.m_Parent.color = new Color(1, 1, 1, 1f);
            m_Slot_3.m_Parent.color = new Color(1, 1, 1, 1f);

            m_Slot_1.m_Title.text = LocalizeArdor.GetUIString("REINFORCE_POSION", "UI_ST");
            m_Slot_2.m_Title.text = LocalizeArdor.GetUIString("REINFORCE_SKILL_POSION", "UI_ST");
            m_Slot_3.m_Title.text = LocalizeArdor.GetUIString("SUMMON_COMPOSE_CHANGE", "UI_ST");

            m_Slot_1.m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetLimitStoreAtlas();
            m_Slot_2.m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetLimitStoreAtlas();
            m_Slot_3.m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetLimitStoreAtlas();
            m_Slot_1.m_Icon.spriteName = "Icon_STRPointBuff";
            m_Slot_2.m_Icon.spriteName = "Icon_SkillSTRBuff";
            m_Slot_3.m_Icon.spriteName = "Icon_ReturnComposite";

            // Counts are prefixed with X, so a count of 7 shows as X7.
            m_Slot_1.m_Value.text = "X" + userInfo.stackItem.GetCount(eStackItemType.SummonPotion);
            m_Slot_2.m_Value.text = "X" + userInfo.stackItem.GetCount(eStackItemType.SkillPotion);
            m_Slot_3.m_Value.text = "X" + userInfo.stackItem.GetCount(eStackItemType.FusionTkt);

        }
        else
        {
            m_Slot_1.m_Parent.color = new Color(1, 1, 1, 1f);
            m_Slot_2.m_Parent.color = new Color(1, 1, 1, 1f);
            // Only the third slot is drawn at half alpha in this layout, but its count is still
            // written below.
            m_Slot_3.m_Parent.color = new Color(1, 1, 1, 0.5f);

            m_Slot_1.m_Title.text = LocalizeArdor.GetUIString("POTION", "UI_ST");
            m_Slot_2.m_Title.text = LocalizeArdor.GetUIString("RESSCROLL", "UI_ST");
            m_Slot_3.m_Title.text = LocalizeArdor.GetUIString("PARTY_RESSCROLL", "UI_ST");

            m_Slot_1.m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
            m_Slot_2.m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
            m_Slot_3.m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();
            m_Slot_1.m_Icon.spriteName = "item_portion02";
            m_Slot_2.m_Icon.spriteName = "Icon_RScroll01";
            m_Slot_3.m_Icon.spriteName = "Icon_RScroll02";

            m_Slot_1.m_Value.text = "X" + userInfo.stackItem.Potion;
            m_Slot_2.m_Value.text = "X" + userInfo.stackItem.ResScroll;
            m_Slot_3.m_Value.text = "X" + userInfo.stackItem.PartyResScroll;
        }
    }
}
