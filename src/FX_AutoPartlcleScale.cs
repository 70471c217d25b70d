/*
 * Holds three serialized scaling fields and defines no methods of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FX_AutoPartlcleScale : MonoBehaviour{
	
	[HideInInspector][SerializeField]
	public float internalVal = 1;
	public bool resetScale = false;
	
	public float effectSize = 1.0f;
}
