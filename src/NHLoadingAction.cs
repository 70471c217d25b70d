/*
 * Defines a loading screen that reports progress on a slider. The scene variant shows a random
 * loading image and a tip when activated and clears the texture when hidden.
 */
using UnityEngine;

public abstract class NHLoadingAction : MonoBehaviour 
{
	public abstract void SetProgress(float _normalizedprogress);
	public abstract void DoAction( bool _bSet );
}

public class NHLoadingActionScene : NHLoadingAction
{
	public UISlider uiProgress;
	public UITexture uiBackTexture;
	public UILabel uiTipText;

	void Awake()
	{
		uiProgress.value = 0f;
	}
	void OnEnable()
	{
	}
	void OnDisable()
	{
		// Releases the texture reference whenever the object is disabled.
		uiBackTexture.mainTexture = null;
	}
	public override void DoAction(bool _bSet)
	{
    	// A call that asks for the current state does nothing, so no new image is loaded.
    	if( _bSet == gameObject.activeSelf ) return;
		if( _bSet )
		{
			string resourcePath = TableData<TableResourceFile, DataResourceFile>.Instance.GetRandomFile( DataResourceFile.eType.LoadingImage );
			uiBackTexture.mainTexture = NHAssets.Load<Texture2D>( BundleType.Texture, resourcePath );
			uiTipText.text = TableData<TableLoadingTip, DataLoadingTip>.Instance.GetStrTip( 0 );
		}
		else
		{
			uiBackTexture.mainTexture = null;
		}

		gameObject.SetActive( _bSet );
	}

	public override void SetProgress(float _normalizedprogress)
	{
		uiProgress.value = _normalizedprogress;
	}
}

// Loading은 로딩 관리, Action은 로딩화면을 관리하는 형태
