using System;
using System.Collections.Generic;
using System.Reflection;

namespace ZenriMex
{
	/// <summary>
	/// A cache of objects made once per key. T makes its own objects with a static
	/// CreateObjectForCaching(TKey) (it may be private); what it returns, null included, is kept
	/// for the key. An exception from it reaches the caller and nothing is kept.
	/// </summary>
	public class NHCacheObject<TKey, T> where T : NHCacheObject<TKey, T>
	{
		static Dictionary<TKey, T> m_Cache = new Dictionary<TKey, T>();
		static MethodInfo m_CreateMethod = null;

		public static T GetFromCache(TKey key)
		{
			T obj;
			if (m_Cache.TryGetValue(key, out obj))
				return obj;

			if (m_CreateMethod == null)
			{
				m_CreateMethod = typeof(T).GetMethod("CreateObjectForCaching", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(TKey) }, null);
				if (m_CreateMethod == null)
					throw new Exception(typeof(T).Name + " has no CreateObjectForCaching(" + typeof(TKey).Name + ")");
			}

			try
			{
				obj = (T)m_CreateMethod.Invoke(null, new object[] { key });
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}

			m_Cache[key] = obj;
			return obj;
		}
	}
}
