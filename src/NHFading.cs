/*
 * Fades the screen with interchangeable effects. NHFading keeps an array of NHFadingAction
 * components indexed by the eFadeActionType value in curActionObj and forwards every query and
 * command to the selected one. NHFadingActionSprite blends a UISprite between a transparent colour
 * and an opaque black one by moving currentTime between 0 and fadeTime in a coroutine. Moving
 * toward 0 is a fade in and moving toward fadeTime is a fade out. A type must be selected before
 * any forwarding method can index the array.
 */
using System.Collections;
using UnityEngine;


//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
public class NHFading : MonoBehaviour 
{
	public NHFadingAction[]	actionObj;

	eFadeActionType curActionObj = eFadeActionType.NONE;

	public bool m_EnableAudioFade = true;

	void Awake()
	{
		// SetFadeType activates the chosen action, but the loop below then deactivates every
		// action object, so the current one stays hidden until FadeAction activates it.
		SetFadeType(eFadeActionType.FADE_BLACK_WITH_CHARACTER);

		if (this.actionObj != null)
		{
			for (int index = 0; index < this.actionObj.Length; ++index)
				actionObj[index].gameObject.SetActive(false);
		}
			
	}

	public bool IsFinishFadeState( bool _TrueIn_FalseOut )
	{
		return actionObj[  (int)curActionObj ].IsFinish( _TrueIn_FalseOut );			
	}

	public void SetFadFadeState(bool _TrueIn_FalseOut)
	{
		actionObj[ (int)curActionObj ].SetFadeState( _TrueIn_FalseOut );
	}

	public float NormalizedProgress()
	{
		return actionObj[ (int)curActionObj ].NormalizedProgress();
	}

	public void FadeAction( bool _TrueIn_FalseOut)
	{
		actionObj[ (int)curActionObj ].gameObject.SetActive( true );
		actionObj[ (int)curActionObj ].FadeAction( _TrueIn_FalseOut );
	}

	public UISprite GetFadeSpriteByPlayMaker()
	{
		return actionObj[ (int)curActionObj ].GetFadeSpriteByPlayMaker();
	}

	public bool SetFadeType( eFadeActionType eState )
	{
		// Returns false without touching any object when the type is already selected. Otherwise
		// the previous action is hidden and the new one starts in the finished fade-out (opaque)
		// state.
		if( curActionObj == eState ) return false;

		if( curActionObj != eFadeActionType.NONE )
			actionObj[ (int)curActionObj ].gameObject.SetActive( false );
		curActionObj = eState;
		actionObj[ (int)curActionObj ].SetFadeState( false );
		actionObj[ (int)curActionObj ].gameObject.SetActive( true );
		return true;
	}

	public void SetFadeCharacterRun( bool _bSet )
	{
		actionObj[(int)curActionObj].SetFadeCharacterRun(_bSet);
	}

	public bool IsFadeCharacterRun()
	{
		return actionObj[(int)curActionObj].IsFadeCharacterRun();
	}
}

//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
public abstract class NHFadingAction : MonoBehaviour
{
	
	public void Awake()
	{
		this.SetFadeState( false );	
	}

	public void FadeAction( bool _TrueIn_FalseOut )
	{
		CrFadeAction( _TrueIn_FalseOut );
	}

	protected void FinishAction()
	{
		// finish callback
	}

	/// <summary>
	/// Implementations jump straight to an end state: true is the state after a finished fade in,
	/// false the state after a finished fade out.
	/// </summary>
	public abstract void _SetFadeState(bool _TrueIn_FalseOut);
	public void SetFadeState(bool _TrueIn_FalseOut) { this._SetFadeState(_TrueIn_FalseOut); }

	public abstract void _SetFadeCharacterRun(bool _bSet);
	public abstract bool IsFadeCharacterRun();
	public void SetFadeCharacterRun(bool _bSet) { this._SetFadeCharacterRun(_bSet); }

	public abstract float NormalizedProgress();

	protected abstract void CrFadeAction( bool _TrueIn_FalseOut );
	public abstract UISprite GetFadeSpriteByPlayMaker();
	public abstract bool IsFinish( bool bIsForward );			
}

