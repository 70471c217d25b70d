/*
 * Draws a nine-frame loading spinner with immediate-mode GUI, centred on the screen. It is kept as
 * one object that survives scene loads, and the clock's milliseconds pick which frame is shown.
 */
using UnityEngine;

public class ProgressView : MonoBehaviour 
{
	private static ProgressView _instance;

	private Texture2D[] progressViewTexture;
	private int textureIndex = 0;
	public static ProgressView Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(ProgressView)) as ProgressView;
			}
			return _instance;
		}
	}
	public void DrawProgressView() 
	{
		//텍스쳐 순서
	    //- Resources/Progress/progress_1 ~ progress_9
		int nIconIndex_Max = 9;
		int nIconShowingTime = 1000;
		
		// Rounds the cycle down to a multiple of the frame count: (1000/9)*9 = 999, so each frame
		// lasts 111 ms.
		nIconShowingTime = (nIconShowingTime/nIconIndex_Max) * nIconIndex_Max;
		
		int millisec = System.DateTime.Now.Millisecond;
		// Example: at 500 ms, 500 % 999 = 500 and 500 / 111 = 4, so progress_5 is drawn; 999 ms
		// wraps to frame 0.
		textureIndex = ((millisec%nIconShowingTime)/(nIconShowingTime/nIconIndex_Max));
		
		GUI.DrawTexture(new Rect(Screen.width/2-36,Screen.height/2-36,72,72), progressViewTexture[textureIndex]);
	}
	/// <summary>
	/// The first instance is kept across scenes, and a later duplicate removes only its component;
	/// the textures are loaded in both cases.
	/// </summary>
	void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(_instance != this)
		{
			Destroy(this);
		}
		
		//texture 초기화
		textureIndex = 0;
		progressViewTexture = new Texture2D[9];
		for(int i=0; i<9; i++)
		{
			string texturePath = "Progress/progress_"+(i+1).ToString();
			progressViewTexture[i] = (Texture2D)Resources.Load(texturePath);
		}
	}
}
