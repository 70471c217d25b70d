/*
 * Plays an item fusion animation popup: it fills three icon slots for the result, summon and
 * material items, spawns two particle effects and starts the fusion Animation. ShowPopup hands the
 * three kind IDs, the result OID and the callback to the base Show, and ShowWindow takes those
 * same arguments. Icon packages and particle templates are created once and reused on later
 * showings. The particle clones are made on each showing and destroyed in OnDisable.
 * SetPopupEndFunc closes the popup through OnBack.
 */
using UnityEngine;
using ZenriMex;

public class NHPopup_ItemFusionAnim : NHGUIPopup<NHPopup_ItemFusionAnim>
{
    public Animation uiAnimFusion = null;
    public GameObject uiGoResultSlot = null;
    public GameObject uiGoSummonSlot = null;
    public GameObject uiGoMaterialSlot = null;

    /// <summary>
    /// Loaded lazily from the matching slot GameObject on the first ShowWindow and kept for later
    /// showings.
    /// </summary>
    private IconPackage m_uiResultPackage = null;
    private IconPackage m_uiSummonPackage = null;
    private IconPackage m_uiMaterialPackage = null;


    public Transform uiTrParticle = null;

    /// <summary>
    /// Particle templates attached to this popup's GameObject once; ShowWindow clones them rather
    /// than showing them directly.
    /// </summary>
    private GameObject uiGoParticle_1 = null;
    private GameObject uiGoParticle_2 = null;

    /// <summary>
    /// Clones of the templates made by ShowWindow; OnDisable destroys them and clears the
    /// references.
    /// </summary>
    private GameObject m_uiGoParticle_1 = null;
    private GameObject m_uiGoParticle_2 = null;

    protected void Awake()
    {
        base.Awake();
    }

    public void OnEnable()
    {

    }

    public void OnDisable()
    {
        if (m_uiGoParticle_1 != null)
        {
            GameObject.Destroy(m_uiGoParticle_1);
        }
        m_uiGoParticle_1 = null;

        if (m_uiGoParticle_2 != null)
        {
            GameObject.Destroy(m_uiGoParticle_2);
        }
        m_uiGoParticle_2 = null;
    }

    public static void ShowPopup(int result_kind_id, int summon_kind_id, int material_kind_id, ulong resultOID = 0, System.Action<PopupReply> _callBack = null)
    {
        Show(_callBack, result_kind_id, summon_kind_id, material_kind_id, resultOID);
    }

    private void ShowWindow(int result_kind_id, int summon_kind_id, int material_kind_id, ulong resultOID)
    {
        if (m_uiResultPackage == null)
        {
            m_uiResultPackage = IconPackage.Load(uiGoResultSlot, string.Empty);
        }
        // A kind ID of zero or below leaves the slot's current icon unchanged, so a slot can keep
        // the icon from an earlier showing.
        if (result_kind_id > 0)
            m_uiResultPackage.SetIcon(IconPackage.eIconType.Item, result_kind_id);


        if (m_uiSummonPackage == null)
        {
            m_uiSummonPackage = IconPackage.Load(uiGoSummonSlot, string.Empty);
        }
        if (summon_kind_id > 0)
            m_uiSummonPackage.SetIcon(IconPackage.eIconType.Item, summon_kind_id);


        if (m_uiMaterialPackage == null)
        {
            m_uiMaterialPackage = IconPackage.Load(uiGoMaterialSlot, string.Empty);
        }
        if (material_kind_id > 0)
            m_uiMaterialPackage.SetIcon(IconPackage.eIconType.Item, material_kind_id);

        
        if (uiGoParticle_1 == null)
        {
            uiGoParticle_1 = NHCommonUtils.AttachParticleObject(gameObject, "ITEM_FUSION_STEP_1");
        }
        if (uiGoParticle_2 == null)
        {
            uiGoParticle_2 = NHCommonUtils.AttachParticleObject(gameObject, "ITEM_FUSION_STEP_2");
        }
        // The first clone spawns at uiTrParticle and the second at the result slot, both with no
        // rotation.
        m_uiGoParticle_1 = Instantiate(uiGoParticle_1, uiTrParticle.position, Quaternion.identity) as GameObject;
        m_uiGoParticle_2 = Instantiate(uiGoParticle_2, uiGoResultSlot.transform.position, Quaternion.identity) as GameObject;

        uiAnimFusion.Play();

    }

    private void SetResultFunc()
    {
    }

    private void SetPopupEndFunc()
    {
        OnBack();
    }
}
