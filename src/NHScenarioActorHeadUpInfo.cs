/*
 * Gives a scenario actor a head-up GUI. CreateGUI instantiates the prefab under an anchor, makes
 * it follow this transform and hands it the parent ScenarioActor as owner. Afterwards the GUI's
 * enabled state mirrors this component's, it is destroyed along with it, and the camera, name,
 * quest mark and emoticon calls are forwarded to it. Before it exists, these calls do nothing.
 */
using UnityEngine;

public class NHScenarioActorHeadUpInfo : MonoBehaviour 
{
	protected NHGUIScenarioActorHeadUpInfo		uiHeadUpInfo;

	void OnEnable()
	{
		if ( uiHeadUpInfo != null )
		{
			uiHeadUpInfo.enabled	=	true;
		}
	}

	void OnDisable()
	{
		if ( uiHeadUpInfo != null )
		{
			uiHeadUpInfo.enabled	=	false;
		}
	}

	void OnDestroy()
	{
		if ( uiHeadUpInfo != null )
		{
			Destroy( uiHeadUpInfo.gameObject );
		}
	}

	public void SetCamera( Camera camera )
	{
		if ( uiHeadUpInfo != null )
		{
			NHGUIFollowTarget	followTarget = uiHeadUpInfo.GetComponent< NHGUIFollowTarget >();
			if ( followTarget != null )
			{
				followTarget.gameCamera	=	camera;
			}
		}
	}
	public	void CreateGUI( GameObject anchor, GameObject prefab )
	{
		// Only the first successful call creates the GUI; later calls return here.
		if ( uiHeadUpInfo != null )
		{
			return;
		}

		// Without an anchor or prefab, this object is switched off, so the actor shows no head-up
		// info.
		if ( anchor == null || prefab == null )
		{
			gameObject.SetActive( false );
			return;
		}
		
		ScenarioActor	actor	=	transform.GetComponentInParent< ScenarioActor >();
		
		GameObject		headUpInfo	=	NGUITools.AddChild( anchor, prefab );
		if ( headUpInfo != null )
		{
			NHGUIFollowTarget	followTarget = headUpInfo.GetComponent< NHGUIFollowTarget >();
			if ( followTarget != null )
			{
				followTarget.target = transform; ;
			}

			uiHeadUpInfo = headUpInfo.GetComponent< NHGUIScenarioActorHeadUpInfo >();
			if ( uiHeadUpInfo != null )
			{
				uiHeadUpInfo.SetOwner( actor );
			}
		}
	}

	public	void SetScenarioActorName( string name )
	{
		if ( uiHeadUpInfo != null )
		{
			uiHeadUpInfo.SetScenarioActorName( name );
		}
	}

	public	void	SetQuestMarkType( NHIndicator.eIndicatorType type )
	{
		if ( uiHeadUpInfo != null )
		{
			uiHeadUpInfo.SetQuestMarkType( type );
		}
	}
	
	public void	ShowEmoticon( int emoticonID )
	{
		if ( uiHeadUpInfo != null )
		{
			uiHeadUpInfo.ShowEmoticon( emoticonID );
		}
	}

	public void	HideEmoticon()
	{
		if ( uiHeadUpInfo != null )
		{
			uiHeadUpInfo.HideEmoticon();
		}
	}
}
