// Stand-in for PlayMaker (HutongGames.PlayMaker): NamedVariable, the Fsm* variable types and FsmVariables.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary> A variable of a state machine, known by its name. </summary>
	public class NamedVariable
	{
		private string m_Name;

		public NamedVariable()
		{
			m_Name = "";
		}

		public NamedVariable(string name)
		{
			m_Name = name;
		}

		public string Name
		{
			get { return m_Name; }
		}

		/// <summary> True when the action field is set to no variable. </summary>
		public bool IsNone { get; set; }
	}

	public class FsmInt : NamedVariable
	{
		public int Value;

		public FsmInt() { }
		public FsmInt(string name) : base(name) { }

		public static implicit operator FsmInt(int value)
		{
			FsmInt v = new FsmInt();
			v.Value = value;
			return v;
		}
	}

	public class FsmFloat : NamedVariable
	{
		public float Value;

		public FsmFloat() { }
		public FsmFloat(string name) : base(name) { }

		public static implicit operator FsmFloat(float value)
		{
			FsmFloat v = new FsmFloat();
			v.Value = value;
			return v;
		}
	}

	public class FsmString : NamedVariable
	{
		public string Value = "";

		public FsmString() { }
		public FsmString(string name) : base(name) { }

		public static implicit operator FsmString(string value)
		{
			FsmString v = new FsmString();
			v.Value = value;
			return v;
		}
	}

	public class FsmBool : NamedVariable
	{
		public bool Value;

		public FsmBool() { }
		public FsmBool(string name) : base(name) { }

		public static implicit operator FsmBool(bool value)
		{
			FsmBool v = new FsmBool();
			v.Value = value;
			return v;
		}
	}

	public class FsmVector3 : NamedVariable
	{
		public Vector3 Value;

		public FsmVector3() { }
		public FsmVector3(string name) : base(name) { }

		public static implicit operator FsmVector3(Vector3 value)
		{
			FsmVector3 v = new FsmVector3();
			v.Value = value;
			return v;
		}
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value;

		public FsmGameObject() { }
		public FsmGameObject(string name) : base(name) { }

		public static implicit operator FsmGameObject(GameObject value)
		{
			FsmGameObject v = new FsmGameObject();
			v.Value = value;
			return v;
		}
	}

	public class FsmObject : NamedVariable
	{
		public Object Value;

		public FsmObject() { }
		public FsmObject(string name) : base(name) { }

		public static implicit operator FsmObject(Object value)
		{
			FsmObject v = new FsmObject();
			v.Value = value;
			return v;
		}
	}

	/// <summary>
	/// The variables of one state machine. The lookups by name give null for a name the machine
	/// does not have.
	/// </summary>
	public class FsmVariables
	{
		/// <summary>
		/// Only int, float, string and Vector3 variables are held here, and only three of them can
		/// be looked up by name (there is no float lookup). PlayMaker's FsmVariables also holds
		/// bool, GameObject and Object variables, among others, and has lookups for them.
		/// </summary>
		public FsmInt[] IntVariables = new FsmInt[0];
		public FsmFloat[] FloatVariables = new FsmFloat[0];
		public FsmString[] StringVariables = new FsmString[0];
		public FsmVector3[] Vector3Variables = new FsmVector3[0];

		public FsmString FindFsmString(string name)
		{
			return Find(StringVariables, name);
		}

		public FsmInt GetFsmInt(string name)
		{
			return Find(IntVariables, name);
		}

		public FsmVector3 GetFsmVector3(string name)
		{
			return Find(Vector3Variables, name);
		}

		private static T Find<T>(T[] variables, string name) where T : NamedVariable
		{
			for (int i = 0; i < variables.Length; ++i)
			{
				if (variables[i] != null && variables[i].Name == name)
					return variables[i];
			}
			return null;
		}
	}
}
