/*
 * Plays a gacha reveal for a single summon or item: a particle effect, a set of animations, a rank
 * clip and a sound, and then hands the result to a store screen or a detail popup. ShowWindow
 * dispatches to SetSummonAnimFunc or SetItemAnimFunc. These store the result, start the effects
 * and register SkipResultView with the UI state machine. CallByResultView later removes the
 * particle, stops the sound and shows the result, and CloseFunc unregisters the path and hides the
 * window. With no UI state machine, OnEnable replays the effect from the inspector Rank alone.
 */
using UnityEngine;
using System.Text;
using System;

public class InGachaEffect : GUIPopupWindow {
    /// <summary>
    /// Which kind of result the effect carries; CallByResultView switches on it to choose the store
    /// call or the detail popup.
    /// </summary>
    public enum eGachaMode {
        Summon = 0, Item,
    }

    eGachaMode m_eGacha = eGachaMode.Summon;
    public eGachaMode eGacha {
        get{ return m_eGacha; }
    }

    /// <summary>
    /// Set by SetItemAnimFunc. CallByResultView clears it only on the detail-popup path; the store
    /// path leaves it set.
    /// </summary>
    ZenriMex.Item m_item = null;
    public ZenriMex.Item EffectItem {
        get {
            return m_item;
        }
    }

    /// <summary>
    /// Set by SetSummonAnimFunc and cleared under the same rule as m_item.
    /// </summary>
    ZenriMex.Summons m_summon = null;
    public ZenriMex.Summons EffectSummon {
        get {
            return m_summon;
        }
    }

    public Transform Target;
    public string ParticleName; // 이펙트 파티클
    public Animation[] GachaAnim; // 가챠 Anim
    public Animation RankAnim; // 랭크 등급
    public AnimationClip[] RankClip; // 랭크 등급

    /// <summary>
    /// Used only by OnEnable's replay when there is no state machine. Rank 1 to 7 picks
    /// RankClip[Rank - 1], so covering this range needs seven clips.
    /// </summary>
    [Range(1, 7)]
    public int Rank = 1;

    public string m_SoundName;
    /// <summary>
    /// Loaded by the first SetSoundPlay call that gets a source, and kept with that source so later
    /// calls replay without reloading.
    /// </summary>
    AudioClip m_SoundClip = null;
    AudioSource m_SoundSource = null;
    StringBuilder m_txt = new StringBuilder();

    /// <summary>
    /// Alpha 1 for rank 6 and above, alpha 0 below.
    /// </summary>
    public UIWidget[] RankSGroup; // 랭크 등급 별 아틀라스
    TownUI m_TownUI = null;
    InGachaAnimKey m_AnimKey = null;

    #region UNITY EVENT

    protected void Awake()
    {
		if(UIStateMachine.StaticUIMachine == null)
			return;
		
        // Fills entries 36 and 37 of the base-class delegate table, which ShowWindow indexes by
        // type: 36 plays a summon, 37 an item. With no state machine Awake returns first, so these
        // entries stay unset.
        deleCall[36] = new deleCallFunc( SetSummonAnimFunc );
        deleCall[37] = new deleCallFunc( SetItemAnimFunc );
        
        UIStateMachine.StaticUIMachine.MoveToContentsRoot( UIStateMachine.StaticUIMachine.rootEvnet_Child.transform, transform );
    }
	public override void ShowWindow ( int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0 )
	{
        // Opens the base window first, then calls the handler registered for type with the three
        // arguments.
        base.ShowWindow( null, null, 0 );
        ( deleCall[type] as deleCallFunc )( arg1, arg2, arg3 );
	}

	void OnDestroy()
	{
		m_TownUI = null;
	}

    void OnEnable()
    {
        // 고속 재생 루틴
        if ( UIStateMachine.StaticUIMachine == null )
        {
            // Unlike the Set*AnimFunc paths, this hides the rank group below rank 6 and otherwise
            // leaves its alpha as it was.
            if ( Rank < 6 )
            {
                for (byte i=0; i<RankSGroup.Length; i++)
                {
                    RankSGroup[i].alpha = 0;
                }
            }
            ParticleFunc();
            GachaAnimFunc( Rank );
        }
    }
    
