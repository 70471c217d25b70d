/*
 * Switches one panel between the gemstone grid and the general item grid, showing one and hiding
 * the other. It sends sort choices back to whichever grid is affected. The summon given to
 * OnShowJewelInven is kept, so later sort callbacks resort the gems for the same summon.
 */
using UnityEngine;


public class InJewelInvenCtrl : MonoBehaviour
{
    public InJewelInven m_InJewelInven;
    public InJewelInvenItem m_InJewelInvenItem;
    public Sort_Count_Info m_SortCountInfo;
    public JewelSortSelect m_JewelSortSelect;
    private eJewelManagementType m_CurMngType;
    private ZenriMex.Summons target;

    public eJewelManagementType CurMngType
    {
        get { return m_CurMngType; }
    }

    void Awake()
    {
        
    }

    /// <summary>
    /// Clears the item grid's icons and the sort display, and forgets the summon.
    /// </summary>
    public void Init()
    {
        m_InJewelInvenItem.DeleteListViewItemAll();
        m_SortCountInfo.Init();
        target = null;
    }

    //가넷 정보창 띄워줌.
    public void OnShowJewelInven(eJewelManagementType curtype = eJewelManagementType.INIT, TownInven.VoidClickFunc func = null, ZenriMex.Summons summon = null)
    {
        // The mode is stored before the grid rebuilds, so CurMngType already matches the view
        // being shown.
        m_CurMngType = curtype;

        if (m_InJewelInvenItem != null)
            NGUITools.SetActive(m_InJewelInvenItem.gameObject, false);

        if(!m_InJewelInven.gameObject.activeSelf)
            NGUITools.SetActive(m_InJewelInven.gameObject, true);

        m_SortCountInfo.SortTitle();

        m_InJewelInven.SetJewelInven(curtype, func, summon);

        // Kept for OnquickSortList and OnChoicedSortList, which resort with it.
        target = summon;
    }

    /// <summary>
    /// Hides the gem grid, shows the item grid, and passes func on as its click handler.
    /// </summary>
    public void OnShowItemInven(TownInven.VoidClickFuncParam func = null)
    {
        if (m_InJewelInven != null)
            NGUITools.SetActive(m_InJewelInven.gameObject, false);

        if(!m_InJewelInvenItem.gameObject.activeSelf)
            NGUITools.SetActive(m_InJewelInvenItem.gameObject, true);

        m_SortCountInfo.SortTitleItem();
        m_InJewelInvenItem.SetJewelInItemInven(func);
    }

    /// <summary>
    /// Resorts and rebinds the item grid without reloading it.
    /// </summary>
    public void ItemInvenRefresh()
    {
        m_InJewelInvenItem.SetSort();
    }

    //sort info
    public void OnShowSortPopup()
    {
        // Acts as a toggle: a second press closes the popup, and a choice made there arrives in
        // OnChoicedSortList.
        if (m_JewelSortSelect.IsActive())
        {
            m_JewelSortSelect.CloseFunc();
        }
        else
        {
            m_JewelSortSelect.OnShow(OnChoicedSortList);
        }
        
    }

    public void OnShowQuickSort()
    {
        // OnquickSortList is passed to InvenSortFunc.JewelQuickFunc as the handler for a quick
        // sort.
        InvenSortFunc.JewelQuickFunc(OnquickSortList);
    }

    public void OnquickSortList(InvenSortFunc.eSortJewelList param)
    {
        m_SortCountInfo.SortTitle();

        m_InJewelInven.IconSort(true, target);
    }

    /// <summary>
    /// Updates the sort display for the chosen key, then resorts the gems for the stored summon.
    /// </summary>
    public void OnChoicedSortList(InvenSortFunc.eSortJewel param)
    {
        m_SortCountInfo.UpdateCount(param);

        m_InJewelInven.IconSort(true, target);
    }

}
