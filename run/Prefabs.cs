// The host's stand-in for the prefabs (the prefab files are not in the tree). A prefab is a GameObject kept under
// one hidden, inactive holder that outlives the scenes: its own objects are active, so clones of it are, but they
// never wake while they are prefabs.
using UnityEngine;

public static class Prefabs
{
	static GameObject s_Holder;

	static Transform Holder
	{
		get
		{
			if (s_Holder == null)
			{
				s_Holder = new GameObject("(prefabs)");
				s_Holder.SetActive(false);
				Object.DontDestroyOnLoad(s_Holder);
			}
			return s_Holder.transform;
		}
	}

	public static bool IsPrefab(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null)
			t = t.parent;
		return t.gameObject == s_Holder;
	}
}
