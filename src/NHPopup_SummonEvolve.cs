/*
 * Shows a titled popup around one evolve item, which is built once from a prefab under the anchor
 * and reused on later shows. Each show refreshes the item for the given summon and makes a click
 * on it close the popup.
 */
using UnityEngine;
using ZenriMex;

public class NHPopup_SummonEvolve : NHGUIPopup<NHPopup_SummonEvolve> 
{
    public GameObject	uiGoAnchor;
	public GameObject	uiGoObject;
    public UILabel		uiLabITitle;

    private NHGUIItem_Library_Evolve	uiEvolveItem;

	public NHPopup_SummonEvolve()
	{

	}

	protected new void Awake()
	{
		base.Awake();
	}

    private void ShowWindow(DataSummons summon)
    {
        uiLabITitle.text = NHCommonUtils.Fmt("{0} {1}", TextLoader.Get(Files.SummonsName, summon.ID), TextLoader.Get(eCommon.EVOLVE_VIEW));

        if (uiEvolveItem == null)
        {
            uiEvolveItem = NGUITools.AddChild(uiGoAnchor, uiGoObject).GetComponent<NHGUIItem_Library_Evolve>();
        }

        uiEvolveItem.SetEvolveInfo(summon.ID);
        uiEvolveItem.SetClickFunc(OnCancel);
        uiEvolveItem.ReflashState(true);
    }
}
