/*
 * Fills a skill info popup from a Summons: level text, icon text, name, and the current and next
 * descriptions, then the experience bar. SkillBar asks the summon table to turn skillLevelPoint
 * into a current and a maximum value for the label and the slider.
 */
using ZenriMex;
using UnityEngine;

public class NHPopup_SummonSkillInfo : NHGUIPopup<NHPopup_SummonSkillInfo> {
	public UILabel			uiLabSkillIcon;
	public UILabel			uiLabSkillLevel;
	public UILabel			uiLabSkillName;
	public UILabel			uiLabSkillCurrentDesc;
	public UILabel			uiLabSkillNextDesc;
	public UILabel			uiLabExp;
	public UISlider			uiSliderExp;

	protected void Awake()
	{
		base.Awake();
	}

	void ShowWindow(Summons _summons, bool bClass)
	{
		uiLabSkillLevel.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.GLOBAL_LEVEL),_summons.skillLevel);
		uiLabSkillIcon.text = _summons.tableData.GetStrSkillIcon();
		uiLabSkillName.text = _summons.SkillName();
		uiLabSkillCurrentDesc.text = _summons.SkillDesc(bClass);
		uiLabSkillNextDesc.text = _summons.NextSkillDecs(bClass);

		SkillBar(_summons);
	}

	void SkillBar(Summons summon)
	{
		// Zero or negative points leave the label empty and the slider at zero, and the table is
		// not queried.
		if (summon.skillLevelPoint <= 0)
		{
			uiLabExp.text = string.Empty;
			uiSliderExp.value = 0f;
			return;
		}

		float now = 0f;
		float max = 0f;
		TableData<TableSummons, DataSummons>.Instance.GetSkillValue(summon.skillLevelPoint, out now, out max);
		// The label rounds both values up, so now 12.3 and max 40 show "( 13/40 )", while the
		// slider uses the unrounded ratio 0.3075.
		uiLabExp.text = NHCommonUtils.Fmt("( {0}/{1} )", Mathf.CeilToInt(now), Mathf.CeilToInt(max));
		uiSliderExp.value = (now/max);
	}

}
