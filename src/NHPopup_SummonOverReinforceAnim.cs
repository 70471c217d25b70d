/*
 * Plays an over-reinforce animation between a summon icon and a material icon, then opens the
 * preview for the resulting summon. ShowWindow fills the two slots, starts the animation and
 * stores the result object ID. Particle_1 to Particle_3 each attach their effect template once and
 * spawn a clone at the matching uiTrTarget transform, so that array needs at least three entries.
 * SetResultFunc looks up the stored ID in the user's inventory and shows the preview in inventory
 * mode, closing this popup when the preview finishes. SetPopupEndFunc calls OnBack instead.
 */
using UnityEngine;
using System;
using ZenriMex;

public class NHPopup_SummonOverReinforceAnim : NHGUIPopup<NHPopup_SummonOverReinforceAnim>
{
	public Animation	uiAnimOverReinforce;
    public GameObject uiGoSummonSlot, uiGoMaterialSlot;

    public Transform[] uiTrTarget;

    private IconPackage m_uiSummonPackage = null;
    private IconPackage m_uiMaterialPackage = null;

	/// <summary>
	/// Effect templates, one per step, attached on first use and reused across shows; the
	/// m_uiParticle fields keep the latest clone of each.
	/// </summary>
	GameObject[] uiGoParticles = new GameObject[3];

	GameObject m_uiParticle_1, m_uiParticle_2, m_uiParticle_3;

	ulong m_uResultOID = 0;

	protected new void Awake()
	{
        base.Awake();
    }

    public void OnEnable()
    {
       
    }

	public void OnDisable()
	{
		
	}

    void ShowWindow(int summon_kind_id, int material_kind_id, ulong resultOID)
    {
        if (m_uiSummonPackage == null)
        {
            m_uiSummonPackage = IconPackage.Load(uiGoSummonSlot, string.Empty);
        }
        // Kind IDs of zero or less leave the slot's previous icon in place.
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

        uiAnimOverReinforce.Play();

		m_uResultOID = resultOID;
    }

	void Particle_1()
	{
		if( uiGoParticles[0] == null )
		{
			uiGoParticles[0] = NHCommonUtils.AttachParticleObject(gameObject, "SUMMON_OVERREINFORCE_STEP_1");
		}
		m_uiParticle_1 = Instantiate(uiGoParticles[0], uiTrTarget[0].position, Quaternion.identity) as GameObject;
	}

	void Particle_2()
	{
		if (uiGoParticles[1] == null)
		{
			uiGoParticles[1] = NHCommonUtils.AttachParticleObject(gameObject, "SUMMON_OVERREINFORCE_STEP_2");
		}
		m_uiParticle_2 = Instantiate(uiGoParticles[1], uiTrTarget[1].position, Quaternion.identity) as GameObject;
	}

	void Particle_3()
	{
		if (uiGoParticles[2] == null)
		{
			uiGoParticles[2] = NHCommonUtils.AttachParticleObject(gameObject, "SUMMON_OVERREINFORCE_STEP_3");
		}
		m_uiParticle_3 = Instantiate(uiGoParticles[2], uiTrTarget[2].position, Quaternion.identity) as GameObject;
	}

	void SetResultFunc()
	{		
		SummonsInven summonInven = ArdorServer.MyUser.SummonInven;
		Summons s = summonInven.FindSummons(m_uResultOID);
		
		if (s == null)
			return;
	
        NHGUIPopup<NHPopup_SummonPreview>.Action.Show(new object[] { s, NHPopup_SummonPreview.eCallType.Inven }).OnFinished(() => {
            NHGUIWindow.SendPopupEvent(gameObject, "OnCancel");
        });

	}

	void SetPopupEndFunc()
	{
		OnBack();
	}

}
