/*
 * Uses the same wave layout as FX_RandCreate but without rotation jitter: each wave creates all
 * its iCreateCount effects in one frame with this object's rotation, and waves start every
 * fOffsetTimeInverval seconds.
 */
using UnityEngine;
using System.Collections;

public class FX_RandCreate2 : MonoBehaviour {
	public GameObject Fx_toCreate;
	
	public int iCreateCount = 10;
	public float fTimeInverval  = 1.0f;
	public Vector3 rndVal = Vector3.zero;
	
	public int iOffsetCreateCount = 10;
	public float fOffsetTimeInverval  = 1.0f;
	public Vector3 vOffsetVal = Vector3.zero;
	
	Vector3 currentOffset = Vector3.zero;
	
	void OnEnable () 
	{
		currentOffset = Vector3.zero;
		StartCoroutine(OffsetSpawnAround());
	}
	
	IEnumerator SpawnAround(Vector3 offset)
	{
		yield return 0;
		for (int i = 0 ; i < iCreateCount ; i++)
		{
			if (Fx_toCreate != null)
			{
				Vector3 newPos = Vector3.zero;
				newPos.x = transform.position.x + offset.x + Random.Range(-rndVal.x, rndVal.x);
				newPos.y = transform.position.y + offset.y + Random.Range(-rndVal.y, rndVal.y);
				newPos.z = transform.position.z + offset.z + Random.Range(-rndVal.z, rndVal.z);
				
				EffectPool.Create(Fx_toCreate, newPos, transform.rotation);            	
			}
		}
		// The wait comes after the loop, so it only delays the end of the coroutine, not any
		// spawn.
		yield return new WaitForSeconds(fTimeInverval);
	}
	
	IEnumerator OffsetSpawnAround()
	{
		yield return 0;
		for (int i = 0 ; i < iOffsetCreateCount ; i++)
		{
			StartCoroutine(SpawnAround(currentOffset));
			
			// Each wave keeps the offset it was given; vOffsetVal (0,0,2) places the waves at z 0,
			// 2, 4, and so on.
			currentOffset += vOffsetVal;
			
			yield return new WaitForSeconds(fOffsetTimeInverval);
		}
	}
}
