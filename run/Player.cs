// The player's input and screen (the host's part, no game logic): runs the commands of --input FILE ("-" for
// standard input), one a line, while the frames go on, and echoes each as it runs.
//   wait <seconds> | wait <name>      frames run for that long, or until an active object of that name or path
//                                     suffix (Grid/Slot1/Button) exists (at most 30 s)
//   click <name>                      NGUI's tap: OnClick sent to that active object (its collider must be on);
//                                     <name>#n is the n-th of that name (list items cloned from one prefab)
//   press <name>                      the whole tap as NGUI sends it: OnPress(true), OnPress(false), OnClick
//   type <name> <text> | submit <name>  its UIInput's value set as a keyboard would (onChange runs) | its onSubmit
//   key <key>                         a key pressed and let go (Escape: Android's back key)
//   tap <x> <z>                       a tap on the ground at that point of the world, as the main camera sees it
//   screen                            each active UI root, window and popup, with the path and text of each active
//                                     label (and the sprite name where one is set) and the buttons and inputs; then
//                                     where each actor of the world stands
//   quit
// A name that is not there or not active, or a wait that runs out, is said and the run ends with exit code 1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public class Player
{
	const double WAIT_LIMIT = 30;

	readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
	readonly Stopwatch m_Clock = Stopwatch.StartNew();
	double m_WaitUntil = -1;
	string m_WaitName;

	/// <summary>The exit code: 1 once a command failed.</summary>
	public int ExitCode;

	public Player(TextReader input)
	{
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = input.ReadLine()) != null)
				m_Lines.Add(line);
			m_Lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
	}

	/// <summary>Runs what is due before the next frame; false when the run is to end (quit, the end of the input, a failure).</summary>
	public bool Step()
	{
		double now = m_Clock.Elapsed.TotalSeconds;
		if (m_WaitName != null)
		{
			if (Find(m_WaitName, false) == null)
			{
				if (now < m_WaitUntil)
					return true;
				return Fail("\"" + m_WaitName + "\" did not appear in " + WAIT_LIMIT + " s");
			}
			m_WaitName = null;
			m_WaitUntil = -1;
		}
		else if (now < m_WaitUntil)
			return true;

		while (true)
		{
			string line;
			if (!m_Lines.TryTake(out line))
				return !m_Lines.IsCompleted;
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string command = words[0], name = words.Length > 1 ? words[1] : null;
			double seconds;
			if (command == "quit")
				return false;
			if (command == "screen")
			{
				Console.Write(Screen());
				continue;
			}
			if (name == null || (command == "type" && words.Length < 3))
				return Fail("\"" + line + "\": missing argument");
			if (command == "wait")
			{
				if (double.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					m_WaitUntil = now + seconds;
				else
				{
					m_WaitName = line.Substring(line.IndexOf(' ') + 1).Trim();
					m_WaitUntil = now + WAIT_LIMIT;
				}
				return true;
			}
			KeyCode key;
			if (command == "key")
			{
				if (!Enum.TryParse(name, out key))
					return Fail("no key \"" + name + "\"");
				Engine.PressKey(key);
				return true;
			}
			float x, z;
			if (command == "tap")
			{
				if (words.Length < 3 || !float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					|| !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z) || Camera.main == null)
					return Fail("\"" + line + "\": no point or no camera");
				// 화면의 점: 땅의 점에서 카메라가 보는 쪽의 반대로 물러선 곳 (카메라의 광선이 그 점에 닿는다).
				Engine.Tap(new Vector3(x, 0f, z) - Camera.main.transform.forward * 10f);
				return true;
			}
			GameObject go = Find(name, true);
			if (go == null)
				return Fail(null);
			if (command == "click" || command == "press")
			{
				Collider collider = go.GetComponent<Collider>();
				if (collider != null && !collider.enabled)
					return Fail("\"" + name + "\" takes no tap now (its collider is off)");
				if (command == "press")
				{
					go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
					go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				}
				go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			else if (command == "type" || command == "submit")
			{
				UIInput input = go.GetComponent<UIInput>();
				if (input == null)
					return Fail("\"" + name + "\" has no UIInput");
				if (command == "type")
					input.value = words[2];
				else
					EventDelegate.Execute(input.onSubmit);
			}
			else
				return Fail("unknown command \"" + command + "\"");
			return true;	// 동작 하나마다 한 프레임
		}
	}

	bool Fail(string message)
	{
		if (message != null)
			Console.WriteLine("input: " + message);
		ExitCode = 1;
		return false;
	}

	// 이름이나 경로 끝 ("Grid/Slot1/Button") 이 맞는 오브젝트: 켜진 것을 먼저. say 이면 없거나 꺼진 것을 말한다.
	public static GameObject Find(string name, bool say)
	{
		// name#n: the n-th active object of that name (list items cloned from one prefab share a name)
		int nth = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
			name = name.Substring(0, hash);
		string[] parts = name.Split('/');
		GameObject inactive = null;
		foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
		{
			if (go.name != parts[parts.Length - 1] || Prefabs.IsPrefab(go))
				continue;
			Transform t = go.transform;
			int i = parts.Length - 2;
			for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--)
				t = t.parent;
			if (i >= 0)
				continue;
			if (go.activeInHierarchy && --nth == 0)
				return go;
			inactive = go;
		}
		if (say)
			Console.WriteLine(inactive != null ? "input: \"" + name + "\" is not active" : "input: no object \"" + name + "\"");
		return null;
	}

	// ---------------------------------------------------------------- screen
	static readonly Type[] s_Windows = { typeof(NHGUIWindow), typeof(GUIPopupWindow), typeof(UIStateActor), typeof(CommonPopUp) };

	/// <summary>What the screen shows now: each root, window and popup, and the labels, sprites, buttons and inputs in it.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in GameObject.FindObjectsOfType<GameObject>())
			if (go.transform.parent == null)
			{
				StringBuilder part = new StringBuilder();
				Walk(go.transform, "", "  ", part);
				if (part.Length > 0)
					sb.Append(go.name).Append('\n').Append(part);
			}
		foreach (Actor actor in GameObject.FindObjectsOfType<Actor>())
		{
			Vector3 p = actor.transform.position;
			sb.AppendFormat(CultureInfo.InvariantCulture, "(world) {0} at ({1:0.0}, {2:0.0})\n", actor.name, p.x, p.z);
		}
		return sb.ToString();
	}

	static void Walk(Transform t, string path, string indent, StringBuilder sb)
	{
		foreach (Transform child in t)
		{
			if (!child.gameObject.activeSelf)
				continue;
			string p = path + child.name;
			if (IsWindow(child.gameObject))
			{
				StringBuilder part = new StringBuilder();
				Walk(child, "", indent + "  ", part);
				sb.Append(indent).Append('[').Append(p).Append("]\n").Append(part);
				continue;
			}
			string what = Describe(child.gameObject);
			if (what != null)
				sb.Append(indent).Append(p).Append(what).Append('\n');
			Walk(child, p + "/", indent, sb);
		}
	}

	static bool IsWindow(GameObject go)
	{
		foreach (Type w in s_Windows)
			if (go.GetComponent(w) != null)
				return true;
		return false;
	}

	static string Describe(GameObject go)
	{
		StringBuilder sb = new StringBuilder();
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text))
			sb.Append(": \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
			sb.Append(" sprite ").Append(sprite.spriteName);
		UIInput input = go.GetComponent<UIInput>();
		if (input != null)
			sb.Append(" [input \"").Append(input.value).Append("\"]");
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null)
			sb.Append(toggle.value ? " [toggle on]" : " [toggle off]");
		else if (TakesClick(go))
			sb.Append(" [button]");
		return sb.Length > 0 ? sb.ToString() : null;
	}

	// OnClick 을 받는 것: UIButton, UIEventListener, UIToggle 과 게임 자신의 OnClick 처리.
	static bool TakesClick(GameObject go)
	{
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled)
			return false;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			if (mb == null || !mb.enabled)
				continue;
			UIEventListener listener = mb as UIEventListener;
			UIButton button = mb as UIButton;
			if (listener != null ? listener.onClick != null : button != null ? button.isEnabled : HasOnClick(mb.GetType()))
				return true;
		}
		return false;
	}

	static bool HasOnClick(Type type)
	{
		for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			foreach (System.Reflection.MethodInfo m in type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				if (m.Name == "OnClick" && m.GetParameters().Length == 0)
					return true;
		return false;
	}
}
