/*
 * A spawner that, when re-enabled after spawning, plays an appear effect and hides its first child
 * for 0.3 seconds. The pooled effect is returned on destroy.
 */
using UnityEngine;
using System.Collections;

public class NHScenarioTriggerSpawner : NHScenarioSpawner 
{
	protected GameObject prefab;
	protected GameObject effect;
	
	void Awake() 
	{
		prefab = NHAssets.Load<GameObject>(BundleType.FX, "Assets/BundleResources/Prefab/FX/PlayerSkill/Summon_appear.prefab");
	}

	void OnEnable()
	{
		// On the first enable nothing has spawned yet, so no effect plays.
		if(lastSpawnedActor != null)
		{
			StartCoroutine(Spawing());
		}
	}
	
	void OnDestroy()
	{
		if(effect != null)
		{
			EffectPool.Restore(effect, 0.0f);
		}
	}
	
	IEnumerator Spawing()
	{
		//Effect
		if(prefab != null)
		{
			// Each run overwrites effect, so OnDestroy returns only the latest one to the pool.
			effect = EffectPool.Create(prefab, transform.position, Quaternion.identity);
		}
		
		//Active off
		Transform child = transform.GetChild(0);
		
		child.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		child.gameObject.SetActive(true);
	}
}
