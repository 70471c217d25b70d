/*
 * Lets the player pick a main sort type for equipment icons. ShowWindow seeds m_ndefault from
 * NHGUIItem_EquipIcon.eMainType. Each button calls IconTapSort with its array index cast to
 * eSortMainType and a NONE subtype, but only when that index differs from m_ndefault. Every button
 * then calls OnOK, and so does the back object.
 */
using UnityEngine;

public class NHPopup_EquipItemInvenSort : NHGUIPopup<NHPopup_EquipItemInvenSort>
{
    #region UI REFERENCING
    public GameObject uiGoBack;
    public UIToggle[] uitoggle;
    public UIButton[] uiBtnMainTypes;
    #endregion

    int m_ndefault = 0;

    #region UNITY_FUNCTIONS
    protected new void Awake()
    {
        base.Awake();

        UIEventListener.Get(uiGoBack).onClick = delegate(GameObject param)
        {
            OnOK();
        };


        for (int i = 0, cnt = uiBtnMainTypes.Length; i < cnt; i++)
        {
            // Per-iteration copy, so each closure keeps its own button index instead of the final
            // loop value.
            int index = i;
            EventDelegate.Set(uiBtnMainTypes[i].onClick, delegate ()
            {
                if (m_ndefault != index)
                {
                    m_ndefault = index;
                    NHGUIItem_EquipIcon.IconTapSort((NHGUIItem_EquipIcon.eSortMainType)index, NHGUIItem_EquipIcon.eSortSubType.NONE);

                }

                OnOK();
            });
        }
    }

    void OnEnable()
    {
    }
    void OnDisable() { }
    #endregion


    #region ETC FUNCTION    

    void ShowWindow()
    {
		m_ndefault = (int)NHGUIItem_EquipIcon.eMainType;
    }
    #endregion
}
