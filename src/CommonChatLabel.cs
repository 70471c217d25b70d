/*
 * Makes part of a chat label clickable. SetText strips [l] and [/l] markers from the text, records
 * where the link span sits, and sizes and centres the BoxCollider over the printed span. Update
 * and OnPress together tell a tap from a scroll drag: if the scroll view gains momentum while the
 * label is pressed, the release is ignored; otherwise it calls clickFunc.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CommonChatLabel : MonoBehaviour {
	public delegate void VoidFunc();

	[HideInInspector]
	public UILabel lbl ;

	BoxCollider		collider;
	/// <summary>
	/// Positions just after the [l] and [/l] markers, measured while WrapText removes them; zero
	/// means the marker was not found.
	/// </summary>
	Int32 linkS;
	Int32 linkE;

	// 링크 처리 함수.
	public VoidFunc clickFunc;

	// 드래그 스크롤
	UIDragScrollView	dragItem;
	UIScrollView scrollView;
	Boolean	bDown;
	Boolean	bScroll;

	static private Dictionary<String, int> ack;
	static private Dictionary<String, int> acl;

	public void SetText(String Text)
	{
		if(lbl == null)
			lbl = gameObject.GetComponent<UILabel>();
		if(collider == null)
			collider = gameObject.GetComponent<BoxCollider>();
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if(dragItem!=null)
		{
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
		}
			
		linkS = 0;
		linkE = 0;

		String text = Text;
		WrapText(ref text);
		lbl.text = text;
		lbl.UpdateNGUIText();
		if(linkS > 0 && linkE > 0)
		{
			// Example: "ab[l]cd[/l]e" gives linkS 5 and, after [l] has been removed, linkE 8.
			// Subtracting the marker lengths gives 2 and 4, so the span is "cd" in "abcde".
			linkS -=3;
			linkE -=4;

			String strLink = text.Substring(linkS, linkE-linkS);
			Vector2 linkSize = NGUIText.CalculatePrintedSize(strLink);


			String strHead = text.Substring(0, linkS);
			Vector2 headSize = NGUIText.CalculatePrintedSize(strHead);

			Vector3[] corners =  lbl.localCorners;

			// The collider centre x is the printed width before the link plus half the link width;
			// y stays 0.
			int x = (int)headSize.x + (int)(linkSize.x/2);


			collider.size = new Vector3(linkSize.x, linkSize.y, 1);
			collider.center = new Vector3(x,0,0);


			return;
		}
	}

	void WrapText(ref String text) // 심볼 처리
	{
		linkS = 0;
		linkE = 0;

		Int32 sz = text.Length;

		Int32 i=0;
		for(i = 0, sz = text.Length ; i < sz  ; )
		{
			char ch = text[i];
			
			// Start a new symbol
			if (ch == '[')
			{
				int pos = i;
				
				// Symbol was successfully parsed
				if (ParseSymbol(text, ref pos))
				{
					text = text.Remove(i, pos - i);
					sz = text.Length;
					// i is not advanced here, so a marker that directly follows a removed one is
					// also parsed.
					continue;
				}
			}

			++i;
		}
	}

	bool ParseSymbol (string text, ref int index)
	{
		int len = text.Length;
		
		if (index + 3 > len ) return false;
		if (text[index] != '[') return false;

		String card;
		Int32 itemCode;

		if (text[index + 2] == ']')
		{
			// Symbols that must match
			card = text.Substring(index, 3);
			switch (card)
			{
			case "[l]":
				// Each case builds a one-entry lookup on first use; a match records the link
				// position and moves index past the marker.
				if (ack == null) ack = new Dictionary<string, int>(1) { { "[l]", 0 } };
				if(ack.TryGetValue(card, out itemCode))
				{
					index += 3;
					linkS = index;
					return true;
				}
				break;
			}
		}

		if (index + 4 > len) return false;
		if (text[index + 3] == ']')
		{
			// Symbols that must match
			card = text.Substring(index, 4);
			switch (card)
			{
			case "[/l]":
				if (acl == null) acl = new Dictionary<string, int>(1) { { "[/l]", 0 } };
				if(acl.TryGetValue(card, out itemCode))
				{
					index += 4;
					linkE = index;
					return true;
				}
				break;
			}

		}
		
		return false;
	}



	void Update()
	{
		if(scrollView==null) return;
		// Momentum seen during a press marks that press as a scroll.
		if(bDown && scrollView.currentMomentum != Vector3.zero)
		{
			bScroll = true;
		}
	}


	void OnPress(Boolean isDown)
	{
		if(isDown)
		{
			bDown = true;
			return;
		}
		else if(!isDown)
		{
			bDown = false;
			// A release that ended a scroll is swallowed and clears the flag, so only a press
			// without scrolling calls clickFunc.
			if(bScroll)
			{
				bScroll = false;
				return;
			}
			if(clickFunc!=null)
				clickFunc.Invoke();
			
		}
	}
}
