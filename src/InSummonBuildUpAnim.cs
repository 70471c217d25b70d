/*
 * Plays a build-up animation in which source icons, either summons or items, fly along random
 * curved paths into a target summon's icon. The chosen result view then receives the target
 * summon. Either SetAnimIcons overload sets the icons, lays the sources out in a row, starts a
 * HOTween path tween per icon, spawns the particle effect and plays the Animation. When a UI state
 * machine exists, it also registers SkipResultView with it. SkipResultView stops the animation,
 * destroys the particle, passes the target to every active result view through SetAnimResult and
 * hides the panel. OnEnable builds item data from fixed kind IDs and runs the item overload when
 * no state machine exists and the client mode is None.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using ZenriMex;
using ProtoData;

public class InSummonBuildUpAnim : MonoBehaviour
{
    /// <summary>
    /// Result views; SetAnimResult calls only the ones whose GameObject is active.
    /// </summary>
    public InSumMgrReinforce reinforce;
    public InSumMgrReinforceSkill reinskill;
	
	[System.Serializable]
	public struct AnimIcon
	{
		public GameObject Parent;
		public UISprite BG;
		public UISprite Icon;
	}

    public AnimIcon TargetIcon;
    /// <summary>
    /// Source icon slots; inputs beyond the array length are not shown.
    /// </summary>
    public AnimIcon[] SummonIcons;
    public Animation Anim;
    public GameObject FX_Particle;

    [HideInInspector]
    public TownInven m_inven;

    /// <summary>
    /// Target held until SetAnimResult hands it on, then cleared.
    /// </summary>
    private Summons m_targetSummon;
    /// <summary>
    /// Particle instance spawned per run and destroyed on skip.
    /// </summary>
    private GameObject m_Particles;
    /// <summary>
    /// Number of items OnEnable creates, with kind IDs 2, 3, 4 and so on; the byte loop counter
    /// limits it to 255.
    /// </summary>
    public int m_nCount;

    void OnEnable()
    {
        // This branch runs only with no UI state machine and client mode None, using a summon of
        // kind 6 as the target.
        if (UIStateMachine.StaticUIMachine == null && ZenriMexMgr.ModeID == ClientMode.None)
        {
            var items = new System.Collections.Generic.List<Item>();
            for (byte i = 0; i < m_nCount; i++)
            {
                var item = new Item(new ItemInfo()
                {
                    m_KindID = 2 + i,
                });
                items.Add(item);
            }

            var summon = new Summons(new SummonsInfo()
            {
                m_KindID = 6
            });

            SetAnimIcons(summon, items.ToArray());
        }
    }

    public void SetAnimIcons(Summons targetSum, Summons[] summons)
    {
        // The atlases are cleared first, so every slot gets its sprite from this call.
        Init();

        NGUITools.SetActive(this.gameObject, true);
        // Rewinds all HOTween tweens before new ones start; only the summon overload does this.
        HOTween.Rewind();

        m_targetSummon = targetSum;

        SummonsProtoInfo info = SummonsProto.GetSummonsInfo(targetSum.KindID);

        // Summon icons come from a per-summon atlas looked up by proto ID, with File1 as the
        // sprite name.
        TargetIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
        TargetIcon.Icon.spriteName = info.File1;
		
		NGUITools.SetActive(TargetIcon.Icon.gameObject,true);
		
        for (byte i = 0; i < SummonIcons.Length; i++)
        {
            NGUITools.SetActive(SummonIcons[i].Parent.gameObject, false);
            if (i < summons.Length)
            {
                SummonsProtoInfo sInfo = SummonsProto.GetSummonsInfo(summons[i].KindID);

                SummonIcons[i].Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(sInfo.ID);
                SummonIcons[i].Icon.spriteName = sInfo.File1;
                NGUITools.SetActive(SummonIcons[i].Parent.gameObject, true);

                // One icon sits at x 0. Two or three are spaced 110 apart from -55 or -110 (for
                // example -110, 0, 110). Four or more spread across -150..150; for example, 5
                // icons step 75.
                if (summons.Length == 1)
                {
                    SummonIcons[i].Parent.transform.localPosition = new Vector3(0.0f, -251.0f, 0.0f);
                }
                else if (summons.Length < 4)
                {
                    float posX = (summons.Length % 2 != 0) ? -110.0f : -55.0f;
                    SummonIcons[i].Parent.transform.localPosition = new Vector3(posX + (110.0f * i), -251.0f, 0.0f);
                }
                else
                {
                    float posX = 300.0f / (summons.Length - 1);
                    SummonIcons[i].Parent.transform.localPosition = new Vector3(-150.0f + (posX * i), -251.0f, 0.0f);
                }

                // The integer Random.Range excludes its maximum, so a path has 5 or 6 points. The
                // early points jitter within 10 units of the start, the second-to-last is offset
                // by (55, -55), and the last is the target icon's position.
                Vector3[] moveList = new Vector3[Random.Range(5, 7)];
                Vector3 startPos = SummonIcons[i].Parent.transform.localPosition;

                moveList[0] = startPos;
                for (byte j = 0; j < moveList.Length - 1; j++)
                    moveList[j] = startPos + new Vector3(Random.Range(-10.0f, 10.0f), Random.Range(-10.0f, 10.0f), 0);
                moveList[moveList.Length - 2] = startPos + new Vector3(55.0f, -55.0f, 0.0f);
                moveList[moveList.Length - 1] = TargetIcon.Parent.transform.localPosition;

                // Curved path with ease-in; LookAt turns the icon along the path.
                PlugVector3Path plugPath = new PlugVector3Path(moveList, EaseType.EaseInCirc, PathType.Curved);

                // Duration is 2 s plus 0.06 s per icon minus 0.2 s per index, so later icons
                // arrive sooner; for example, 3 icons give 2.18, 1.98 and 1.78 s.
                HOTween.To(SummonIcons[i].Parent.transform, 2.0f + (summons.Length * 0.06f) - i * 0.2f,
                            new TweenParms().Prop("localPosition", plugPath.LookAt(SummonIcons[i].Parent.transform)));
            }
        }
		
		// Without a state machine, no fade is shown and there is no skip path, so SkipResultView
		// is never registered.
		if(UIStateMachine.StaticUIMachine != null)
		{
        	NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
        	UIStateMachine.StaticUIMachine.AddPath(this.gameObject ,new System.Action[1]{SkipResultView});
		}
		
        // The effect spawns at the target icon's world position and lives until SkipResultView
        // destroys it.
        m_Particles = Instantiate(FX_Particle, TargetIcon.Icon.transform.position, Quaternion.identity) as GameObject;
        Anim.Play();
		        
        GlobalData.Instance.bTownUIUpdate = true;
    }
	
	/// <summary>
	/// Item variant: sources use the shared item atlas and each item's m_IconName, and HOTween is
	/// not rewound.
	/// </summary>
	public void SetAnimIcons(Summons targetSum, Item[] items)
    {
		Init();
		
        NGUITools.SetActive(this.gameObject, true);
        
        m_targetSummon = targetSum;

        SummonsProtoInfo info = SummonsProto.GetSummonsInfo(targetSum.KindID);
        TargetIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(info.ID);
        TargetIcon.Icon.spriteName = info.File1;

        for (byte i = 0; i < SummonIcons.Length; i++)
        {
            NGUITools.SetActive(SummonIcons[i].Parent.gameObject, false);
            if (i < items.Length)
            {
                ItemProtoInfo sInfo = ItemProto.GetItemInfo(items[i].KindID);

                SummonIcons[i].Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
                SummonIcons[i].Icon.spriteName = sInfo.m_IconName;
                NGUITools.SetActive(SummonIcons[i].Parent.gameObject, true);

                if (items.Length == 1)
                {
                    SummonIcons[i].Parent.transform.localPosition = new Vector3(0.0f, -251.0f, 0.0f);
                }
                else if (items.Length < 4)
                {
                    float posX = (items.Length % 2 != 0) ? -110.0f : -55.0f;
                    SummonIcons[i].Parent.transform.localPosition = new Vector3(posX + (110.0f * i), -251.0f, 0.0f);
                }
                else
                {
                    float posX = 300.0f / (items.Length - 1);
                    SummonIcons[i].Parent.transform.localPosition = new Vector3(-150.0f + (posX * i), -251.0f, 0.0f);
                }

                Vector3[] moveList = new Vector3[Random.Range(5, 7)];
                Vector3 startPos = SummonIcons[i].Parent.transform.localPosition;

                moveList[0] = startPos;
                for (byte j = 0; j < moveList.Length - 1; j++)
                    moveList[j] = startPos + new Vector3(Random.Range(-10.0f, 10.0f), Random.Range(-10.0f, 10.0f), 0);
                moveList[moveList.Length - 2] = startPos + new Vector3(55.0f, -55.0f, 0.0f);
                moveList[moveList.Length - 1] = TargetIcon.Parent.transform.localPosition;

                PlugVector3Path plugPath = new PlugVector3Path(moveList, EaseType.EaseInCirc, PathType.Curved);

                HOTween.To(SummonIcons[i].Parent.transform, 2.0f + (items.Length * 0.06f) - i * 0.2f,
                            new TweenParms().Prop("localPosition", plugPath.LookAt(SummonIcons[i].Parent.transform)));
            }
        }

        // After the tweens start, the item sprites are applied again and the used slots are shown;
        // slots beyond items.Length stay hidden.
        for (byte i = 0; i < SummonIcons.Length; i++)
        {
            SummonIcons[i].Parent.gameObject.SetActive(false);
            if (i < items.Length)
            {
                ItemProtoInfo sInfo = ItemProto.GetItemInfo(items[i].KindID);

                SummonIcons[i].Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
                SummonIcons[i].Icon.spriteName = sInfo.m_IconName;
                NGUITools.SetActive(SummonIcons[i].Parent.gameObject, true);
            }
        }

		if(UIStateMachine.StaticUIMachine != null)
		{
        	NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
        	UIStateMachine.StaticUIMachine.AddPath(this.gameObject ,new System.Action[1]{SkipResultView});
		}
		
        m_Particles = Instantiate(FX_Particle, TargetIcon.Icon.transform.position, Quaternion.identity) as GameObject;
        Anim.Play();
		        
        GlobalData.Instance.bTownUIUpdate = true;
    }
    /// <summary>
    /// Can run while the animation is still playing; it stops the animation, cleans up, delivers
    /// the result and closes.
    /// </summary>
    void SkipResultView()
    {
        if (Anim.isPlaying)
            Anim.Stop();

        if (m_Particles != null) { Destroy(m_Particles); m_Particles = null; }

        SetAnimResult();
        SetAnimPlayEndFunc();
    }

    /// <summary>
    /// If both views are active, both receive the same target.
    /// </summary>
    void SetAnimResult()
    {
        if (reinforce.gameObject.activeSelf)
        {
            reinforce.SetResultView(m_targetSummon);
        }

        if (reinskill.gameObject.activeSelf)
        {
            reinskill.SetResultView(m_targetSummon);
        }

        m_targetSummon = null;
    }

    void SetAnimPlayEndFunc()
    {
		// Removes the path only when a state machine exists, matching the guarded registration.
		if(UIStateMachine.StaticUIMachine != null)
		{
			UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		}
        NGUITools.SetActive(this.gameObject, false);
    }
	
	/// <summary>
	/// Clears the atlas of the target and every slot before new sprites are set.
	/// </summary>
	void Init()
	{
		TargetIcon.Icon.atlas = null;
		
		for (byte i = 0; i < SummonIcons.Length; i++)
        {
			SummonIcons[i].Icon.atlas = null;
		}
	}
}
