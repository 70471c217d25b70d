/*
 * Plays an animation joining a target summon and a material summon, with an optional result icon.
 * SetAnimIcons sets the icons from kind IDs, spawns two particle effects, plays the Animation and
 * registers SkipResultView with the UI state machine when one exists. SkipResultView destroys the
 * particles, passes the stored summon to the active evolve or compose view, then removes the path
 * and hides. OnEnable runs SetAnimIcons with fixed kind IDs 11, 12 and 13 and a null summon when
 * no state machine exists and the client mode is None.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using ZenriMex;

public class InSummonEvolveComposeAnim : MonoBehaviour
{
    public InSumMgrEvolve EvolveSummon;
    public InSumMgrCompose ComposeSummon;

    [System.Serializable]
	public struct AnimIcon
	{
		public GameObject Parent;
		public UISprite Icon;
	}

    public AnimIcon TargetIcon;
    public AnimIcon SummonIcon;
    public AnimIcon ResultIcon;
    public Animation Anim;

    public Transform TargetTrans;
    public GameObject FX_Particle_1;
    public GameObject FX_Particle_2;

    [HideInInspector]
    public TownInven m_inven;

    /// <summary>
    /// Summon handed to the result view; it is separate from the kind IDs used only for icons.
    /// </summary>
    private Summons m_TargetSum;
    private GameObject m_Particle_1;
    private GameObject m_Particle_2;

    void OnEnable()
    {
        if (UIStateMachine.StaticUIMachine == null && ZenriMexMgr.ModeID == ClientMode.None)
        {
            Summons target = new Summons(new SummonsInfo()
            {
                m_KindID = 11
            });

            Summons summon = new Summons(new SummonsInfo()
            {
                m_KindID = 12
            });

            Summons result = new Summons(new SummonsInfo()
            {
                m_KindID = 13
            });

            SetAnimIcons(null, target.KindID, summon.KindID, result);
        }
    }

    /// <summary>
    /// targetID and summonID pick the icons, while s is the object later passed on. A null result
    /// clears the result icon's atlas.
    /// </summary>
    public void SetAnimIcons(Summons s, int targetID, int summonID, Summons result = null)
    {
        NGUITools.SetActive( this.gameObject, true );
        m_TargetSum = s;
        {
            ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(targetID);

            TargetIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
            TargetIcon.Icon.spriteName = info.File1;

            ProtoData.SummonsProtoInfo info2 = ProtoData.SummonsProto.GetSummonsInfo(summonID);

            SummonIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info2.ID);
            SummonIcon.Icon.spriteName = info2.File1;
        }

        if (result != null)
        {
            ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(result.KindID);

            ResultIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
            ResultIcon.Icon.spriteName = info.File1;
        }
        else
        {
            ResultIcon.Icon.atlas = null;
        }


        if (UIStateMachine.StaticUIMachine != null)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
            UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new System.Action[1] { SkipResultView });
        }


        // The first effect spawns at TargetTrans and the second at the result icon; both live
        // until SkipResultView.
        m_Particle_1 = Instantiate(FX_Particle_1, TargetTrans.position, Quaternion.identity) as GameObject;

        m_Particle_2 = Instantiate(FX_Particle_2, ResultIcon.Icon.transform.position, Quaternion.identity) as GameObject;
        Anim.Play();
        
        GlobalData.Instance.bTownUIUpdate = true;
    }

    void SkipResultView()
    {
        if (m_Particle_1 != null) { Destroy(m_Particle_1); m_Particle_1 = null; }
        if (m_Particle_2 != null) { Destroy(m_Particle_2); m_Particle_2 = null; }

        SetAnimResult();
        SetAnimPlayEndFunc();
    }

    void SetAnimResult()
    {
        // Nothing is passed on until m_inven has been assigned, and in that case m_TargetSum is
        // not cleared either.
        if (m_inven == null)
            return;

        // Each view receives the summon only while its GameObject is active.
        if (EvolveSummon.gameObject.activeSelf)
        {
            EvolveSummon.SetResultView(m_TargetSum);
        }

        if (ComposeSummon.gameObject.activeSelf)
        {
            ComposeSummon.SetResultView(m_TargetSum);
        }
        
        m_TargetSum = null;
    }

    /// <summary>
    /// Removes this object's path from the state machine, then hides the panel.
    /// </summary>
    void SetAnimPlayEndFunc()
    {
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        NGUITools.SetActive(this.gameObject, false);
    }
}
