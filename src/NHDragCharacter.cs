/*
 * Forwards drag start and end to static callbacks and turns horizontal drag movement into swipe
 * calls on the NHCharacterRT singleton.
 */
using UnityEngine;

public class NHDragCharacter : MonoBehaviour
{
	public static System.Action onDragStart = null;
	public static System.Action onDragEnd   = null;

	public void OnDragStart()
	{
		if (onDragStart != null)
			onDragStart();
	}

	public void OnDragEnd()
	{
		if (onDragEnd != null)
			onDragEnd();
	}

	public void OnDrag( Vector2 delta )
	{
		if ( NHMonoSingleton<NHCharacterRT>.Instance == null )
			return;

		float moveDist = Mathf.Abs( delta.x );

		// A positive x delta calls OnSwipeLeft and a negative one calls OnSwipeRight, each with
		// the absolute distance; a zero x delta does nothing.
		if ( delta.x > 0f )
			NHMonoSingleton<NHCharacterRT>.Instance.OnSwipeLeft( moveDist );
		else if ( delta.x < 0f )
			NHMonoSingleton<NHCharacterRT>.Instance.OnSwipeRight( moveDist );
	}
}
