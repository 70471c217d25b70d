/*
 * Shows badge markers on a UI object for the content types listed in types. Enabled instances
 * register in a shared static list, and onUpdateBadgeList is told each time the list changes. On
 * enable, UpdateBadges asks the isBadgeVisible callback about each pair of content type and badge
 * type. It loads missing badge prefabs through NHAssets and toggles their active state, once per
 * enable unless the callback or types were missing. hasChanges derives per-content flags from the
 * current server user.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NHBadge : MonoBehaviour
{
	public const float BADGE_UPDATE_INTERVAL = 30f;

	private const string BADGE_RESOURCE_PATH = "Assets/Resources/GUIPrefabs/Badges";

	public static Func<eContentType, eBadgeType, bool> isBadgeVisible = null;

	public static Action<List<NHBadge>> onUpdateBadgeList = null;

	private static List<NHBadge> badgeList = new List<NHBadge>();

	/// <summary>
	/// Only badges not yet initialized do any work, since UpdateBadges returns at once after a
	/// successful pass; the count is read once before the loop.
	/// </summary>
	public static void UpdateAllBadges()
	{
		for (int i = 0, maxcount = badgeList.Count; i < maxcount; ++i)
		{
			badgeList[i].UpdateBadges();
		}
	}

	/// <summary>
	/// Clears any children placed on the object, so the only badges are those UpdateBadges creates.
	/// </summary>
	void Awake()
	{
		NHCommonUtils.RemoveAllChildren(this.transform, false);
	}

	void OnEnable()
	{
		// The Contains check keeps one entry per instance and fires onUpdateBadgeList only on a
		// real addition.
		if (badgeList.Contains(this) == false)
		{
			badgeList.Add(this);
			if (onUpdateBadgeList != null)
			{
				onUpdateBadgeList(badgeList);
			}
		}

		UpdateBadges();
	}

	void OnDisable()
	{
		if (badgeList.Contains(this))
		{
			badgeList.Remove(this);

			if (onUpdateBadgeList != null)
			{
				onUpdateBadgeList(badgeList);
			}
		}

		// Hides built badges and clears initialized, so the next OnEnable re-evaluates visibility
		// instead of keeping the old state.
		if (initialized && this.transform.childCount > 0)
		{
			NHCommonUtils.DisableAllChildren(transform);
		}
		initialized = false;
	}

	public eContentType[] types = null;

	private bool initialized = false;

	public void UpdateBadges()
	{
		// Needs both types and isBadgeVisible; if either is null, nothing is built and initialized
		// stays false, so a later call can retry.
		if (initialized == false && types != null && isBadgeVisible != null)
		{
			// search badge prefab
			string badgeName = string.Empty;
			for (int i = 0, maxCount = types.Length; i < maxCount; ++i)
			{
				// Each content type in turn sets the state of every badge name, so a badge shown
				// for one type is hidden again if a later type reports it invisible.
				for (eBadgeType t = eBadgeType.New; (int)t < 8; ++t)
				{
					// Child names follow Badge_ plus the enum name, such as Badge_New, and match
					// the prefab file looked up under BADGE_RESOURCE_PATH.
					badgeName = NHCommonUtils.Fmt("Badge_{0}", t);

					if (isBadgeVisible(types[i], t) == true)
					{
						// view
						Transform trBadge = this.transform.FindChild(badgeName);
						if (trBadge == null)
						{
							// add
							string badgePath = NHCommonUtils.Fmt("{0}/{1}.prefab", BADGE_RESOURCE_PATH, badgeName);
							GameObject prefabBage = NHAssets.Load<GameObject>(badgePath);
							if (prefabBage != null)
							{
								GameObject badgeObject = NGUITools.AddChild(gameObject, prefabBage);
								if (badgeObject != null)
								{
									badgeObject.name = badgeName;
									badgeObject.SetActive(true);
								}
							}
						}
						else
						{
							trBadge.gameObject.SetActive(true);
						}
					}
					else
					{
						// remove
						Transform trBadge = this.transform.FindChild(badgeName);
						if (trBadge != null)
						{
							trBadge.gameObject.SetActive(false);
						}
					}
				}
			}

			initialized = true;
		}
	}

	/// <summary>
	/// Group entries OR their members recursively; for example, Town_SubMenuTray is true if any of
	/// its six tray entries is. Types not listed return false.
	/// </summary>
	public static bool hasChanges(eContentType contentType)
	{
		ZenriMex.User me = ZenriMex.ArdorServer.MyUser;

		switch (contentType)
		{
			// menu tray group
			case eContentType.Town_SubMenuTray:
				return hasChanges(eContentType.Town_Tray_Summon) ||
					   hasChanges(eContentType.Town_Tray_Item) ||
					   hasChanges(eContentType.Town_Tray_Mission) ||
					   hasChanges(eContentType.Town_Tray_Library) ||
					   hasChanges(eContentType.Town_Tray_Post) ||
					   hasChanges(eContentType.Town_Tray_Friend);

			case eContentType.Town_Tray_Summon:
				return me.isAddedSummons;
			case eContentType.Town_Tray_Item:
				return me.isAddedItem;
			case eContentType.Town_Tray_Mission:
				return me.questMgr != null && (me.questMgr.isActiveDayQuest() || me.questMgr.isActiveWeekQuest());
			case eContentType.Town_Tray_Library:
				return false;
			case eContentType.Town_Tray_Post:
				return me.PostMgr.isRecvedMail();
			case eContentType.Town_Tray_Friend:
				return false;

			// town badges
			case eContentType.Town_Character:
				return hasChanges(eContentType.Town_Tray_Summon) || hasChanges(eContentType.Town_Tray_Item);
			case eContentType.Town_Quest:
				return me.questMgr.isActiveQuest(me.clearedAct.ClearAcDiff, me.clearedAct.ClearActNo);
			case eContentType.Town_MultiReservation:
				return false;
			case eContentType.Town_WorldMap:
				return hasChanges(eContentType.WorldMap_GoldDungeon) ||
						hasChanges(eContentType.WorldMap_BossDungeon) ||
						hasChanges(eContentType.WorldMap_PVPDungeon) ||
						hasChanges(eContentType.WorldMap_PVEDungeon);

			// mission badges
			case eContentType.Mission_Daily:
				return me.questMgr.isActiveDayQuest();
			case eContentType.Mission_Weekly:
				return me.questMgr.isActiveWeekQuest();
			case eContentType.Mission_Challenge:
				return false;

			// post
			case eContentType.Post_Gift:
				return me.PostMgr.isRecvedMail();
			case eContentType.Post_FriendPoints:
				return me.PostMgr.isRecvedMailCategory(ZenriMex.eCategory.FPoint);

			// friend
			case eContentType.Friend_List:
				return false;
			case eContentType.Friend_Requests:
				return false;

			// worldmap
			case eContentType.WorldMap_TimeCrack:
				return false;
			case eContentType.WorldMap_GoldDungeon:
				return me.WeekDGCount > 0;
			case eContentType.WorldMap_BossDungeon:
				return me.BossDGCount > 0;
			case eContentType.WorldMap_PVPDungeon:
				return me.pvpInfo.CanRecvReward;
			case eContentType.WorldMap_PVEDungeon:
				return me.PVEInfo.CanRecvReward;

			// store
			case eContentType.Store_Free:
				return false;
			case eContentType.Store_Event:
				return false;
		}

		return false;
	}
}
