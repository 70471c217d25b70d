/*
 * Renders one character through its own camera into a 512x512 render texture and shows it on an
 * NGUI UITexture.
 */
using UnityEngine;
using ZenriMex;

public class NHCharacterAloneRT : MonoBehaviour
{
	private const int RENDER_TEXTURE_LAYER = 16;

	public Camera uiCamera;

	GameObject character;
	RenderTexture renderTex;

	/// <summary>
	/// uiCamera must be assigned before Awake, since the new texture is attached to it here.
	/// </summary>
	void Awake()
	{
		RenderTexture tex = new RenderTexture(512, 512, 16, RenderTextureFormat.ARGB32);
		tex.Create();
		renderTex = tex;
		uiCamera.targetTexture = tex;
	}
	/// <summary>
	/// Detaches the texture from the camera, then releases it before destroying it.
	/// </summary>
	void OnDestroy()
	{
		if (character) Destroy(character);
		uiCamera.targetTexture = null;
		if (renderTex) { renderTex.Release(); Destroy(renderTex); }
	}

	/// <summary>
	/// Places the character under this object on RENDER_TEXTURE_LAYER, turns it 180 degrees about
	/// Y, and points the given texture at the camera's output.
	/// </summary>
	public void CreateCharacter(eCharacterKind CharKindID, int CostumeID, UITexture texture)
	{
		character = NHCharacterRT.CreateCharacter(CharKindID, this.gameObject.transform);
		NGUITools.SetChildLayer(character.transform, RENDER_TEXTURE_LAYER);
		character.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

		texture.mainTexture = uiCamera.targetTexture;
	}

}