public class NHFadingActionSprite : NHFadingAction
{
	public delegate void Callback();

    #region Public Property and Method
	public UISprite				m_FadeSprite;
	public GameObject           characterRun;
	#endregion

	#region Local Vairable
	/// <summary>
	/// Maps normalized time to blend rate. Between 0 and 1 these keys form a straight line, so the
	/// rate equals the normalized time.
	/// </summary>
	public AnimationCurve		animationCurve = new AnimationCurve( new Keyframe(0,0,0,1),new Keyframe(1,1,1,0));	// in Out
	private Color				inColor = new Color(0,0,0,0);
	private Color				outColor = new Color(0,0,0,1);
	private Color				colorLerp = new Color(0,0,0,1);
	private float				currentTime = 0;
	private float				fadeTime = 0.6f;
	#endregion

	protected void Awake()
	{
		base.Awake();

		this.SetFadeInfo( new Color(0,0,0,0), new Color(0,0,0,1), 0.6f );
		this._SetFadeCharacterRun(false);
	}

	/// <summary>
	/// A fade already at its target ends at once. Otherwise any running procFade is stopped first,
	/// so two coroutines never move currentTime in opposite directions.
	/// </summary>
	protected override void CrFadeAction( bool _TrueIn_FalseOut )
	{	
		if( IsFinish( _TrueIn_FalseOut ) )
		{
			this.FinishAction();
			return;
		}
		base.StopCoroutine("procFade");
		base.StartCoroutine("procFade", _TrueIn_FalseOut);
	}

    public override void _SetFadeState(bool _TrueIn_FalseOut)
    {
        base.StopCoroutine("procFade");
        if (_TrueIn_FalseOut )
        {
            currentTime = 0;
            m_FadeSprite.color = inColor;            
        }
        else
        {
            // For false, currentTime equals fadeTime and the sprite shows outColor, so
            // IsFinish(false) is true and NormalizedProgress returns 1.
            currentTime = fadeTime;
            m_FadeSprite.color = outColor;
        }
	}
	public override void _SetFadeCharacterRun(bool _bSet)
	{
		characterRun.SetActive(_bSet);
	}

	public override bool IsFadeCharacterRun()
	{
		return characterRun.activeSelf;
	}

	public override float NormalizedProgress()
	{
		// Gives the fraction of the way to fully faded out; for example, currentTime 0.3 with
		// fadeTime 0.6 gives 0.5.
		return currentTime / fadeTime;
	}

	private void SetFadeInfo( Color _inColor, Color _outColor, float _duration)
	{
		inColor = _inColor;
		outColor = _outColor;
        fadeTime = _duration;
		// Keeps currentTime within the new duration so that progress stays at or below 1.
		if (currentTime > fadeTime)
			currentTime = fadeTime;
    }

	private IEnumerator procFade( bool _TrueIn_FalseOut )
	{
		while ( true )
		{
			if (_TrueIn_FalseOut)
				currentTime -= Time.smoothDeltaTime;
			else
                currentTime += Time.smoothDeltaTime;
                        
			// With the default curve, currentTime 0.3 of 0.6 gives rate 0.5, so the colour sits
			// halfway between inColor and outColor.
			float rate	= animationCurve.Evaluate( currentTime / fadeTime );
            		
			// Clamping lands exactly on 0 or fadeTime, which is what lets IsFinish compare with
			// ==.
			currentTime = Mathf.Clamp(currentTime, 0, fadeTime );
			
			colorLerp = Color.Lerp( inColor, outColor, rate );
			              	
			m_FadeSprite.color = colorLerp;

			if ( IsFinish( _TrueIn_FalseOut ) )
				break;

			yield return null;
        }
		this.FinishAction();
	}

	public override UISprite GetFadeSpriteByPlayMaker()
	{
		return m_FadeSprite;
	}

	public override bool IsFinish( bool _TrueIn_FalseOut )
	{
		// Exact equality works because procFade clamps to these bounds and _SetFadeState assigns
		// them directly.
		if ( _TrueIn_FalseOut && currentTime == 0 )
			return true;
		if ( !_TrueIn_FalseOut && fadeTime == currentTime )
			return true;

		return false;
	}
}
