/*
 * Holds an inspector-assigned shader reference for transparent actor rendering.
 */
using UnityEngine;

public class NHSettingResource : MonoBehaviour 
{
	public Shader	actorTransparentShader;
}
