/*
 * Shows a summon face icon under uiGoAnchor. The icon package is loaded on the first SetSummonIcon
 * call and reused after that, and cachedGameObject caches gameObject lazily.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_SummonReinfroceIcon : MonoBehaviour
{
    public GameObject 	uiGoAnchor;
	private IconPackage m_uiFaceIconPackage;
    private GameObject	m_thisGameObject;
                    
	public GameObject cachedGameObject
	{
		get
		{
			if (this.m_thisGameObject == null)
			{
				this.m_thisGameObject = gameObject;
			}
			return this.m_thisGameObject;
		}
	}

	public void SetSummonIcon(int _kind_id = 0)
	{
		if (m_uiFaceIconPackage == null)
		{
			m_uiFaceIconPackage = IconPackage.Load (uiGoAnchor, string.Empty);
		}
		m_uiFaceIconPackage.SetIcon (IconPackage.eIconType.Summon_Face, _kind_id);
	}
}
