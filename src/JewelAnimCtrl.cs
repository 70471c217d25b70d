/*
 * Drives a jewel result animation. It plays the m_RunAnim Animation, reports clip lengths, and has
 * the JewelAnimKey in m_Particle remove its spawned effects. It also fills the goal slot and the
 * jewel slots by copying icons into them, turning each slot's GameObject on before it is filled.
 */
using UnityEngine;

public class JewelAnimCtrl : MonoBehaviour
{
	public int m_iMaxSlotCnt;
	public JewelSlot[] m_JewelSlot;
	public JewelSlot m_GoalSlot;
	public Animation m_RunAnim;
	public JewelAnimKey m_Particle;
	
	void Awake()
	{
	
	}
	
	public void AnimRun()
	{	
		m_RunAnim.Play();
	}
	
	public void ParticleStop()
	{
		m_Particle.Particle_Destroy();
	}
	
	/// <summary>
	/// Length in seconds of the named clip's state on m_RunAnim.
	/// </summary>
	public float AnimLength(string anim_name)
	{		
		return m_RunAnim[anim_name].length;
	}
	
	public void SetGoalSlot(JewelSlot goal_slot)
	{
		if (!m_GoalSlot.gameObject.activeSelf)
			m_GoalSlot.gameObject.SetActive(true);
		
		m_GoalSlot.ItemIconSet(goal_slot);
	}
	
	/// <summary>
	/// Copies exactly m_iMaxSlotCnt icons, so both m_JewelSlot and the argument need at least that
	/// many entries.
	/// </summary>
	public void SetJewelSlot(JewelSlot[] jewel_slot)
	{		
		for (int i = 0; i < m_iMaxSlotCnt; i++)
		{
			if (!m_JewelSlot[i].gameObject.activeSelf)
				m_JewelSlot[i].gameObject.SetActive(true);
			
			m_JewelSlot[i].ItemIconSet(jewel_slot[i]);
		}
	}

	public void SetJewelSlot(UISprite[] jewel_slot)
	{		
		for (int i = 0; i < m_iMaxSlotCnt; i++)
		{
			if (!m_JewelSlot[i].gameObject.activeSelf)
				m_JewelSlot[i].gameObject.SetActive(true);
			
			m_JewelSlot[i].ItemIconSet(jewel_slot[i]);
		}
	}	
	
	/// <summary>
	/// The count comes from the gem array rather than m_iMaxSlotCnt, and slots past it are turned
	/// off.
	/// </summary>
	public void SetJewelSlot(ZenriMex.GemstoneInfo[] jewel_slot)
	{
		int real_cnt = 0;
		for (int i = 0; i < jewel_slot.Length; i++)
		{
			if (!m_JewelSlot[i].gameObject.activeSelf)
				m_JewelSlot[i].gameObject.SetActive(true);
			
			
			m_JewelSlot[i].ItemIconSet(jewel_slot[i], null);
			real_cnt++;
			
		}
		// For example, with 2 gems real_cnt is 2, so slots 0 and 1 are shown and slot 2 is hidden,
		// because MaxSlotCnt is 3.
		for (int i = real_cnt; i < JewelContainer_Create.MaxSlotCnt; i++)
		{
			if (m_JewelSlot[i].gameObject.activeSelf)
				m_JewelSlot[i].gameObject.SetActive(false);
		}
	}
}
