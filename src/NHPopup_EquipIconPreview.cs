/*
 * Previews one equipment item: ShowWindow fills an info-mode icon and the name, grade, option and
 * set labels from the item and its table data.
 */
using UnityEngine;
using System.Collections;

public class NHPopup_EquipIconPreview : NHGUIPopup<NHPopup_EquipIconPreview> 
{
    public GameObject uiTrSlot;
    public GameObject uiGoIconPrefab;

    NHGUIItem_EquipIcon m_uiEquipIcon;

    public UILabel uiLabTitle;
    public UILabel uiLabGrade;
    public UILabel uiLabOptionType;
    public UILabel uiLabOptionValue;
    public UILabel uiLabSetItemGroup;

    protected void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Fills the view, then yields a single frame.
    /// </summary>
    IEnumerator ShowWindow( ZenriMex.Item _item )
    {
        SetEquipItem(_item);
        yield return null;
    }

    void SetEquipItem( ZenriMex.Item item )
    {
        // The icon is created once under uiTrSlot and reused for later items.
        if (null == m_uiEquipIcon)
        {
            m_uiEquipIcon = NGUITools.AddChild(uiTrSlot, uiGoIconPrefab).GetComponent<NHGUIItem_EquipIcon>();
            m_uiEquipIcon.SetMode( NHGUIItem_EquipIcon.eType.Info );
        }

        m_uiEquipIcon.SetItemInfo( item, null);
        m_uiEquipIcon.ReflashState(true);

        uiLabTitle.text          = item.TableData.GetStrName();
        // Shows the table grade minus one, so grade 3 displays as 2.
        uiLabGrade.text          = NHCommonUtils.Fmt("{0}", item.TableData.m_Grade-1 );
        uiLabOptionType.text     = item.TableData.GetStrOptionType();
        uiLabOptionValue.text    = item.optionValue.ToString();
        uiLabSetItemGroup.text   = item.TableData.GetSetItemTitle();
    }
}
