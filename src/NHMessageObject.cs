/*
 * Base class for objects that take part in game messaging: it registers with the message manager
 * in Awake, unregisters on destroy, and by default handles no message and returns false.
 */
using UnityEngine;

public class NHMessageObject : MonoBehaviour
{
#region Unity
	protected virtual void Awake()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.AddMessageObject(this);
		}
	}

	protected virtual void OnDestroy()
	{
		StopAllCoroutines();
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.RemoveMessageObject(this);
		}
	}
#endregion

	public virtual bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		return false;
	}
}
