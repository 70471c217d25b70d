/*
 * Shows a preview popup for one Item, with its localized name, a description supplied by the
 * caller and an equip icon in info mode.
 */
using UnityEngine;
using ZenriMex;

public class NHPopup_ItemPreview : NHGUIPopup<NHPopup_ItemPreview>
{
    public UILabel uiLabName = null;
    public UILabel uiLabDesc = null;
    public GameObject uiGoSlot = null;
    public GameObject uiGoEquipIcon = null;

    private NHGUIItem_EquipIcon m_uiEquipIcon = null;
    protected void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {

    }

    private void OnDisable()
    {
    }

    private void ShowWindow(Item item, string desc = "")
    {
        if (uiLabName != null)
        {
            // A null item gets an empty name instead of a text lookup.
            uiLabName.text = item != null ? TextLoader.Get(Files.ItemName, item.KindID) : string.Empty;
        }
        if (uiLabDesc != null)
        {
            uiLabDesc.text = desc;
        }

        // The icon is instantiated from uiGoEquipIcon under uiGoSlot only once and reused after
        // that.
        if (m_uiEquipIcon == null)
        {
            m_uiEquipIcon = NGUITools.AddChild(uiGoSlot, uiGoEquipIcon).GetComponent<NHGUIItem_EquipIcon>();
        }

        m_uiEquipIcon.SetMode(NHGUIItem_EquipIcon.eType.Info);
        m_uiEquipIcon.SetItemInfo(item, null, eDeckType.Base);
        m_uiEquipIcon.ReflashState(true);
        // With a null item the icon is still configured but then hidden.
        m_uiEquipIcon.cachedGameObject.SetActive(item != null ? true : false);
    }

}
