/*
 * Result popup for the five deck slots: it shows the crowns gained and, for each slot whose summon
 * OID is in the given list, a fresh icon under that slot's anchor. Anchors without a match are
 * hidden and the grid is re-laid out, so only matched slots take up space.
 */
using ZenriMex;
using UnityEngine;

/// <summary>
/// 교감 결과 창
/// </summary>
public class NHPopup_Friendship : NHGUIPopup<NHPopup_Friendship>
{

    public UIButton uiBtnClose;

    public GameObject[] summonAnchors;

    public UILabel m_LabelGetCrown;

    public UIGrid grid;
    
    public NHGUIItem_SummonIcon summonIcon;

    protected void Awake()
    {
        base.Awake();
        if (uiBtnClose != null)
            EventDelegate.Set(uiBtnClose.onClick, OnCancel);
    }

    void ShowWindow(ulong[] SummonsOID, int AddedCash)
    {
        SummonsDeck summonsDeck = ZenriMex.ArdorServer.MyUser.MainCharacter.summonsDeck;
        m_LabelGetCrown.text = string.Format(TextLoader.Get(eCommon.UI_INTIMACY_GET_CROWN), AddedCash);
        // Slots 0-4, so summonAnchors needs at least five entries.
        for (byte idx = 0; idx < 5; ++idx)
        {
            Summons sm = summonsDeck.GetSummons(idx);
            bool specified = false;
            // Old icons, inactive ones included, are destroyed first; Destroy takes effect at the
            // end of the frame, after the new icon has been added.
            foreach (NHGUIItem_SummonIcon oldIcon in summonAnchors[idx].GetComponentsInChildren<NHGUIItem_SummonIcon>(true))
                Destroy(oldIcon.gameObject);
            if (null != sm)
            {
                for (int i = 0; i < SummonsOID.Length; i++)
                {
                    if (sm.OID == SummonsOID[i])
                    {
                        // A new icon is added on each call after the anchor's old icons are removed.
                        GameObject uiGoSummonIcon = NGUITools.AddChild(summonAnchors[idx], summonIcon.gameObject);
                        NHGUIItem_SummonIcon uiSummonIcon = uiGoSummonIcon.GetComponent<NHGUIItem_SummonIcon>();

                        uiSummonIcon.SetSummonInfo(sm);
                        uiSummonIcon.ReflashState();
                        specified = true;
                        // One icon per slot: the first matching OID ends the search.
                        break;
                    }
                }
            }

            if (specified)
            {
                NGUITools.SetActive(summonAnchors[idx], true);
            }
            else
            {
                NGUITools.SetActive(summonAnchors[idx], false);
            }
        }
        grid.Reposition();
    }
}
