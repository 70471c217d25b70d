/*
 * Empties a time bar as Curr nears Max and shows a warning sprite once 90 percent of Max has
 * passed.
 */
using UnityEngine;

public class InGamePveBarTime : MonoBehaviour 
{
	public UISlider 	TimeSlider;
	public UISprite 	WarningSprite;
	
	void Start()
	{
		WarningSprite.gameObject.SetActive(false);
	}
	
	public void UpdateTimeBar( float Curr, float Max)
	{
		TimeSlider.value = (Max - Curr) / Max;
		

		if( WarningSprite  &&  !WarningSprite.isActiveAndEnabled  &&  Curr > ( Max - Max * 0.1f ) )
		{
			WarningSprite.gameObject.SetActive(true);
		}
	}
	
}
