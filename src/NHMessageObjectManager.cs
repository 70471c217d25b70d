/*
 * Routes game messages between registered objects, either at once or queued until LateUpdate.
 * Objects register through AddMessageObject and then subscribe per message type.
 * subscribeMessageObjects maps each type to its subscribers, and subscribeMessages maps each
 * object back to its types so that RemoveMessageObject can take it off every list. Broadcasts
 * reach every subscriber of the type except the sender, while directed messages call the
 * receiver's GameMessageProc directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class NHMessageObjectManager : MonoBehaviour
{
	/// <summary>
	/// One queued message; a null receiver marks it as a broadcast to the subscribers of
	/// messageType.
	/// </summary>
	public struct sMessageBuffer
	{
		public NHMessageObject sender;
		public NHMessageObject receiver;
		public eGameMessage	  messageType;
		public object		  arg1;
		public object		  arg2;
	}

	private static NHMessageObjectManager instance = null;

	protected List<NHMessageObject> messageObjects = new List<NHMessageObject>(64);
	protected List<sMessageBuffer> messageBuffers = new List<sMessageBuffer>(16);

	/// <summary>
	/// One subscriber list for each message type, indexed by the enum value below TypeEnd.
	/// </summary>
	protected List<NHMessageObject>[] subscribeMessageObjects = new List<NHMessageObject>[X2.EnumValue(eGameMessage.TypeEnd)];
	protected Dictionary<NHMessageObject, List<eGameMessage>> subscribeMessages = new Dictionary<NHMessageObject, List<eGameMessage>>();

	public static NHMessageObjectManager Instance
	{
		get { return instance; }
	}

	public static void CreateInstance(Transform parent)
	{
		if (instance == null)
		{
			GameObject mgrObj = new GameObject("MessageObjectManager");
			if (mgrObj != null)
			{
				// AddComponent runs Awake right away, so the per-type lists exist before Instance
				// becomes visible to other objects.
				instance = mgrObj.AddComponent<NHMessageObjectManager>();
				mgrObj.transform.parent = parent;
			}
		}
	}
	void Awake()
	{
		int size = X2.EnumValue(eGameMessage.TypeEnd);
		for (int i = 0; i < size; ++i)
		{
			subscribeMessageObjects[i] = new List<NHMessageObject>();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	void LateUpdate()
	{
		if (messageBuffers.Count > 0)
		{
			// Count is read on every pass, so a message that a handler posts during delivery is
			// appended and delivered in this same LateUpdate, before the buffer is cleared.
			for (int i = 0; i < messageBuffers.Count; ++i)
			{
				sMessageBuffer mb = messageBuffers[i];
				if (mb.receiver != null)
				{
					mb.receiver.GameMessageProc(mb.messageType, mb.arg1, mb.arg2);
				}
				else
				{
					List<NHMessageObject> list = subscribeMessageObjects[X2.EnumValue(mb.messageType)];
					// A snapshot is iterated, so a handler that subscribes during delivery is not
					// reached this time, and one removed during delivery is skipped.
					NHMessageObject[] snapshot = list.ToArray();
					for (int j = 0, listCnt = snapshot.Length; j < listCnt; ++j)
					{
						// A sender never receives its own broadcast.
						if (snapshot[j] == mb.sender || !list.Contains(snapshot[j]))
							continue;

						snapshot[j].GameMessageProc(mb.messageType, mb.arg1, mb.arg2);
					}
				}
			}
			messageBuffers.Clear();
		}
	}

	public void AddMessageObject(NHMessageObject messageObject)
	{
		if (!messageObjects.Contains(messageObject))
		{
			messageObjects.Add(messageObject);
			// SubscribeToMessage later appends to the dictionary entry created here. An object
			// must therefore be added before it subscribes, or the indexer lookup there throws
			// KeyNotFoundException.
			subscribeMessages.Add(messageObject, new List<eGameMessage>());
		}
	}

	public void RemoveMessageObject(NHMessageObject messageObject)
	{
		if (messageObjects.Contains(messageObject))
		{
			messageObjects.Remove(messageObject);
			List<eGameMessage> subScribeMessageTypes = subscribeMessages[messageObject];
			for (int i = 0, msgTypeCnt = subScribeMessageTypes.Count; i < msgTypeCnt; ++i)
			{
				subscribeMessageObjects[X2.EnumValue(subScribeMessageTypes[i])].Remove(messageObject);
			}
			subscribeMessages.Remove(messageObject);
		}
	}

	public void SubscribeToMessage(eGameMessage messageType, NHMessageObject messageObject)
	{
		// Types at or past TypeEnd have no subscriber list and are ignored.
		if (messageType >= eGameMessage.TypeEnd)
			return;

		// A repeated subscription is skipped, so each subscriber is called once per broadcast.
		if (subscribeMessageObjects[X2.EnumValue(messageType)].Contains(messageObject))
			return;

		//add messageObjects
		subscribeMessageObjects[X2.EnumValue(messageType)].Add(messageObject);
		subscribeMessages[messageObject].Add(messageType);
	}

	public void SendGameMessageToAll(NHMessageObject sender, eGameMessage messageType, object arg1 = null, object arg2 = null)
	{
		if (messageType >= eGameMessage.TypeEnd)
			return;

		List<NHMessageObject> list = subscribeMessageObjects[X2.EnumValue(messageType)];
		NHMessageObject[] snapshot = list.ToArray();
		for (int i = 0, listCnt = snapshot.Length; i < listCnt; ++i)
		{
			if (snapshot[i] == sender || !list.Contains(snapshot[i]))
				continue;

			snapshot[i].GameMessageProc(messageType, arg1, arg2);
		}
	}

	public void SendGameMessage(NHMessageObject sender, NHMessageObject receiver, eGameMessage messageType, object arg1 = null, object arg2 = null)
	{
		// Delivered at once to the receiver alone, whatever types it has subscribed to.
		receiver.GameMessageProc(messageType, arg1, arg2);
	}

	public void PostGameMessageToAll(NHMessageObject sender, eGameMessage messageType, object arg1 = null, object arg2 = null)
	{
		if (messageType >= eGameMessage.TypeEnd)
			return;

		// Queued with the receiver left null, which LateUpdate reads as a broadcast.
		sMessageBuffer mb = new sMessageBuffer();
		{
			mb.sender = sender;
			mb.messageType = messageType;
			mb.arg1 = arg1;
			mb.arg2 = arg2;
		}
		messageBuffers.Add(mb);
	}

	public void PostGameMessage(NHMessageObject sender, NHMessageObject receiver, eGameMessage messageType, object arg1 = null, object arg2 = null)
	{
		sMessageBuffer mb = new sMessageBuffer();
		{
			mb.sender = sender;
			mb.receiver = receiver;
			mb.messageType = messageType;
			mb.arg1 = arg1;
			mb.arg2 = arg2;
		}
		messageBuffers.Add(mb);
	}
};
