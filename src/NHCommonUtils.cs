/*
 * Static helpers shared across the game: string formatting and parsing, small collection helpers,
 * slash-joined paths, a persisted language choice, NGUI event wiring with bound arguments,
 * coroutine forwarding, reflection lookups, and scene object utilities. Most members are
 * stateless. The exceptions are the shared StringBuilder, the cached language index, the per-type
 * dummy table and the cached reward package prefab. The language index is read from PlayerPrefs on
 * first use and written back by SetLanguage, so LanguageSelectionType and CurrentLanguageFont
 * always follow the index most recently set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 공용 유틸리티 : 문자열, 경로, 이벤트 핸들러, 리플렉션, 언어 선택.
/// </summary>
public static class NHCommonUtils
{
	/// <summary>
	/// 호출하는 쪽에서 Length = 0 으로 비우고 쓰는 공용 StringBuilder.
	/// </summary>
	public static StringBuilder sb = new StringBuilder();

	#region String
	/// <summary>
	/// Passes straight to string.Format, so a placeholder index beyond args throws FormatException.
	/// </summary>
	public static string Fmt(string format, params object[] args)
	{
		return string.Format(format, args);
	}

	/// <summary>
	/// A zero or negative count returns an empty string.
	/// </summary>
	public static string Repeat(string str, int count)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < count; ++i)
			builder.Append(str);
		return builder.ToString();
	}

	/// <summary>
	/// N0 groups digits by the current culture with no decimals; in an English culture 1234567
	/// gives "1,234,567".
	/// </summary>
	public static string ToStringCurrency(int value)
	{
		return value.ToString("N0");
	}

	/// <summary>
	/// 권장 전투력 : 내 전투력이 모자라면 빨간색으로 표시합니다.
	/// </summary>
	public static string RecommendBattlePower(int requiredPower, float myPower)
	{
		// The int is compared against a float. Example: required 5000 and myPower 4200.5 give
		// "[ff0000]5,000[-]", an NGUI color tag pair around the number.
		if (myPower < requiredPower)
			return Fmt("[ff0000]{0:N0}[-]", requiredPower);

		return requiredPower.ToString("N0");
	}

	/// <summary>
	/// 끝에 붙은 숫자를 떼어냅니다. "Stat_01" => "Stat", 1 (숫자 앞의 '_' 도 뗍니다)
	/// </summary>
	public static bool TryTrimNumbersEnd(string str, out string trimmed, out int number)
	{
		trimmed = str;
		number = -1;
		if (string.IsNullOrEmpty(str))
			return false;

		// Walks back over trailing digits. Example "Stat_01": pos stops at 5, Substring gives
		// "01", which parses to 1, and "Stat_" trimmed gives "Stat". An all-digit string yields an
		// empty trimmed value. A string with no trailing digit returns false with str and -1. A
		// digit run too long for int makes int.Parse throw.
		int pos = str.Length;
		while (pos > 0 && char.IsDigit(str[pos - 1]))
			--pos;

		if (pos == str.Length)
			return false;

		number = int.Parse(str.Substring(pos));
		trimmed = str.Substring(0, pos).TrimEnd('_');
		return true;
	}

	public static bool TryEnumParse<T>(string value, out T result) where T : struct
	{
		result = default(T);
		// IsDefined with a string matches member names exactly and case-sensitively, so "3" or a
		// differently cased name returns false instead of parsing.
		if (string.IsNullOrEmpty(value) || !Enum.IsDefined(typeof(T), value))
			return false;

		result = (T)Enum.Parse(typeof(T), value);
		return true;
	}
	#endregion String

	#region Collection
	public static bool IsNullOrEmpty<T>(T[] array)
	{
		return array == null || array.Length == 0;
	}

	public static int CountIf<T>(List<T> list, Predicate<T> match)
	{
		int count = 0;
		for (int i = 0, cnt = list.Count; i < cnt; ++i)
		{
			if (match(list[i]))
				++count;
		}
		return count;
	}

	/// <summary>
	/// key 에 해당하는 값을 돌려줍니다. 없으면 새로 만들어 등록합니다.
	/// </summary>
	public static TValue Register<TKey, TValue>(Dictionary<TKey, TValue> map, TKey key) where TValue : new()
	{
		TValue value;
		// One lookup; the new value is added only on a miss, so an existing entry is returned
		// unchanged.
		if (!map.TryGetValue(key, out value))
		{
			value = new TValue();
			map.Add(key, value);
		}
		return value;
	}
	#endregion Collection

	#region Path
	public static string CombinePath(string path1, string path2)
	{
		if (string.IsNullOrEmpty(path1))
			return path2;
		if (string.IsNullOrEmpty(path2))
			return path1;

		// All trailing separators of path1 and all leading ones of path2 are dropped and joined
		// with a single '/'. Example: "a/" and "/b" give "a/b". Separators inside either part are
		// untouched. If either part is empty, the other is returned unchanged.
		return path1.TrimEnd('/', '\\') + "/" + path2.TrimStart('/', '\\');
	}

	/// <summary>
	/// 프로젝트 폴더(Assets 의 상위 폴더) 기준 경로.
	/// </summary>
	public static string CombineProjectPath(string path)
	{
		// Application.dataPath ends in the Assets folder, so its directory is the project root.
		// Backslashes from GetDirectoryName are converted to '/' to match CombinePath.
		string projectPath = Path.GetDirectoryName(Application.dataPath);
		return CombinePath(projectPath.Replace('\\', '/'), path);
	}

	public static string CombineAssetsPath(string path)
	{
		return CombinePath("Assets", path);
	}

	/// <summary>
	/// "Assets/" 로 시작하는 경로에서 앞의 "Assets/" 를 뗍니다.
	/// </summary>
	public static string GetPathWithoutAssets(string path)
	{
		const string ASSETS = "Assets/";
		// Only an exact "Assets/" prefix is stripped; "Assets" alone or "assets/x" comes back
		// unchanged.
		if (path.StartsWith(ASSETS))
			return path.Substring(ASSETS.Length);
		return path;
	}

	/// <summary>
	/// 파일 이름을 뺀 폴더 경로.
	/// </summary>
	public static string GetPath(string path)
	{
		// Example: "a/b/c.png" gives "a/b". A path with no separator gives an empty string, and
		// "/x" also gives an empty string.
		int index = path.LastIndexOfAny(new char[] { '/', '\\' });
		if (index < 0)
			return string.Empty;
		return path.Substring(0, index);
	}

	public static string GetFileNameWithoutExtension(string path)
	{
		return Path.GetFileNameWithoutExtension(path);
	}
	#endregion Path

	#region Platform / Language
	public static bool IsMobilePlatform()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	const string LANGUAGE_SELECTION_KEY = "LanguageSelectionIndex";
	static int languageSelectionIndex = -1;

	/// <summary>
	/// 텍스트 테이블의 언어 컬럼 인덱스(GameConfig 의 LANGUAGE_TYPE 순서).
	/// </summary>
	public static int LanguageSelectionIndex
	{
		get
		{
			// -1 marks "not loaded yet". The first read falls back to
			// TextLoader.DefaultLanguageIndex, and a negative result is forced to 0, so
			// PlayerPrefs is read only once.
			if (languageSelectionIndex < 0)
			{
				languageSelectionIndex = NHPlayerPrefsHelper.GetInt(LANGUAGE_SELECTION_KEY, TextLoader.DefaultLanguageIndex);
				if (languageSelectionIndex < 0)
					languageSelectionIndex = 0;
			}
			return languageSelectionIndex;
		}
	}

	public static eLanguage LanguageSelectionType
	{
		get
		{
			string[] types = GameConfig.GetData(eGameConfig.LANGUAGE_TYPE);
			// A missing config or an index past the configured list falls back to EN. Codes are
			// compared upper-cased, and any unlisted code, such as "US", also maps to EN.
			if (types == null || LanguageSelectionIndex >= types.Length)
				return eLanguage.EN;

			switch (types[LanguageSelectionIndex].ToUpper())
			{
				case "KO":
				case "KR":
					return eLanguage.KO;
				case "JP":
				case "JA":
					return eLanguage.JP;
				case "TW":
				case "CHT":
					return eLanguage.CHT;
				case "CN":
				case "CHS":
					return eLanguage.CHS;
				default:
					return eLanguage.EN;
			}
		}
	}

	/// <summary>
	/// 현재 언어의 폰트 (Resources/Font/언어타입).
	/// </summary>
	public static Font CurrentLanguageFont
	{
		get
		{
			// Loads e.g. "Font/KO" from Resources; the result is null when the asset is missing or
			// not a Font.
			return Resources.Load(CombinePath("Font", LanguageSelectionType.ToString())) as Font;
		}
	}

	public static void SetLanguage(int index)
	{
		// Negative indices are ignored, leaving both the cache and the stored value unchanged.
		// Otherwise the cache is updated at once, so the getters reflect the change without
		// rereading.
		if (index < 0)
			return;

		languageSelectionIndex = index;
		NHPlayerPrefsHelper.SetInt(LANGUAGE_SELECTION_KEY, index);
	}

	/// <summary>
	/// 언어 코드("KO", "US", "JP", "TW", "CN" ...)로 언어를 선택합니다.
	/// </summary>
	public static void SetLanguage(string languageCode)
	{
		SetLanguage(GameConfig.GetLanguageIndexFromValue(languageCode));
	}
	#endregion Platform / Language

	#region Event handler
	public static void SetEventHandler(List<EventDelegate> list, EventDelegate.Callback callback)
	{
		EventDelegate.Set(list, callback);
	}

	public static void AddEventHandler(List<EventDelegate> list, EventDelegate.Callback callback)
	{
		EventDelegate.Add(list, callback);
	}

	public static void AddEventHandlerWithArguments<T>(List<EventDelegate> list, Action<T> callback, T arg)
	{
		// arg is captured when the handler is added, so later changes to the caller's variable do
		// not affect it.
		EventDelegate.Add(list, () => callback(arg));
	}

	/// <summary>
	/// 인자를 묶어두고, 돌려준 함수에 콜백을 넘기면 핸들러로 설정합니다.
	/// SetEventHandlerWithArgumentsEx(list, i)(idx => ...)
	/// </summary>
	public static Action<Action<T>> SetEventHandlerWithArgumentsEx<T>(List<EventDelegate> list, T arg)
	{
		// Two-step binding: this call fixes list and arg, and nothing is installed until the
		// returned action receives a callback. Example: SetEventHandlerWithArgumentsEx(list,
		// 3)(idx => Select(idx)) replaces the handlers with one calling Select(3).
		return callback => EventDelegate.Set(list, () => callback(arg));
	}

	public static Action<Action<T>> AddEventHandlerWithArgumentsEx<T>(List<EventDelegate> list, T arg)
	{
		return callback => EventDelegate.Add(list, () => callback(arg));
	}

	public static class UI
	{
		/// <summary>
		/// 버튼의 클릭 핸들러를 설정합니다. 버튼이 없으면 무시합니다.
		/// </summary>
		public static void Action(UIButton button, EventDelegate.Callback callback)
		{
			if (button == null)
				return;

			EventDelegate.Set(button.onClick, callback);
		}
	}
	#endregion Event handler

	#region Coroutine
	// 서브루틴은 델리게이트의 대상(mono)에서 실행됩니다.
	public static NHCoroutine Subroutine(MonoBehaviour mono, Func<NHCoroutine, IEnumerator> coroutineMethod)
	{
		// Each overload forwards the method to NHCoroutine.Sub with the same arity.
		return NHCoroutine.Sub(coroutineMethod);
	}

	public static NHCoroutine Subroutine<TArg1>(MonoBehaviour mono, Func<NHCoroutine, TArg1, IEnumerator> coroutineMethod)
	{
		return NHCoroutine.Sub<TArg1>(coroutineMethod);
	}

	public static NHCoroutine Subroutine<TArg1, TArg2>(MonoBehaviour mono, Func<NHCoroutine, TArg1, TArg2, IEnumerator> coroutineMethod)
	{
		return NHCoroutine.Sub<TArg1, TArg2>(coroutineMethod);
	}
	#endregion Coroutine

	#region Reflection
	public static class Method
	{
		/// <summary>
		/// FlattenHierarchy only affects static members; Find adds DeclaredOnly and walks base
		/// types itself.
		/// </summary>
		const BindingFlags INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		const BindingFlags STATIC = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

		/// <summary>
		/// 이름으로 메소드를 찾습니다. 없거나 같은 이름이 여럿이면 null.
		/// </summary>
		public static MethodInfo GetSafeMethodInfo(Type type, object instance, string name)
		{
			if (type == null && instance != null)
				type = instance.GetType();

			return Find(type, name, INSTANCE);
		}

		public static MethodInfo GetSafeStaticMethodInfo(Type type, string name)
		{
			return Find(type, name, STATIC);
		}

		static MethodInfo Find(Type type, string name, BindingFlags flags)
		{
			// Searches from the given type up through BaseType, one level at a time, so the most
			// derived declaration wins. Overloads sharing the name at one level throw
			// AmbiguousMatchException, which ends the search with null. A null type returns null
			// immediately.
			for (Type t = type; t != null; t = t.BaseType)
			{
				try
				{
					MethodInfo mi = t.GetMethod(name, flags | BindingFlags.DeclaredOnly);
					if (mi != null)
						return mi;
				}
				catch (AmbiguousMatchException)
				{
					return null;
				}
			}
			return null;
		}

		public static T Call<T>(object target, string name, object[] parameters)
		{
			// target must be non-null for GetType. A missing method returns default(T), while an
			// exception thrown inside the method arrives wrapped in TargetInvocationException.
			MethodInfo mi = GetSafeMethodInfo(target.GetType(), target, name);
			if (mi == null)
				return default(T);

			return (T)mi.Invoke(target, parameters);
		}
	}

	/// <summary>
	/// 로드된 어셈블리에서 이름으로 클래스 타입을 찾습니다.
	/// </summary>
	public static Type FindScriptClassType(string className)
	{
		if (string.IsNullOrEmpty(className))
			return null;

		// Type.GetType only checks the calling assembly and mscorlib. The fallback scans every
		// loaded assembly, and the first match wins. className must be the full
		// namespace-qualified name.
		Type type = Type.GetType(className);
		if (type != null)
			return type;

		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		for (int i = 0; i < assemblies.Length; ++i)
		{
			type = assemblies[i].GetType(className);
			if (type != null)
				return type;
		}
		return null;
	}

	public static object Construct(Type type)
	{
		// Passing true allows non-public parameterless constructors.
		return Activator.CreateInstance(type, true);
	}

	public static T Construct<T>()
	{
		return (T)Construct(typeof(T));
	}

	/// <summary>
	/// 하위 클래스에서 재정의한 메소드인가?
	/// </summary>
	public static bool IsOverriding(MethodInfo methodInfo)
	{
		// GetBaseDefinition returns the first declaration in the chain, so a method that is not an
		// override returns itself and the check is false.
		return methodInfo.GetBaseDefinition().DeclaringType != methodInfo.DeclaringType;
	}
	#endregion Reflection

	#region GameObject
	static Dictionary<Type, UnityEngine.Object> safeDummies = new Dictionary<Type, UnityEngine.Object>();

	/// <summary>
	/// 연결이 빠진 오브젝트라도 쓰기가 실패하지 않도록, null 이면 숨겨진 대용 오브젝트(게임 오브젝트 또는
	/// 컴포넌트)를 돌려줍니다.
	/// </summary>
	public static T Safe<T>(T obj) where T : UnityEngine.Object
	{
		// Unity's overloaded null check also treats destroyed objects as null.
		if (obj != null)
			return obj;

		UnityEngine.Object dummy;
		// One hidden, inactive dummy per type is kept across scene loads. It is recreated if
		// destroyed, and the warning is logged only when a dummy is created.
		if (!safeDummies.TryGetValue(typeof(T), out dummy) || dummy == null)
		{
			Debug.LogWarning(Fmt("NHCommonUtils.Safe : missing {0}", typeof(T).Name));
			GameObject go = new GameObject("Safe_" + typeof(T).Name);
			go.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(go);
			if (typeof(T) == typeof(GameObject))
				dummy = go;
			else
				dummy = go.AddComponent(typeof(T));
			safeDummies[typeof(T)] = dummy;
		}
		return dummy as T;
	}

	/// <summary>
	/// Depth-first and pre-order: the parent itself is tested before its children, and the first
	/// match is returned.
	/// </summary>
	public static Transform FindTransformRecursively(Transform parent, string name)
	{
		if (parent == null)
			return null;

		if (parent.name == name)
			return parent;

		for (int i = 0, cnt = parent.childCount; i < cnt; ++i)
		{
			Transform found = FindTransformRecursively(parent.GetChild(i), name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// 비활성화된 오브젝트까지 이름으로 찾습니다.
	/// </summary>
	public static GameObject ForceFindGameObject(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null)
			return go;

		// Only root transforms start a search, so no subtree is visited twice. The recursion walks
		// children through GetChild whatever their active state.
		Transform[] transforms = UnityEngine.Object.FindObjectsOfType<Transform>();
		for (int i = 0; i < transforms.Length; ++i)
		{
			if (transforms[i].parent != null)
				continue;

			Transform found = FindTransformRecursively(transforms[i], name);
			if (found != null)
				return found.gameObject;
		}
		return null;
	}

	/// <summary>
	/// 자식을 모두 지웁니다.
	/// </summary>
	public static void RemoveAllChildren(Transform parent, bool immediate)
	{
		// Iterates from the end so indices stay valid. Because Destroy is deferred to the end of
		// the frame, detaching first makes childCount and grid layouts see the removal
		// immediately.
		for (int i = parent.childCount - 1; i >= 0; --i)
		{
			GameObject child = parent.GetChild(i).gameObject;
			if (immediate)
				UnityEngine.Object.DestroyImmediate(child);
			else
			{
				child.transform.parent = null;
				UnityEngine.Object.Destroy(child);
			}
		}
	}

	/// <summary>
	/// startIndex 번째 자식부터 모두 지웁니다.
	/// </summary>
	public static void RemoveAllChildren(Transform parent, int startIndex)
	{
		// Example: 5 children and startIndex 2 remove indices 4, 3 and 2. A startIndex at or past
		// childCount does nothing.
		for (int i = parent.childCount - 1; i >= startIndex; --i)
		{
			GameObject child = parent.GetChild(i).gameObject;
			child.transform.parent = null;
			UnityEngine.Object.Destroy(child);
		}
	}

	/// <summary>
	/// 그리드의 항목을 startIndex 번째부터 지우고 다시 정렬합니다.
	/// </summary>
	public static void RemoveAllItems(UIGrid grid, int startIndex)
	{
		RemoveAllChildren(grid.transform, startIndex);
		// Repositioning after the detach lays out only the remaining items.
		grid.Reposition();
	}

	public static void DisableAllChildren(Transform parent)
	{
		for (int i = 0, cnt = parent.childCount; i < cnt; ++i)
			parent.GetChild(i).gameObject.SetActive(false);
	}

	public static IconPackage AttachIconPackage(GameObject anchor, string name)
	{
		return IconPackage.Load(anchor, name);
	}

	static GameObject pfRewardItemPackage = null;

	public static RewardItemPackage AttachRewardItemPackage(GameObject anchor, string name)
	{
		// The prefab path is resolved and loaded once and then cached. A failed load leaves it
		// null, so the next call tries again.
		if (pfRewardItemPackage == null)
		{
			string path = TableData<TableResourceFile, DataResourceFile>.Instance.GetFileByID(eResourceFile.REWARDITEM_PACKAGE);
			pfRewardItemPackage = NHAssets.Load<GameObject>(path);
		}
		if (pfRewardItemPackage == null)
			return null;

		GameObject instance = NGUITools.AddChild(anchor, pfRewardItemPackage);
		// An empty name becomes "Empty". The result is null if the prefab lacks RewardItemPackage.
		instance.name = !string.IsNullOrEmpty(name) ? name : "Empty";
		return instance.GetComponent<RewardItemPackage>();
	}

	/// <summary>
	/// eResourceFile 이름의 파티클 프리팹을 parent 아래에 붙입니다.
	/// </summary>
	public static GameObject AttachParticleObject(GameObject parent, string resourceName)
	{
		eResourceFile fileID;
		// resourceName must exactly match an eResourceFile member name, otherwise nothing is
		// loaded.
		if (!TryEnumParse<eResourceFile>(resourceName, out fileID))
			return null;

		string path = TableData<TableResourceFile, DataResourceFile>.Instance.GetFileByID(fileID);
		GameObject prefab = NHAssets.Load<GameObject>(path);
		if (prefab == null)
			return null;

		GameObject instance = NGUITools.AddChild(parent, prefab);
		instance.name = resourceName;
		return instance;
	}
	#endregion GameObject
}
