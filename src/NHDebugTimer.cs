/*
 * Keeps one persistent GameObject whose editable timeScale is clamped to 0–4 and copied into
 * Time.timeScale when it changes.
 */
using UnityEngine;

public class NHDebugTimer : MonoBehaviour
{
	// Object
	static NHDebugTimer instance = null;

	// Component

	// Data
	protected float prevTimeScale;
	public    float timeScale     = -1f;

	// Property

	// Logic Func
	public static void CreateInstance()
	{
		if ( instance == null )
		{
			GameObject goInst = new GameObject( "_DebugTimer" );

			instance = goInst.AddComponent<NHDebugTimer>();
			DontDestroyOnLoad( goInst );
		}
	}

	// Unity Events
	void Awake()
	{
		timeScale = -1f;
		prevTimeScale = -1f;
	}

	void Update()
	{
		// Awake sets both fields to -1, so nothing happens until timeScale is edited. Example:
		// setting 2 while Time.timeScale is 1 applies 2 and records 1; the next frame records 2,
		// then it stays idle.
		if ( prevTimeScale != timeScale )
		{
			timeScale = Mathf.Clamp( timeScale, 0, 4f );

			prevTimeScale = Time.timeScale;
			Time.timeScale = timeScale;
		}
	}
}
