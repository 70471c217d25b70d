/*
 * Fades this object's NGUI widget from black to clear over half a second, starting one frame late,
 * then deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginFade : MonoBehaviour 
{
	void Start()
	{
		StartCoroutine(DoFadeIn());
	}

	IEnumerator DoFadeIn()
	{
		yield return null;
		float currentTime = 0f;
		UIWidget widget = gameObject.GetComponent<UIWidget>();

		Color colorLerp;
		while(true)
		{
			currentTime += Time.deltaTime;
			// A widget that is already clear ends the fade at once.
			if(widget.color == Color.clear)
			{
				colorLerp = Color.clear;
				break;
			}

			colorLerp = Color.Lerp(Color.black, Color.clear,currentTime/0.5f);

			if( colorLerp.a <= 0f)
				break;

			if(currentTime > 0.5f)
			{
				colorLerp = Color.clear;
				break;
			}

			widget.color = colorLerp;
			yield return null;
		}
		widget.color = colorLerp;
		gameObject.SetActive(false);
	}	
}
