// Stand-in for PlayMaker: the stock action CallStaticMethod (HutongGames.PlayMaker.Actions).
using System;
using System.Reflection;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Calls a static method of a class, named as the FSM asset names it, with the parameters the asset holds
	/// (PlayMaker keeps them as FsmVar; here their values).
	/// </summary>
	public class CallStaticMethod : FsmStateAction
	{
		public FsmString className;
		public FsmString methodName;
		public object[] parameters = new object[0];

		public override void OnEnter()
		{
			Type type = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				if ((type = assembly.GetType(className.Value)) != null)
					break;
			if (type == null)
				throw new ArgumentException("CallStaticMethod: no class " + className.Value);
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if (method.Name == methodName.Value && method.GetParameters().Length == parameters.Length)
				{
					method.Invoke(null, parameters);
					Finish();
					return;
				}
			throw new ArgumentException("CallStaticMethod: no method " + className.Value + "." + methodName.Value);
		}
	}
}
