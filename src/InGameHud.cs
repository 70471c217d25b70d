/*
 * Drives a floating NGUI HUD over one actor. HUDSet binds the actor, sets the HP bar and, by actor
 * type, picks which parts start visible. For player characters other than the controlled one,
 * NoneControlActorSet fills the name label. When name or level is not ready, or the lookup throws,
 * FindPCName retries it each frame. SetHPValue updates the bar. SetHPValueEnable shows the HUD
 * and, for actors other than PCs and live summons, fades it out through the AlphaValue coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class InGameHud : MonoBehaviour
{
	[HideInInspector]
	public Actor TargetActor										= null;
	
	public UISlider			HPSlider;
	public UILabel			NameT;
	
	public GameObject		IconParent;
	public UISprite[]		IconAttri;
	
	private HUDText 		mHUDText 								= null;
	private UIFollowTarget 	mFollow 								= null;
	private UIWidget 		mWidget 								= null;
	
	private ZenriMex.eActorType m_eActorType;
	
	/// <summary>
	/// Reused builder for the level-and-name label, so each refresh does not allocate a new
	/// builder.
	/// </summary>
	private StringBuilder	m_txt 									= new StringBuilder();
	
	public void HUDSet( Actor actor, string name, int Lv )
	{
		if( actor == null )
			return;
		
		// NGUI HUD Ver
		if( mWidget == null ) mWidget = GetComponent<UIWidget>();
		TargetActor 	= actor;
		// The fill is current HP over max HP, so 300 of 1200 gives 0.25.
		HPSlider.value 	= (float)TargetActor.m_NowHP / (float)TargetActor.m_HP;
		if( actor.teamID == ZenriMex.eTeamID.Blue )
		{
			HPSlider.foregroundWidget.GetComponent<UISprite>().spriteName = "bar_myinfo_exp";
		}
		
		// Everything starts hidden, and the switch below turns back on only what this actor type
		// needs.
		NGUITools.SetActive( HPSlider.gameObject, false );
		NGUITools.SetActive( NameT.gameObject, false );
		NGUITools.SetActive( IconParent.gameObject, false );
			
		for( byte i = 0; i < IconAttri.Length; ++i )
		{
			if ( IconAttri[i] != null )
			{
				NGUITools.SetActive( IconAttri[i].gameObject, false );
			}
		}
		switch( actor.actorType )
		{
			case ZenriMex.eActorType.PC:
				// In PVP the attribute icons of player characters are destroyed rather than only
				// hidden.
				if (ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.PVP)
					{
						for( byte i = 0; i < IconAttri.Length; ++i )
						{
							if ( IconAttri[i] != null )
							{
								GameObject.Destroy(IconAttri[i].gameObject);
							}
						}
					}
				// If reading Actor.ControlActor or the CharacterControl throws, the catch falls
				// back to polling FindPCName every frame.
				try 
				{
					// The controlled actor's own HUD keeps both name and HP bar hidden.
					if( Actor.ControlActor.uid == TargetActor.uid)
					break;
					
					if( Actor.ControlActor.uid != TargetActor.uid || TargetActor.GetComponent<CharacterControl>().m_bActionOnlyAuto)
					{
						NoneControlActorSet(true);
					}
				}
				catch
				{
					InvokeRepeating("FindPCName", 0f, Time.deltaTime);
				}
				break;
			case ZenriMex.eActorType.Boss:
			case ZenriMex.eActorType.Monster:
					ProtoData.MonsterProtoInfo info = ProtoData.MonsterProto.GetMosterInfo( TargetActor.GetComponent<Npc>().monsterID );
					NGUITools.SetActive( IconParent.gameObject, true );
					for( byte i = 0; i < IconAttri.Length; ++i )
					{
						if ( IconAttri[i] != null )
						{
							NGUITools.SetActive( IconAttri[i].gameObject, false );
						}
					}
					NGUITools.SetActive( HPSlider.gameObject, true );
					// Monsters and bosses end with the HUD object inactive, and
					// SetHPValueEnable(true) shows it later.
					NGUITools.SetActive( gameObject, false );
				break;
			default:
				NGUITools.SetActive( HPSlider.gameObject, true );
				NGUITools.SetActive( gameObject, false );
				break;
		}		
	}
	
	public void SetHPValue( float hp, float totalHP )
	{
		HPSlider.value = hp / totalHP;
	}
	
	public void SetHPValueEnable( bool active )
	{
		if( !active )
		{
			NGUITools.SetActive( gameObject, active );
			return;
		}
		
		NGUITools.SetActive( gameObject, true );
		if (TargetActor.actorType == ZenriMex.eActorType.PC || TargetActor.actorType == ZenriMex.eActorType.LiveSummons)
			return;
		
		mWidget.alpha = 1.0f;
		// Restarting the coroutine resets the fade when the HUD is shown again mid-fade.
		StopCoroutine("AlphaValue");
		StartCoroutine("AlphaValue");
	}
	IEnumerator AlphaValue()
	{
		if( mWidget == null )	yield break;
		
		float passT 	= 0.0f;
		// Alpha stays full for 0.5 seconds, then drops by one per second for at most 1.5 seconds,
		// and the HUD is then hidden.
		yield return new WaitForSeconds(0.5f);
		while( 1.5f > passT && mWidget.alpha > 0.0f )
		{
			mWidget.alpha -= Time.deltaTime;
			passT += Time.deltaTime;
			yield return null;
		}
		
		NGUITools.SetActive( gameObject, false );
	}
	
	void FindPCName()
	{
		try 
		{
			if( Actor.ControlActor.uid == TargetActor.uid)
			{
				// Polling stops once the target turns out to be the controlled actor.
				CancelInvoke("FindPCName");
				return;
			}
			
			if( Actor.ControlActor.uid != TargetActor.uid || TargetActor.GetComponent<CharacterControl>().m_bActionOnlyAuto)
			{
				// Passing false keeps NoneControlActorSet from starting a second repeating invoke
				// while this one is running.
				NoneControlActorSet(false);
			}
		}
		catch
		{
		}
	}
	
	void NoneControlActorSet(bool bFind)
	{
		string _name = TargetActor.actorName;
		int _LV = TargetActor.Level;
		// A missing name or negative level means the data is not ready yet, and with bFind the
		// lookup is retried each frame.
		if((string.IsNullOrEmpty(_name)) || _LV < 0)
		{
			if(bFind)
				InvokeRepeating("FindPCName", 0f, Time.deltaTime);
			return;
		}
		// The builder is cleared before formatting, so level 12 and name "Rook" give "Lv. 12
		// Rook".
		m_txt.Remove(0,m_txt.Length);
		m_txt.AppendFormat("Lv. {0} {1}", _LV, _name);
		NameT.text = m_txt.ToString();
		NGUITools.SetActive( HPSlider.gameObject, true );
		NGUITools.SetActive( NameT.gameObject, true );
		CancelInvoke("FindPCName");
		return;
	}
}
