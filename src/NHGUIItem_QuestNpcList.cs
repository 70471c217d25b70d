/*
 * Shows one town NPC in the quest list with its dialog-speaker portrait, name and quest indicator,
 * and forwards clicks to an action supplied by the caller. SetQuestInfo replaces any portrait
 * spawned earlier, records the NPC and callback, and tints the portrait gray when the NPC has no
 * indicator. The button handler set up in Awake reads that recorded state.
 */
using UnityEngine;

public class NHGUIItem_QuestNpcList : MonoBehaviour
{
	#region Inspector
	private GameObject thisGameobject;
	public GameObject uiGoIndicatorAnchor;
	private IconPackage m_uiIndicatorPackage;

	public GameObject uiGoAnchor;
	private GameObject opennedNPC;

	public UIButton uiButton;
	public UILabel uiLabNpcName;
	#endregion

	#region Private Variable
	private DataQuestTownNPC currentNpc;
	private string m_npcName;
	private NHIndicator.eIndicatorType indicate = NHIndicator.eIndicatorType.None;
	private System.Action<DataQuestTownNPC> m_ClickFunc;
	private UIWidget iconTexture;

	#endregion

	#region Property
	/// <summary>
	/// Caches the GameObject on first access and returns the cached one afterwards.
	/// </summary>
	public GameObject cachedGameObject
	{
		get
		{
			if (thisGameobject == null)
			{
				thisGameobject = base.gameObject;
			}
			return thisGameobject;
		}
	}
	
	public string NpcObjectName { get { return this.m_npcName; } }

	public NHIndicator.eIndicatorType IndicateType { get { return this.indicate; } }
	#endregion

	#region Method
	
	private void Awake()
	{
		if (uiButton != null)
		{
			EventDelegate.Set(this.uiButton.onClick, () =>
			{
				// Clicks do nothing for an NPC without an indicator, or when no callback was
				// given.
				if (indicate != NHIndicator.eIndicatorType.None && m_ClickFunc != null)
					m_ClickFunc(currentNpc);
			});
		}
	}

	public void SetQuestInfo(DataQuestTownNPC npc, System.Action<DataQuestTownNPC> func = null)
	{
		// Destroying the old portrait first stops a reused row from stacking portraits.
		// iconTexture is cleared so it never points at the destroyed one.
		if (null != opennedNPC)
		{
			NGUITools.Destroy(opennedNPC);
			iconTexture = null;
		}

		DataQuestTownNPC questNPC = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find(npc.ID);
		DataDialogSpeaker dialogSpeaker = TableData<TableDialogSpeaker, DataDialogSpeaker>.Instance.Find(npc.DialogSpeakerID);
		GameObject pftex = NHAssets.Load<GameObject>(dialogSpeaker.PrefabPath());
		if (null != pftex)
		{
			opennedNPC = NGUITools.AddChild(uiGoAnchor, pftex);
			iconTexture = opennedNPC.GetComponent<UITexture>();
		}

		uiLabNpcName.text = npc.GetStrName();
		this.currentNpc = npc;
		this.m_npcName = npc.GameObjectName;
		this.m_ClickFunc = func;

		indicate = NHIndicator.Instance.GetNpcIndicator(npc.GameObjectName);
		// The indicator package is loaded once and reused on later calls.
		if (m_uiIndicatorPackage == null){
			m_uiIndicatorPackage = IconPackage.Load(this.uiGoIndicatorAnchor, "Indicator");
		}
		if (indicate == NHIndicator.eIndicatorType.None){
			m_uiIndicatorPackage.IconClear();
		}
		else{
			m_uiIndicatorPackage.SetIcon(IconPackage.eIconType.Indicator, (int)indicate);
		}

		// The portrait is full white when there is an indicator and otherwise about 0.31 gray
		// (78/255) on each color channel. This step is skipped when the prefab failed to load or
		// has no UITexture.
		if (this.iconTexture != null)
			this.iconTexture.color = (indicate != NHIndicator.eIndicatorType.None) ? new UnityEngine.Color(1, 1, 1, 1) : new UnityEngine.Color(78/255.0f, 78/255.0f, 78/255.0f, 1);
	}
	#endregion
}
