// Stand-in for the Unity engine: loading content (Resources, TextAsset, AssetBundle, Caching).
// Files are read under Engine.ContentPath, which stands for the project's Assets/ folder:
//   Resources.Load("a/b")                  -> {ContentPath}/**/Resources/a/b.* (any Resources folder, as in Unity)
//   Resources.LoadAssetAtPath("Assets/x.y") -> {ContentPath}/x.y
// Text files (.txt .xml .bytes .json .csv .html .htm .yaml .fnt) load as a TextAsset; prefabs, textures, sounds
// and other art are not there, so those loads give null, or what the host's Engine.AssetSource gives (a prefab).
// An AssetBundle is read from a zip archive (from WWW.assetBundle or AssetBundle.CreateFromMemory): its entries
// load by file name without extension, text entries as TextAssets; a prefab is the host's (Engine.AssetSource, asked
// "{bundle}/{name}", the bundle named as it was downloaded: "FX/Hit").
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes;
		}

		public byte[] bytes { get { return m_Bytes; } }

		// Unity 의 TextAsset 은 ToString 이 내용을 준다 (스크립트의 로더들이 그렇게 읽는다).
		public override string ToString() { return text; }

		public string text
		{
			get
			{
				using (StreamReader r = new StreamReader(new MemoryStream(m_Bytes), System.Text.Encoding.UTF8, true))
					return r.ReadToEnd();
			}
		}

		static readonly string[] s_TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		internal static bool IsText(string fileName)
		{
			return Array.IndexOf(s_TextExtensions, Path.GetExtension(fileName).ToLowerInvariant()) >= 0;
		}

		// 텍스트 파일이고 요청한 형식이 TextAsset 을 받을 수 있으면 읽는다.
		internal static TextAsset FromFile(string file, Type type)
		{
			if (!IsText(file) || !Accepts(type) || !File.Exists(file))
				return null;
			return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
		}

		internal static bool Accepts(Type type) { return type == null || type.IsAssignableFrom(typeof(TextAsset)); }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!Directory.Exists(Engine.ContentPath))
				return Engine.AssetSource != null ? Engine.AssetSource(path, systemTypeInstance) : null;
			foreach (string dir in Directory.GetDirectories(Engine.ContentPath, "Resources", SearchOption.AllDirectories))
			{
				string full = Path.Combine(dir, path);
				string folder = Path.GetDirectoryName(full);
				if (!Directory.Exists(folder))
					continue;
				foreach (string file in Directory.GetFiles(folder, Path.GetFileName(full) + ".*"))
				{
					TextAsset asset = TextAsset.FromFile(file, systemTypeInstance);
					if (asset != null)
						return asset;
				}
			}
			return Engine.AssetSource != null ? Engine.AssetSource(path, systemTypeInstance) : null;
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, type);
			r.m_Progress = 1f;
			r.m_IsDone = true;
			return r;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			if (!assetPath.StartsWith("Assets/"))
				return null;
			Object asset = TextAsset.FromFile(Path.Combine(Engine.ContentPath, assetPath.Substring("Assets/".Length)), type);
			return asset == null && Engine.AssetSource != null ? Engine.AssetSource(assetPath, type) : asset;
		}

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Engine.FindObjects(typeof(T), true).ConvertAll(o => (T)o).ToArray();
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;

		public AssetBundle assetBundle { get { return m_Bundle; } }
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, TextAsset> m_Texts = new Dictionary<string, TextAsset>();
		internal string m_Name;		// 받아 온 번들의 이름 ("FX"): 호스트는 "FX/이름" 으로 묻는다

		internal AssetBundle(byte[] data)
		{
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (!TextAsset.IsText(e.Name))
							continue;
						MemoryStream m = new MemoryStream();
						using (Stream s = e.Open())
							s.CopyTo(m);
						string name = Path.GetFileNameWithoutExtension(e.Name);
						m_Texts[name] = new TextAsset(name, m.ToArray());
					}
			}
			catch (InvalidDataException)
			{
				Debug.LogWarning("AssetBundle: the data is not an archive; the bundle is empty");
			}
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.m_Bundle = new AssetBundle(binary);
			r.m_Progress = 1f;
			r.m_IsDone = true;
			return r;
		}

		public Object Load(string name, Type type)
		{
			TextAsset t;
			if (TextAsset.Accepts(type) && m_Texts.TryGetValue(name, out t))
				return t;
			return type != typeof(TextAsset) && Engine.AssetSource != null ? Engine.AssetSource(m_Name != null ? m_Name + "/" + name : name, type) : null;
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.m_Asset = Load(name, type);
			r.m_Progress = 1f;
			r.m_IsDone = true;
			return r;
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	// 캐시는 없다: 어떤 버전도 캐시되어 있지 않다.
	public static class Caching
	{
		public static long maximumAvailableDiskSpace { get; set; }
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool MarkAsUsed(string url, int version) { return false; }
	}
}
