/*
 * Shows a full-screen detail view of one owned summon: name, description, type icons, stats, the
 * reinforce rank circle and an animated model. ShowWindow records the call type before SetSummon,
 * so book entries get their skill level raised to the maximum. It then fills everything, waits two
 * frames and starts a coroutine that plays the model's intro once before looping. The evolve
 * button opens the evolve popup for the summon's table data. The skill preview button fades out
 * and opens the skill preview window with the call type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class NHPopup_SummonPreview : NHGUIPopup<NHPopup_SummonPreview> 
{
    public UILabel uiLabName;
    public UILabel uiLabDesc;

    public UILabel uiLabClass;
	public UILabel uiLabType;
	public UILabel uiLabSkill;
	public UILabel uiLabStyle;

    public UILabel  uiLabATK;
    public UILabel uiLabDEF;
    public UILabel uiLabHP;
    public UILabel uiLabCRI;

    public UIButton uiButtonEvolve;
    public UIButton uiButtonSkillInfo;
    public UIButton uiButtonSkillPreview;

    public GameObject uiGoSMAnchor;

    private NHGUIItem_SummonLeftCircle m_uiLeftCircle;
	private NHBoneAnimation m_uiBoneAnim = null;
	private Summons instInfo = null;
	/// <summary>
	/// Holds Book, the first enum member, until ShowWindow sets it.
	/// </summary>
	private eCallType callType = 0;
	
	public enum eCallType
	{
		Book,
		Inven,
		Max,
	}
	
	public override bool isFullscreenWindow
	{
		get
		{
			return true;
		}
	}

	protected new void Awake()
	{
		base.Awake();
		
		if( uiButtonEvolve != null )
		{
			EventDelegate.Set(uiButtonEvolve.onClick,
			                  delegate(){
				if (instInfo != null)
					NHPopup_SummonEvolve.Show(instInfo.tableData);
			});
		}
		
		if( uiButtonSkillInfo != null )
		{
			EventDelegate.Set(uiButtonSkillInfo.onClick,
			                  delegate(){
			});
		}

		if( uiButtonSkillPreview != null )
		{
			EventDelegate.Set(uiButtonSkillPreview.onClick,
			                  delegate() {
				// Refreshed at click time so the skill preview window gets the summon currently
				// shown.
				SkillPreviewMgr.preViewSummon = instInfo;
				NHLevelTransaction.FadeOut(()=>{
                    // The call type travels to the skill preview window as a byte: Book is 0,
                    // Inven is 1.
                    NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("SkillPreview", (byte)callType);
                });
			});
		}
		
        if (m_uiLeftCircle == null)
        {
            m_uiLeftCircle = gameObject.GetComponentInChildren<NHGUIItem_SummonLeftCircle>();
        }
    }

	private void OnEnable()
	{ 
		if( instInfo != null )
		{
		}
	}
	
	/// <summary>
	/// The model is destroyed on disable, so each show builds a fresh one.
	/// </summary>
	private void OnDisable()
	{
		if( m_uiBoneAnim != null )
		{
			Destroy(m_uiBoneAnim.gameObject);
			m_uiBoneAnim = null;
		}
	}

	public static void ShowPopup(Summons summon, Action<PopupReply> _callBack = null)
	{
	}
	
	IEnumerator ShowWindow(Summons summon, eCallType _callType)
	{
		// Must be set before SetSummon, which reads it to decide whether to raise the skill level.
		callType = _callType;
		
		SetSummon(summon);
		
        yield return null;
        yield return null;
		
		if( m_uiBoneAnim != null )
		{
			Destroy(m_uiBoneAnim.gameObject);
			m_uiBoneAnim = null;
		}
		
		if( instInfo == null )
			yield break;
		SetSummonBone(instInfo);
	}
	
	public void SetSummon(Summons summon)
	{
		instInfo = summon;
		
		// For book views the summon's skill level is set to its maximum before any label is
		// filled.
		if( callType == eCallType.Book ) instInfo.SetSkillLevel(summon.maxSkillLevel);

		DataSummons data = summon.tableData;

        if (uiLabName != null)
        {
            uiLabName.text = summon.tableData.GetStrName(); 
        }
        if (uiLabDesc != null)
        {
            uiLabDesc.text = summon.tableData.GetStrDesc(); 
        }
        if (uiLabClass != null)
        {
            uiLabClass.text = summon.tableData.GetStrClassTypeIcon();
        }
        if (uiLabType != null)
        {
            uiLabType.text = summon.tableData.GetStrElementIcon();
        }
        if (uiLabSkill != null)
        {
			uiLabSkill.text = summon.tableData.GetStrSkillIcon();
        }
        if (uiLabStyle != null)
        {
			uiLabStyle.text = summon.tableData.GetStrStyleIcon();
        }
		if (uiLabATK != null)
		{
			uiLabATK.text = summon.ATK.ToString();
		}
		if (uiLabDEF != null)
		{
			uiLabDEF.text = summon.DEF.ToString();
		}
		if (uiLabHP != null)
		{
			uiLabHP.text = summon.HP.ToString();
		}
		if (uiLabCRI != null)
		{
			uiLabCRI.text = summon.CRI.ToString();
		}
		
        if (m_uiLeftCircle != null)
        {
            m_uiLeftCircle.Init();

            // The deco and close animations are first reset to zero without playing, then set to
            // the summon's state. The grade comes from the reinforce table using the rank and the
            // accumulated reinforce points.
            m_uiLeftCircle.SetDecoAnim(0, 0, false);
            m_uiLeftCircle.SetCloseAnim(0, false);
            m_uiLeftCircle.SetRankAnim(summon.Rank, true);
            m_uiLeftCircle.SetDecoAnim((TableData<TableReinforce, DataReinforce>.Instance.GetAccumulateExpCalcGrade(summon.Rank, summon.ReinforcePoint)), summon.fullReinforce, true);
			m_uiLeftCircle.SetOnAnim( (TableData<TableReinforce, DataReinforce>.Instance.GetAccumulateExpCalcGrade(summon.Rank, summon.ReinforcePoint)) , true, summon.isFullReinforce);
			m_uiLeftCircle.SetCloseAnim(summon.fullReinforce, false);
		}

		if( uiButtonEvolve != null)
		{
			// The evolve button shows only when the table lists at least one evolve entry for this
			// kind.
			uiButtonEvolve.gameObject.SetActive(TableData<TableSummons, DataSummons>.Instance.GetEvolveInfo(summon.KindID).Count > 0);
		}

		if( uiButtonSkillPreview != null )
		{
			// Special-type summons get no skill preview button.
			uiButtonSkillPreview.gameObject.SetActive(summon.IsSpecialType == false);
		}

		// Also stored for the skill preview window, and the global event state is marked dirty.
		SkillPreviewMgr.preViewSummon = summon;
		
		NHGlobalEvent.SetDirty(true);
    }

    public void SetSummonBone(Summons summon)
	{
		StartCoroutine(SetBoneAnim(summon));      
	}

    IEnumerator SetBoneAnim(Summons summon)
    {
        if (m_uiBoneAnim != null)
        {
            Destroy(m_uiBoneAnim.gameObject);
            m_uiBoneAnim = null;
        }

		GameObject go = NHCharacterManager.Instance.CreateSummonSM(uiGoSMAnchor, summon.KindID, Vector3.zero, 5);
        if (go != null)
        {
            m_uiBoneAnim = go.GetComponent<NHBoneAnimation>();
			m_uiBoneAnim.Play("intro", WrapMode.Default, 0.0f, 0.65f);

			// Polls once per frame until the intro ends, then switches to the looping animation.
			while (m_uiBoneAnim.IsPlaying ("intro"))
				yield return null;

			m_uiBoneAnim.Play("loop", WrapMode.Loop, 0.0f, 0.25f);
        }
    }


	void ReflashState(bool _onlyBody)
	{
	}
}
