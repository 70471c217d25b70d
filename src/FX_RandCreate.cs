/*
 * Spawns effects from EffectPool in waves around this object. Each enable launches
 * iOffsetCreateCount waves, one every fOffsetTimeInverval seconds. Each wave places iCreateCount
 * effects, one per fTimeInverval, at the wave's offset plus random position and rotation jitter.
 * Waves run at the same time, and each new wave's offset grows by vOffsetVal.
 */
using UnityEngine;
using System.Collections;

public class FX_RandCreate : MonoBehaviour {
	public GameObject Fx_toCreate;
	
	public int iCreateCount = 10;
	public float fTimeInverval  = 1.0f;
	public Vector3 rndVal = Vector3.zero;
	
	public int iOffsetCreateCount = 10;
	public float fOffsetTimeInverval  = 1.0f;
	public Vector3 vOffsetVal = Vector3.zero;
	
	Vector3 currentOffset = Vector3.zero;

	public Vector3 rndRotVal = Vector3.zero;
	
	
	void OnEnable () 
	{
		currentOffset = Vector3.zero;
		StartCoroutine(OffsetSpawnAround());
	}
	
	IEnumerator SpawnAround(Vector3 offset)
	{
		// Waits one frame before the first spawn.
		yield return 0;
		for (int i = 0 ; i < iCreateCount ; i++)
		{
			if (Fx_toCreate != null)
			{
				Vector3 newPos = Vector3.zero;
				newPos.x = transform.position.x + offset.x + Random.Range(-rndVal.x, rndVal.x);
				newPos.y = transform.position.y + offset.y + Random.Range(-rndVal.y, rndVal.y);
				newPos.z = transform.position.z + offset.z + Random.Range(-rndVal.z, rndVal.z);
				
				Vector3 newRot = Vector3.zero;
				// Rotation jitter is halved, so a rndRotVal.y of 40 gives plus or minus 20
				// degrees.
				newRot.x = transform.eulerAngles.x + (Random.Range(-rndRotVal.x, rndRotVal.x) * 0.5f);
				newRot.y = transform.eulerAngles.y + (Random.Range(-rndRotVal.y, rndRotVal.y) * 0.5f);
				newRot.z = transform.eulerAngles.z + (Random.Range(-rndRotVal.z, rndRotVal.z) * 0.5f);
				
				EffectPool.Create(Fx_toCreate, newPos, Quaternion.Euler(newRot));            	
			}
			
			// The wait also follows the last spawn, so a wave ends one interval after its final
			// effect.
			yield return new WaitForSeconds(fTimeInverval);
		}
	}
	
	IEnumerator OffsetSpawnAround()
	{
		yield return 0;
		for (int i = 0 ; i < iOffsetCreateCount ; i++)
		{
			// The offset is passed by value, so later increments do not move waves already
			// running; vOffsetVal (1,0,0) puts the waves at x 0, 1, 2, and so on.
			StartCoroutine(SpawnAround(currentOffset));
			
			currentOffset += vOffsetVal;
			
			yield return new WaitForSeconds(fOffsetTimeInverval);
		}
	}

}
