/*
 * Test window whose ShowWindow(int, float, eActorStateID) coroutine only waits one second.
 */
using System.Collections.Generic;
using System.Collections;

public class NHTestWnd : NHGUIWindow 
{
	private IEnumerator ShowWindow(int a, float b,	eActorStateID id)
	{
		yield return new UnityEngine.WaitForSeconds(1f);

	}
}
