/*
 * Shows a scrollable list of user evaluations for one summon kind, and lets the user post or
 * delete their own rating and message. SetEvaluation loads page 1 into m_Info, sets up the rating
 * toggles and a small pool of reused row items, and opens the panel. Scrolling calls OnMove and
 * WarpContent, which move rows that pass the edge to the other end and refill them through
 * UpdateItem. When UpdateItem reaches the first row of a page not yet loaded, it asks the server
 * for that page, and SetEvaluationUpdate appends the result to m_Info.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InEvaluateList : MonoBehaviour
{
	private enum eEavluation
	{
		VeryGood,
		Good,
		Normal,
		Bad,
		VeryBad
	}

	/// <summary>
	/// Current rating choice; the enum values 0 to 4 also serve as indices into m_EavluateTap.
	/// </summary>
	private InEvaluateList.eEavluation m_eEavluate;

	/// <summary>
	/// Score sent with a post, from 5 for VeryGood down to 1 for VeryBad; only TapFunc writes it.
	/// </summary>
	private int m_nScore;

	public UIToggle[] m_EavluateTap;

	public UIInput m_EvaluateInput;

	private BoxCollider m_InputCollider;

	public UIButton EvaluateBtn;

	public UIButton CancelBtn;

	public GameObject m_EvaluateItem;

	public int m_ItemCreateCnt = 1;

	public UIScrollView m_Scroll;

	public UIGrid m_Grid;

	public float m_ItemCellW;

	public float m_ItemCellH;

	/// <summary>
	/// Stays -1 until SetEvaluation runs; EavluateInput and EavsdasluateCancel do nothing while it
	/// is negative.
	/// </summary>
	private int m_nSummonKindID = -1;

	private int m_nMinID;

	private int m_nMaxID;

	private int m_nTopID;

	private int m_nBottomID;

	private int m_nTotalCnt;

	private int m_nPageView;

	/// <summary>
	/// Highest zero-based page already held in m_Info; UpdateItem only requests pages above it.
	/// </summary>
	private int m_nNowPage;

	/// <summary>
	/// Zero-based page last requested in UpdateItem; SetEvaluationUpdate loads the 1-based page
	/// m_nConnectPage + 1.
	/// </summary>
	private int m_nConnectPage;

	private float m_fHeight;

	private List<EvaluateInfo> m_Info;

	private List<InEvaluateListItem> m_Item = new List<InEvaluateListItem>();

	private UITweener[] m_tweener;

	public void SetEvaluation(int kindID)
	{
		if (ZenriMexMgr.ModeID != ClientMode.None)
		{
			this.Init();
			User myUser = ZenriMexMgr.MyUser;
			if (this.m_Info == null)
			{
				this.m_Info = new List<EvaluateInfo>();
			}
			this.m_Info.Clear();

            // Page numbers passed to GetEavluate start at 1; a null result returns before the
            // panel is set up or opened.
            var eval = myUser.Evaluation.GetEavluate(kindID, 1);
            if (eval == null)
            {
                return;
            }

			// m_Info was cleared above, so inserting at 0 just fills it with page 1.
			this.m_Info.InsertRange(0,eval.ToList<EvaluateInfo>());
			// Only the first entry is checked for the user's own evaluation.
			if (this.m_Info.Count <= 0)
			{
				this.SetMineEvaluate(null);
			}
			else
			{
				this.SetMineEvaluate(this.m_Info[0]);
			}
			// Every toggle is cleared and wired to TapFunc before the toggle matching m_eEavluate,
			// as left by SetMineEvaluate, is switched on.
			for (byte b = 0; b < (byte)this.m_EavluateTap.Length; b += 1)
			{
				this.m_EavluateTap[b].Set(false);
				this.m_EavluateTap[b].value = false;
				this.m_EavluateTap[b].startsActive = false;
				EventDelegate.Set(this.m_EavluateTap[b].onChange, new EventDelegate.Callback(this.TapFunc));
			}
			this.m_EavluateTap[(int)this.m_eEavluate].Set(true);
			this.m_EavluateTap[(int)this.m_eEavluate].value = true;
			// CreateItem deactivates every row first, so rows beyond the loaded entries stay
			// hidden.
			this.CreateItem(this.m_Info.Count);
			for (byte b2 = 0; b2 < (byte)this.m_Item.Count; b2 += 1)
			{
				if (b2 < (byte)this.m_Info.Count)
				{
					this.m_Item[(int)b2].SetEvaluaion(this.m_Info[(int)b2]);
					NGUITools.SetActive(this.m_Item[(int)b2].gameObject, true);
				}
			}
			// The value from MaxPageNo becomes m_nMaxID, the upper bound WarpContent uses for list
			// indices.
			this.m_nTotalCnt = myUser.Evaluation.MaxPageNo(kindID);
			this.m_nPageView = myUser.Evaluation.PageViewCount;
			this.m_nMinID = 0;
			this.m_nMaxID = this.m_nTotalCnt;
			this.m_nTopID = 0;
			this.m_nBottomID = 0;
			this.m_nNowPage = 0;
			this.m_nConnectPage = 0;
			this.m_nSummonKindID = kindID;
			if (base.gameObject.activeSelf)
			{
				// The grid is disabled so it does not lay out the rows that WarpContent positions
				// by hand.
				this.m_Grid.enabled = false;
				this.m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(this.OnMove);
				this.m_Scroll.ResetPosition();
			}
			else
			{
				// Only a panel that was closed is activated and has its opening tweens played.
				NGUITools.SetActive(base.gameObject, true);
				this.m_Grid.enabled = false;
				this.m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(this.OnMove);
				this.m_Scroll.ResetPosition();
				this.TweenPlay();
			}
		}
	}

	public void SetEvaluationUpdate(int nPageNo)
	{
		User myUser = ZenriMexMgr.MyUser;
		// Appends the page UpdateItem requested and copies m_nConnectPage into m_nNowPage, so that
		// page is not requested again; nPageNo is not read.
		this.m_Info.InsertRange(this.m_Info.Count,myUser.Evaluation.GetEavluate(this.m_nSummonKindID, this.m_nConnectPage + 1).ToList<EvaluateInfo>());
		this.m_nTotalCnt = myUser.Evaluation.MaxPageNo(this.m_nSummonKindID);
		this.m_nMaxID = this.m_nTotalCnt;
		this.m_nNowPage = this.m_nConnectPage;
	}

	public void EavluateInput()
	{
		if (this.m_nSummonKindID < 0)
		{
			return;
		}
		if (string.IsNullOrEmpty(this.m_EvaluateInput.value))
		{
			return;
		}
		ArdorServerCaller instance = ArdorServerCaller.Instance;
		string input = this.m_EvaluateInput.value;
		int score = this.m_nScore;
		// The message goes through IsBanChat by reference, so the text sent is whatever that call
		// leaves in input.
		ProtoData.BanChatProto.IsBanChat(ref input);
		instance.C2S_EvaluateSummons(this.m_nSummonKindID, input, Convert.ToByte(score));
	}

	public void EavsdasluateCancel()
	{
		if (this.m_nSummonKindID < 0)
		{
			return;
		}
		ZenriMex.ArdorServerCaller.Instance.C2S_DeleteEvaluate(this.m_nSummonKindID);
	}

	public void TapFunc()
	{
		for (byte b = 0; (int)b < this.m_EavluateTap.Length; b += 1)
		{
			if (this.m_EavluateTap[(int)b].value)
			{
				// A later toggle that is on overrides an earlier one; indices above 4 leave the
				// choice unchanged.
				switch (b)
				{
				case 0:
					this.m_eEavluate = InEvaluateList.eEavluation.VeryGood;
					this.m_nScore = 5;
					break;

				case 1:
					this.m_eEavluate = InEvaluateList.eEavluation.Good;
					this.m_nScore = 4;
					break;

				case 2:
					this.m_eEavluate = InEvaluateList.eEavluation.Normal;
					this.m_nScore = 3;
					break;

				case 3:
					this.m_eEavluate = InEvaluateList.eEavluation.Bad;
					this.m_nScore = 2;
					break;

				case 4:
					this.m_eEavluate = InEvaluateList.eEavluation.VeryBad;
					this.m_nScore = 1;
					break;
				}
			}
		}
	}

	public void CloseFunc()
	{
		// Tweens are rewound before hiding, so the next TweenPlay starts from the beginning.
		this.TweenEnable();
		NGUITools.SetActive(base.gameObject, false);
	}

	private void Init()
	{
		this.m_eEavluate = InEvaluateList.eEavluation.VeryGood;
		if (this.m_InputCollider == null)
		{
			this.m_InputCollider = this.m_EvaluateInput.GetComponent<BoxCollider>();
		}
	}

	private void SetMineEvaluate(EvaluateInfo? _info = null)
	{
		// All controls start disabled and each branch below enables only its own set; with no
		// client mode, none are enabled.
		this.CancelBtn.isEnabled = false;
		this.EvaluateBtn.isEnabled = false;
		this.m_InputCollider.enabled = false;
		if (ZenriMexMgr.ModeID != ClientMode.None)
		{
			User myUser = ZenriMexMgr.MyUser;
			EvaluateInfo value;

            // An entry counts as the user's own when its Name contains the user's name; its score
            // and message are then shown and only Cancel is enabled, so the input stays locked. A
            // score outside 1 to 5 keeps the rating set by Init.
            if (_info.HasValue && _info.Value.Name.Contains(myUser.Name))
            {
                {
                    value = _info.Value;
                    switch (value.Score)
                    {
                        case 1:
                            this.m_eEavluate = InEvaluateList.eEavluation.VeryBad;
                            break;
                        case 2:
                            this.m_eEavluate = InEvaluateList.eEavluation.Bad;
                            break;
                        case 3:
                            this.m_eEavluate = InEvaluateList.eEavluation.Normal;
                            break;
                        case 4:
                            this.m_eEavluate = InEvaluateList.eEavluation.Good;
                            break;
                        case 5:
                            this.m_eEavluate = InEvaluateList.eEavluation.VeryGood;
                            break;
                    }
                    this.m_EvaluateInput.value = _info.Value.Msg;
                    this.CancelBtn.isEnabled = true;
                }
            }
            else
            {
                // With no own evaluation, the rating defaults to Normal and the input and Evaluate
                // button are unlocked.
                this.m_eEavluate = InEvaluateList.eEavluation.Normal;
                this.EvaluateBtn.isEnabled = true;
                this.m_InputCollider.enabled = true;
                this.m_EvaluateInput.value = string.Empty;
            }
		}
	}

	private void CreateItem(int count)
	{
		// The pool is filled with m_ItemCreateCnt rows once and reused on later calls; count is
		// not read.
		if (this.m_Item.Count < this.m_ItemCreateCnt)
		{
			for (byte b = 0; b < this.m_ItemCreateCnt; b += 1)
			{
				InEvaluateListItem component = NGUITools.AddChild(this.m_Grid.gameObject, this.m_EvaluateItem).GetComponent<InEvaluateListItem>();
				NGUITools.SetActive(component.gameObject, false);
				this.m_Item.Add(component);
			}
		}
		for (byte b2 = 0; b2 < (byte)this.m_Item.Count; b2 += 1)
		{
			NGUITools.SetActive(this.m_Item[(int)b2].gameObject, false);
			// Rows stack downward by cell height; for example, with m_ItemCellH 100, row 2 sits at
			// y -200, so a row's list index is -y divided by the height.
			this.m_Item[(int)b2].transform.localPosition = new Vector3(0f, -this.m_ItemCellH * (float)b2, 0f);
		}
	}

	private void UpdateItem(int itemID, int listID, Vector3 pos)
	{
		// Example with m_nPageView 10: listID 10 gives page 1 at offset 0. If page 0 is the newest
		// loaded and page 1 has not been requested, page 2 (1-based) is requested and this row is
		// left unfilled.
		int num = listID / this.m_nPageView;
		int num2 = listID % this.m_nPageView;
		if (num2 == 0 && num > this.m_nNowPage && this.m_nConnectPage != num)
		{
			ArdorServerCaller.Instance.C2S_GetEvaluate(this.m_nSummonKindID, Convert.ToByte(num + 1));
			this.m_nConnectPage = num;
			return;
		}
		// A row whose index is past the loaded entries stays where it was, since it is only moved
		// here.
		if (this.m_Info.Count <= listID)
		{
			return;
		}
		this.m_Item[itemID].transform.localPosition = pos;
		this.m_Item[itemID].SetEvaluaion(this.m_Info[listID]);
	}

	private void OnMove(UIPanel panel)
	{
		this.WarpContent();
	}

	private void WarpContent()
	{
		if (this.m_Scroll == null)
		{
			return;
		}
		UIPanel panel = this.m_Scroll.panel;
		// num3 is half the pool's height and num4 its full height; for example, 5 rows of 100 give
		// 250 and 500.
		int num = Convert.ToInt32(this.m_ItemCellH);
		int num2 = this.m_Item.Count;
		float num3 = (float)num * (float)num2 * 0.5f;
		// The panel corners are converted into grid space, and the midpoint of corners 0 and 2 is
		// the visible centre.
		Vector3[] array = panel.worldCorners;
		for (byte b = 0; b < 4; b += 1)
		{
			Vector3 vector = array[(int)b];
			vector = this.m_Grid.transform.InverseTransformPoint(vector);
			array[(int)b] = vector;
		}
		Vector3 vector2 = Vector3.Lerp(array[0], array[2], 0.5f);
		float num4 = num3 * 2f;
		float num5 = array[0].y - (float)num;
		float num6 = array[2].y + (float)num;
		for (int i = 0; i < this.m_Item.Count; i++)
		{
			Transform transform = this.m_Item[i].transform;
			float num7 = transform.localPosition.y - vector2.y;
			// A row more than half the pool height below the centre jumps up by the pool height,
			// which keeps the pool centred. Its index is the absolute value of round(y / height).
			if (num7 < -num3)
			{
				Vector3 localPosition = transform.localPosition;
				localPosition.y += num4;
				num7 = localPosition.y - vector2.y;
				int num8 = Mathf.RoundToInt(localPosition.y / (float)num);
				int num9 = Mathf.Abs(num8);
				// When m_nMinID equals m_nMaxID, the range check is skipped.
				if (this.m_nMinID == this.m_nMaxID || (this.m_nMinID <= -num8 && num8 <= this.m_nMaxID - 1))
				{
					if (this.m_nTopID != num9)
					{
						this.m_nTopID = num9;
						if (this.m_nTopID + this.m_ItemCreateCnt <= this.m_nMaxID)
						{
							this.m_nBottomID = num9 + this.m_ItemCreateCnt;
						}
					}
					this.UpdateItem(i, num9, localPosition);
				}
			}
			else if (num7 > num3)
			{
				// For example, a row at -100 with the centre at -400 is 300 above, so it moves to
				// -600 and shows entry 6 if 6 lies within m_nMinID to m_nMaxID - 1.
				Vector3 localPosition2 = transform.localPosition;
				localPosition2.y -= num4;
				num7 = localPosition2.y - vector2.y;
				int num10 = Mathf.RoundToInt(localPosition2.y / (float)num);
				int num11 = Mathf.Abs(num10);
				if (this.m_nMinID == this.m_nMaxID || (this.m_nMinID <= num11 && num11 <= this.m_nMaxID - 1))
				{
					if (this.m_nBottomID != num11)
					{
						this.m_nBottomID = num11;
						if (this.m_nBottomID - this.m_ItemCreateCnt >= 0)
						{
							this.m_nTopID = this.m_nBottomID - this.m_ItemCreateCnt;
						}
					}
					this.UpdateItem(i, num11, localPosition2);
				}
			}
		}
	}

	private void TweenEnable()
	{
		if (this.m_tweener == null)
		{
			// Child tweeners are looked up once and cached for both TweenEnable and TweenPlay.
			this.m_tweener = base.GetComponentsInChildren<UITweener>();
		}
		for (byte b = 0; (int)b < this.m_tweener.Length; b += 1)
		{
			this.m_tweener[(int)b].ResetToBeginning();
		}
	}

	private void TweenPlay()
	{
		if (this.m_tweener == null)
		{
			this.m_tweener = base.GetComponentsInChildren<UITweener>();
		}
		for (byte b = 0; (int)b < this.m_tweener.Length; b += 1)
		{
			this.m_tweener[(int)b].PlayForward();
		}
	}
}
