/*
 * Fills a row of jewel slots from a summon. Open slots show their gem and get a click handler;
 * closed slots show their unlock state. Every slot gets the unlock and pull callbacks, and effects
 * spawned under a slot are destroyed on the next SetData.
 */
using UnityEngine;


public class Container_Slot : MonoBehaviour {

	public Equip_Jewel_Slot[] m_Jewel_Slot;
	public GameObject m_equipEffect;
	private GameObject m_cureffect;
	private GameObject m_curUnlockeffect;
	private ZenriMex.Summons m_target;
	public GameObject[] m_particle;
	public void SetData(ZenriMex.Summons target, System.Action<int, ulong> func, System.Action<int,ulong> unlock, System.Action<int, ulong> pull)
	{
		// Init destroys old effects and clears the target before the new target is stored.
		Init();
		m_target = target;
		for(byte i = 0; i < m_Jewel_Slot.Length; i++)
		{
			m_Jewel_Slot[i].m_equipFunc = null;
			if(target.isOpenGemSlot(i))
			{		
				m_Jewel_Slot[i].SetData(i, target.GemStoneSlot[i], target);
				// Combined delegates run in the order added, so a click first redraws all slots
				// through SlooClickFunc and then calls func.
				m_Jewel_Slot[i].m_equipFunc = SlooClickFunc + func;
			}
			else
			{
				m_Jewel_Slot[i].SetUnlock(i, target);
			}
			m_Jewel_Slot[i].m_unlockFunc = unlock;
			m_Jewel_Slot[i].m_pullFunc = pull;
		}
	}

	public void SetParticle(GameObject[] _particle)
	{
		m_particle = _particle;
	}

	public void AddEquipEffect(int idx)
	{
		if(idx == -1)	return;
		// m_particle[0] is the equip effect, with -1 meaning no slot. Its layer is matched to this
		// object's so the same camera draws it, and only the latest instance is tracked.
		m_cureffect = NGUITools.AddChild(m_Jewel_Slot[idx].gameObject, this.m_particle[0]);
		UIStateMachine.ChangeLayersRecursively(m_cureffect.transform, LayerMask.LayerToName(gameObject.layer));
	}

	public void AddUnlockEffect(int idx)
	{
		if(idx == -1)	return;
		// m_particle[1] is the unlock effect, spawned and layered the same way.
		m_curUnlockeffect = NGUITools.AddChild(m_Jewel_Slot[idx].gameObject,this.m_particle[1]);
		UIStateMachine.ChangeLayersRecursively(m_curUnlockeffect.transform, LayerMask.LayerToName(gameObject.layer));
	}

	public Equip_Jewel_Slot GetSlot(int idx)
	{
		return m_Jewel_Slot[idx];
	}


	private void Init()
	{
		for(byte i = 0; i < m_Jewel_Slot.Length; i++)
		{
			m_Jewel_Slot[i].Init();
		}
		if(m_cureffect != null){
			Destroy(m_cureffect);
		}

		if(m_curUnlockeffect != null){
			Destroy(m_curUnlockeffect);
		}

		m_target = null;
	}

	void SlooClickFunc(int idx, ulong oid)
	{
		// Redraws every slot from the stored target and hides each selection marker, clearing any
		// earlier highlight.
		for(byte i = 0; i < m_Jewel_Slot.Length; ++i){
			if(m_target == null) continue;
			if(m_target.isOpenGemSlot(i))
			{		
				m_Jewel_Slot[i].SetData(i, m_target.GemStoneSlot[i], m_target);
			}
			else
			{
				m_Jewel_Slot[i].SetUnlock(i, m_target);
			}
			NGUITools.SetActive(m_Jewel_Slot[i].m_usSelect.gameObject,false);
		}
	}


}
