/*
 * While an object is inside this trigger, every skinned mesh under it is tinted with the chosen
 * color, and the tint is set to white when it leaves.
 */
using UnityEngine;

public class TriggerActorColorChangerUI : MonoBehaviour
{
	public Color color = Color.gray;

	private void OnTriggerEnter(Collider col)
	{
		SkinnedMeshRenderer[] componentsInChildren = col.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (componentsInChildren != null)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				SkinnedMeshRenderer skinnedMeshRenderer = componentsInChildren[i];
				// Reading material gives each renderer its own material copy, so other objects
				// sharing it keep their tint.
				Material material = skinnedMeshRenderer.material;
				material.SetColor("_TintColor", this.color);
			}
		}
	}

	private void OnTriggerExit(Collider col)
	{
		SkinnedMeshRenderer[] componentsInChildren = col.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (componentsInChildren != null)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				SkinnedMeshRenderer skinnedMeshRenderer = componentsInChildren[i];
				Material material = skinnedMeshRenderer.material;
				// Exit always sets white, not whatever tint was there before entry.
				material.SetColor("_TintColor", Color.white);
			}
		}
	}
}
