/*
 * Shows which buff and debuff icons are active in game. Awake builds a pool of up to 24 icon
 * widgets under the anchor and groups the buff icon table rows by icon name into buff and debuff
 * maps. It then labels the pool slots in that order, buffs first, with text looked up by row ID.
 * ShowWindow hides every slot, then re-enables each slot whose icon name matches the table row
 * found for a passed buff.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class NHPopup_InGameStateIcon : NHGUIPopup<NHPopup_InGameStateIcon>
{
    /// <summary>
    /// Pool size. Distinct icons beyond this many get no slot and are never shown.
    /// </summary>
    protected const int maxStateIconCount = 24;

    public GameObject uiDetailStateIconAnchor;
    public GameObject uiDetailStateIconPrefab;


    protected UIGrid uiStateIconGrid;

    protected NHGUIItem_InGameDetailStateIcon[] uiStateIcons = new NHGUIItem_InGameDetailStateIcon[maxStateIconCount];

    /// <summary>
    /// Keyed by icon name, so several table rows that share one icon fill a single slot. The first
    /// row met for a name is the one kept.
    /// </summary>
    protected Dictionary<string, DataBuffIcon> dataBuffs = new Dictionary<string, DataBuffIcon>();
    protected Dictionary<string, DataBuffIcon> dataDebuffs = new Dictionary<string, DataBuffIcon>();

    #region UNITY_FUNCTIONS
    protected void Awake()
    {
        base.Awake();

        if (uiDetailStateIconAnchor != null)
        {
            if (uiDetailStateIconPrefab != null)
            {
                for (int i = 0; i < uiStateIcons.Length; i++)
                {
                    var go = NGUITools.AddChild(uiDetailStateIconAnchor, uiDetailStateIconPrefab);
                    if (go != null)
                    {
                        uiStateIcons[i] = go.GetComponent<NHGUIItem_InGameDetailStateIcon>();
                    }
                }
            }

            uiStateIconGrid = uiDetailStateIconAnchor.GetComponent<UIGrid>();
            if (uiStateIconGrid != null)
            {
                // Flags the grid to lay out the newly added children on its next update.
                uiStateIconGrid.repositionNow = true;
            }
        }

        var nTableDataCount = TableData<TableBuffIcon, DataBuffIcon>.Instance.GetDataClassCount();

        for (int i = 0; i < nTableDataCount; i++)
        {
            var iconData = TableData<TableBuffIcon, DataBuffIcon>.Instance.GetDataClass(i);
            // Rows whose Icon is the string "0" are left out of both maps.
            if (iconData.Icon == "0")
            {
                continue;
            }

            // A nonzero Buff field files the row as a buff; zero files it as a debuff.
            if (iconData.Buff != 0)
            {
                if (dataBuffs.ContainsKey(iconData.Icon) == false)
                {
                    dataBuffs.Add(iconData.Icon, iconData);
                }
            }
            else
            {
                if (dataDebuffs.ContainsKey(iconData.Icon) == false)
                {
                    dataDebuffs.Add(iconData.Icon, iconData);
                }
            }
        }

        // prefab init.
        {
            int index = 0;
            foreach (var item in dataBuffs)
            {
                if (index >= uiStateIcons.Length)
                {
                    break;
                }

                var iconData = item.Value;
                var buffTextContent = TextLoader.Get(Files.InGameBuffText, iconData.ID);

                uiStateIcons[index].Init(iconData.Icon, buffTextContent);
                ++index;
            }

            // Debuff slots continue the index after the buffs, so debuffs are the first to be
            // dropped when the pool fills.
            foreach (var item in dataDebuffs)
            {
                if (index >= uiStateIcons.Length)
                {
                    break;
                }

                var iconData = item.Value;
                var buffTextContent = TextLoader.Get(Files.InGameBuffText, iconData.ID);

                uiStateIcons[index].Init(iconData.Icon, buffTextContent);
                ++index;
            }
        }
    }


    #endregion

    void ShowWindow(List<Buff> buffs)
    {
        // Reset all slots first, so icons lit by an earlier call do not stay on.
        for (int i = 0; i < uiStateIcons.Length; i++)
        {
            uiStateIcons[i].Enable(false);
        }

        for (int i = 0; i < buffs.Count; i++)
        {
            // Looks up the row by buff type and option ID. Buffs with no row are skipped.
            var table = TableData<TableBuffIcon, DataBuffIcon>.Instance.Find(buffs[i].BuffType, buffs[i].BufOptID);
            if (table == null)
            {
                continue;
            }

            if (i >= uiStateIcons.Length)
            {
                break;
            }

            // Linear search by icon name. Several buffs that share one icon light the same slot.
            for (int x = 0; x < uiStateIcons.Length; x++)
            {
                if (uiStateIcons[x].IconName == table.Icon)
                {
                    uiStateIcons[x].Enable(true);
                    break;
                }
            }
        }
    }
}
