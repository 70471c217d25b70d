/*
 * Schedules one-shot timed UI events for multiplayer dungeon reservations. Each timer is a
 * coroutine that polls server time once a second and, when the target passes, shows a popup or
 * posts notices and then ends. Running coroutines are kept under a string key built from the timer
 * type and first argument, so scheduling the same key again replaces the older timer, and
 * cancelling needs only the same arguments.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using ZenriMex;

public enum EnumTimerType
{
    MULTI_RESERVE_POPUP
,   MULTI_NOTICE_1MIN
,   MULTI_NOTICE_5MIN
}
public class NHTimerMgr : SingletonDontD<NHTimerMgr>
{
	Dictionary<string, Coroutine> timers = new Dictionary<string, Coroutine>();
	StringBuilder m_txt = new StringBuilder();

	#region CommonFunction

	/// <summary>
	/// The key is the enum name plus objs[0] cast to int, e.g. MULTI_NOTICE_1MIN with id 12 gives
	/// "MULTI_NOTICE_1MIN12". objs[1] is left out of the key, so two indexes with the same id share
	/// one key per type.
	/// </summary>
	string MakeKey(EnumTimerType type, params object[] objs)
	{
		m_txt.Remove(0, m_txt.Length);
		m_txt.Append(type.ToString());

		switch(type)
		{
		case EnumTimerType.MULTI_RESERVE_POPUP:
				m_txt.Append((int)objs[0]);
			break;
		case EnumTimerType.MULTI_NOTICE_1MIN:
				m_txt.Append((int)objs[0]);
			break;
		case EnumTimerType.MULTI_NOTICE_5MIN:
				m_txt.Append((int)objs[0]);
			break;
		}

		return m_txt.ToString();
	}

	/// <summary>
	/// Each case unboxes objs[0] and objs[1] as ints (id, index), and any other boxed type throws
	/// InvalidCastException. An enum value with no case returns null.
	/// </summary>
	Coroutine MakeFun(EnumTimerType type, DateTime date, params object[] objs)
	{
		Coroutine ret = null;

		switch(type)
		{
		case EnumTimerType.MULTI_RESERVE_POPUP:
				ret = StartCoroutine (MultiReservePoup(date, (int)objs[0], (int)objs[1]));
			break;
		case EnumTimerType.MULTI_NOTICE_1MIN:
				ret = StartCoroutine (MultiNotice1Min(date, (int)objs[0], (int)objs[1]));
			break;
		case EnumTimerType.MULTI_NOTICE_5MIN:
				ret = StartCoroutine (MultiNotice5Min(date, (int)objs[0], (int)objs[1]));
			break;
		}

		return ret;
	}
	
	public void AddTimer(EnumTimerType type, DateTime date, params object[] objs)
	{
		// A target time already reached is ignored rather than fired at once.
		if (ServerTime.Now >= date)
			return;

		string key = MakeKey(type, objs);
		
		// Cancelling first also keeps Dictionary.Add from throwing on a duplicate key.
		CancelTimer(key);
		
		Coroutine cor = MakeFun(type, date, objs);

		if(cor != null)
			timers.Add(key, cor);
	}
	
	public void CancelTimer (EnumTimerType type, params object[] objs)
	{
		string key = MakeKey(type, objs);
		CancelTimer(key);
	}

	private void CancelTimer(string key)
	{
		Coroutine cor;
		if(timers.TryGetValue(key, out cor))
		{
			StopCoroutine(cor);
			timers.Remove(key);
		}
	}
	
	public void AllClear ()
	{
		// The keys are copied first because CancelTimer removes entries, and a dictionary cannot
		// change while it is being enumerated.
		List<string> keys = new List<string> (timers.Keys);
		for(int i = 0, count = keys.Count; i < count; i++)
			CancelTimer(keys[i]);
	}

	#endregion

	#region MonoId : 77 MULTI Reserve data
	public void MultiReserveTimer(DateTime reserveTime, int id, int index)
	{
		DateTime now = ServerTime.Now;
		TimeSpan between = reserveTime - now;
		reserveTime.AddMinutes(-1);

		// The popup fires at reserveTime and the notices one and five minutes earlier. AddTimer
		// skips any of the three that is already past.
		AddTimer(EnumTimerType.MULTI_RESERVE_POPUP, reserveTime, id, index);
		AddTimer(EnumTimerType.MULTI_NOTICE_1MIN, reserveTime.AddMinutes(-1), id, index);
		AddTimer(EnumTimerType.MULTI_NOTICE_5MIN, reserveTime.AddMinutes(-5), id, index);
	}

	public void MultiCancelTimer(int id, int index)
	{
		CancelTimer (EnumTimerType.MULTI_RESERVE_POPUP, id, index);
		CancelTimer (EnumTimerType.MULTI_NOTICE_1MIN, id, index);
		CancelTimer (EnumTimerType.MULTI_NOTICE_5MIN, id, index);
	}

	IEnumerator MultiReservePoup(DateTime reserveTime, int id, int index)
	{
		while(true)
		{
			yield return new WaitForSeconds(1);

			if(ServerTime.Now >= reserveTime)
			{
				DateTime endTime = ServerTime.Now.AddMinutes(3);

                // The entry popup opens only when no event is playing, the client is InTown, the
                // GUI stack is empty and no network request is pending. Otherwise a simple message
                // is shown instead.
                if (NHEventManager.Instance.IsPlaying == false && ZenriMexMgr.ModeID == ZenriMex.ClientMode.InTown && NHMonoSingleton<NHGUIManager>.Instance.stackCount == 0 && NHNet.totalRequestCount == 0)
                {
                    var data = TableCoopDGOpenTime.Instance.Find(id);
                    eGameOpenType gameOpenType = NHConvert.ToMultiGameOpenType(data.DgType);

                    NHGUIPopup<NHPopup_MultiReserve>.Show(gameOpenType, id, index,
                                                        TextLoader.Get(eCommon.MULTIDUNGEON_TITLE),
                                                        TextLoader.Get(eCommon.MULTIDUNGEON_ENTANCE_ASKDESC));

				}
				else
				{
					m_txt.Remove(0, m_txt.Length);
					m_txt.AppendFormat(TextLoader.Get(eCommon.MULTIDUNGEON_ENTANCEPOSSIBLE_DESC));
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(m_txt.ToString());
                }

				break;
			}
		}
	}

	IEnumerator MultiNotice1Min(DateTime reserveTime, int id, int index)
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			
			if(ServerTime.Now >= reserveTime)
			{
				m_txt.Remove(0, m_txt.Length);
				// The one-minute line is filled with the table's notice text for id and index,
				// then the MULTIDUNGEON_OPENDESC_TOWNSTAND text follows; the five-minute coroutine
				// does the same.
				m_txt.AppendFormat(TextLoader.Get(eCommon.MULTIDUNGEON_OPENDESC_ONEMINUTE), TableCoopDGOpenTime.Instance.GetNoticeMsg(id, index));

				NoticeListMgr.Instance.NoticeAdd(m_txt.ToString());
				NoticeListMgr.Instance.NoticeAdd(TextLoader.Get(eCommon.MULTIDUNGEON_OPENDESC_TOWNSTAND));
				
				break;
			}
		}
	}
	IEnumerator MultiNotice5Min(DateTime reserveTime, int id, int index)
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			
			if(ServerTime.Now >= reserveTime)
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat(TextLoader.Get(eCommon.MULTIDUNGEON_OPENDESC_FIVEMINUTE), TableCoopDGOpenTime.Instance.GetNoticeMsg(id, index));
				
				NoticeListMgr.Instance.NoticeAdd(m_txt.ToString());
				NoticeListMgr.Instance.NoticeAdd(TextLoader.Get(eCommon.MULTIDUNGEON_OPENDESC_TOWNSTAND));
				
				break;
			}
		}
	}
	#endregion
}
