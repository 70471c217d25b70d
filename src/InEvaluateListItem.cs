/*
 * Fills one row of the evaluation list with a name, a message and a localized score label, and
 * tracks whether a press on the row turned into a scroll drag.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InEvaluateListItem : MonoBehaviour
{
	public UILabel m_UserName;

	public UILabel m_SummonInfo;

	public UILabel m_Score;

	private StringBuilder m_txt = new StringBuilder();

	private UIDragScrollView dragItem;

	private UIScrollView scrollView;

	private bool bDown = false;

	private bool bScroll = false;

	public void SetEvaluaion(ZenriMex.EvaluateInfo _info)
	{
		this.Init();
		// Init has emptied m_txt, so the key is just EVALUATE_SCORE_ followed by the score, looked
		// up in the UI_ST table.
		this.m_txt.AppendFormat("EVALUATE_SCORE_{0}", _info.Score);
		this.m_Score.text = LocalizeArdor.GetUIString(this.m_txt.ToString(), "UI_ST");
		this.m_UserName.text = _info.Name;
		this.m_SummonInfo.text = _info.Msg;
	}

	private void Init()
	{
		this.m_UserName.text = string.Empty;
		this.m_SummonInfo.text = string.Empty;
		this.m_Score.text = string.Empty;
		this.m_txt.Remove(0, this.m_txt.Length);
	}

	private void Start()
	{
		this.dragItem = base.gameObject.GetComponent<UIDragScrollView>();
		if (this.dragItem != null)
		{
			this.scrollView = base.gameObject.GetComponent<UIDragScrollView>().scrollView;
		}
	}

	private void Update()
	{
		if (this.scrollView == null)
		{
			return;
		}
		// Momentum while the row is pressed marks the press as a drag; OnPress clears the mark on
		// release.
		if (this.bDown && this.scrollView.currentMomentum != Vector3.zero)
		{
			this.bScroll = true;
		}
	}

	private void OnPress(bool isDown)
	{
		if (isDown)
		{
			this.bDown = true;
		}
		else
		{
			this.bDown = false;
			if (this.bScroll)
			{
				this.bScroll = false;
				return;
			}
		}
	}
}
