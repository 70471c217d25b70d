// Stand-in for the Unity engine: the frame loop that drives the scripts, the scenes, and Time (on the real clock).
// This class is not Unity's: it is what the host (run/, the tests) calls in place of the Unity player.
//
//   Engine.RegisterScene(string name, Action build)
//       Registers a scene for Application.LoadLevel* under that name; its build index (OnLevelWasLoaded(level))
//       is the order of registration. Loading it runs build(), which creates the scene's GameObjects; their
//       Awake/OnEnable are held until build() returns, as Unity awakens a scene once it is all loaded.
//       Nothing is loaded at start: the host calls Application.LoadLevel(first scene) itself.
//   Engine.Frame()
//       Runs one frame: Start, FixedUpdate (fixed steps, each followed by the trigger messages), Update, Invoke,
//       coroutines, the animations (and their events), LateUpdate,
//       end-of-frame coroutines, then the Destroy calls and the level loads of the frame.
//   Engine.QuitRequested   true once Application.Quit has been called (OnApplicationQuit has then been sent).
//   Engine.SceneSource     the host's builder for a scene name not registered (a window's scene), or null.
//   Engine.AssetSource     the host's asset for a Resources load that no file answers (a prefab), or null.
//   Engine.PressKey(key)   a key the player presses (the back key): down in the next frame, up in the one after.
//   Engine.Tap(point)      a tap of the left mouse button at that screen point, the same way.
//   Engine.Reset()         destroys every object and forgets the scenes, invokes, coroutines, loads and sources.
//
// Settings (static properties; set them before use, or set the environment variables):
//   Engine.ContentPath          the folder that stands for the project's Assets/ (Resources.Load,
//                               Resources.LoadAssetAtPath). Default: $UNITY_CONTENT_PATH, else ./Assets.
//   Engine.PersistentDataPath   Application.persistentDataPath (PlayerPrefs are saved there).
//                               Default: $UNITY_PERSISTENT_DATA_PATH, else {temp}/UnityEngine/persistent.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static string s_ContentPath, s_PersistentDataPath;

		public static string ContentPath
		{
			get { return s_ContentPath ?? (s_ContentPath = Environment.GetEnvironmentVariable("UNITY_CONTENT_PATH") ?? Path.GetFullPath("Assets")); }
			set { s_ContentPath = value; }
		}

		public static string PersistentDataPath
		{
			get { return s_PersistentDataPath ?? (s_PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "UnityEngine", "persistent")); }
			set { s_PersistentDataPath = value; }
		}

		public static bool QuitRequested { get; internal set; }

		/// <summary>The host's scenes made when first loaded by a name not registered: the builder for the name, or null.</summary>
		public static Func<string, Action> SceneSource;

		/// <summary>The host's assets (prefabs) for a Resources load that no file answers: (path, type) to the asset, or null.</summary>
		public static Func<string, Type, Object> AssetSource;

		public static void PressKey(KeyCode key)
		{
			Input.s_Pressed = key;
		}

		public static void Tap(Vector3 screenPoint)
		{
			Input.s_Tapped = true;
			Input.s_MousePosition = screenPoint;
		}

		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static int s_HoldAwake;

		static readonly List<string> s_SceneNames = new List<string>();
		static readonly List<Action> s_SceneBuilders = new List<Action>();
		static readonly List<Object> s_ToDestroy = new List<Object>();

		public static void RegisterScene(string name, Action build)
		{
			int i = s_SceneNames.IndexOf(name);
			if (i >= 0)
				s_SceneBuilders[i] = build;
			else
			{
				s_SceneNames.Add(name);
				s_SceneBuilders.Add(build);
			}
		}

		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			for (int steps = 0; Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time; steps++)
			{
				if (steps == 20)
				{
					Time.s_FixedTime = Time.s_Time;
					break;
				}
				Time.s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixedStep = true;
				Send(Msg.FixedUpdate);
				Physics.Step();
				RunCoroutines(Coroutine.Wait.FixedUpdate);
				Time.s_InFixedStep = false;
			}
			Send(Msg.Update);
			RunInvokes();
			RunCoroutines(Coroutine.Wait.Frame);
			Animation.Advance(Time.deltaTime);
			Send(Msg.LateUpdate);
			FlushDestroy();
			RunCoroutines(Coroutine.Wait.EndOfFrame);
			FlushDestroy();
			RunLoads();
		}

		public static void Reset()
		{
			// 지우는 동안 (OnDisable, OnDestroy) 새로 생긴 것 (다시 불린 싱글턴) 도 지운다: 남으면 다음 실행이 그것을 쓴다.
			for (int pass = 0; pass < 3 && s_GameObjects.Count > 0; pass++)
				foreach (GameObject go in s_GameObjects.ToArray())
					if ((object)go.m_Transform.m_Parent == null)
						DestroyNow(go);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_ToDestroy.Clear();
			s_Loads.Clear();
			s_SceneNames.Clear();
			s_SceneBuilders.Clear();
			s_LoadedLevelName = "";
			QuitRequested = false;
			Input.s_Pressed = Input.s_Down = Input.s_Up = KeyCode.None;
			Input.s_Tapped = Input.s_MouseDown = Input.s_MouseUp = false;
			SceneSource = null;
			AssetSource = null;
		}

		// ---------------------------------------------------------------- messages
		internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnLevelWasLoaded, OnApplicationQuit, Count }

		static readonly Dictionary<Type, MethodInfo[]> s_Messages = new Dictionary<Type, MethodInfo[]>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();

		static MethodInfo[] Messages(Type type)
		{
			MethodInfo[] ms;
			if (!s_Messages.TryGetValue(type, out ms))
			{
				ms = new MethodInfo[(int)Msg.Count];
				for (int i = 0; i < ms.Length; i++)
				{
					ms[i] = FindMethod(type, ((Msg)i).ToString(), null);
					if (ms[i] != null && ms[i].GetParameters().Length != (i == (int)Msg.OnLevelWasLoaded ? 1 : 0))
						ms[i] = null;
				}
				s_Messages[type] = ms;
			}
			return ms;
		}

		// 이름으로 메서드를 찾는다 (private 포함, 파생 클래스 쪽 우선). 인자가 있으면 인자 하나짜리를 먼저 찾는다.
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
						none = m;
					else if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))
						one = m;
				}
				if (arg != null && one != null)
					return one;
				if (none != null || one != null)
					return none ?? one;
			}
			return null;
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		static void Send(MonoBehaviour mb, Msg msg)
		{
			MethodInfo m = Messages(mb.GetType())[(int)msg];
			if (m == null)
				return;
			object r = Call(mb, m, null);
			if (msg == Msg.Start && r is System.Collections.IEnumerator && !mb.m_Destroyed)
				mb.StartCoroutine((System.Collections.IEnumerator)r);
		}

		// Update/LateUpdate/FixedUpdate: 켜져 있고 Start 를 마친 스크립트에만.
		static void Send(Msg msg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_EnableCalled && mb.m_Started && !mb.m_Destroyed)
					Send(mb, msg);
		}

		static void RunStarts()
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_EnableCalled || mb.m_Destroyed)
						continue;
					mb.m_Started = true;
					again = true;
					Send(mb, Msg.Start);
				}
			}
		}

		// ---------------------------------------------------------------- activation
		// 활성 상태가 바뀐 오브젝트 아래를 돌며 Unity 처럼 Awake / OnEnable / OnDisable 을 부른다.
		internal static void Refresh(GameObject go)
		{
			if (s_HoldAwake > 0 || (object)go == null || go.m_Destroyed)
				return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour)
					Refresh((MonoBehaviour)c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				Refresh(child.m_GameObject);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (s_HoldAwake > 0 || mb.m_Destroyed)
				return;
			GameObject go = mb.m_GameObject;
			if (!mb.m_Awoken && go.activeInHierarchy)
			{
				mb.m_Awoken = true;
				Send(mb, Msg.Awake);
				if (mb.m_Destroyed)
					return;
			}
			bool active = go.activeInHierarchy;
			bool on = active && mb.m_Enabled && mb.m_Awoken;
			if (on && !mb.m_EnableCalled)
			{
				mb.m_EnableCalled = true;
				Send(mb, Msg.OnEnable);
			}
			else if (!on && mb.m_EnableCalled)
			{
				mb.m_EnableCalled = false;
				Send(mb, Msg.OnDisable);
			}
			if (!active && mb.m_Running > 0)
				StopCoroutines(mb);
		}

		// ---------------------------------------------------------------- destroy
		internal static void DestroyLater(Object obj)
		{
			if (obj != null && !s_ToDestroy.Contains(obj))
				s_ToDestroy.Add(obj);
		}

		static void FlushDestroy()
		{
			while (s_ToDestroy.Count > 0)
			{
				Object[] list = s_ToDestroy.ToArray();
				s_ToDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go == null)
			{
				MonoBehaviour mb = obj as MonoBehaviour;
				if ((object)mb != null)
				{
					if (mb.m_EnableCalled)
					{
						mb.m_EnableCalled = false;
						Send(mb, Msg.OnDisable);
					}
					if (mb.m_Awoken)
					{
						mb.m_Awoken = false;
						Send(mb, Msg.OnDestroy);
					}
					Forget(mb);
				}
				Component c = obj as Component;
				if ((object)c != null && (object)c.m_GameObject != null)
					c.m_GameObject.m_Components.Remove(c);
				obj.m_Destroyed = true;
				return;
			}

			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_EnableCalled)
					{
						mb.m_EnableCalled = false;
						Send(mb, Msg.OnDisable);
					}
				}
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_Awoken)
					{
						mb.m_Awoken = false;
						Send(mb, Msg.OnDestroy);
					}
				}
			Transform parent = go.m_Transform.m_Parent;
			if ((object)parent != null)
				parent.m_Children.Remove(go.m_Transform);
			go.m_Transform.m_Parent = null;
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour)
						Forget((MonoBehaviour)c);
				}
				g.m_Destroyed = true;
				s_GameObjects.Remove(g);
			}
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				Collect(child.m_GameObject, tree);
		}

		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			CancelInvoke(mb, null);
			s_Behaviours.Remove(mb);
		}

		// ---------------------------------------------------------------- coroutines
		internal static void StopCoroutines(MonoBehaviour mb)
		{
			if (mb.m_Running == 0)
				return;
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (ReferenceEquals(c.m_Owner, mb))
					c.Stop();
		}

		static void RunCoroutines(Coroutine.Wait phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done)
					continue;
				bool match = phase == Coroutine.Wait.Frame
					? (c.m_Wait == Coroutine.Wait.Frame || c.m_Wait == Coroutine.Wait.Seconds || c.m_Wait == Coroutine.Wait.Operation) && c.Ready()
					: c.m_Wait == phase;
				if (match)
					c.Step();
			}
		}

		// ---------------------------------------------------------------- Invoke
		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
		}

		static readonly List<Invocation> s_Invokes = new List<Invocation>();

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			s_Invokes.Add(new Invocation { owner = mb, method = method, time = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, mb) && (method == null || i.method == method));
		}

		// 한 프레임에 한 번씩만 부른다 (반복 간격이 0 이어도).
		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(i) || Time.time < i.time)
					continue;
				if (i.rate < 0f)
					s_Invokes.Remove(i);
				else
					i.time = Math.Max(i.time + i.rate, Time.time);
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, null);
				if (m == null || m.GetParameters().Length != 0)
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else
					Call(i.owner, m, null);
			}
		}

		// ---------------------------------------------------------------- scenes
		sealed class LoadRequest
		{
			public int index;
			public bool additive;
			public AsyncOperation op;
			public int frame;
		}

		static readonly List<LoadRequest> s_Loads = new List<LoadRequest>();
		internal static string s_LoadedLevelName = "";

		internal static bool IsLoading { get { return s_Loads.Count > 0; } }

		// 모르는 이름이면 Unity 처럼 오류를 남기고 아무것도 읽지 않는다 (비동기면 null).
		internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
		{
			int index = s_SceneNames.IndexOf(name);
			Action build = index < 0 && SceneSource != null ? SceneSource(name) : null;
			if (build != null)
			{
				RegisterScene(name, build);
				index = s_SceneNames.IndexOf(name);
			}
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			LoadRequest r = new LoadRequest { index = index, additive = additive, frame = Time.frameCount };
			if (async)
				r.op = new AsyncOperation();
			s_Loads.Add(r);
			return r.op;
		}

		// 프레임 끝에서 차례로 읽는다. 비동기 읽기는 한 프레임 동안 progress 0.9 에 머물고,
		// allowSceneActivation 이 false 인 동안은 거기서 (그 뒤의 읽기도) 기다린다.
		static void RunLoads()
		{
			while (s_Loads.Count > 0)
			{
				LoadRequest r = s_Loads[0];
				if (r.op != null)
				{
					bool first = r.op.m_Progress < 0.9f;
					r.op.m_Progress = 0.9f;
					if (first || !r.op.allowSceneActivation)
						return;
				}
				s_Loads.RemoveAt(0);
				Load(r.index, r.additive);
				if (r.op != null)
				{
					r.op.m_Progress = 1f;
					r.op.m_IsDone = true;
				}
			}
		}

		static void Load(int index, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in s_GameObjects.ToArray())
					if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
						DestroyNow(go);
				s_LoadedLevelName = s_SceneNames[index];
				Time.s_LevelLoadTime = Time.s_Time;
			}
			s_HoldAwake++;
			try
			{
				s_SceneBuilders[index]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_HoldAwake--;
			}
			foreach (GameObject go in s_GameObjects.ToArray())
				if ((object)go.m_Transform.m_Parent == null)
					Refresh(go);
			if (additive)
				return;
			object[] args = { index };
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
					continue;
				MethodInfo m = Messages(mb.GetType())[(int)Msg.OnLevelWasLoaded];
				if (m != null)
					Call(mb, m, args);
			}
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
					Send(mb, Msg.OnApplicationQuit);
			QuitRequested = true;
		}

		// ---------------------------------------------------------------- lookups
		internal static List<Object> FindObjects(Type type, bool includeInactive)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in s_GameObjects)
			{
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
					continue;
				if (type.IsInstanceOfType(go))
					list.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
						list.Add(c);
			}
			return list;
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
						found = t;
			}
			s_Types[name] = found;
			return found;
		}
	}

	public static class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static double s_LastFrame = -1;
		internal static float s_Time, s_DeltaTime, s_FixedTime, s_SmoothDeltaTime, s_LevelLoadTime;
		internal static bool s_InFixedStep;
		internal static int frameCount;

		// Unity 처럼 한 프레임의 시간은 1/3 초를 넘지 않는다.
		internal static void BeginFrame()
		{
			double now = s_Clock.Elapsed.TotalSeconds;
			float real = s_LastFrame < 0 ? 0f : (float)Math.Min(now - s_LastFrame, 1.0 / 3.0);
			s_LastFrame = now;
			s_DeltaTime = real * timeScale;
			s_Time += s_DeltaTime;
			s_SmoothDeltaTime = frameCount == 0 ? s_DeltaTime : s_SmoothDeltaTime * 0.8f + s_DeltaTime * 0.2f;
			frameCount++;
		}

		// FixedUpdate 안에서는 time/deltaTime 이 fixedTime/fixedDeltaTime 을 돌려준다 (Unity 와 같이).
		public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		public static float fixedTime { get { return s_FixedTime; } }
		public static float smoothDeltaTime { get { return s_SmoothDeltaTime; } }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}
}
