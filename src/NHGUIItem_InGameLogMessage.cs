/*
 * Shows one log line with a color and hides it again after 20 seconds. Empty tells callers whether
 * the slot is free. Awake starts the slot hidden and empty.
 */
using UnityEngine;
using System.Collections;

public class NHGUIItem_InGameLogMessage : MonoBehaviour
{
	public GameObject root;
	
	public UILabel uiLogMessage;
	
	protected Coroutine showingLogMessageCoroutine;
	
	protected bool empty = true;
	
	public bool Empty
	{
		get
		{
			return empty;
		}
	}
	
	private void Awake()
	{
		Clear();
	}

	public void Clear()
	{
		empty = true;
		if (root != null)
		{
			root.SetActive(false);
		}
	}

	public void ShowLogMessage(string text, Color color)
	{
		// Stopping the earlier timer makes each new message get a full 20 seconds. Without it, the
		// old coroutine could clear the new text early.
		if (showingLogMessageCoroutine != null)
		{
			StopCoroutine(showingLogMessageCoroutine);
			showingLogMessageCoroutine = null;
		}
		
		empty = false;
		if (root != null)
		{
			root.SetActive(true);
		}

		SetLogMessage(text, color);
		
		showingLogMessageCoroutine = StartCoroutine(ShowingLogMessage());
	}

	private IEnumerator ShowingLogMessage()
	{
		yield return new WaitForSeconds(20f);
		
		// Clear both hides the root and marks the slot empty again.
		Clear();
	}

	private void SetLogMessage(string text, Color color)
	{
		if (root != null)
		{
			root.SetActive(true);
		}

		if (uiLogMessage != null)
		{
			uiLogMessage.text = text;
			uiLogMessage.color = color;
		}
	}
}
