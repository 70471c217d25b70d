// The host's stand-in for the scene files: makes GameObjects with their components and fills their serialized
// fields as a scene would. A field of an engine or NGUI type that the scene does not set by hand gets a child
// object of its own, named after the field; arrays and lists are empty, strings "", [Serializable] classes are
// made; an array or list read at constant indices (arr[2]) gets that many children (of such classes too). A field that the code clones
// (a prefab: NGUITools.AddChild, Instantiate) gets a prefab (Prefabs.cs). In a prefab (a window's), a field of
// the game's own component type gets a child of its own too; in a scene those are left to the scene builders
// (Scenes.cs).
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
		return (T)Add(go, typeof(T));
	}

	/// <summary>
	/// The component on the object (added if missing), its serialized fields wired. In a prefab (a window's own
	/// prefab or scene) a field of the game's own component type is a child too, as a prefab's references can
	/// only point into itself (or at other prefabs).
	/// </summary>
	public static Component Add(GameObject go, Type type, bool prefab = false)
	{
		Component c = go.GetComponent(type);
		if (c == null)
			c = go.AddComponent(type);
		Wire(c, go.transform, 0, prefab);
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
	static void Wire(object target, Transform owner, int depth, bool prefab)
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
					Wire(inner, owner, depth + 1, prefab);
					f.SetValue(target, inner);
					continue;
				}
				if (ft.IsValueType || (v != null && !(v is Object && (Object)v == null) && !(v is ICollection && ((ICollection)v).Count == 0)))
					continue;
				Type cloned;
				if ((ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && Prefabs.IsCloned(f, out cloned) && !cloned.IsAbstract)
				{
					// 코드가 복제하는 프리팹: 복제본에서 꺼내는 컴포넌트의 프리팹.
					GameObject pf = Prefabs.Get(cloned, cloned == typeof(GameObject) ? f.Name : cloned.Name);
					f.SetValue(target, ft == typeof(GameObject) ? (object)pf : pf.GetComponent(ft));
				}
				else if (ft == typeof(string))
					f.SetValue(target, "");
				else if ((ft.IsArray && ft.GetArrayRank() == 1) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
				{
					// 코드가 상수 첨자로 읽는 만큼 (arr[2] 이면 3 개) 자식으로 채운다. 만들 수 없는 형식이면 비운다.
					Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					List<object> items = new List<object>();
					for (int i = 0; i < Prefabs.IndexedCount(f) && depth <= 3; i++)
					{
						object item = Child(et, f.Name + "[" + i + "]", owner, depth, prefab);
						if (item == null)
							break;
						items.Add(item);
					}
					// 색 배열은 프리팹의 팔레트 (랭크나 등급마다 색 하나, 1 부터): 일곱 랭크 (eSummonsRank) 만큼 흰색.
					for (int i = 0; et == typeof(Color) && i < 7; i++)
						items.Add(Color.white);
					IList list = ft.IsArray ? (IList)Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < items.Count; i++)
					{
						if (ft.IsArray)
							list[i] = items[i];
						else
							list.Add(items[i]);
					}
					f.SetValue(target, list);
				}
				else if (depth <= 3)
				{
					object child = Child(ft, f.Name, owner, depth, prefab);
					if (child != null)
						f.SetValue(target, child);
				}
			}
		}
	}

	/// <summary>An array's element of that type in a prefab (a child of that name), as the prefab holds it.</summary>
	public static object Element(Type type, string name, Transform owner)
	{
		return Child(type, name, owner, 0, true);
	}

	// 필드 하나의 자식: GameObject, Transform, 클립, 엔진과 NGUI 의 컴포넌트 (프리팹 안이면 게임의 컴포넌트도). 아니면 null.
	static object Child(Type ft, string name, Transform owner, int depth, bool prefab)
	{
		if (ft == typeof(GameObject))
			return Make(name, owner);
		if (ft == typeof(Transform))
			return Make(name, owner).transform;
		if (ft == typeof(AnimationClip))
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			return clip;
		}
		if (IsPlainSerializable(ft))
		{
			// 필드 묶음의 배열 원소: 제 이름의 자식 아래에 그 필드들.
			object inner = Activator.CreateInstance(ft);
			Wire(inner, Make(name, owner).transform, depth + 1, prefab);
			return inner;
		}
		if (ft == typeof(UITweener))
			ft = typeof(TweenAlpha);	// 어떤 트윈이든 받는 필드: 가장 단순한 트윈
		if (!IsMadeByScene(ft) && !(prefab && IsGameComponent(ft) && !typeof(Actor).IsAssignableFrom(ft)))
			return null;	// 액터는 프리팹에 없다 (창의 액터 필드는 코드가 채운다)
		// 프리팹 안에서 제 위의 컴포넌트를 가리키는 필드 (창의 부분이 창을): 그 컴포넌트.
		for (Transform t = owner; prefab && IsGameComponent(ft) && t != null; t = t.parent)
			if (t.GetComponent(ft) != null)
				return t.GetComponent(ft);
		GameObject child = Make(name, owner);
		Component c = child.AddComponent(ft);
		// 애니메이션의 클립도 빈 클립 (아트가 없다)
		if (c is Animation)
			((Animation)c).clip = (AnimationClip)Child(typeof(AnimationClip), name, owner, depth, prefab);
		Wire(c, child.transform, depth + 1, prefab);
		return c;
	}

	static bool IsGameComponent(Type t)
	{
		return typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.Assembly == typeof(NHGUIWindow).Assembly;
	}
}