    GameObject m_FirstFx = null;
    void ParticleFunc()
    {
        GameObject Particle = SingletonDontD<UIDataMgr>.Instance.GetUIParticle( ParticleName );
        if( Particle == null ) return;

        // Spawns one unit along world z from Target and keeps the instance in m_FirstFx for
        // CallByResultView to destroy. It copies this popup's layer to the root and every child
        // transform so the whole effect shares that layer.
        Transform[] sub_fx = ( m_FirstFx = (GameObject)GameObject.Instantiate( Particle, Target.position + Vector3.forward, Quaternion.identity ) as GameObject ).GetComponentsInChildren<Transform>();
        for( byte i=0; i<sub_fx.Length; i++)
            sub_fx[i].gameObject.layer = gameObject.layer;
    }

    void GachaAnimFunc( int Rank )
    {
        for ( byte i=0; i<GachaAnim.Length; i++ )
        {
            // PlayQueued with PlayNow starts each Animation's default clip at once instead of
            // after whatever is playing.
            GachaAnim[i].PlayQueued( GachaAnim[i].clip.name, QueueMode.PlayNow );
        }
        // 등급
        RankAnim.PlayQueued( RankClip[ Rank - 1 ].name, QueueMode.PlayNow );
    }

    void GachaAnimFuncStop()
    {
        for ( byte i=0; i<GachaAnim.Length; i++ )
        {
            if( GachaAnim[i].isPlaying ) GachaAnim[i].Stop();
        }
        if( RankAnim.isPlaying ) RankAnim.Stop();
    }

    public void SetSoundPlay()
    {
        // Loading runs only while no source is cached, so if the clip or source comes back null
        // the next call tries again.
        if( m_SoundSource == null ) {

            if ( BundleDownLoader.isUseBundle ) {

                string bundlename = BundleDownLoader.GetSoundBundleName( m_SoundName );
                AssetBundle TempBundle = BundleDownLoader.GetBundleFromFile( bundlename );
                
                if( TempBundle != null ) {

                    m_SoundClip = TempBundle.Load( m_SoundName, typeof(AudioClip) ) as AudioClip;
                }

            } else {

                // Clears the reused builder before formatting; root R and name N give
                // R/BundleResources/sound/GUI/N.ogg.
                m_txt.Remove( 0, m_txt.Length );
                m_txt.AppendFormat( "{0}/BundleResources/sound/GUI/{1}.ogg", cPersistData.Instance.GetBundleResourceRootPath, m_SoundName );

                m_SoundClip = cPersistData.Instance.WrapperLoadAssetAtPath( m_txt.ToString(), typeof(AudioClip) ) as AudioClip;
            }

            m_SoundSource = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource( m_SoundClip );
        }

        if( m_SoundSource != null ) {
            m_SoundSource.volume = 0.95f;
            m_SoundSource.Play();
        }
    }

    public void SetSummonAnimFunc( object param1 = null, object param2 = null, object param3 = null )
    {
        // The cast throws for an argument of another type; null returns before anything is
        // activated.
        ZenriMex.Summons param = (ZenriMex.Summons)param1;
        if ( param == null ) return;

        NGUITools.SetActive( gameObject, true );
        if ( UIStateMachine.StaticUIMachine != null ) {
            NGUITools.SetActive( UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true );
        }
		
		// Both branches set alpha so a value from a previous reveal never carries over; ranks 6
		// and 7 show the group.
		if ( param.Rank < 6 )
		{
			for (byte i=0; i<RankSGroup.Length; i++)
	        {
				RankSGroup[i].alpha = 0;
			}
		}
		else
		{
			for (byte i=0; i<RankSGroup.Length; i++)
			{
				RankSGroup[i].alpha = 1;
			}
		}
        ParticleFunc();
        GachaAnimFunc( param.Rank );

        m_summon = param;
        m_eGacha = eGachaMode.Summon;
        // SkipResultView calls into this key, so one of the Set*AnimFunc methods must run before a
        // skip.
        m_AnimKey = GetComponentInChildren<InGachaAnimKey>();

        // Registers SkipResultView as this path's action, so the UI state machine can skip the
        // reveal; CloseFunc removes it again. Without the machine (the NH store's popup) there is
        // no path, as the fade above.
        if ( UIStateMachine.StaticUIMachine != null )
            UIStateMachine.StaticUIMachine.AddPath( gameObject, new Action[]{ SkipResultView } );
    }

