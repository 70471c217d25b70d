/*
 * Fills the summon skill buttons from either the player's summons or a list of kind IDs. Each
 * skill is looked up through SummonsProto, SummonsSkillUpProto and SummonsSkillProto, and its
 * icon, effect, type and click callback are copied into the matching SummonSkillInfo. When the
 * player is playing with a friend's summon, it goes into the last slot. Summon levels are written
 * back into GameUI.SummonLevels, and the remaining methods pass attribute and boss-icon toggles on
 * to the slots.
 */
using System.Collections.Generic;
using ZenriMex;
using ProtoData;
using UnityEngine;

public class InGameSummonSkill : MonoBehaviour
{
	public UILabel FriendName;

	public SummonSkillInfo[] skillInfos;

	public UIWidget widget;

	public InGameSummonSkill()
	{
	}

	public void OnEnableFunc(bool active)
	{
		for (byte num = 0; (int)num < this.skillInfos.Length; num = (byte)(num + 1))
		{
			NGUITools.SetActive(this.skillInfos[(int)num].gameObject, active);
		}
	}

	/// <summary>
	/// Stores the user's level and experience for the HUD, using -1 as the level outside
	/// ClientMode.InGame. Nothing is set up unless a PC actor with the given uid is found.
	/// </summary>
	public void SummonSkillSet(uint uid, Summons[] summonArray, SummonSkillInfo.DelegateOnSkill clickFunc)
	{
		if (ZenriMexMgr.ModeID == ClientMode.InGame)
		{
			UIStateMachine.StaticUIMachine.GameUI.UserLevel = ZenriMexMgr.MyUser.Level;
			UIStateMachine.StaticUIMachine.GameUI.UserExp = ZenriMexMgr.MyUser.Exp;
		}
		else
		{
			UIStateMachine.StaticUIMachine.GameUI.UserLevel = -1;
		}
		CharacterControl characterControl = null;
		LinkedList<Actor>.Enumerator pcIter = Actor.PCListIter;
		while (pcIter.MoveNext())
		{
			if (pcIter.Current.uid == uid)
			{
				characterControl = pcIter.Current.GetComponent<CharacterControl>();
				break;
			}
		}
		if (characterControl == null)
		{
			return;
		}
		// Hides the last slot when there are fewer summons than slots; it is shown again below
		// only if a friend summon is present. The loop further down still reads summonArray
		// indices 0 to 4, so the array needs at least five entries.
		if (summonArray.Length < this.skillInfos.Length)
		{
			NGUITools.SetActive(this.skillInfos[this.skillInfos.Length - 1].gameObject, false);
		}
		if (ZenriMexMgr.ModeID != ClientMode.None)
		{
			User myUser = ZenriMexMgr.MyUser;
			Summons playWithSummons = myUser.friendlist.playWithSummons;
			if (playWithSummons != null)
			{
				// If any lookup for the friend's summon fails, the whole method returns, so the
				// player's own slots are not filled either.
				this.FriendName.text = myUser.friendlist.GetFriend(myUser.friendlist.playWithFriendOID).m_Name;
				SummonsProtoInfo summonsInfo = SummonsProto.GetSummonsInfo(playWithSummons.KindID);
				if (summonsInfo == null)
				{
					return;
				}
				SkillUpProtoInfo info = SummonsSkillUpProto.GetInfo(playWithSummons.KindID, playWithSummons.skillLevel);
				if (info == null)
				{
					return;
				}
				SkillProtoInfo info2 = SummonsSkillProto.GetInfo(info.m_ActiveSkillID1);
				if (info2 == null)
				{
					return;
				}
				int num = this.skillInfos.Length - 1;
				this.skillInfos[num].Icon.SummonIconSet(-1, playWithSummons.KindID, playWithSummons);
				this.skillInfos[num].idx = this.skillInfos.Length - 1;
				this.skillInfos[num].effectName = info2.m_EffectName;
				this.skillInfos[num].skillType = info2.m_Type;
				this.skillInfos[num].textEffectName = info2.m_Name;
				this.skillInfos[num].skillCallback = clickFunc;
				this.skillInfos[num].SetOwner(uid);
				// A type-20 skill can carry a second skill, whose type becomes the sub-skill type
				// unless that type is 17, 18 or 20.
				if (info2.m_Type == 20 && info.m_ActiveSkillID2 != 0)
				{
					SkillProtoInfo info3 = SummonsSkillProto.GetInfo(info.m_ActiveSkillID2);
					if (info3 != null && info3.m_Type != 17 && info3.m_Type != 18 && info3.m_Type != 20)
					{
						this.skillInfos[num].subSkillType = info3.m_Type;
					}
				}
				NGUITools.SetActive(this.skillInfos[this.skillInfos.Length - 1].gameObject, true);
			}
		}
		if (this.widget == null)
		{
			this.widget = base.GetComponent<UIWidget>();
		}
		// Each of the first five slots is reset first, with level -1 and no callback, so a slot
		// whose data is missing stays empty and cannot be clicked.
		for (byte b = 0; b < 5; b += 1)
		{
			UIStateMachine.StaticUIMachine.GameUI.SummonLevels[(int)b] = -1;
			this.skillInfos[(int)b].Icon.SummonIconSet(0, 0, null);
			this.skillInfos[(int)b].skillCallback = null;
			if (summonArray[(int)b] != null)
			{
				Summons summons = summonArray[(int)b];
				SummonsProtoInfo summonsInfo2 = SummonsProto.GetSummonsInfo(summons.KindID);
				// A missing summon or skill entry skips only this slot. A missing skill-up entry
				// returns instead, so later slots are not set up in this call.
				if (summonsInfo2 == null)
				{
					continue;
				}
				SkillUpProtoInfo info4 = SummonsSkillUpProto.GetInfo(summons.KindID, summons.skillLevel);
				if (info4 == null)
				{
					return;
				}
				SkillProtoInfo info5 = SummonsSkillProto.GetInfo(info4.m_ActiveSkillID1);
				if (info5 == null)
				{
					continue;
				}
				this.skillInfos[(int)b].Icon.SummonIconSet(b, summons.KindID, summons);
				this.skillInfos[(int)b].idx = b;
				this.skillInfos[(int)b].effectName = info5.m_EffectName;
				this.skillInfos[(int)b].skillType = info5.m_Type;
				this.skillInfos[(int)b].textEffectName = info5.m_Name;
				this.skillInfos[(int)b].skillCallback = clickFunc;
				this.skillInfos[(int)b].SetOwner(uid);
				if (info5.m_Type == 20 && info4.m_ActiveSkillID2 != 0)
				{
					SkillProtoInfo info6 = SummonsSkillProto.GetInfo(info4.m_ActiveSkillID2);
					// Unlike the friend slot, a type-20 second skill is accepted here; only types
					// 17 and 18 are excluded.
					if (info6 != null && info6.m_Type != 17 && info6.m_Type != 18)
					{
						this.skillInfos[(int)b].subSkillType = info6.m_Type;
					}
				}
				UIStateMachine.StaticUIMachine.GameUI.SummonLevels[(int)b] = summons.Level;
			}
		}
	}

