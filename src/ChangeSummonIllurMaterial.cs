/*
 * On Awake, builds a copy of m_OriginalPrefab under this object and swaps each m_OriginalMat entry
 * for the m_ChangeMat entry at the same index, so m_ChangeMat needs at least as many entries.
 */
using UnityEngine;

public class ChangeSummonIllurMaterial : MonoBehaviour
{
	[HideInInspector]
	public SmoothMoves.BoneAnimation	m_Anims;
	
	public Material[]	m_OriginalMat;
	public Material[]	m_ChangeMat;
	
	public GameObject	m_OriginalPrefab;
	
	private void Awake()
	{
		GameObject originalGo = Instantiate(m_OriginalPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		m_Anims = originalGo.GetComponent<SmoothMoves.BoneAnimation>();
		originalGo.transform.parent = transform;
		
		for(int i = 0; i < m_OriginalMat.Length; i++)
		{
			m_Anims.SwapMaterial(m_OriginalMat[i], m_ChangeMat[i]);
		}
	}
}
