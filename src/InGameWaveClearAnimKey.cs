/*
 * Spawns the wave clear effect as a child placed 240 units above the object's local origin.
 */
using ZenriMex;
using UnityEngine;

public class InGameWaveClearAnimKey : MonoBehaviour
{
	public GameObject m_clearEffect;

	public InGameWaveClearAnimKey()
	{
	}

	private void ClearEffectSet()
	{
		GameObject gameObject = NGUITools.AddChild(base.gameObject, this.m_clearEffect);
		gameObject.transform.localPosition = new Vector3(0f, 240f, 0f);
	}
}
