/*
 * Shows an NPC illustration on an NGUI UITexture: Start makes sure the texture has a material from
 * UIDataMgr and sets the color and "_a" mask textures for npcName, and OnDestroy clears the
 * material reference.
 */
using UnityEngine;

public class LoadNpcIllur : MonoBehaviour {

	public string npcName;

	/// <summary>
	/// npcName must be set before Start runs.
	/// </summary>
	void Start () {
		UITexture myTexture = GetComponent<UITexture>();
		if (myTexture)
		{
			//2014.03.18 Mat생성 시점 변경
			if(myTexture.material == null)
				myTexture.material = SingletonDontD<UIDataMgr>.Instance.GetNewNGUIMastMaterial();
			myTexture.material.SetTexture("_MainTex", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(npcName, false));
			myTexture.material.SetTexture("_Mask", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(npcName + "_a", true));	//알파


		}
	}

	void OnDestroy()
	{
		//2014.03.18 Mat생성 시점 변경 Mat 제거 해 줘야 됨.
		UITexture myTexture = GetComponent<UITexture>();
		if(myTexture != null)
		{
			if(myTexture.material != null)
				myTexture.material = null;
		}
	}
}
