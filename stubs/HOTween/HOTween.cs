// Stand-in for Holoville HOTween: HOTween.To/Rewind, TweenParms, the Vector3 path plug-in and its enums.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		EaseInCirc
	}

	public enum PathType
	{
		Curved
	}

	/// <summary> The properties a tween changes and how it changes them. </summary>
	public class TweenParms
	{
		private Dictionary<string, object> m_Props = new Dictionary<string, object>();

		/// <summary> Tweens the named property with the given plug-in (or to the given value). </summary>
		public TweenParms Prop(string propName, object endValOrPlugin)
		{
			m_Props[propName] = endValOrPlugin;
			return this;
		}
	}

	/// <summary>
	/// Starts and controls tweens. No tween runs here: the targets stay where they are.
	/// </summary>
	public static class HOTween
	{
		public static void To(object target, float duration, TweenParms parms)
		{
		}

		/// <summary> Sends every tween back to its start. </summary>
		public static void Rewind()
		{
		}
	}
}

namespace Holoville.HOTween.Plugins
{
	/// <summary> Moves a Vector3 property along a path through the given points. </summary>
	public class PlugVector3Path
	{
		private Vector3[] m_Path;
		private EaseType m_EaseType;
		private PathType m_PathType;
		private Transform m_LookTarget;

		public PlugVector3Path(Vector3[] path, EaseType easeType, PathType pathType)
		{
			m_Path = path;
			m_EaseType = easeType;
			m_PathType = pathType;
		}

		/// <summary> Makes the tweened object face the given transform while it moves. </summary>
		public PlugVector3Path LookAt(Transform lookTarget)
		{
			m_LookTarget = lookTarget;
			return this;
		}
	}
}