	/// <summary>
	/// Sets up the five slots from kind IDs at skill level 1, with no Summons object. The first
	/// kind whose lookups fail ends the loop, and the remaining slots stay as they were.
	/// </summary>
	public void SummonSkillSet(uint uid, int[] kindIDs, SummonSkillInfo.DelegateOnSkill clickFunc)
	{
		for (byte b = 0; b < 5; b += 1)
		{
			SummonsProtoInfo summonsInfo = SummonsProto.GetSummonsInfo(kindIDs[(int)b]);
			if (summonsInfo == null)
			{
				return;
			}
			SkillUpProtoInfo info = SummonsSkillUpProto.GetInfo(kindIDs[(int)b], 1);
			if (info == null)
			{
				return;
			}
			SkillProtoInfo info2 = SummonsSkillProto.GetInfo(info.m_ActiveSkillID1);
			if (info2 == null)
			{
				return;
			}
			this.skillInfos[(int)b].Icon.SummonIconSet(b, kindIDs[(int)b], null);
			this.skillInfos[(int)b].idx = b;
			this.skillInfos[(int)b].effectName = info2.m_EffectName;
			this.skillInfos[(int)b].skillType = info2.m_Type;
			this.skillInfos[(int)b].textEffectName = info2.m_Name;
			this.skillInfos[(int)b].skillCallback = clickFunc;
			this.skillInfos[(int)b].SetOwner(uid);
			if (info2.m_Type == 20 && info.m_ActiveSkillID2 != 0)
			{
				SkillProtoInfo info3 = SummonsSkillProto.GetInfo(info.m_ActiveSkillID2);
				if (info3 != null && info3.m_Type != 17 && info3.m_Type != 18 && info3.m_Type != 20)
				{
					this.skillInfos[(int)b].subSkillType = info3.m_Type;
				}
			}
		}
	}

	/// <summary>
	/// Applies the element to the first five slots only, while the two methods below visit every
	/// slot.
	/// </summary>
	public void SetAttributeOnOff(byte element)
	{
		this.skillInfos[0].AttributeOnOff(element);
		this.skillInfos[1].AttributeOnOff(element);
		this.skillInfos[2].AttributeOnOff(element);
		this.skillInfos[3].AttributeOnOff(element);
		this.skillInfos[4].AttributeOnOff(element);
	}

	public void SetAttributeOff()
	{
		for (byte b = 0; (int)b < this.skillInfos.Length; b = (byte)(b + 1))
		{
			this.skillInfos[(int)b].AttributeOff();
		}
	}

	/// <summary>
	/// Turns every boss icon off, then turns on only the one at the matching index. An index
	/// outside the array, such as -1, leaves them all off.
	/// </summary>
	public void SetBossIconOnOff(int _enableIdx)
	{
		for (byte b = 0; (int)b < this.skillInfos.Length; b = (byte)(b + 1))
		{
			this.skillInfos[(int)b].BossIconOnOff(false);
			if ((int)b == _enableIdx)
			{
				this.skillInfos[(int)b].BossIconOnOff(true);
			}
		}
	}
}
