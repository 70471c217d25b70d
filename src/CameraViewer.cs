/*
 * Each frame turns this object's BoneAnimation to face along the main camera's forward direction.
 */
using UnityEngine;

public class CameraViewer : MonoBehaviour
{
	private SmoothMoves.BoneAnimation	anims;
	
	private void Start()
	{
		anims = GetComponent<SmoothMoves.BoneAnimation>();
	}
	
	private void Update()
	{
		anims.transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward);
	}
}
