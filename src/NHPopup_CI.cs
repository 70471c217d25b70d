/*
 * A timed splash popup: it fades in, holds for three seconds, fades out, and then closes itself
 * with OK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NHPopup_CI : NHGUIPopup<NHPopup_CI>
{
	//-----------------------------------------------------------------------------------------------------------
	void ShowWindow ()
    {
        // Starting the coroutine by name means it can also be stopped by name.
        StartCoroutine("AnimProcess");
	}

    IEnumerator AnimProcess()
    {
        yield return NHLevelTransaction.FadeIn();
        yield return new WaitForSeconds(3.0f);
        yield return NHLevelTransaction.FadeOut();

        OnOK();
    }
}
