/*
 * Draws one row of a scenario game friend picker: the friend's level, name, summon icon,
 * friend-point reward, and whether this friend is the chosen play-with friend. SetFriend starts a
 * once-per-second coroutine that shows the remaining cooldown, while SetRecommendFriend clears
 * that label instead. ReflashState is subscribed to NHGlobalEvent only while the row is enabled. A
 * click toggles the user's play-with friend, then marks the global event dirty.
 */
using System;
using System.Collections;
using ZenriMex;
using UnityEngine;
using Random = UnityEngine.Random;

public class NHGUIItem_ScenarioGameFriendList : MonoBehaviour
{
	public NHGUIItem_SummonIcon pfSummonIcon;

	public GameObject uiGoIconAnchor;
	public GameObject uiGoDoNotSelect;
	public GameObject uiGoSelected;
	public GameObject uiGoMyFriend;
	public GameObject uiGoSuggestFriend;

	public UIButton uiBtnMe;
	public UILabel uiLabLevel;
	public UILabel uiLabName;
	public UILabel uiLabCoolTime;
	public UILabel uiLabFriendPoint;

	private NHGUIItem_SummonIcon loadedIcon;

	private Friend friend;
	private long timeTick;

	protected void Awake()
	{
		if (uiBtnMe != null)
		{
			EventDelegate.Set(uiBtnMe.onClick, OnClickItem);
		}
	}

	protected void OnEnable()
	{
		NHGlobalEvent.Add((Action<bool>)ReflashState);
	}

	protected void OnDisable()
	{
		NHGlobalEvent.Remove((Action<bool>)ReflashState);
	}

	public bool SetFriend(Friend _friend)
	{
		friend = _friend;
		timeTick = (ServerTime.Now - friend.PlayWithTime).Ticks;
		// Stopping first keeps a single countdown running when the row is reused for another
		// friend.
		StopCoroutine("ReflashTimeTick");
		StartCoroutine("ReflashTimeTick");
		return true;
	}

	public bool SetRecommendFriend(RecommendFriend _friend)
	{
		// A RecommendFriend is stored in the Friend field; ReflashState later tells the two apart
		// with an as cast.
		friend = _friend;
		uiLabCoolTime.text = string.Empty;
		return true;
	}

	public void ReflashState(bool _onlyBody = true)
	{
		// The summon icon is created once and reused on every later refresh.
		if (null == loadedIcon)
		{
			// 원래대로라면 리소스 미리 로딩하여...
			loadedIcon = NGUITools.AddChild(uiGoIconAnchor, pfSummonIcon.gameObject).GetComponent<NHGUIItem_SummonIcon>();
		}

		if (friend != null)
		{
			uiLabLevel.text = string.Format(TextLoader.Get(eCommon.GLOBAL_LEVEL), friend.level);
			uiLabName.text = friend.m_Name;

			uiGoSelected.SetActive(( friend.OID == ArdorServer.MyUser.friendlist.playWithFriendOID) );

			loadedIcon.SetSummonInfo(friend.friendSummons);
			loadedIcon.ReflashState();

			RecommendFriend recommendFriend = friend as RecommendFriend;
			if (recommendFriend != null)
			{
				uiLabFriendPoint.text = TableData<TableBalance, DataBalance>.Instance.FPointPlayWithRecommendFriend.ToString();
				uiGoMyFriend.SetActive(false);
				uiGoSuggestFriend.SetActive(true);
			}
			else
			{
				uiLabFriendPoint.text = TableData<TableBalance, DataBalance>.Instance.FPointPlayWithFriend.ToString();
				uiGoMyFriend.SetActive(true);
				uiGoSuggestFriend.SetActive(false);
			}
		}
	}

	protected void OnClickItem()
	{
		// Friends that are not yet available to play with cannot be picked.
		if (!friend.isPlayWith)
			return;

		// Clicking the friend who is already chosen clears the choice by passing 0; clicking any
		// other friend makes that friend the choice.
		if (friend.OID == ArdorServer.MyUser.friendlist.playWithFriendOID)
			ArdorServer.MyUser.friendlist.SetPlayWithFriend(0);
		else
			ArdorServer.MyUser.friendlist.SetPlayWithFriend(friend.OID);

		if (NHUIHelper.curMainChar != null)
		{
			NHUIHelper.curMainChar.UpdateStat();
		}

		NHGlobalEvent.SetDirty(true);
	}

	private IEnumerator ReflashTimeTick()
	{
		long tick;
		while (true)
		{
			if (friend.isPlayWith)
			{
				uiLabCoolTime.text = string.Empty;
				uiGoDoNotSelect.SetActive(false);
				yield break;
			}

			timeTick = (ServerTime.Now - friend.PlayWithTime).Ticks;
			// 864000000000 ticks are 24 hours, so tick is what remains of a day since
			// PlayWithTime. For example, playing 20 hours ago leaves 4 hours, shown as hours and
			// minutes; under an hour shows minutes and seconds.
			tick = 864000000000 - timeTick;
			TimeSpan span = new TimeSpan(tick);

			NHCommonUtils.sb.Length = 0;
			if (span.Hours > 0)
			{
				NHCommonUtils.sb.AppendFormat("{0} : {1}{2} {3}{4}", TextLoader.Get(eCommon.UI_REMAIN_TIME), span.Hours,
					TextLoader.Get(eCommon.TIME_HOUR_UNIT), span.Minutes, TextLoader.Get(eCommon.TIME_MINUTE_UNIT));
			}
			else
			{
				NHCommonUtils.sb.AppendFormat("{0} : {1}{2} {3}{4}", TextLoader.Get(eCommon.UI_REMAIN_TIME), span.Minutes,
					TextLoader.Get(eCommon.TIME_MINUTE_UNIT), span.Seconds, TextLoader.Get(eCommon.TIME_SECOND_UNIT));
			}

			uiLabCoolTime.text = NHCommonUtils.sb.ToString();
			uiGoDoNotSelect.SetActive((0 < tick));

			yield return new WaitForSeconds(1);
		}
	}
}
