/*
 * Plays a fusion animation with result, summon and material icons, then lets the player view the
 * resulting summon. ShowPopup forwards its arguments to the base Show in the same order as
 * ShowWindow's parameters. ShowWindow fills the icon slots, spawns two particle effects, starts
 * the animation and keeps the result object ID in a field. SetResultFunc later looks that ID up in
 * the user's inventory and opens the preview popup, which closes this popup when it finishes.
 * OnDisable destroys the spawned particle clones.
 */
using System;
using UnityEngine;
using ZenriMex;

public class NHPopup_SummonFusionAnim : NHGUIPopup<NHPopup_SummonFusionAnim>
{
	public Animation	uiAnimFusion;
	public GameObject	uiGoResultSlot, uiGoSummonSlot, uiGoMaterialSlot;
	
	/// <summary>
	/// Icon packages are loaded into their slots on the first show and reused afterwards.
	/// </summary>
	private IconPackage m_uiResultPackage = null;
	private IconPackage m_uiSummonPackage = null;
    private IconPackage m_uiMaterialPackage = null;

	public Transform	uiTrParticle;
	/// <summary>
	/// Templates attached once to this object; the m_ fields hold the clones spawned from them on
	/// each show, which OnDisable destroys.
	/// </summary>
	private GameObject	uiGoParticle_1, uiGoParticle_2;
	private GameObject	m_uiGoParticle_1, m_uiGoParticle_2;

	private ulong m_uResultOID = 0;

    protected new void Awake()
    {
        base.Awake();
    }

    public override void OnBack()
    {

    }

    public void OnEnable()
    {

    }

	public void OnDisable()
	{
		if( m_uiGoParticle_1 != null )
		{
			UnityEngine.Object.Destroy(m_uiGoParticle_1);
		}
		m_uiGoParticle_1 = null;

		if( m_uiGoParticle_2 != null )
		{
			UnityEngine.Object.Destroy(m_uiGoParticle_2);
		}
		m_uiGoParticle_2 = null;
	}

	public static void ShowPopup(int result_kind_id, int summon_kind_id, int material_kind_id, ulong resultOID = 0, Action<PopupReply> _callBack = null)
	{
		NHGUIPopup<NHPopup_SummonFusionAnim>.Show(_callBack, result_kind_id, summon_kind_id, material_kind_id, resultOID);
	}

	void ShowWindow(int result_kind_id, int summon_kind_id, int material_kind_id, ulong resultOID)
	{
		if( m_uiResultPackage == null )
		{
			m_uiResultPackage = IconPackage.Load(uiGoResultSlot, string.Empty);
		}
		// A kind ID of zero or less leaves the slot showing whatever icon it had before.
		if( result_kind_id > 0 )
		{
			m_uiResultPackage.SetIcon(IconPackage.eIconType.Summon_Face, result_kind_id);
		}


        if (m_uiSummonPackage == null)
        {
            m_uiSummonPackage = IconPackage.Load(uiGoSummonSlot, string.Empty);
        }
        if (summon_kind_id > 0)
        {
            m_uiSummonPackage.SetIcon(IconPackage.eIconType.Summon_Face, summon_kind_id);
        }


        if (m_uiMaterialPackage == null)
        {
            m_uiMaterialPackage = IconPackage.Load(uiGoMaterialSlot, string.Empty);
        }
        if (material_kind_id > 0)
        {
            m_uiMaterialPackage.SetIcon(IconPackage.eIconType.Summon_Face, material_kind_id);
        }

        if (uiGoParticle_1 == null)
        {
            uiGoParticle_1 = NHCommonUtils.AttachParticleObject(gameObject, "SUMMON_FUSION_STEP_1");
        }
        if (uiGoParticle_2 == null)
        {
            uiGoParticle_2 = NHCommonUtils.AttachParticleObject(gameObject, "SUMMON_FUSION_STEP_2");
        }

		m_uiGoParticle_1 = Instantiate(uiGoParticle_1, uiTrParticle.position, Quaternion.identity) as GameObject;
		m_uiGoParticle_2 = Instantiate(uiGoParticle_2, uiGoResultSlot.transform.position, Quaternion.identity) as GameObject;

        uiAnimFusion.Play();

		m_uResultOID = resultOID;
	}

	void SetResultFunc()
	{		
		SummonsInven summonInven = ArdorServer.MyUser.SummonInven;
		// If no summon with the stored ID is found, nothing is opened and this popup stays up.
		Summons s = summonInven.FindSummons(m_uResultOID);
		
		if (s == null)
			return;

		NHGUIPopup<NHPopup_SummonPreview>.Action.Show(new object[]{s, NHPopup_SummonPreview.eCallType.Inven}).OnFinished(() => {
			NHGUIWindow.SendPopupEvent(gameObject, "OnCancel");
		});

	}

	void SetPopupEndFunc()
	{

	}

}
