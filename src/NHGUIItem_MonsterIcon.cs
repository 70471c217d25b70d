/*
 * Shows a monster's face icon. The first call loads a "Face" icon package under uiFaceIconAnchor,
 * and every call sets it from info.NO.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_MonsterIcon : MonoBehaviour
{
    public GameObject uiFaceIconAnchor;
    IconPackage m_uiFaceIconPackge;

    public void SetMonsterIcon(DataMonster info)
    {
        if (m_uiFaceIconPackge == null)
            m_uiFaceIconPackge = IconPackage.Load(uiFaceIconAnchor, "Face");

        m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Monster_Face, info.NO);
    }
}	// class NHGUIItem_MonsterIcon
