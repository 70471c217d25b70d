/*
 * Drives the summon management window, where each tab is a toggle whose activated objects receive
 * an "OnTapFunc" message when that tab turns on. Awake wires the close button and the tab toggles,
 * preloads two detail popups and loads the skill and summon text tables. ShowWindow stores the
 * given summon in the shared NHUIHelper.TargetSummon and runs a series of user checks to choose
 * the tab to open on, falling back to the reinforce tab. OnDestroy and HideWindow clear
 * TargetSummon again.
 */
using System;
using ZenriMex;
using UnityEngine;

public class NHWindow_Summon : NHGUIWindow
{
	/// <summary>
	/// Tab values are used directly as indexes into uitoggle and uitoggleObject, so the toggle
	/// order in the scene must follow this order. MAX marks "no tab chosen yet", and DEFAULT has
	/// the same value as REINFORCE.
	/// </summary>
	public enum eTapType
	{
		REINFORCE = 0,
		SKILL_REINFORCE = 1,
		LEVEL_UP = 2,
		EVOLUATION = 3,
		COMPOSE = 4,
		OVER_REINFORCE = 5,
		MAX = 6,
		DEFAULT = 0
	}

	/// <summary>
	/// Result code from the User eligibility checks that ShowWindow treats as a match, the same as
	/// success (0).
	/// </summary>
	private const int ERROR_INSUFFICIENCY_GOLD = 99;

	private NHWindow_Summon.eTapType tapType;

	public UIToggle[] uitoggle;

	public UISprite[] uiSprNewIndicate;

	/// <summary>
	/// Filled in Awake with one entry per uitoggle, at the same index, from each toggle's own
	/// UIToggledObjects component.
	/// </summary>
	private UIToggledObjects[] uitoggleObject;

	public UIButton uiBtnClose;

