/*
 * Plays an animation for a target and a material summon and hands the target to ReinforceOver.
 * SetAnimIcon shows TestPanel and this object. In client mode None it only plays the animation;
 * otherwise it sets both icons, stores the target, plays the animation and registers
 * SkipResultView. The public Particle_1 to Particle_3 methods spawn effects at matching
 * ParticleTarget positions. SkipResultView destroys them, delivers the result and closes through
 * Enables.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using ZenriMex;

public class InSummonOverAnimKey : MonoBehaviour
{
    public InSumMgrReinforceOver ReinforceOver;

    [System.Serializable]
	public struct AnimIcon
	{
		public GameObject Parent;
		public UISprite Icon;
	}

    public AnimIcon TargetIcon;
    public AnimIcon SummonIcons;
    public Animation Anim;

    /// <summary>
    /// Target stored by SetAnimIcon and cleared after SetResultView.
    /// </summary>
    Summons target;
    
    /// <summary>
    /// Paired by index with Particle; each needs at least three entries for Particle_1 to
    /// Particle_3.
    /// </summary>
    public Transform[] ParticleTarget;
    public GameObject[] Particle;

    public GameObject TestPanel;

    GameObject m_Particle_1;
    GameObject m_Particle_2;
    GameObject m_Particle_3;

    public void SetAnimIcon(Summons target, Summons summon)
    {
        NGUITools.SetActive(TestPanel, true);
        NGUITools.SetActive(this.gameObject, true);

        // In mode None the icons are not set and no path is registered.
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            Anim.Play();
            return;
        }

        ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(target.KindID);
        ProtoData.SummonsProtoInfo info2 = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);

        TargetIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
        TargetIcon.Icon.spriteName = info.File1;

        SummonIcons.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info2.ID);
        SummonIcons.Icon.spriteName = info2.File1;

        this.target = target;

        Anim.Play();

        UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new System.Action[1] { SkipResultView });

        GlobalData.Instance.bTownUIUpdate = true;
    }

    void SkipResultView()
    {
        if (m_Particle_1 != null) { Destroy(m_Particle_1); m_Particle_1 = null; }
        if (m_Particle_2 != null) { Destroy(m_Particle_2); m_Particle_2 = null; }
        if (m_Particle_3 != null) { Destroy(m_Particle_3); m_Particle_3 = null; }

        SetAnimResult();
        Enables();
        // Enables has just run, so the delayed call scheduled in mode None is cancelled to keep it
        // from running a second time.
        CancelInvoke("Enables");
    }

    void SetAnimResult()
    {
        // In mode None the panel stays visible, and Enables is scheduled one second later.
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            NGUITools.SetActive(TestPanel, true);
            Invoke("Enables", 1.0f);
            NGUITools.SetActive(this.gameObject, false);
            return;
        }

        if (ReinforceOver != null)
        {
            ReinforceOver.SetResultView(target);
        }

        // After delivering the result, TestPanel and this object are hidden.
        NGUITools.SetActive(TestPanel, false);
        NGUITools.SetActive(this.gameObject, false);
        target = null;
    }

    void Enables()
    {
        // Removes this object's path from the state machine, then hides it.
        UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        NGUITools.SetActive(this.gameObject, false);
    }

    public void Particle_1()
    {
        // Each ParticleN method stores its instance so SkipResultView can destroy it.
        m_Particle_1 = Instantiate(Particle[0], ParticleTarget[0].position, Quaternion.identity) as GameObject;
    }

    public void Particle_2()
    {
        m_Particle_2 = Instantiate(Particle[1], ParticleTarget[1].position, Quaternion.identity) as GameObject;
    }

    public void Particle_3()
    {
        m_Particle_3 = Instantiate(Particle[2], ParticleTarget[2].position, Quaternion.identity) as GameObject;
    }

    void SetAnimPlayEndFunc()
    {
    }
}
