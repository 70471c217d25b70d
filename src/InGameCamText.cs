/*
 * Shows in-game overlay messages: a system message on one label and a skill name written to two
 * labels, each played forward with ActiveAnimation. Passing active as false hides the matching
 * animation object and returns without touching the text.
 */
using UnityEngine;

public class InGameCamText : MonoBehaviour
{
	public Animation SysMsgAnim;	
	public UILabel SysMsgText;

    public Animation SkillNmAnim;    
    public UILabel[] SkillNmText;

    private ActiveAnimation m_SkillNmActive = null;
    	
	public void InGameSysMsg(string Msg, bool active = true)
	{
        NGUITools.SetActive(SysMsgAnim.gameObject, active);

        if(false == active)
            return;

        SysMsgText.text = Msg;
        ActiveAnimation.Play(SysMsgAnim, AnimationOrTween.Direction.Forward);
	}

    public void InGameSkillNm(int idx, int skillLv, bool active = true)
    {
        if(false == active)
        {
            SkillNmAnim.gameObject.SetActive(false);
            return;
        }

        string skill_Name;
        string skill_Desc;
        UISprite skill_Icon = null;
        // The skill name for idx at skillLv comes from CommFunc.SkillIconNGUIData. Both labels get
        // the same text, with literal backslash-n turned into line breaks.
        CommFunc.SkillIconNGUIData(idx, skillLv, ref skill_Icon, out skill_Name, out skill_Desc);
        
        NGUITools.SetActive(SkillNmAnim.gameObject, true);

        // 해당 이펙트 맨 마지막에 endEvent 삽입.
        SkillNmText[0].text = skill_Name.Replace("\\n", "\n");
        SkillNmText[1].text = skill_Name.Replace("\\n", "\n");
        ActiveAnimation.Play(SkillNmAnim, SkillNmAnim.clip.name, AnimationOrTween.Direction.Forward);
    }
}
