/*
 * Base head-up info for an actor: it holds the owner given to SetOwner and declares virtual hooks
 * for damage, heal and buff text, HP bar control, character info, speech and emoticons. Every hook
 * except SetOwner has an empty body, so callers can invoke any of them on any head-up object and
 * only overriding subclasses react.
 */
using UnityEngine;
using PathologicalGames;
using ZenriMex;

//-----------------------------------------------------------------------------
public class NHGUIHeadUpInfo : MonoBehaviour
{
	/// <summary>
	/// Set by SetOwner; subclasses read it, for instance for HP and state.
	/// </summary>
	protected Actor owner;

	//-----------------------------------------------------------------------------
	public virtual void SetOwner(Actor owner)
	{
		// Overrides such as the game head-up info call this base first, so owner is set before
		// they read it.
		this.owner = owner;
	}

	//-----------------------------------------------------------------------------
	public virtual void ShowHitDamageAmount(float amount, AttackType attackType)
	{
	}

	//-----------------------------------------------------------------------------
	public virtual void ShowHealDamageAmount(float amount)
	{
	}

	//-----------------------------------------------------------------------------
	public virtual void ShowBuffText(string strText, bool buff)
	{
	}

	//-----------------------------------------------------------------------------
	public virtual void EnableHPBar(bool enable)
	{
	}

	//-----------------------------------------------------------------------------
	public virtual void SetHPBarVisible(bool visible)
	{
	}

	//-----------------------------------------------------------------------------
	public virtual void UpdateCharacterInfo()
	{
	}

	//-----------------------------------------------------------------------------
	public virtual void ShowSpeechText(string text, float duration)
	{

	}

	//-----------------------------------------------------------------------------
	public virtual void HideSpeechText()
	{
	}

	//-----------------------------------------------------------------------------
	public virtual void ShowEmoticon(int emoticonID, float duration)
	{
	}

	//-----------------------------------------------------------------------------
	public virtual void HideEmoticon()
	{
	}
}
