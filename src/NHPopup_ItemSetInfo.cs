/*
 * Shows set information for one inventory item: its equip icon, whether a character wears it, and
 * which members of its item set the main character currently has equipped. ShowWindow resolves the
 * item by OID, publishes it as NHUIHelper.currentItem and sets the global dirty flag. It then
 * resets the popup in InitPopup before ItemSetInfoSetting fills it. ItemSetInfoSetting builds its
 * text from ItemSetToLabel and ItemSetEffctToLabel, each of which looks the item up again in the
 * inventory by the same OID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public class NHPopup_ItemSetInfo : NHGUIPopup<NHPopup_ItemSetInfo>
{
    public GameObject uiTrCurrentSlot = null;
    public NHGUIItem_EquipIcon uiGoIconPrefab = null;

    public UILabel uiLabName = null;
    public UILabel uiLabClass = null;
    public UILabel uiLabStat = null;
    public UILabel uiLabPassive = null;


    private NHGUIItem_EquipIcon m_currentEquipIcon = null;

    public NHGUIGearSlot uiSlotGear = null;
    public UISprite uiSprEquipInfo = null;
    public UILabel uiLabItemSetList = null;
    public UILabel uiLabItemSetInfo = null;

    protected void Awake()
    {
        base.Awake();
    }

    public void OnEnable()
    {

    }

    public void OnDisable()
    {

    }



    private void ReflashState(bool _onlyBody)
    {

    }

    private void ShowWindow(ulong currentOID)
    {
        Inventory userInven = ArdorServer.MyUser.ItemInven;
        // The FindItem result is used without a null check here and in the helpers below, so
        // currentOID is expected to be in the inventory.
        NHUIHelper.currentItem = userInven.FindItem(currentOID);
        NHGlobalEvent.SetDirty(true);

        // InitPopup must run first. ItemSetInfoSetting only writes labels when its text is
        // non-empty and only turns the equip sprite on, so without the reset a previous item's
        // text or sprite could remain.
        InitPopup();
        ItemSetInfoSetting(currentOID);
    }

    private void InitPopup()
    {
        if (uiSprEquipInfo != null)
        {
            NGUITools.SetActive(uiSprEquipInfo.gameObject, false);
        }

        if (uiLabItemSetList != null)
        {
            uiLabItemSetList.text = string.Empty;
        }

        if (uiLabItemSetInfo != null)
        {
            uiLabItemSetInfo.text = string.Empty;
        }


        // The icon is created from uiGoIconPrefab under uiTrCurrentSlot once, then cleared with a
        // null item on each showing.
        if (m_currentEquipIcon == null)
        {
            m_currentEquipIcon = NGUITools.AddChild(uiTrCurrentSlot, uiGoIconPrefab).GetComponent<NHGUIItem_EquipIcon>();
        }

        if (m_currentEquipIcon != null)
        {
            m_currentEquipIcon.SetItemInfo(null, eDeckType.Base);
        }
    }

    private void ItemSetInfoSetting(ulong currentOID)
    {
        Inventory userInven = ArdorServer.MyUser.ItemInven;
        Item currentEquipItem = userInven.FindItem(currentOID);

        string labelSetList = ItemSetToLabel(currentOID);
        string labelSetInfo = ItemSetEffctToLabel(currentOID);


        if (m_currentEquipIcon != null)
        {
            m_currentEquipIcon.SetItemInfo(currentEquipItem, null, eDeckType.Base);
        }

        // A nonzero EquipedChaOID marks the item as worn by a character, which turns on the equip
        // info sprite.
        if (currentEquipItem.EquipedChaOID > 0)
        {
            if (uiSprEquipInfo != null)
            {
                NGUITools.SetActive(uiSprEquipInfo.gameObject, true);
            }
        }

        if (!string.IsNullOrEmpty(labelSetList))
        {
            if (uiLabItemSetList != null)
            {
                uiLabItemSetList.text = labelSetList;
            }
        }

        if (!string.IsNullOrEmpty(labelSetInfo))
        {
            if (uiLabItemSetInfo != null)
            {
                uiLabItemSetInfo.text = labelSetInfo;
            }
        }
    }

    private string ItemSetToLabel(ulong currentOID)
    {
        Character userCha = ArdorServer.MyUser.MainCharacter;
        Item[] userEquipItems = userCha.ItemEquipSlots;
        Inventory userInven = ArdorServer.MyUser.ItemInven;
        Item currentEquipItem = userInven.FindItem(currentOID);

        if (uiSlotGear != null)
        {
            // As a side effect, the gear slot widget takes the item's equip slot type before the
            // text is built.
            uiSlotGear.slotType = currentEquipItem.TableData.GetEquipSlot();
        }

        StringBuilder targetString = new StringBuilder();

        int[] itemList = currentEquipItem.TableData.GetSearchSetItem();

        targetString.Remove(0, targetString.Length);
        targetString.Append("텍스트 로드 작업 필요 - 세트 효과");
        targetString.Append("\n");


        DataItem targetitem = null;

        // Each set member's kind ID is looked up in the item table for its display name. A member
        // counts as worn when any non-null equip slot of the main character holds an item of that
        // kind.
        for (byte i = 0; i < itemList.Length; i++)
        {
            targetitem = TableData<TableItem, DataItem>.Instance.Find(itemList[i]);
            if (System.Array.FindIndex(userEquipItems, x => x != null && x.KindID == itemList[i]) > -1)
            {
                // Names are wrapped in NGUI color tags, one color for worn members and another for
                // the rest, and each is followed by a space.
                targetString.AppendFormat("[bbff63][{0}][-] ", targetitem.GetStrName());
            }
            else
            {
                targetString.AppendFormat("[626262][{0}][-] ", targetitem.GetStrName());
            }
        }

        return targetString.ToString();
    }

    private string ItemSetEffctToLabel(ulong currentOID)
    {
        Character userCha = ArdorServer.MyUser.MainCharacter;
        Item[] userEquipItems = userCha.ItemEquipSlots;
        Inventory userInven = ArdorServer.MyUser.ItemInven;
        Item currentEquipItem = userInven.FindItem(currentOID);

        StringBuilder targetString = new StringBuilder();

        int[] itemList = currentEquipItem.TableData.GetSearchSetItem();
        int[] effctId = null;
        List<int>[] effctDesc = null;

        int fitSetCnt = 0;
        // Counts the main character's equip slots that hold an item with the same SetItemID as the
        // viewed item, skipping empty slots; for example, two matching slots give fitSetCnt 2.
        for (byte i = 0; i < userEquipItems.Length; i++)
        {
            if (userEquipItems[i] != null && userEquipItems[i].SetItemID == currentEquipItem.SetItemID)
            {
                fitSetCnt++;
            }
        }

        return targetString.ToString();
    }
}
