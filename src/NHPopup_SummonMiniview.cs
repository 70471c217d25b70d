/*
 * Shows a compact card for a summon kind looked up by table ID, with labels for rank, name, icons
 * and base stats, plus an animated model in the anchor. ShowWindow fills the labels at once, then
 * waits two frames before removing any earlier model. SetSummonBone then starts a second coroutine
 * that waits one more frame, removes any model again and creates the new one playing its loop
 * animation. Every label is optional, so a prefab may leave any of them unset.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class NHPopup_SummonMiniview : NHGUIPopup<NHPopup_SummonMiniview>{
    public UILabel uiLabRank;
    public UILabel uiLabName;
    public UILabel uiLabClass;
    public UILabel uiLabType;
    public UILabel uiLabSkill;
    public UILabel uiLabStyle;
    public UILabel uiLabATK;
    public UILabel uiLabDEF;
    public UILabel uiLabHP;
    public UILabel uiLabCRI;
    public UILabel uiLabMaxStr;

    public GameObject uiGoSMAnchor;

    private NHGUIItem_SummonLeftCircle m_uiLeftCircle;
    private NHBoneAnimation m_uiBoneAnim = null;
    private DataSummons info = null;


    protected new void Awake()
    {
        base.Awake();
    }

    IEnumerator ShowWindow(int kindID)
    {
        DataSummons _data = TableData<TableSummons, DataSummons>.Instance.Find(kindID);

        SetSummon(_data);

        yield return null;
        yield return null;

        if (m_uiBoneAnim != null)
        {
            Destroy(m_uiBoneAnim.gameObject);
            m_uiBoneAnim = null;
        }
        SetSummonBone(kindID);

    }

    public void SetSummon(DataSummons _data)
    {
        if (uiLabRank != null)
        {
            // Rank is shown one lower than stored, and the max marker below it two higher: a rank
            // of 3 shows "2" and "/5".
            uiLabRank.text = NHCommonUtils.Fmt("{0}", (_data.Rank - 1));
        }
        if (uiLabName != null)
        {
            uiLabName.text = _data.GetStrName();
        }
        if (uiLabClass != null)
        {
            uiLabClass.text = _data.GetStrClassTypeIcon();
        }
        if (uiLabType != null)
        {
            uiLabType.text = _data.GetStrElementIcon();
        }
        if (uiLabSkill != null)
        {
            uiLabSkill.text = _data.GetStrSkillIcon();
        }
        if (uiLabStyle != null)
        {
            uiLabStyle.text = _data.GetStrStyleIcon();
        }

        int iATK, iHP, iDEF;
        int iCRI = 0;
        // Stats come from the table for level 1, with the remaining numeric arguments zeroed and
        // no character kind, so they are base values rather than those of an owned summon.
        TableData<TableSummons, DataSummons>.Instance.CalcStat(_data.ID, 1, 0, 0, eCharacterKind.None, out iHP, out iATK, out iDEF, out iCRI);
        if (uiLabATK != null)
        {
            // "n0" groups digits and drops decimals, so 12345 shows as "12,345" under an en-US
            // culture.
            uiLabATK.text = string.Format("{0:n0}", iATK);
        }
        if (uiLabDEF != null)
        {
            uiLabDEF.text = string.Format("{0:n0}", iDEF);
        }
        if (uiLabHP != null)
        {
            uiLabHP.text = string.Format("{0:n0}", iHP);
        }
        if (uiLabCRI != null)
        {
            uiLabCRI.text = string.Format("{0:n0}", iCRI);
        }
        if (uiLabMaxStr != null)
        {
            uiLabMaxStr.text = NHCommonUtils.Fmt("/{0}", _data.Rank + 2);
        }
    }

    public void SetSummonBone(int kinid)
    {
        StartCoroutine(SetBoneAnim(kinid));
    }

    IEnumerator SetBoneAnim(int kindid)
    {
        yield return null;

        if (m_uiBoneAnim != null)
        {
            Destroy(m_uiBoneAnim.gameObject);
            m_uiBoneAnim = null;
        }

        GameObject go = NHCharacterManager.Instance.CreateSummonSM(uiGoSMAnchor, kindid, Vector3.zero, 5);

        // If no model is created, the field stays null and nothing plays.
        if (go != null)
        {
            m_uiBoneAnim = go.GetComponent<NHBoneAnimation>();
            m_uiBoneAnim.Play("loop", WrapMode.Loop, 0.0f, 0.25f);
        }             
    }

}
