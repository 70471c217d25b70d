/*
 * Drives the difficulty picker on the world map: an open button labeled with the current level,
 * and level buttons revealed by an animation. SelectLvOpen shows the buttons and enables each one
 * only when act 1 at that level is open for the user's current scenario quest. Picking a level
 * updates the label and button sprite, plays the animation in reverse and hides the buttons when
 * it ends. It also stores the level in both cPersistData and OptionMgr and tells InWorld to open
 * that level's acts and clouds. SetLvSelect applies the stored OptionMgr level the same way, while
 * SelectLvReload only rewrites the label.
 */
using UnityEngine;
using ZenriMex;

public class InWorldSingleLvSelect : MonoBehaviour {
	[HideInInspector]
	public Container_InWorld InWorld;
	
	public Animation SelectAnim;
	ActiveAnimation m_ActAnim;
	
	public UIButton LvOpenBtn;
	public UILabel LvText;
	public UIButton[] SelectButtom;
	public UILabel SelectText;	

	// Use this for initialization
	void Start () 
	{
		// The picker starts collapsed, with only the open button visible.
		SelectEnableFalse();
	}

	/// <summary>
	/// Changes only the label; sprite, stored level and map are left as they are, and a level
	/// outside the three cases keeps the old text.
	/// </summary>
	public void SelectLvReload() {
		switch (OptionMgr.OptionLevel) {
		case eGameDifficultyType.Easy:
			LvText.text = LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+LocalizeArdor.GetUIString("LEVEL_EASY","UI_ST");
			break;
		case eGameDifficultyType.Normal:
			LvText.text = LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+LocalizeArdor.GetUIString("LEVEL_NORMAL","UI_ST");
			break;
		case eGameDifficultyType.Hard:
			LvText.text = LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+LocalizeArdor.GetUIString("LEVEL_HARD","UI_ST");
			break;
		}
	}
	
	/// <summary>
	/// Reapplying the saved level also plays the closing animation and reopens that level on the
	/// map.
	/// </summary>
	public void SetLvSelect()
	{
		switch (OptionMgr.OptionLevel) {
		case eGameDifficultyType.Easy:
			SelectEasyFunc();
			break;
		case eGameDifficultyType.Normal:
			SelectNormalFunc();
			break;
		case eGameDifficultyType.Hard:
			SelectHardFunc();
			break;
		}
	}
	
	public void SelectLvOpen()
	{
		SelectEnableTrue();
		// Forward play reveals the buttons that were just activated.
		ActiveAnimation.Play(SelectAnim, AnimationOrTween.Direction.Forward);
	}
	
	void SelectEnableTrue() 
	{ 
		NGUITools.SetActive(LvOpenBtn.gameObject, false);
		// All buttons are enabled and shown first; the loop below then sets isEnabled by lock
		// state.
		for (byte i = 0; i < SelectButtom.Length; i++) {
			SelectButtom[i].isEnabled = true;
			NGUITools.SetActive(SelectButtom[i].gameObject, true);
		}
		NGUITools.SetActive(SelectText.gameObject, true);
		User user = ZenriMexMgr.MyUser;
		// Each enum value from Easy to Hard maps to SelectButtom index value minus 1, and a result
		// of 0 from IsOpenSceanarioAct disables that button.
		for (int i = (int)eGameDifficultyType.Easy; i <= (int)eGameDifficultyType.Hard; i++)
		{
			int first = user.clearedAct.IsOpenSceanarioAct(1, (eGameDifficultyType)(byte)i, user.questMgr.CurScenarioQuest);
			if (first != 0) SelectButtom[i - 1].isEnabled = true;
			else SelectButtom[i - 1].isEnabled = false;

		}
	}	
	void SelectEnableFalse() 
	{ 
		NGUITools.SetActive(LvOpenBtn.gameObject, true);		
		for (byte i = 0; i < SelectButtom.Length; i++) {
			NGUITools.SetActive(SelectButtom[i].gameObject, false);
		}
		NGUITools.SetActive(SelectText.gameObject, false);
	}

	public void SelectEasyFunc()
	{
		LvText.text = LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+LocalizeArdor.GetUIString("LEVEL_EASY","UI_ST");
		LvOpenBtn.normalSprite = "btn_normal";		
		
		m_ActAnim = ActiveAnimation.Play(SelectAnim, AnimationOrTween.Direction.Reverse);
		// EventDelegate.Set replaces any earlier finish handler, so SelectEnableFalse runs once
		// when the reverse play ends.
		EventDelegate.Set(m_ActAnim.onFinished, SelectEnableFalse);
		
		(cPersistData.Instance).m_SingleActLv = eGameDifficultyType.Easy;
		// The level is stored in persistent data and options before InWorld is told to open acts
		// and clouds for it.
		OptionMgr.OptionLevel = eGameDifficultyType.Easy;
		InWorld.OpenAct(eGameDifficultyType.Easy);
		InWorld.OpenCloud(eGameDifficultyType.Easy);
	}
	
	/// <summary>
	/// Same steps as SelectEasyFunc, with the Normal label and the blue sprite.
	/// </summary>
	public void SelectNormalFunc()
	{
		LvText.text = LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+LocalizeArdor.GetUIString("LEVEL_NORMAL","UI_ST");
		LvOpenBtn.normalSprite = "btn_blue";				
		
		m_ActAnim = ActiveAnimation.Play(SelectAnim, AnimationOrTween.Direction.Reverse);
		EventDelegate.Set(m_ActAnim.onFinished, SelectEnableFalse);
		
		(cPersistData.Instance).m_SingleActLv = eGameDifficultyType.Normal;
		OptionMgr.OptionLevel = eGameDifficultyType.Normal;
		InWorld.OpenAct(eGameDifficultyType.Normal);
		InWorld.OpenCloud(eGameDifficultyType.Normal);
	}
	
	/// <summary>
	/// Same steps as SelectEasyFunc, with the Hard label and the red sprite.
	/// </summary>
	public void SelectHardFunc()
	{
		LvText.text = LocalizeArdor.GetUIString("LEVEL","UI_ST")+" "+LocalizeArdor.GetUIString("LEVEL_HARD","UI_ST");
		LvOpenBtn.normalSprite = "btn_Red";
		
		m_ActAnim = ActiveAnimation.Play(SelectAnim, AnimationOrTween.Direction.Reverse);
		EventDelegate.Set(m_ActAnim.onFinished, SelectEnableFalse);
		
		(cPersistData.Instance).m_SingleActLv = eGameDifficultyType.Hard;
		OptionMgr.OptionLevel = eGameDifficultyType.Hard;
		InWorld.OpenAct(eGameDifficultyType.Hard);
		InWorld.OpenCloud(eGameDifficultyType.Hard);
	}			
}