    public void SetItemAnimFunc( object param1 = null, object param2 = null, object param3 = null )
    {
        ZenriMex.Item param = (ZenriMex.Item)param1;
        if ( param == null ) return;

        NGUITools.SetActive( gameObject, true );
        if ( UIStateMachine.StaticUIMachine != null ) {
            NGUITools.SetActive( UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true );
        }
		
		// Items take their rank from the proto grade, which drives the same rank-group rule and
		// rank clip as a summon's Rank; grade 6 shows the group and plays RankClip[5].
		ProtoData.ItemProtoInfo info = ProtoData.ItemProto.GetItemInfo( param.KindID );
        if ( info.m_Grade < 6 )
        {
            for (byte i=0; i<RankSGroup.Length; i++)
			{
				RankSGroup[i].alpha = 0;
			}
        }
        else
        {
            for (byte i=0; i<RankSGroup.Length; i++)
			{
				RankSGroup[i].alpha = 1;
			}
        }
        ParticleFunc();
        GachaAnimFunc( info.m_Grade );

        m_item = param;
        m_eGacha = eGachaMode.Item;
        m_AnimKey = GetComponentInChildren<InGachaAnimKey>();

        if ( UIStateMachine.StaticUIMachine != null )
            UIStateMachine.StaticUIMachine.AddPath( gameObject, new Action[]{ SkipResultView } );
    }

    public void SkipResultView()
    {
        // Stops the animations first, then lets the anim key run the result-view and close steps.
        GachaAnimFuncStop();

        m_AnimKey._CallByView();
        m_AnimKey._EnableFunc();
    }

    #endregion // UNITY EVENT

    #region CALLBY CLASS

    public void CallByResultView()
    {
        if ( m_TownUI == null ) {
            m_TownUI = UIStateMachine.StaticUIMachine.TownUI;
        }

        // Removes this reveal's particle and stops its sound before the result appears.
        if( m_FirstFx != null ) {
            Destroy( m_FirstFx );
            m_FirstFx = null;
        }

        if ( m_SoundSource != null && m_SoundSource.isPlaying ) {
            m_SoundSource.Stop();
        }

		// When the screen on top of the UI stack is a store, the result goes to it and the method
		// returns here, so m_summon and m_item keep their values.
		Container_Store StoreContainer = UIStateMachine.StackPeek().GetComponent<Container_Store>();
		if ( StoreContainer != null )
		{
			switch ( m_eGacha )
			{
			case eGachaMode.Summon: StoreContainer.SetResultViewSummon( m_summon ); break;
			case eGachaMode.Item: StoreContainer.SetResultViewItem( m_item ); break;
			}
			return;
		}
		else
		{
	   	    switch ( m_eGacha ) {
	   	        // Otherwise opens the matching detail popup under rootEvent with the stored
	   	        // result, after which both fields are cleared.
	   	        case eGachaMode.Summon: UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, m_summon); break;
				case eGachaMode.Item: UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 47, m_item); break;
		   	}
		}

        m_summon = null;
        m_item = null;
    }

    #endregion CALLBY CLASS

    public void CloseFunc()
    {
        // Undoes the AddPath made when the reveal started; this needs the state machine to exist.
        UIStateMachine.StaticUIMachine.RemovePath( gameObject );
        HideWindow( null );
    }
}
