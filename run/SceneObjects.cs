// The host's stand-in for the scene files: makes GameObjects with their components and fills their serialized
// fields as a scene would. A field of an engine or NGUI type that the scene does not set by hand gets a child
// object of its own, named after the field; arrays and lists are empty, strings "", [Serializable] classes are
// made. Fields of the game's own classes are left to the scene builders (Scenes.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneObjects
{
	// NGUI 의 대역 (stubs/NGUI): 이것들에서 나온 형식은 필드 이름으로 자식을 만들어 채운다.
	static readonly Type[] s_NGUI =
	{
		typeof(UIRect), typeof(UITweener), typeof(UIButtonColor), typeof(UIToggle), typeof(UIInput), typeof(UIProgressBar),
		typeof(UIRoot), typeof(UIGrid), typeof(UITable), typeof(UIScrollView), typeof(UICamera), typeof(UIEventListener),
		typeof(UIPlayAnimation), typeof(UIPlayTween), typeof(UICenterOnChild), typeof(UIWrapContent), typeof(UIAnchor),
		typeof(HUDText), typeof(HUDRoot),
	};

	public static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		if (!active)
			go.SetActive(false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		if (c == null)
			c = go.AddComponent<T>();
		Wire(c, go.transform, 0);
		return c;
	}

	public static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		return Add<T>(Make(name, parent, active));
	}

	static bool IsMadeByScene(Type t)
	{
		if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
			return false;
		if (t.Assembly == typeof(GameObject).Assembly)
			return true;
		foreach (Type n in s_NGUI)
			if (n.IsAssignableFrom(t))
				return true;
		return false;
	}

	// 게임 쪽의 [Serializable] 클래스나 구조체 (씬에 같이 저장되는 필드 묶음).
	static bool IsPlainSerializable(Type t)
	{
		return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum
			&& !typeof(IEnumerable).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(GameObject).Assembly
			&& (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null);
	}

	// Unity 가 저장하는 필드: public 이나 [SerializeField], [NonSerialized] 와 [HideInInspector] 는 빼고.
	static void Wire(object target, Transform owner, int depth)
	{
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
					continue;
				if (f.IsNotSerialized || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), true))
					continue;
				object v = f.GetValue(target);
				Type ft = f.FieldType;
				if (IsPlainSerializable(ft))
				{
					if (depth > 3)
						continue;
					object inner = v ?? Activator.CreateInstance(ft);
					Wire(inner, owner, depth + 1);
					f.SetValue(target, inner);
					continue;
				}
				if (ft.IsValueType || (v != null && !(v is Object && (Object)v == null)))
					continue;
				if (ft == typeof(string))
					f.SetValue(target, "");
				else if (ft.IsArray && ft.GetArrayRank() == 1)
					f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(ft));
				else if (depth > 3)
					continue;
				else if (ft == typeof(GameObject))
					f.SetValue(target, Make(f.Name, owner));
				else if (ft == typeof(Transform))
					f.SetValue(target, Make(f.Name, owner).transform);
				else if (ft == typeof(AnimationClip))
				{
					AnimationClip clip = new AnimationClip();
					clip.name = f.Name;
					f.SetValue(target, clip);
				}
				else if (IsMadeByScene(ft))
				{
					GameObject child = Make(f.Name, owner);
					Component c = child.AddComponent(ft);
					Wire(c, child.transform, depth + 1);
					f.SetValue(target, c);
				}
			}
		}
	}
}
