/*
 * Shows a summon evolution chain as icons placed by rank into anchor slots, with arrows between
 * the steps. SetEvolveInfo picks the source: either a summon ID whose chain is read from the
 * summon table, or an explicit ID list. Both overloads make every icon transparent and hide the
 * arrows. ReflashState fills the slots from the chosen source and records IconSetCount. OnEnable
 * creates one icon per anchor from the prefab if needed, then refreshes. Clicking a filled icon
 * opens or updates the summon preview popup, then runs the callback set by SetClickFunc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NHGUIItem_Library_Evolve : MonoBehaviour
{
    public UISprite[] uiSprArrowArr;
    public GameObject uiGoPrefab;
    public GameObject[] uiGoAnchor;
    private NHGUIItem_SummonIconLong[] m_uiSummonIcon;
    private int m_nPrevID = 0;
    /// <summary>
    /// Returns the prevID when one is set, otherwise the first listed ID, and 0 when there is
    /// neither.
    /// </summary>
    public int firstID { get { return m_nPrevID == 0 ? summonIDs == null ? 0 : summonIDs[0] : m_nPrevID; } }
     
    public int IconSetCount { get; private set; }

    List<int> summonIDs;
    System.Action mClickFunc;

    void Awake()
    {
        
    }

    void OnEnable() 
    {
        // SetEvolveInfo may create the array before OnEnable runs, leaving it full of nulls. A
        // null first element is therefore treated as "not built yet", and the icons are created
        // here.
        if (m_uiSummonIcon == null || (m_uiSummonIcon.Length > 0 && m_uiSummonIcon[0] == null))
        {
            m_uiSummonIcon = new NHGUIItem_SummonIconLong[uiGoAnchor.Length];
            for (int i = 0, nMax = m_uiSummonIcon.Length; i < nMax; ++i)
            {
                // The loop index is copied so each click handler refers to its own icon rather
                // than the final value of i.
                int index = i;
                m_uiSummonIcon[i] = NGUITools.AddChild(uiGoAnchor[i], uiGoPrefab).GetComponent<NHGUIItem_SummonIconLong>();
                m_uiSummonIcon[i].SetMode(NHGUIItem_SummonIconLong.eType.Info);
                // Alpha 0 keeps unused slots invisible until EvolveIconSet fills them.
                m_uiSummonIcon[i].cachedWidget.color = new Color(1, 1, 1, 0);
                UIButton tButton = m_uiSummonIcon[i].GetComponent<UIButton>();
                // The icon's own UIButton is turned off, so clicks arrive only through the
                // UIEventListener handler below.
                if (tButton != null)
                    tButton.enabled = false;

                UIEventListener.Get(m_uiSummonIcon[i].gameObject).onClick = (GameObject obj) =>
                {
                    if (m_uiSummonIcon[index].GetDataSummons == null) return;

                    OnClickItem(m_uiSummonIcon[index]);

                    if(mClickFunc != null)
                        mClickFunc();
                };
            }
        }
        ReflashState(false);
    }

    void OnDisable()
    {
        
	}

    public void SetEvolveInfo(int prevID)
    {
        if (m_uiSummonIcon == null)
            m_uiSummonIcon = new NHGUIItem_SummonIconLong[uiGoAnchor.Length];

        // Icons not created yet are skipped, so this overload works before OnEnable has built
        // them.
        for (int i = 0, iMax = m_uiSummonIcon.Length; i < iMax; ++i)
        {
            if (m_uiSummonIcon[i] != null)
                m_uiSummonIcon[i].cachedWidget.color = new Color(1, 1, 1, 0);
        }
        for (int i = 0, iMax = uiSprArrowArr.Length; i < iMax; ++i)
            uiSprArrowArr[i].cachedGameObject.SetActive(false);

        // prevID mode clears any list, and ReflashState checks m_nPrevID first.
        m_nPrevID = prevID;
        summonIDs = null;
    }

    public void SetEvolveInfo(List<int> summonID)
    {
        if (m_uiSummonIcon == null)
            m_uiSummonIcon = new NHGUIItem_SummonIconLong[uiGoAnchor.Length];

        for (int i = 0, iMax = m_uiSummonIcon.Length; i < iMax; ++i)
        {
            if (m_uiSummonIcon[i] != null)
                m_uiSummonIcon[i].cachedWidget.color = new Color(1, 1, 1, 0);
        }
        for (int i = 0, iMax = uiSprArrowArr.Length; i < iMax; ++i)
            uiSprArrowArr[i].cachedGameObject.SetActive(false);

        // List mode zeroes m_nPrevID so ReflashState uses the list.
        m_nPrevID = 0;
        summonIDs = summonID == null ? null : summonID;
    }

    public void SetClickFunc(System.Action clickFunc)
    {
        mClickFunc = clickFunc;
    }

    public void ReflashState(bool _onlybody = true)
    {
        if (m_nPrevID != 0)
        {
            var EvolveInfo = TableData<TableSummons, DataSummons>.Instance.GetEvolveInfo(m_nPrevID);
            EvolveIconSet(EvolveInfo);
            IconSetCount = EvolveInfo.Count;
        }
        else
        {
            if (summonIDs == null)
                return;

            EvolveIconSet(summonIDs);
            IconSetCount = summonIDs.Count;
        }
    }

    void EvolveIconSet(List<int> evolve)
    {
        DataSummons tSummonData = null;
        int index = 0;
        for (int i = 0, iMax = evolve.Count; i < iMax; ++i)
        {
            tSummonData = TableData<TableSummons, DataSummons>.Instance.Find(evolve[i]);
            // The slot comes from the summon's rank, not its position in the list: rank 2 fills
            // slot 1. Every rank therefore needs a matching anchor.
            index = tSummonData.Rank - 1;
            m_uiSummonIcon[index].SetMode(NHGUIItem_SummonIconLong.eType.Info);
            m_uiSummonIcon[index].SetSummonInfo(tSummonData);
            m_uiSummonIcon[index].ReflashState();
            m_uiSummonIcon[index].cachedWidget.color = new Color(1, 1, 1, 1);

            // An arrow is lit after each entry but the last: ranks 1, 2 and 3 light arrows 0 and
            // 1.
            if (i < iMax - 1 && index < uiSprArrowArr.Length)
                uiSprArrowArr[index].cachedGameObject.SetActive(true);
        }
    }

    void OnClickItem(NHGUIItem_SummonIconLong _item)
    {
        if (_item.GetDataSummons == null) return;

        // A temporary Summons with gem slot 1 and the clicked summon's ID is built only to feed
        // the preview.
        ZenriMex.Summons tempSummonInfo = new ZenriMex.Summons(
                                                new ZenriMex.SummonsInfo()
                                                {
                                                    m_GemSlot = 1,
                                                    m_KindID = _item.GetDataSummons.ID
                                                });

        // An already open preview is updated in place rather than shown again.
        if (NHGUIPopup<NHPopup_SummonPreview>.isVisible)
        {
            NHGUIPopup<NHPopup_SummonPreview>.self.SetSummonBone(tempSummonInfo);
            NHGUIPopup<NHPopup_SummonPreview>.self.SetSummon(tempSummonInfo);
        }
        else
        {
            NHGUIPopup<NHPopup_SummonPreview>.Show(tempSummonInfo, NHPopup_SummonPreview.eCallType.Book);
        }
    }
}
