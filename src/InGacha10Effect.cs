/*
 * Plays a ten-pull reveal popup for summons or items. SetGacha10Effect or SetItem10Effect resets
 * state, blanks the icons and starts the main animation. SetIconAnim and RankAnim then reveal each
 * slot in turn, and m_ClockArrow tracks the last revealed index. AllOpenFunc skips ahead through
 * LastFrameSet and shows the buy-again buttons at once; otherwise SetReDraw shows them when the
 * main clip ends. Spawned particles live in three lists that FxInit destroys on restart and close,
 * and ReDrawFunc checks inventory and cash before asking the store to buy again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;
using static CommonPopUp;

public class InGacha10Effect : GUIPopupWindow {

	#region - Member -

	public		InGachaSummonIcon[]		m_GachaIcon;

	public		AnimationClip			m_GachaClip;
	/// <summary>
	/// Animation component of each icon, filled lazily by Init with the same indices as
	/// m_GachaIcon.
	/// </summary>
	private		Animation[]				m_GachaAnim;
	public		Animation				m_Gacha;
	public		Animation				m_Rank;
	public		UISprite[]				m_RankSprite;
	public		Animation				m_IconTotal;

	public		UIButton				AllOpenBtn;
	public		UIButton				PriceBtn;
	public		UIButton				CloseBtn;

	public		UILabel					m_SaleValue;
	public		UILabel					m_PriceValue;

	public		string					ParticleName;
	public		string					IconAuraFxName;
	public		string					IconOpenFxName;
	public		string					IconSpecialFxName;
	public		string					RankFxName;
	/// <summary>
	/// Auras are added one per icon in icon order, so SetIconAnim can destroy the aura of slot idx
	/// by index; all three lists are created on first use and emptied by FxInit.
	/// </summary>
	private		List<GameObject>		m_FxAura;
	private		List<GameObject>		m_FxOpen;
	private		List<GameObject>		m_FxRank;

	public		string					m_SoundMainNm;
	public		string					m_SoundRankNmDefault;
	public		string					m_SoundRankNmSSS;
	public		string					m_SoundAllOpenNm;
	private		AudioClip				m_MainClip;
	private		AudioClip				m_RankDefaultClip;
	private		AudioClip				m_RankSSSClip;
	private		AudioClip				m_AllOpenClip;
	/// <summary>
	/// Main and open-all sources are fetched once from SoundMgr and then reused; m_RankSource is
	/// fetched anew on each RankAnim.
	/// </summary>
	private		AudioSource				m_MainSource;
	private		AudioSource				m_RankSource;
	private		AudioSource				m_AllOpenSource;

	/// <summary>
	/// Set by LastFrameSet once every slot has been forced open; IconTotalAuraFx checks it so no
	/// auras appear after that.
	/// </summary>
	private		bool					m_bLastFrame;

	/// <summary>
	/// Replaced by the array given to SetGacha10Effect, so its length then follows the caller
	/// rather than this initial size.
	/// </summary>
	private		Summons[]				m_summons		= new Summons[11];
	// 아이템 10연 뽑기면 슬롯마다 아이템 (소환수 자리는 비어 있다)
	private		ZenriMex.Item[]			m_items			= null;
	/// <summary>
	/// Index of the last slot revealed by SetIconAnim, -1 before any; LastFrameSet reveals every
	/// slot above it.
	/// </summary>
	private		int						m_ClockArrow	= -1;

	/// <summary>
	/// Shared buffer for sound paths and the sale label; each use empties it first.
	/// </summary>
	private		StringBuilder			m_txt			= new StringBuilder();

	private		Container_Store			m_store;

	#endregion


	#region - Process -

	/// <summary>
	/// Registers SetGacha10Effect in the deleCall slot that ShowWindow dispatches through, and
	/// moves the window under the state machine's event root; without a state machine neither
	/// happens.
	/// </summary>
	protected void Awake()
	{
		if (UIStateMachine.StaticUIMachine == null)
			return;
		
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InGachaEffect10_SummonFunc] = new deleCallFunc(SetGacha10Effect);
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvnet_Child.transform, this.transform);
	}


	/// <summary>
	/// Shows the window first, then calls the handler registered under type with the three
	/// arguments.
	/// </summary>
	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		base.ShowWindow();
		deleCall[type]( arg1, arg2, arg3 );
	}

	/// <summary>
	/// Only when no state machine exists, feeds SetGacha10Effect eleven made-up summons (kinds 1 to
	/// 5, 326, then 10 to 14) so the reveal can run on its own.
	/// </summary>
	private void OnEnable()
	{
		if(UIStateMachine.StaticUIMachine == null)
		{
			List<Summons> SummonsList = new List<Summons>();
			
			for(byte i=0; i<5; ++i)
			{
				Summons TmpSummon = new Summons(new SummonsInfo(){ m_KindID = (byte)(i+1) });
				SummonsList.Add(TmpSummon);
			}
			
			Summons TmpMonster = new Summons(new SummonsInfo(){ m_KindID = 326 });
			SummonsList.Add(TmpMonster);
			
			for(byte i=0; i<5; ++i)
			{
				Summons TmpSummon = new Summons(new SummonsInfo(){ m_KindID = (byte)(i+10) });
				SummonsList.Add(TmpSummon);
			}
			 
			SetGacha10Effect(SummonsList.ToArray());
		}
	}

	/// <summary>
	/// Resets per-run state; it must run before a reveal because SetIconAnim and LastFrameSet read
	/// m_GachaAnim and m_ClockArrow.
	/// </summary>
	private void Init()
	{
		if( m_GachaAnim == null )
		{
			m_GachaAnim		=	new Animation[m_GachaIcon.Length];
		}
		
		for (byte i=0; i<m_GachaIcon.Length; ++i)
		{
			if (m_GachaAnim[i] == null)
			{
				m_GachaAnim[i]	=	m_GachaIcon[i].transform.GetComponent<Animation>();
			}
		}

		for (byte i=0; i<m_RankSprite.Length; ++i)
		{
			NGUITools.SetActive(m_RankSprite[i].gameObject, false);
		}
		
		System.Array.Clear(		m_summons,		0, m_summons.Length);
		m_ClockArrow					=			-1;
		m_bLastFrame					=			false;
	}

	/// <summary>
	/// Spawns the opening particle at the window's position and plays the main sound. The clip
	/// comes from an asset bundle or, without bundles, from an .ogg path under the resource root;
	/// once a source exists, later runs skip loading and just replay it.
	/// </summary>
	private void SetParticle()
	{
		GameObject gObj = SingletonDontD<UIDataMgr>.Instance.GetUIParticle(ParticleName);
		if (gObj != null)
		{
			Instantiate(gObj, this.transform.position, Quaternion.identity);
		}

		if (m_MainSource == null)
		{
			if(BundleDownLoader.isUseBundle)
			{
				string soundBundleName = BundleDownLoader.GetSoundBundleName(m_SoundMainNm);
				AssetBundle tempAssetBundle = BundleDownLoader.GetBundleFromFile(soundBundleName);
				if(tempAssetBundle != null)
					m_MainClip = tempAssetBundle.Load( m_SoundMainNm, typeof(AudioClip) ) as AudioClip;
			}
			else {
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/sound/GUI/{0}.ogg", m_SoundMainNm);
				m_MainClip = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(AudioClip)) as AudioClip;
			}

			m_MainSource = SoundMgr.Instance.GetSharedAudioSource(m_MainClip);
		}
		if (m_MainSource != null)
		{
			m_MainSource.volume = 0.95f;
			m_MainSource.Play();
		}
	}

	/// <summary>
	/// param1 must be a Summons[], or the cast throws; the other parameters are ignored. Registers
	/// AllOpenFunc and CloseFunc on the state machine path, resets state and effects, and starts
	/// the reveal.
	/// </summary>
	public void SetGacha10Effect(object param1 = null, object param2 = null, object param3 = null)
	{
		if (UIStateMachine.StaticUIMachine != null) {
			UIStateMachine.StaticUIMachine.AddPath (gameObject, new System.Action[]{ AllOpenFunc, 
					CloseFunc
			});
		}

		Summons[] TmpSummons = (Summons[])param1;
		Init();
		FxInit();

		// Only the open-all button shows until SetReDraw swaps in the price and close buttons.
		NGUITools.SetActive(AllOpenBtn.gameObject,		true);
		NGUITools.SetActive(PriceBtn.gameObject,		false);
		NGUITools.SetActive(CloseBtn.gameObject,		false);

		if (UIStateMachine.StaticUIMachine != null)
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
		}
		
		for (byte i=0; i<m_GachaIcon.Length; ++i)
		{
			m_GachaIcon[i].SummonIconSet(null, i, false);
		}
		// ClampForever holds the main clip on its last frame instead of resetting when it ends.
		m_Gacha[m_Gacha.clip.name].wrapMode		= WrapMode.ClampForever;
		m_Gacha.PlayQueued(m_Gacha.clip.name,	QueueMode.CompleteOthers);
		m_IconTotal.PlayQueued(m_IconTotal.clip.name, QueueMode.CompleteOthers);
		m_summons		= TmpSummons;
		// Cleared so a summon run after an item run reads ranks from m_summons; SetItem10Effect
		// sets it again afterwards.
		m_items			= null;
		
		SetParticle();
		// The buy-again buttons appear when the main clip ends, unless AllOpenFunc cancels this
		// call and shows them itself.
		Invoke("SetReDraw", m_Gacha.clip.length);
	}

	/// <summary>
	/// The item ten-pull: the same reveal as SetGacha10Effect, with item icons in the slots; an
	/// item's grade takes the place of a summon's rank.
	/// </summary>
	public void SetItem10Effect(ZenriMex.Item[] items)
	{
		// m_items is assigned after this call because SetGacha10Effect resets it to null; the
		// summon array only matches the slot count and stays empty.
		SetGacha10Effect(new Summons[items.Length]);
		m_items = items;
	}

	/// <summary>
	/// Rank of slot idx: the item's grade from the item table in an item run, otherwise the
	/// summon's rank; SetIconAnim and RankAnim both read it.
	/// </summary>
	int SlotRank(int idx)
	{
		if (m_items != null)
			return ProtoData.ItemProto.GetItemInfo(m_items[idx].KindID).m_Grade;
		return m_summons[idx].Rank;
	}

	/// <summary>
	/// Reveals slot idx: removes its aura, spawns the open effect (the special one when the rank is
	/// above A), fills the icon and plays its open clip once. Each call raises m_ClockArrow by one,
	/// which counts on slots opening in index order.
	/// </summary>
	public void SetIconAnim(int idx)
	{
		// m_FxAura exists only once IconTotalAuraFx has run.
		if (m_FxAura != null && m_FxAura.Count > idx && m_FxAura[idx] != null)
		{
			Destroy(m_FxAura[idx]);
		}

		if (m_FxOpen == null)
		{
			m_FxOpen	= new List<GameObject>();
		}

		GameObject gObj = null;
		if (SlotRank(idx) > (byte)eMONSTER_GRADE.A)
		{
			gObj = SingletonDontD<UIDataMgr>.Instance.GetUIParticle(IconSpecialFxName);
		}
		else
		{
			gObj = SingletonDontD<UIDataMgr>.Instance.GetUIParticle(IconOpenFxName);
		}
		m_FxOpen.Add(Instantiate(gObj, m_GachaIcon[idx].transform.position, Quaternion.identity) as GameObject);

		m_GachaAnim[idx][m_GachaClip.name].wrapMode		=	WrapMode.Once;
		if (m_items != null) m_GachaIcon[idx].ItemIconSet(m_items[idx]);
		else m_GachaIcon[idx].SummonIconSet(m_summons[idx], 0, false);
		m_GachaAnim[idx].Play(m_GachaClip.name);
		
		++m_ClockArrow;
	}

	/// <summary>
	/// Shows the rank sprite for slot idx, where rank r uses m_RankSprite[r - 1], so ranks must lie
	/// between 1 and the sprite count. Both rank clips are loaded on first use.
	/// </summary>
	public void RankAnim(int idx)
	{
		if (m_FxRank == null)
		{
			m_FxRank	= new List<GameObject>();
		}

		byte i;
		for (i=0; i<m_RankSprite.Length; ++i)
		{
			NGUITools.SetActive(m_RankSprite[i].gameObject, false);
		}

		int TempRank = SlotRank(idx);
		NGUITools.SetActive(m_RankSprite[TempRank-1].gameObject, true);

		// 일반
		if (m_RankDefaultClip == null)
		{
			if(BundleDownLoader.isUseBundle)
			{
				string soundBundleName = BundleDownLoader.GetSoundBundleName(m_SoundRankNmDefault);
				AssetBundle tempAssetBundle = BundleDownLoader.GetBundleFromFile(soundBundleName);
				if(tempAssetBundle != null)
					m_RankDefaultClip = tempAssetBundle.Load( m_SoundRankNmDefault, typeof(AudioClip) ) as AudioClip;
			}
			else {
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/sound/GUI/{0}.ogg", m_SoundRankNmDefault);
				m_RankDefaultClip = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(AudioClip)) as AudioClip;
			}
		}
		// SSS
		if (m_RankSSSClip == null)
		{
			if(BundleDownLoader.isUseBundle)
			{
				string soundBundleName = BundleDownLoader.GetSoundBundleName(m_SoundRankNmSSS);
				AssetBundle tempAssetBundle = BundleDownLoader.GetBundleFromFile(soundBundleName);
				if(tempAssetBundle != null)
					m_RankSSSClip = tempAssetBundle.Load( m_SoundRankNmSSS, typeof(AudioClip) ) as AudioClip;
			}
			else {
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/sound/GUI/{0}.ogg", m_SoundRankNmSSS);
				m_RankSSSClip = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(AudioClip)) as AudioClip;
			}
		}

		// Ranks below SSS + 2 get the default sound and the rest the SSS sound; with SSS at value
		// s, rank s + 1 still takes the default.
		if (TempRank < ((byte)eMONSTER_GRADE.SSS + 2))
		{
			m_RankSource = SoundMgr.Instance.GetSharedAudioSource(m_RankDefaultClip);
		}
		else
		{
			m_RankSource = SoundMgr.Instance.GetSharedAudioSource(m_RankSSSClip);
		}
		if (m_RankSource)
		{
			m_RankSource.volume = 0.95f;
			m_RankSource.Play();
		}

		// The last slot's rank clip is stopped by LastRankAnim after about half a second; earlier
		// slots queue the full clip.
		if (idx == (m_GachaIcon.Length - 1))
		{
			StartCoroutine("LastRankAnim");
		}
		else
		{
			m_Rank.PlayQueued(m_Rank.clip.name, QueueMode.CompleteOthers);
			RankParticle();
		}
	}

	/// <summary>
	/// Spawns the rank particle at the rank display; a particle that cannot be found is skipped.
	/// </summary>
	private void RankParticle()
	{
		if (m_FxRank == null)
		{
			m_FxRank	= new List<GameObject>();
		}

		GameObject gObj = SingletonDontD<UIDataMgr>.Instance.GetUIParticle(RankFxName);
		if (gObj == null)
		{
			return;
		}
		m_FxRank.Add(Instantiate(gObj, m_Rank.transform.position, Quaternion.identity) as GameObject);
	}

	/// <summary>
	/// Spawns one aura per icon in icon order, which gives SetIconAnim its per-slot index; does
	/// nothing once slots have been forced open.
	/// </summary>
	public void IconTotalAuraFx()
	{
		if (m_FxAura == null)
		{
			m_FxAura	= new List<GameObject>();
		}

		if (m_bLastFrame == true)
		{
			return;
		}

		GameObject gObj = SingletonDontD<UIDataMgr>.Instance.GetUIParticle(IconAuraFxName);
		if (gObj == null)
		{
			return;
		}
		
		for (byte i=0; i<m_GachaIcon.Length; ++i)
		{
			m_FxAura.Add(Instantiate(gObj, m_GachaIcon[i].transform.position, Quaternion.identity) as GameObject);
		}
	}

	/// <summary>
	/// Clears effects before removing the path and hiding, so no particle or main sound outlives
	/// the window.
	/// </summary>
	public void CloseFunc()
	{
		if (UIStateMachine.StaticUIMachine != null)
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);
		}

		FxInit();

		if (UIStateMachine.StaticUIMachine != null) {
			UIStateMachine.StaticUIMachine.RemovePath (gameObject);
		}
		HideWindow();
	}

	/// <summary>
	/// Buys another ten-pull from in-app entry 4. It refuses with a popup when the summon inventory
	/// is full or has fewer than 11 free places (100 places with 92 used leaves 8), or when cash is
	/// below the price, where the popup also offers GotoCrwon. The store is taken from the top of
	/// the UI stack on first use.
	/// </summary>
	public void ReDrawFunc()
	{
		INAPTableProto.InApprotoInfo TmpInAppInfo = INAPTableProto.GetInfo(System.Convert.ToByte(4));
		PopupSet PopSet;
		PopSet = new PopupSet();

		User Account = ZenriMexMgr.MyUser;

		if (m_store == null)
		{
			m_store = UIStateMachine.StackPeek().GetComponent<Container_Store>();
		}

		PopSet.NullSet();
		PopSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
		PopSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
		string strPop = string.Empty;
		if (Account.SummonInven.IsFull == true)
		{
			strPop = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
			// Table text holds literal backslash-n pairs, turned into line breaks here.
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(PopSet, strPop.Replace("\\n", "\n"));
			return;
		}

		int EmptyCount = Account.SummonInven.InvenCnt - Account.SummonInven.summonsCount;
		// 11회 소환 불가
		if (EmptyCount < 11)
		{
			strPop = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(PopSet, strPop.Replace("\\n", "\n"));
			return;
		}

		if (Account.Cash < TmpInAppInfo.m_CDPay)
		{
			PopSet.RightText = LocalizeArdor.GetUIString("BUTTON_MOVE", "UI_ST");
			PopSet.RightFunc = GotoCrwon;
			strPop = LocalizeArdor.GetUIString("BUY_WANT_CASH_INFO", "UI_ST");
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(PopSet, strPop.Replace("\\n", "\n"));
			return;
		}

		m_store.OnClickDrawBuyFunc(InStoreSmallItem.eStoreItem.InApp, System.Convert.ToByte(4));
	}

	/// <summary>
	/// Finds the store before closing the popup, then calls MoveCash on it.
	/// </summary>
	public void GotoCrwon()
	{
		if (m_store == null)
		{
			m_store = UIStateMachine.StackPeek().GetComponent<Container_Store>();
		}
		CloseFunc();
		m_store.MoveCash();
	}

	/// <summary>
	/// Cancels the pending SetReDraw so it does not run twice, forces every slot open, shows the
	/// buttons now, stops the main and rank sounds and plays the open-all sound.
	/// </summary>
	public void AllOpenFunc()
	{
		CancelInvoke("SetReDraw");
		LastFrameSet();
		SetReDraw();

		if (m_MainSource != null && m_MainSource.isPlaying)
		{
			m_MainSource.Stop();
		}
		if (m_RankSource != null && m_RankSource.isPlaying)
		{
			m_RankSource.Stop();
		}
		if (m_AllOpenSource == null)
		{
			if(BundleDownLoader.isUseBundle)
			{
				string soundBundleName = BundleDownLoader.GetSoundBundleName(m_SoundAllOpenNm);
				AssetBundle tempAssetBundle = BundleDownLoader.GetBundleFromFile(soundBundleName);
				if(tempAssetBundle != null)
					m_AllOpenClip = tempAssetBundle.Load( m_SoundAllOpenNm, typeof(AudioClip) ) as AudioClip;
			}
			else {
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/sound/GUI/{0}.ogg", m_SoundAllOpenNm);
				m_AllOpenClip = cPersistData.Instance.WrapperLoadAssetAtPath( m_txt.ToString() , typeof(AudioClip)) as AudioClip;
			}

			m_AllOpenSource = SoundMgr.Instance.GetSharedAudioSource( m_AllOpenClip );
		}
		if (m_AllOpenSource != null)
		{
			m_AllOpenSource.volume = 0.95f;
			m_AllOpenSource.Play();
		}
	}

	/// <summary>
	/// Plays the rank clip for the last slot and stops it once more than 0.5 seconds of frame time
	/// have passed, checking once per frame.
	/// </summary>
	private IEnumerator LastRankAnim()
	{
		m_Rank.PlayQueued(	m_Rank.clip.name,	QueueMode.CompleteOthers);
		RankParticle();
		float passT = 0;
		float loopT = 0.5f;
		while (true)
		{
			if (passT > loopT)
			{
				m_Rank.Stop();
				break;
			}
			
			passT += Time.deltaTime;
			yield return null;
		}
	}


	/// <summary>
	/// Jumps the main clip and, if no slot has opened yet, the total icon clip to their ends, then
	/// reveals every slot above m_ClockArrow. With slots 0 to 3 open it is 3, so slots 4 onward
	/// open, each SetIconAnim call keeping it in step with the loop; ends with the last slot's
	/// rank.
	/// </summary>
	private void LastFrameSet()
	{
		m_bLastFrame				= true;
		
		if (m_Gacha[m_Gacha.clip.name].normalizedTime < 1)
		{
			m_Gacha[m_Gacha.clip.name].time = m_Gacha.clip.length;
			m_Gacha.Play(m_Gacha.clip.name);
		}
		
		if (m_ClockArrow < 0)
		{
			m_IconTotal[m_IconTotal.clip.name].time = m_IconTotal.clip.length;
			m_IconTotal.Play(m_IconTotal.clip.name);
		}
		
		for (byte i=0; i<m_GachaAnim.Length; ++i)
		{
			if (m_ClockArrow < i)
			{
				Animation TmpGacha = m_GachaAnim[i];
				SetIconAnim(i);
			}
		}
		RankAnim(m_GachaIcon.Length - 1);
	}

	/// <summary>
	/// Destroys every spawned particle in the three lists and empties them, then stops the main
	/// sound; runs at the start of each reveal and on close.
	/// </summary>
	public void FxInit()
	{
		if (m_FxAura != null)
		{
			for (byte i=0; i<m_FxAura.Count; ++i)
			{
				if (m_FxAura[i] != null)
				{
					Destroy(m_FxAura[i]);
				}
			}
			m_FxAura.Clear();
		}

		if (m_FxOpen != null)
		{
			for (byte i=0; i<m_FxOpen.Count; ++i)
			{
				if (m_FxOpen[i] != null)
				{
					Destroy(m_FxOpen[i]);
				}
			}
			m_FxOpen.Clear();
		}

		if (m_FxRank != null)
		{
			for (byte i=0; i<m_FxRank.Count; ++i)
			{
				if (m_FxRank[i] != null)
				{
					Destroy(m_FxRank[i]);
				}
			}
			m_FxRank.Clear();
		}
		
		if (m_MainSource != null && m_MainSource.isPlaying)
		{
			m_MainSource.Stop();
		}
	}

	/// <summary>
	/// Fills the discount and price labels from in-app entries 2 and 4 and swaps the buttons. The
	/// discount is 1 minus entry 4's price over entry 2's, as a whole percent: prices 1000 and 900
	/// give 0.9, shown as 10%.
	/// </summary>
	private void SetReDraw()
	{
		INAPTableProto.InApprotoInfo TmpInAppInfo1 = INAPTableProto.GetInfo(System.Convert.ToByte(2));
		INAPTableProto.InApprotoInfo TmpInAppInfo2 = INAPTableProto.GetInfo(System.Convert.ToByte(4));
		float SalePoint = System.Convert.ToSingle(TmpInAppInfo2.m_CDPay) / System.Convert.ToSingle(TmpInAppInfo1.m_CDPay);

		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0}%", string.Format("{0:F0}", (1 - SalePoint) * 100));
		m_SaleValue.text = m_txt.ToString();

		m_PriceValue.text = TmpInAppInfo2.m_CDPay.ToString();

		NGUITools.SetActive(AllOpenBtn.gameObject,	false);
		NGUITools.SetActive(PriceBtn.gameObject,	true);
		NGUITools.SetActive(CloseBtn.gameObject,	true);
	}

	#endregion

}
