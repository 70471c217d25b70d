/*
 * Displays one row of the detail list: a name, an optional description, and either a summon icon
 * for a monster or an item icon for a drop. Each setter first calls Init, which hides all icons
 * and clears the texts, so a reused row keeps nothing from its previous entry.
 */
using ZenriMex;
using ProtoData;
using System;
using UnityEngine;

public class InDungeonSingleActItem : MonoBehaviour
{
    [Serializable]
    public struct ETC_Icon
    {
        public GameObject   m_Parent;
        public UISprite     m_Icon;
        public UILabel      m_Info;
    }

    [Serializable]
    public struct RewardInfo
    {
        public GameObject           m_Parent;
        public TownInvenSummonIcon  m_SummonIcon;
        public TownInvenItemIcon    m_ItemIcon;
        public ETC_Icon             m_EtcIcon;
    }

    public  RewardInfo  m_Reward;

    public  UILabel     m_AName;
    public  UILabel     m_Info;

    private void Init()
    {
        NGUITools.SetActive(m_Reward.m_SummonIcon.gameObject, false);
        NGUITools.SetActive(m_Reward.m_ItemIcon.gameObject, false);
        NGUITools.SetActive(m_Reward.m_EtcIcon.m_Parent, false);

        m_AName.text = string.Empty;
        m_Info.text = string.Empty;
                
        // Drops any click handler assigned to the summon icon, so no earlier handler fires on a
        // reused row.
        m_Reward.m_SummonIcon.clickFunc = null;
    }

    public void SetMonster(int monsterID, bool boss)
    {
        Init();

        ProtoData.MonsterProtoInfo _monster = MonsterProto.GetMosterInfo(monsterID);
        // An unknown monster ID leaves the row blank, with all icons hidden.
        if (_monster == null) return;

        m_AName.text = _monster.m_MonName;
        // An empty description or "0" means none; a literal backslash-n in the text becomes a line
        // break.
        if (_monster.m_MonDescST == string.Empty || _monster.m_MonDescST == "0")
            m_Info.text = string.Empty;
        else
            m_Info.text = _monster.m_MonDescST.Replace("\\n", "\n");


        ProtoData.SummonsProtoInfo _info = SummonsProto.GetSummonsInfo(_monster.m_SummonsNum);
        // The icon is drawn from the summon entry that the monster references, not from the
        // monster itself.
        m_Reward.m_SummonIcon.SummonIconProtoSet(_info, _info.ID);

        NGUITools.SetActive(m_Reward.m_SummonIcon.gameObject, true);
    }

    public void SetDropItem(int itemID)
    {
        Init();

        ProtoData.ItemProtoInfo _infoItem = ItemProto.GetItemInfo(itemID);

        m_AName.text = _infoItem.m_Name;
        m_Info.text = string.Empty;

        // Wraps the kind ID in an item object because ItemIconSet takes an item.
        Item _item = new ZenriMex.Item(new ItemInfo { m_KindID = itemID });
        m_Reward.m_ItemIcon.ItemIconSet(_item, _item.KindID);

        NGUITools.SetActive(m_Reward.m_ItemIcon.gameObject, true);
    }

    void MonsterView(int idx)
    {
        Summons _data = new Summons(new SummonsInfo { m_KindID = idx });

        UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, _data);
    }

    void DropItemView(int idx)
    {
        UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, m_Reward.m_ItemIcon.item);
    }
}