	protected void Awake()
	{
		base.Awake();
		if (this.uiBtnClose != null)
		{
			EventDelegate.Set(this.uiBtnClose.onClick, new EventDelegate.Callback(this.OnBack));
		}
		this.uitoggleObject = new UIToggledObjects[this.uitoggle.Length];
		for (int i = 0; i < this.uitoggle.Length; i++)
		{
			// Each closure captures its own copy of the index, so each toggle's handler refers to
			// its own tab and not to the loop's final value.
			int local = i;
			this.uitoggleObject[i] = this.uitoggle[i].GetComponent<UIToggledObjects>();
			// On any change of this toggle, closes additive windows at once if the GUI manager
			// exists, then sends "OnTapFunc" to every object the toggle activates. Receivers are
			// optional.
			EventDelegate.Add(this.uitoggle[local].onChange, delegate()
			{
				if (null == NHMonoSingleton<NHGUIManager>.Instance)
				{
					return;
				}
				NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveImmedietelyWindows();
				this.uitoggleObject[local].activate.ForEach(delegate(GameObject x)
				{
					x.gameObject.SendMessage("OnTapFunc", SendMessageOptions.DontRequireReceiver);
				});
			});
		}
		NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_SummonDetailSelect>.PopupName, null);
		NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_SummonDetailCurrent>.PopupName, null);
		TextLoader.LoadText(Files.SummonsName);
		TextLoader.LoadText(Files.SkillText);
		TextLoader.LoadText(Files.SkillActiveTypeDefine);
		TextLoader.LoadText(Files.SkillElementDefine);
		TextLoader.LoadText(Files.SkillBuffTypeDefine);
		TextLoader.LoadText(Files.SkillBuffIndexDefine);
		TextLoader.LoadText(Files.SkillOptionTypeDefine);
	}

	private void OnEnable()
	{
		// The window is only shown automatically when ZenriMexMgr.ModeID is ClientMode.None.
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			base.StartCoroutine("ShowWindow");
		}
	}

	private void OnDestroy()
	{
		NHUIHelper.TargetSummon = null;
	}

	public override void OnFrontTop(bool forward)
	{
		base.OnFrontTop(forward);
		NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Summon);
	}

	private void ShowWindow()
	{
		this.ShowWindow(null);
	}

	/// <summary>
	/// Picks the opening tab for tSummon. A null summon skips the checks and opens the reinforce
	/// tab.
	/// </summary>
	private void ShowWindow(Summons tSummon)
	{
		NHUIHelper.curSummonInven = ArdorServer.MyUser.SummonInven;
		if (this.uiSprNewIndicate.Length > 0)
		{
			Array.ForEach<UISprite>(this.uiSprNewIndicate, delegate(UISprite x)
			{
				x.cachedGameObject.SetActive(false);
			});
		}
		NHUIHelper.TargetSummon = tSummon;
		if (tSummon != null)
		{
			User myUser = ArdorServer.MyUser;
			int num = 0;
			short num2 = 0;
			int num3 = 0;
			byte b = 0;
			this.tapType = NHWindow_Summon.eTapType.MAX;
			// First check: a result of 0 or 99 selects REINFORCE.
			b = myUser.IsEnableReinforceSummons(tSummon.OID, new ulong[0], out num2, out num, false);
			if (b == 0 || b == ERROR_INSUFFICIENCY_GOLD)
			{
				this.tapType = NHWindow_Summon.eTapType.REINFORCE;
			}
			b = myUser.IsEnableSkillUp(tSummon.OID, new ulong[0], out num2, out num, false);
			// In each later check, 0 only counts while no tab is chosen, but 99 always overrides.
			// So the last check returning 99 wins, otherwise the first returning 0 does. Example:
			// reinforce gives 0 and over-reinforce gives 99, so OVER_REINFORCE opens.
			if ((this.tapType == NHWindow_Summon.eTapType.MAX && b == 0) || b == ERROR_INSUFFICIENCY_GOLD)
			{
				this.tapType = NHWindow_Summon.eTapType.SKILL_REINFORCE;
			}
			b = myUser.IsEnableExpUpSummons(tSummon.OID, null, out num3);
			if ((this.tapType == NHWindow_Summon.eTapType.MAX && b == 0) || b == ERROR_INSUFFICIENCY_GOLD)
			{
				this.tapType = NHWindow_Summon.eTapType.LEVEL_UP;
			}
			b = myUser.IsFusionSummon(tSummon.OID, out num);
			if ((this.tapType == NHWindow_Summon.eTapType.MAX && b == 0) || b == ERROR_INSUFFICIENCY_GOLD)
			{
				this.tapType = NHWindow_Summon.eTapType.EVOLUATION;
			}
			b = myUser.IsRandomFusionSummon(tSummon.OID, out num);
			if ((this.tapType == NHWindow_Summon.eTapType.MAX && b == 0) || b == ERROR_INSUFFICIENCY_GOLD)
			{
				this.tapType = NHWindow_Summon.eTapType.COMPOSE;
			}
			b = myUser.isOverReinforceSummon(tSummon.OID, out num);
			if ((this.tapType == NHWindow_Summon.eTapType.MAX && b == 0) || b == ERROR_INSUFFICIENCY_GOLD)
			{
				this.tapType = NHWindow_Summon.eTapType.OVER_REINFORCE;
			}
			// Choosing a tab here returns early, so the global event reset and the EnterSummon
			// trigger below only run on the default path.
			if (this.tapType != NHWindow_Summon.eTapType.MAX)
			{
				if (this.uitoggle.Length > 0)
				{
					this.uitoggle[(int)this.tapType].value = true;
				}
				this.uitoggleObject[(int)this.tapType].activate.ForEach(delegate(GameObject x)
				{
					x.gameObject.SendMessage("OnTapFunc", SendMessageOptions.DontRequireReceiver);
				});
				NHLevelTransaction.FadeIn(null);
				return;
			}
		}
		// Reached with no summon or when every check failed.
		this.tapType = NHWindow_Summon.eTapType.REINFORCE;
		if (this.uitoggle.Length > 0)
		{
			this.uitoggle[(int)this.tapType].value = true;
		}
		this.uitoggleObject[(int)this.tapType].activate.ForEach(delegate(GameObject x)
		{
			x.gameObject.SendMessage("OnTapFunc", SendMessageOptions.DontRequireReceiver);
		});
		NHGlobalEvent.SetDirty(true);
		NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterSummon, null);
		NHLevelTransaction.FadeIn(null);
	}

	public override void HideWindow(EventDelegate.Callback onFinished = null, bool immediately = false)
	{
		// Hides additive windows before the base hide, then clears TargetSummon once this window
		// is hidden.
		if (null != NHMonoSingleton<NHGUIManager>.Instance)
		{
			NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
		}
		base.HideWindow(onFinished, immediately);
		NHUIHelper.TargetSummon = null;
	}

	private void ButtonEvent()
	{
	}
}
