using System.Collections;
using UnityEngine;
using ZenriMex;

/// <summary>
/// A summon that fights beside its owner character (created as a SummonSkill_Monster object).
/// It appears (SummonGen), idles and fights under its AI, runs back to the owner (SummonFollow)
/// and ends with SummonDie, whose SummonEnd coroutine removes it.
/// </summary>
public class LiveSummon : NpcControl3D
{
	/// <summary>The character that summoned this.</summary>
	public CharacterControl m_Owner = null;

	/// <summary>The appearance animation has finished.</summary>
	public bool m_bEndGen = false;

	/// <summary>After appearing, the summon may go on to Idle.</summary>
	public bool m_bNextState = true;

	const float END_DELAY = 1.0f;

	/// <summary>The actor that owns this summon (its attackers are redirected to it).</summary>
	public CharacterControl momActor
	{
		get { return m_Owner; }
	}

	protected override void Awake()
	{
		base.Awake();

		AddState(eActorStateID.SummonGen,		new LiveSummonGenState());
		AddState(eActorStateID.SummonFollow,	new LiveSummonFollowState());
		AddState(eActorStateID.SummonDie,		new LiveSummonDieState());
		AddState(eActorStateID.Idle,			new LiveSummonIdleState());
		AddState(eActorStateID.FSMIdle,			new LiveSummonIdleState());
	}

	/// <summary>
	/// State change with arguments; the summon's states take none, so this is ChangeState(fState).
	/// </summary>
	public void ChangeState(eActorStateID fState, object arg1, object arg2)
	{
		ChangeState(fState);
	}

	public void SetOwner(CharacterControl owner)
	{
		m_Owner = owner;
		if (owner != null)
			teamID = owner.teamID;

		m_bEndGen = false;
	}

	/// <summary>
	/// Shows or hides the summon's models (the object and its AI keep running).
	/// </summary>
	public void SetVisible(bool visible)
	{
		if (myRenderer == null)
			return;

		for (int i = 0; i < myRenderer.Length; ++i)
		{
			if (myRenderer[i] != null)
				myRenderer[i].enabled = visible;
		}
	}

	public void SetVisibelHud(bool visible)
	{
		if (headHud != null && headHud.Hud != null)
			headHud.Hud.SetActive(visible);
	}

	/// <summary>
	/// Readies the summon for the skill preview: it stands at its owner, already appeared.
	/// </summary>
	public void SkillPreviewInit()
	{
		m_bEndGen = true;
		m_bNextState = false;
		m_ActionTarget = null;

		if (m_Owner != null)
		{
			myTransform.position = m_Owner.myTransform.position;
			myTransform.rotation = m_Owner.myTransform.rotation;
		}
		SetVisible(true);
	}

	/// <summary>
	/// Started by SummonDie: after a moment the summon is hidden, the owner lets go of it and the
	/// object is removed (in a multiplayer game the server is asked to remove it).
	/// </summary>
	IEnumerator SummonEnd()
	{
		yield return new WaitForSeconds(END_DELAY);

		SetVisible(false);
		SetVisibelHud(false);

		if (m_Owner != null && m_Owner.m_LiveSummon == this)
			m_Owner.m_LiveSummon = null;

		if (ZenriMexMgr.isMultiGame)
		{
			if (isMine)
				ZenriMexMgr.Destroy(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
