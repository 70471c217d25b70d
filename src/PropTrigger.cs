/*
 * Spawns a pooled particle effect at this object's position whenever ParticleEvent gets an effect
 * name. The prefab comes from a file path under the bundle resource root, or from the BG asset
 * bundle when BundleDownLoader.isUseBundle is set.
 */
using UnityEngine;
using System.Text;



public class PropTrigger : MonoBehaviour 
{
	private StringBuilder strBuilder = new StringBuilder();

	public void ParticleEvent(string effectName)
	{
		GameObject effectParticle;
		if(!BundleDownLoader.isUseBundle)
		{
			
			// The builder is reused across calls, so its length is reset to keep the previous
			// call's path from staying in front of the new one.
			strBuilder.Length = 0;
			strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/BG/FX/{0}.{1}", effectName, "prefab");
			
			effectParticle = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(),
			     typeof(GameObject)) as GameObject;
		
				
		}
		else
		{
			AssetBundle bundle = BundleDownLoader.GetBundleFromFile("BG.assetBundle");
			effectParticle = bundle.Load(effectName, typeof(GameObject)) as GameObject;
		}
		EffectPool.Create(effectParticle, this.transform.position, Quaternion.identity);
	}
}
