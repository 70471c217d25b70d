/*
 * Shows overlay messages on the camera. SetSystemMsg sets a label and plays its animation forward,
 * and SetSkillName shows the name of the summon with the given ID on two labels. With active
 * false, each method hides its animation object and returns at once.
 */
using UnityEngine;

public class InGameCameraMsg : MonoBehaviour
{
	public Animation SysMsgAnim;	
	public UILabel SysMsgText;

    public Animation SkillNmAnim;    
    public UILabel SkillNmText_1;
    public UILabel SkillNmText_2;

    private ActiveAnimation m_SkillNmActive = null;
    private UIWidget m_sysMsgWidget = null;
    private UIWidget m_skillNmWidget = null;

	public void SetSystemMsg(string Msg, bool active = true)
	{
		if(false == active)
		{
			SysMsgAnim.gameObject.SetActive(false);			
			return;
		}

		SysMsgAnim.gameObject.SetActive(true);
		SysMsgText.text = Msg;
		ActiveAnimation.Play(SysMsgAnim, AnimationOrTween.Direction.Forward);
	}

    public void SetSkillName(int idx, bool active = true)
    {
        if(false == active)
        {
            SkillNmAnim.gameObject.SetActive(false);

            return;
        }

        // idx is a summon ID looked up in SummonsProto; a literal backslash-n in the name becomes
        // a line break on both labels.
        ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(idx);

        SkillNmAnim.gameObject.SetActive(true);
        // 해당 이펙트 맨 마지막에 endEvent 삽입.
        SkillNmText_1.text = info.Name.Replace("\\n", "\n");
        SkillNmText_2.text = info.Name.Replace("\\n", "\n");

        ActiveAnimation.Play(SkillNmAnim, AnimationOrTween.Direction.Forward);
    }

    /// <summary>
    /// Hides the skill name object, the same result as calling SetSkillName with active false.
    /// </summary>
    private void EndSkillNameMsg()
    {
        SkillNmAnim.gameObject.SetActive(false);
    }
}
