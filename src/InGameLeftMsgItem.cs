/*
 * One message row. SetText colours the label, plays the entry animation and hides the row after
 * the given time, five seconds by default, unless SetInvokeStop or disabling cancels the timer.
 */
using UnityEngine;

public class InGameLeftMsgItem : MonoBehaviour {
	
	public UILabel	m_Text;
	public Animation m_Anim;
	
	public void Init()
	{
	}
	
	public void SetText(string text, Color color, float time = 5f)
	{
		Init();
		if( m_Anim != null )
			ActiveAnimation.Play(m_Anim, m_Anim.clip.name, AnimationOrTween.Direction.Forward);
		if( m_Text != null )
		{
			m_Text.color = color;
			m_Text.text = text;
		}
		
		Invoke("EnableObject", time);
	}
	
	public void SetInvokeStop()
	{
		CancelInvoke("EnableObject");
	}
	
	void OnDisable()
	{
		SetInvokeStop();
	}
	
	void EnableObject()
	{
		NGUITools.SetActive( gameObject, false );
	}
}
