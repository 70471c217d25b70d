// What a window's code finds by name or path in its own prefab or scene (the generic stand-in, Prefabs.cs, makes
// only the component and its serialized fields): added here, window by window.
using System;
using UnityEngine;

public static class Windows
{
	public static void Fill(GameObject go, Type component)
	{
	}
}
