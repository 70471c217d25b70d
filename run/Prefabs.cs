// The host's stand-in for the prefabs and the windows' scenes (their files are not in the tree). What the code
// loads by name (NHGUIManager's GUIPrefabs/Popups|Windows/{name}, UIStateMachine's scene_pref/{name},
// NHAssets.Load<GameObject>, a scene named after a window) is made from the component of the game that the name
// names: a class of that name, NHWindow_{name}, or the popup whose PopupName it is. A prefab field that the code
// clones (NGUITools.AddChild, Instantiate: found in the code's IL) gets a prefab of the component the code takes
// from the clone. Each is a GameObject of that name with that component, its serialized fields wired as
// SceneObjects does (Windows.Fill adds what a window's code finds by name). No art: other loads stay null.
// A prefab is kept under one hidden, inactive holder that outlives the scenes: its own objects are active, so
// clones of it are, but it never wakes while it is a prefab.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Prefabs
{
	static GameObject s_Holder;
	static readonly Dictionary<string, GameObject> s_Made = new Dictionary<string, GameObject>();
	static Dictionary<string, Type> s_ByName, s_Windows;
	static Dictionary<string, Type> s_Cloned;	// 복제되는 필드 (모듈/토큰) -> 복제본에서 꺼내는 컴포넌트 (모르면 GameObject)
	static readonly Dictionary<string, int> s_Indexed = new Dictionary<string, int>();	// 상수 첨자로 읽는 배열/리스트 필드 -> 가장 큰 첨자 + 1
	static readonly HashSet<string> s_ReadAt = new HashSet<string>();	// 원소를 첨자로 읽는 배열 필드

	/// <summary>Hands the sources to the engine (Engine.AssetSource, Engine.SceneSource).</summary>
	public static void Register()
	{
		Engine.AssetSource = Load;
		Engine.SceneSource = Scene;
	}

	static Transform Holder
	{
		get
		{
			if (s_Holder == null)
			{
				s_Made.Clear();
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
		return s_Holder != null && t.gameObject == s_Holder;
	}

	// Resources.Load / LoadAssetAtPath 의 경로 끝 이름이 게임의 컴포넌트를 가리키면 그 프리팹. 이름이 가리키지 않아도 게임의
	// 컴포넌트로 읽으면 (NHAssets.Load<NGUIResourceCustomFont>) 그 컴포넌트의 프리팹.
	static Object Load(string path, Type type)
	{
		if (type != null && type != typeof(GameObject) && type != typeof(Object) && !typeof(Component).IsAssignableFrom(type))
			return null;
		string name = Path.GetFileNameWithoutExtension(path);
		Type component = TypeOf(name, path.Contains("GUIPrefabs/Popups/") || path.Contains("GUIPrefabs/Windows/"));
		if (component == null && type != null && type.Assembly == typeof(NHGUIWindow).Assembly)
			component = type;
		// 그림 자리: 아이콘 아틀라스 (UIDataMgr 가 이름으로 불러 UIAtlas 를 꺼낸다: NPCFace, ItemIcon, Icon_Quest...) 는 빈
		// 아틀라스, 메뉴의 배지 (NHBadge: GUIPrefabs/Badges/Badge_New) 와 아이콘 폴더 (SummonIcon, ItemIcon: IconPackage 가 붙인다)
		// 의 아이콘은 제 이름의 스프라이트.
		bool sprite = path.Contains("GUIPrefabs/Badges/") || ("" + Path.GetDirectoryName(path)).EndsWith("Icon");
		if (component == null && !sprite && (name.Contains("Icon") || name.EndsWith("Face")))
			component = typeof(UIAtlas);
		if (component == null && sprite)
		{
			GameObject badge = Get(typeof(UISprite), name);
			badge.GetComponent<UISprite>().spriteName = name;
			return badge;
		}
		if (component == null || (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAssignableFrom(component)))
			return null;
		GameObject prefab = Get(component, name);
		return typeof(Component).IsAssignableFrom(type) ? (Object)prefab.GetComponent(type) : prefab;
	}

	// 창 이름의 씬: 그 이름의 오브젝트 하나에 창의 컴포넌트.
	static Action Scene(string name)
	{
		Type component = TypeOf(name, true);
		if (component == null)
			return null;
		return () =>
		{
			GameObject go = SceneObjects.Make(name);
			SceneObjects.Add(go, component, true);
			Windows.Fill(go, component);
		};
	}

	/// <summary>The prefab of that component under that name, made once.</summary>
	public static GameObject Get(Type component, string name)
	{
		Transform holder = Holder;
		string key = component.FullName + "/" + name;
		GameObject prefab;
		if (!s_Made.TryGetValue(key, out prefab))
		{
			prefab = SceneObjects.Make(name, holder);
			s_Made[key] = prefab;
			if (component != typeof(GameObject))
			{
				SceneObjects.Add(prefab, component, true);
				Windows.Fill(prefab, component);
			}
		}
		return prefab;
	}

	/// <summary>
	/// The game's component that a loaded name names: a class of that name, or an NHGUIWindow (NHWindow_{name}, or
	/// the popup whose PopupName it is); NHGUIManager's loads (nhWindow) take the NHGUIWindow first.
	/// </summary>
	public static Type TypeOf(string name, bool nhWindow = false)
	{
		if (s_ByName == null)
		{
			s_ByName = new Dictionary<string, Type>();
			s_Windows = new Dictionary<string, Type>();
			foreach (Type t in typeof(NHGUIWindow).Assembly.GetTypes())
			{
				if (!typeof(MonoBehaviour).IsAssignableFrom(t) || t.IsAbstract || t.ContainsGenericParameters)
					continue;
				s_ByName[t.Name] = t;
				if (!typeof(NHGUIWindow).IsAssignableFrom(t))
					continue;
				string wnd = t.Name.StartsWith("NHWindow_") ? t.Name.Substring("NHWindow_".Length) : t.Name;
				PropertyInfo popupName = t.GetProperty("PopupName", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
				if (popupName != null)
					wnd = (string)popupName.GetValue(null);
				// 이름이 겹치면 (NHPopup_Shop, NHPopup_Shop_Big: "Popup_Shop") "NH" + 이름인 쪽.
				if (wnd != null && (!s_Windows.ContainsKey(wnd) || t.Name == "NH" + wnd))
					s_Windows[wnd] = t;
				// SelectPopup 으로 고르는 다른 이름들 (PopupNameToEnum 이 읽는 안쪽 enum 의 "Popup_" 값들)
				foreach (Type e in t.GetNestedTypes())
					if (e.IsEnum)
						foreach (string n in Enum.GetNames(e))
							if (n.StartsWith("Popup_") && !s_Windows.ContainsKey(n))
								s_Windows[n] = t;
			}
		}
		Type found;
		if (Windows.OldNames.TryGetValue(name, out found))
			return found;
		if (nhWindow && s_Windows.TryGetValue(name, out found))
			return found;
		if (s_ByName.TryGetValue(name, out found) && (!nhWindow || typeof(NHGUIWindow).IsAssignableFrom(found)))
			return found;
		return s_Windows.TryGetValue(name, out found) ? found : null;
	}

	// ---------------------------------------------------------------- prefab fields the code clones
	/// <summary>
	/// Whether the code clones the field (NGUITools.AddChild, Instantiate), and the component it takes from the
	/// clone (the field's own component type, or the GetComponent&lt;T&gt; that follows the clone; GameObject if none).
	/// </summary>
	public static bool IsCloned(FieldInfo field, out Type component)
	{
		if (s_Cloned == null)
			ScanClones();
		return s_Cloned.TryGetValue(Key(field), out component);
	}

	/// <summary>
	/// How many elements an array or list field has for the code: the largest constant index it reads + 1
	/// (arr[2]: 3; at most 16); an array read at other indices too has as many as its class's widest one, at least 1.
	/// </summary>
	public static int IndexedCount(FieldInfo field)
	{
		if (s_Cloned == null)
			ScanClones();
		int count;
		s_Indexed.TryGetValue(Key(field), out count);
		if (!field.FieldType.IsArray || !s_ReadAt.Contains(Key(field)))
			return count;
		count = Math.Max(count, 1);
		foreach (FieldInfo f in field.DeclaringType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			int other;
			if (s_Indexed.TryGetValue(Key(f), out other))
				count = Math.Max(count, other);
		}
		return count;
	}

	static string Key(FieldInfo f)
	{
		return f.Module.Name + ":" + f.MetadataToken;
	}

	static readonly Dictionary<short, OpCode> s_OpCodes = new Dictionary<short, OpCode>();

	static void ScanClones()
	{
		s_Cloned = new Dictionary<string, Type>();
		foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			OpCode op = (OpCode)f.GetValue(null);
			s_OpCodes[op.Value] = op;
		}
		foreach (Type t in typeof(NHGUIWindow).Assembly.GetTypes())
			foreach (MethodBase m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				try
				{
					ScanMethod(m);
				}
				catch (Exception)
				{
					// 읽을 수 없는 본문 (제네릭 문맥 등) 은 건너뛴다.
				}
			}
	}

	// 명령 하나: (opcode, 피연산자 토큰).
	struct Ins
	{
		public OpCode op;
		public int token;
	}

	static void ScanMethod(MethodBase m)
	{
		MethodBody body = m.GetMethodBody();
		if (body == null)
			return;
		byte[] il = body.GetILAsByteArray();
		List<Ins> list = new List<Ins>();
		for (int pos = 0; pos < il.Length;)
		{
			short value = il[pos++];
			if (value == 0xFE)
				value = (short)(0xFE00 | il[pos++]);
			OpCode op = s_OpCodes[value];
			Ins ins = new Ins { op = op };
			switch (op.OperandType)
			{
				case OperandType.InlineNone: break;
				case OperandType.ShortInlineI: ins.token = (sbyte)il[pos]; pos += 1; break;
				case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineVar: pos += 1; break;
				case OperandType.InlineVar: pos += 2; break;
				case OperandType.InlineI8: case OperandType.InlineR: pos += 8; break;
				case OperandType.InlineSwitch: pos += 4 + 4 * BitConverter.ToInt32(il, pos); break;
				default: ins.token = BitConverter.ToInt32(il, pos); pos += 4; break;
			}
			list.Add(ins);
		}
		Type[] typeArgs = m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
		Type[] methodArgs = m.IsGenericMethod ? m.GetGenericArguments() : null;
		for (int i = 0; i < list.Count; i++)
		{
			// ldfld F; ldc.i4 N; ldelem 이나 get_Item: F[N]
			int index = i + 2 < list.Count && list[i].op == OpCodes.Ldfld ? Constant(list[i + 1]) : -1;
			MethodBase next = index >= 0 && index < 16 ? Called(m, list[i + 2], typeArgs, methodArgs) : null;
			if (index >= 0 && index < 16 && (list[i + 2].op.Name.StartsWith("ldelem") || (next != null && next.Name == "get_Item")))
			{
				string key = Key(m.Module.ResolveField(list[i].token, typeArgs, methodArgs));
				int count;
				if (!s_Indexed.TryGetValue(key, out count) || count <= index)
					s_Indexed[key] = index + 1;
			}
			// ldfld F (배열) 뒤 몇 명령 안의 ldelem: F[i]
			for (int j = i + 1; j < list.Count && j <= i + 5 && list[i].op == OpCodes.Ldfld; j++)
			{
				if (list[j].op.Name.StartsWith("ldelem"))
				{
					FieldInfo f = m.Module.ResolveField(list[i].token, typeArgs, methodArgs);
					if (f.FieldType.IsArray)
						s_ReadAt.Add(Key(f));
					break;
				}
				if (list[j].op.FlowControl != FlowControl.Next || list[j].op == OpCodes.Ldfld)
					break;
			}
			MethodBase called = Called(m, list[i], typeArgs, methodArgs);
			// CommFunc.MakeScrollList<T>(grid, 항목 프리팹, ...) 도 항목 프리팹을 복제한다.
			if (called != null && called.Name == "MakeScrollList" && called.IsGenericMethod)
				for (int j = i - 1; j >= 0 && j >= i - 12; j--)
				{
					FieldInfo f = list[j].op == OpCodes.Ldfld ? m.Module.ResolveField(list[j].token, typeArgs, methodArgs) : null;
					if (f != null && f.FieldType == ((MethodInfo)called).GetGenericArguments()[0])
						s_Cloned[Key(f)] = f.FieldType;
				}
			if (called == null || !(called.Name == "Instantiate" || (called.Name == "AddChild" && called.GetParameters().Length == 2)))
				continue;
			FieldInfo field = null;
			for (int j = i - 1; j >= 0 && j >= i - 4 && field == null; j--)
				if (list[j].op == OpCodes.Ldfld || list[j].op == OpCodes.Ldsfld)
				{
					FieldInfo f = m.Module.ResolveField(list[j].token, typeArgs, methodArgs);
					if (f.FieldType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(Transform)))
						field = f;
				}
			if (field == null)
				continue;
			Type component = field.FieldType;
			for (int k = i + 1; k < list.Count && k <= i + 12 && component == typeof(GameObject); k++)
			{
				MethodBase get = Called(m, list[k], typeArgs, methodArgs);
				if (get != null && get.IsGenericMethod && get.Name.StartsWith("GetComponent") && !get.Name.StartsWith("GetComponents"))
					component = ((MethodInfo)get).GetGenericArguments()[0];
			}
			Type known;
			if (!s_Cloned.TryGetValue(Key(field), out known) || known == typeof(GameObject))
				s_Cloned[Key(field)] = component;
		}
	}

	// ldc.i4 의 값, 아니면 -1.
	static int Constant(Ins ins)
	{
		if (ins.op == OpCodes.Ldc_I4 || ins.op == OpCodes.Ldc_I4_S)
			return ins.token;
		if (ins.op.Value >= OpCodes.Ldc_I4_0.Value && ins.op.Value <= OpCodes.Ldc_I4_8.Value)
			return ins.op.Value - OpCodes.Ldc_I4_0.Value;
		return -1;
	}

	static MethodBase Called(MethodBase m, Ins ins, Type[] typeArgs, Type[] methodArgs)
	{
		if (ins.op != OpCodes.Call && ins.op != OpCodes.Callvirt)
			return null;
		try
		{
			return m.Module.ResolveMethod(ins.token, typeArgs, methodArgs);
		}
		catch (Exception)
		{
			return null;
		}
	}
}
