/*
 * Spawns particle prefabs at target transforms and records each instance by target index.
 * Particle_Destroy uses that record to remove them. Start allocates the tracking array, so it must
 * run before _Particle_1, _Particle_2 or Particle_Index stores anything. Particle_Index picks the
 * prefab by index only when the prefab and target counts match.
 */
using UnityEngine;

public class JewelAnimKey : MonoBehaviour
{
	public Transform[] Targets;
	public GameObject[] FX_Particle;
	
	private GameObject[] m_Particles;
	private FX_Gacha m_gachaFX;
	
	// Use this for initialization
	void Start ()
	{
		// Sized by Targets, one slot per spawn point; Particle_Destroy walks these slots.
		m_Particles = new GameObject[Targets.Length];
	}
	
	#region AnimKey
	/// <summary>
	/// Spawns FX_Particle[0] at Targets[0] and tracks it in slot 0; with no prefabs or no targets
	/// it does nothing.
	/// </summary>
	void _Particle_1()
	{
		if (FX_Particle.Length == 0 || Targets.Length == 0)
			return;
		
		if (FX_Particle[0] != null)
		{			
			m_Particles[0] = (GameObject)Instantiate(FX_Particle[0], Targets[0].position, Quaternion.identity);
		}
	}
	
	void _Particle_2()
	{
		// With a single target the second key acts like the first one and spawns at index 0.
		if (Targets.Length < 2)
		{
			_Particle_1();
			return;
		}
		
		
		// With a single prefab the second key reuses the first prefab.
		GameObject fx = FX_Particle.Length < 2 ? FX_Particle[0] : FX_Particle[1];
		if (fx != null)
		{			
			m_Particles[1] = (GameObject)Instantiate(fx, Targets[1].position, Quaternion.identity);
		}
	}
	#endregion
	
	public void Particle_Index(int idx)
	{
		if (FX_Particle.Length == 0 || Targets.Length == 0)
			return;
		
		GameObject tar = null;
		// When the counts differ, every index uses the first prefab; for example, 1 prefab and 3
		// targets gives FX_Particle[0] at each target.
		if (FX_Particle.Length != Targets.Length)
			tar = FX_Particle[0];
		else
			tar = FX_Particle[idx];
		
		// idx must be below Targets.Length, which is also the length of m_Particles.
		m_Particles[idx] = (GameObject)Instantiate(tar, Targets[idx].position, Quaternion.identity);
	}
	
	public void Particle_Destroy()
	{
		for (int i = 0; i < m_Particles.Length; i++)
		{
			if (m_Particles[i] != null)
			{
				Destroy(m_Particles[i]);
				// Clearing the slot lets a later call skip it and lets a new spawn reuse it.
				m_Particles[i] = null;
			}
		}
	}
}
