// Stand-in for the Unity engine: rendering (cameras, renderers, materials, textures, render settings).
// Nothing is drawn: these keep the values they are given.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_PropertyIDs = new Dictionary<string, int>();

		/// <summary>
		/// This always returns a new shader with that name, so it is never null. Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_PropertyIDs.TryGetValue(name, out id)) { id = s_PropertyIDs.Count + 1; s_PropertyIDs[name] = id; }
			return id;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }

		public bool Create() { return true; }
		public void Release() { }
	}

	public class Font : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Shader shader;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
		public Vector2 mainTextureOffset;

		public Material(Shader shader) { this.shader = shader; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { Texture t; m_Textures.TryGetValue("_MainTex", out t); return t; } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		/// <summary>
		/// Values set by property ID go under a separate "#id" key and are not seen by the
		/// name-based getters. In Unity, an ID and its name address the same property.
		/// </summary>
		public void SetColor(int nameID, Color color) { m_Colors["#" + nameID] = color; }
		public void SetFloat(int nameID, float value) { m_Floats["#" + nameID] = value; }
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		/// <summary>
		/// This is true only for properties set earlier on this material. Unity asks the shader
		/// instead.
		/// </summary>
		public bool HasProperty(string propertyName) { return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName); }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled = true;
		/// <summary>
		/// This is always false here, even in front of a camera.
		/// </summary>
		public bool isVisible { get { return false; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length > 0) m_Materials[0] = value; else m_Materials = new Material[] { value }; }
		}
		public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
		public Material material
		{
			// This returns the shared material itself, so changes reach every renderer sharing it.
			// Unity gives this renderer its own copy.
			get { if (sharedMaterial == null) sharedMaterial = new Material((Shader)null); return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float duration = 5f;
	}

	public class LightProbes : Object
	{
	}

	public static class LightmapSettings
	{
		public static LightProbes lightProbes;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor = Color.gray;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = Color.gray;
		public static float flareStrength = 1f;
		public static float flareFadeSpeed = 3f;
		public static Material skybox;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float depth;
		public bool isOrthoGraphic;
		public RenderTexture targetTexture;

		// 켜져 있는 카메라 중 MainCamera 태그가 붙은 첫 번째
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled) list.Add(c);
				return list.ToArray();
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// 화면 좌표는 투영 없이 월드 좌표 그대로
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		// 뷰포트는 원근으로: 카메라 앞 (z > 0) 의 점이 시야 안이면 x, y 가 0 과 1 사이.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			float h = 2f * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			if (h == 0f)
				return new Vector3(0.5f, 0.5f, p.z);
			return new Vector3(0.5f + p.x / (h * pixelWidth / pixelHeight), 0.5f + p.y / h, p.z);
		}
		// 그 거꾸로: 뷰포트의 점 (z 는 카메라 앞의 거리) 이 있는 세계의 점.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = 2f * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			return transform.TransformPoint(new Vector3((position.x - 0.5f) * h * pixelWidth / pixelHeight, (position.y - 0.5f) * h, position.z));
		}
		// 화면의 점은 WorldToScreenPoint 처럼 그대로 세계의 점: 거기서 카메라가 보는 쪽으로.
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, transform.forward); }
	}

	public class GUIText : Behaviour
	{
		public string text;
		public Material material;
	}
}
