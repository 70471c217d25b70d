/*
 * Shows one item of an equipment set: its icon, its name from the text table, and whether the user
 * has it equipped in the PVE deck. The equip icon prefab is loaded and added under the slot only
 * on the first call, and later calls reuse that instance.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_EquipSetItemList : MonoBehaviour
{
    public UIWidget uiTrSlot;

    private GameObject        uiGoPrefab;
    private NHGUIItem_EquipIcon m_uiEquipIcon;
    public UILabel     uiLabName;
    public GameObject  uiGoEquip;

    public void SetItemInfo(int kindID)
    {
        if (m_uiEquipIcon == null)
        {
            string filepath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFileByID(eResourceFile.ITEM_EQUIP);

            uiGoPrefab = NHAssets.Load<GameObject>(filepath);
            m_uiEquipIcon = NGUITools.AddChild(uiTrSlot.gameObject, uiGoPrefab).GetComponent<NHGUIItem_EquipIcon>();
            m_uiEquipIcon.SetMode(NHGUIItem_EquipIcon.eType.Info);
        }

        m_uiEquipIcon.SetRewardIcon(eRewardType.Item, kindID);
        m_uiEquipIcon.SetMode(NHGUIItem_EquipIcon.eType.Info);
        m_uiEquipIcon.ReflashState(true);
        uiLabName.text = TextLoader.Get(Files.ItemName, kindID);

        uiGoEquip.SetActive(ArdorServer.MyUser.ItemInven.isEquipItem(kindID, eDeckType.PVE) != null ? true : false);
        // Equipped items show the equip marker at full opacity, and unequipped ones are drawn at
        // half alpha.
        uiTrSlot.alpha = ArdorServer.MyUser.ItemInven.isEquipItem(kindID, eDeckType.PVE) != null ? 1f : 0.5f;
    }
}
