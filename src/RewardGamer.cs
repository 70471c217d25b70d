/*
 * Runs a pick-a-box reward screen after a battle. On a clear, InitRewardGamer adds the prize pool
 * and shows the cleared panel; on a failure, the room is left through the server caller.
 * SetOpenBoxSprite records the tapped box only while the selection label is showing. SetReward
 * then records the prize won, removes one matching entry from the pool and shows the remaining
 * prizes on the other visible boxes. OnOneMoreBtn increments a retry count and gathers the boxes
 * back to the centre. ONBoxReSetPosition and OnEffectOff both branch on that count, acting only
 * when it is 1 or 2.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class RewardGamer : MonoBehaviour {
	
	public Container_InGame containerInGame;
	
	public UIPanel m_MainPanel;
	public UIPanel m_ClearedPanel;
	public UIPanel m_RewardPanel;
	public UIPanel m_FailedPannel;

	public UISprite m_BoxSprite;
	
	public UISprite m_CloseBox1;
	
	public UISprite m_CloseBox2;
	
	public UILabel m_SelectLable;
	
	public UIButton m_OnemoreButton;
	public UIButton m_ExitButton;
		
	public UIAtlas m_SummonsIconAtlas;

	public Camera m_FxCamera;
	
	public GameObject m_FxChoiceBox;
	
	[HideInInspector] public UISprite m_OpenBoxSprite;
	
	public UISprite[] m_RewardSpr = new UISprite[3];
	
	/// <summary>
	/// Retry count raised by OnOneMoreBtn; ONBoxReSetPosition and OnEffectOff read it and act only
	/// on the values 1 and 2.
	/// </summary>
	int OnmoewBtnCnt;
	
	/// <summary>
	/// Prizes the player has won, in pick order, with type and value at the same index; the public
	/// properties expose these lists.
	/// </summary>
	List<byte> m_RewardTypeList = new List<byte>();
	List<int> m_RewardValueList = new List<int>();

	/// <summary>
	/// Parallel lists holding the prize pool, where index i of each describes one prize. SetReward
	/// removes won entries so the rest can be shown on the boxes that were not picked.
	/// </summary>
	List<byte> m_TotalRTypes = new List<byte>();
	List<int> m_TotalValuses = new List<int>();

	ResultGUI m_ResultGUI;
	
	[HideInInspector] public List<byte> RewardTypeList{get{return m_RewardTypeList;}}
	[HideInInspector] public List<int> RewardValueList{get{return m_RewardValueList;}}

	void Start()
	{
		m_ResultGUI = GetComponent<ResultGUI>();
		
		containerInGame = UIStateMachine.StaticUIMachine.GetComponent<Container_InGame>();
	}
	
	/// <summary>
	/// AddRange appends to the pool rather than replacing it, while only the won lists are cleared.
	/// The two arrays must line up index by index because the lists are read together.
	/// </summary>
	public void InitRewardGamer(byte[] typeArray,int[] ValueArray)
	{
		m_TotalRTypes.AddRange(typeArray);
		m_TotalValuses.AddRange(ValueArray);
		
		m_RewardTypeList.Clear();
		m_RewardValueList.Clear();
		
		UIStateMachine.StaticUIMachine.GameUI.WidgetEnableCheck(false);
		
		m_ClearedPanel.active = true;
	}
	
	public void InitBossFailed()
	{
		m_FailedPannel.gameObject.SetActive(true);
	}
	
	public void OnEndCleredPannel()
	{
		// Finds the ResultGUI on the object named RewardGamer instead of using the one cached in
		// Start.
		ResultGUI ResultGUI = GameObject.Find("RewardGamer").GetComponent<ResultGUI>();
		ResultGUI.ActivePannel();
	}
	
	
	public void OnEndFailedPannel()
	{
		ArdorServerCaller.Instance.C2S_LeaveRoom();
	}
	
	
	public void OnRewardInBox()
	{
		m_BoxSprite.spriteName = "gamble_box_02";
		m_CloseBox1.active = true;
		m_CloseBox2.active = true;
		
	}

	public void OnBoxSetPosition()
	{
		m_SelectLable.active = true;
		m_FxChoiceBox.SetActive(false);
	}

	public void ONBoxReSetPosition()
	{
		
		// The first retry spreads the visible boxes sideways: positionValue starts at 100 and
		// flips sign before each visible box. With all three visible, the boxes go to -100, 100
		// and -100; with the first chest hidden, the second chest goes to -100 and the main box to
		// 100.
		if(OnmoewBtnCnt ==1)
		{
			float positionValue = 100;
			
			if(m_CloseBox1.active == true)
			{
				positionValue*=-1;
				
				TweenPosition[] tweens = m_CloseBox1.GetComponents<TweenPosition>();
				// Only group 0 tweens are retargeted here; the group 1 tweens are the ones
				// OnOneMoreBtn uses to gather the boxes.
				for (int i = 0; i < tweens.Length; ++i)
				{
					if (tweens[i].tweenGroup == 0)
					{
						TweenPosition tweenPos = TweenPosition.Begin(tweens[i].gameObject, 1.0f, new Vector3(positionValue,0,0));
					}
				}
			}
			if(m_CloseBox2.active == true)
			{
				positionValue*=-1;
				
				TweenPosition[] tweens = m_CloseBox2.GetComponents<TweenPosition>();
				for (int i = 0; i < tweens.Length; ++i)
				{
					if (tweens[i].tweenGroup == 0)
					{
						TweenPosition tweenPos = TweenPosition.Begin(tweens[i].gameObject, 1.0f, new Vector3(positionValue,0,0));
					}
				}
			}
			if(m_BoxSprite.active == true)
			{
				positionValue*=-1;
				
				TweenPosition[] tweens = m_BoxSprite.GetComponents<TweenPosition>();
				for (int i = 0; i < tweens.Length; ++i)
				{
					if (tweens[i].tweenGroup == 0)
					{
						TweenPosition tweenPos = TweenPosition.Begin(tweens[i].gameObject, 1.0f, new Vector3(positionValue,0,0));
					}
				}
			}
		}
		else if(OnmoewBtnCnt ==2 )
		{
			// On the second retry no spreading happens, so selection is re-enabled at once and the
			// choice effect is hidden.
			m_SelectLable.active = true;
			m_FxChoiceBox.SetActive(false);
		}
	}
	
	/// <summary>
	/// Accepts a tap only while the selection label is visible. Hiding the label makes further taps
	/// return false until OnBoxSetPosition or ONBoxReSetPosition shows it again. The effect is
	/// moved to the box's x and y but keeps its own z.
	/// </summary>
	public bool SetOpenBoxSprite(UISprite Box)
	{
		if(m_SelectLable.active == true)
		{
			m_OpenBoxSprite = Box;
			m_SelectLable.active = false;

			m_FxChoiceBox.transform.position = new Vector3(Box.transform.position.x,Box.transform.position.y,m_FxChoiceBox.transform.position.z);
			
			m_FxChoiceBox.SetActive(true);
			
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Relies on m_OpenBoxSprite, which SetOpenBoxSprite sets beforehand.
	/// </summary>
	public void SetReward(byte type,int Value)
	{
		m_RewardTypeList.Add(type);
		m_RewardValueList.Add(Value);
		
		int i;
		// Removes only the first entry matching both type and value, so each extra copy of a
		// duplicate prize stays in the pool. If nothing matches, the pool is left unchanged.
		for(i = 0 ; m_TotalRTypes.Count > i ; ++i )
		{
			if(m_TotalRTypes[i] == type && m_TotalValuses[i] == Value)
			{
				m_TotalRTypes.RemoveAt(i);
				m_TotalValuses.RemoveAt(i);
				break;
			}
		}
		
		// The opened box shows its prize on child 0, while unopened boxes use child 1.
		UISprite open = m_OpenBoxSprite.transform.GetChild(0).gameObject.GetComponent<UISprite>();
		RewardSprChange((eRewardType)type,Value,open);
		m_OpenBoxSprite.spriteName = "gamble_box_01";
		
		OnEffectOff();
		
		// Remaining prizes are handed out in fixed order: first chest, second chest, then the main
		// box, skipping whichever was opened or hidden. Index i never passes the prizes left.
		i=0;
		if(m_CloseBox1 != m_OpenBoxSprite && m_CloseBox1.active == true)
		{
			UISprite close1 = m_CloseBox1.transform.GetChild(1).gameObject.GetComponent<UISprite>();
			RewardSprChange((eRewardType)m_TotalRTypes[i],m_TotalValuses[i],close1);
			i++;
		}

		if(m_CloseBox2 != m_OpenBoxSprite && m_CloseBox2.active == true)
		{
			UISprite close2 = m_CloseBox2.transform.GetChild(1).gameObject.GetComponent<UISprite>();
			RewardSprChange((eRewardType)m_TotalRTypes[i],m_TotalValuses[i],close2);
			i++;
		}

		if(m_BoxSprite != m_OpenBoxSprite && m_BoxSprite.active == true)
		{
			UISprite box = m_BoxSprite.transform.GetChild(1).gameObject.GetComponent<UISprite>();
			RewardSprChange((eRewardType)m_TotalRTypes[i],m_TotalValuses[i],box);
			i++;
		}
	}
	
	/// <summary>
	/// Item rewards leave the sprite unchanged. For a summon, null info also leaves it unchanged.
	/// Otherwise the child 0 label gets a bracketed header and the child 1 label gets the name or
	/// the gold amount.
	/// </summary>
	void RewardSprChange(eRewardType type, int Value, UISprite Spr)
	{
		switch(type)
		{
			case eRewardType.Summons:
			{
				ProtoData.SummonsProtoInfo Info = ProtoData.SummonsProto.GetSummonsInfo(Value);
				if(Info != null)
				{
					Spr.spriteName = Info.File1;
					Spr.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = "["+Info.Rank +"성" +ProtoData.SummonsProto.GetTypeString(Value) +"]";
					Spr.transform.GetChild(1).gameObject.GetComponent<UILabel>().text = Info.Name;
					Spr.active = true;
				}
			}
			break;
			case eRewardType.Item:
			break;
			case eRewardType.Gold:
			{
				Spr.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = "[GOLD]";
				Spr.transform.GetChild(1).gameObject.GetComponent<UILabel>().text = Value.ToString();
				Spr.active = true;
			}
			break;
		}
	}
	
	/// <summary>
	/// For each box still visible, this restores the closed sprite, hides its prize sprite and
	/// replays its group 1 tweens toward the origin.
	/// </summary>
	public void OnOneMoreBtn()
	{
		
		OnmoewBtnCnt++;

		m_OnemoreButton.active = false;
		m_ExitButton.active = false;
		m_OpenBoxSprite.active = false;
		
		if(m_CloseBox1.active == true)
		{
			m_CloseBox1.spriteName = "gamble_box_02";
			
			UISprite reward = m_CloseBox1.transform.GetChild(1).gameObject.GetComponent<UISprite>();
			reward.active = false;
			
			TweenPosition[] tweens = m_CloseBox1.GetComponents<TweenPosition>();
			for (int i = 0; i < tweens.Length; ++i)
			{
				if (tweens[i].tweenGroup == 1)
				{
					// The tween starts from the current local position, so a box that
					// ONBoxReSetPosition spread out moves back smoothly instead of jumping.
					tweens[i].from = m_CloseBox1.transform.localPosition; 
					tweens[i].to = new Vector3(0,0,0);
					
					tweens[i].ResetToBeginning();
					tweens[i].enabled=true;
				}
			}
		}
		
		if(m_CloseBox2.active == true)
		{
			m_CloseBox2.spriteName = "gamble_box_02";
			
			UISprite reward = m_CloseBox2.transform.GetChild(1).gameObject.GetComponent<UISprite>();
			reward.active = false;
			
			TweenPosition[] tweens = m_CloseBox2.GetComponents<TweenPosition>();
			for (int i = 0; i < tweens.Length; ++i)
			{
				if (tweens[i].tweenGroup == 1)
				{
					tweens[i].from = m_CloseBox2.transform.localPosition; 
					tweens[i].to = new Vector3(0,0,0);
					
					tweens[i].ResetToBeginning();
					tweens[i].enabled=true;
				}
			}
		}
		if(m_BoxSprite.active == true)
		{
			m_BoxSprite.spriteName = "gamble_box_02";
			
			UISprite reward = m_BoxSprite.transform.GetChild(1).gameObject.GetComponent<UISprite>();
			reward.active = false;
			
			TweenPosition[] tweens = m_BoxSprite.GetComponents<TweenPosition>();
			for (int i = 0; i < tweens.Length; ++i)
			{
				if (tweens[i].tweenGroup == 1)
				{
					tweens[i].from = m_BoxSprite.transform.localPosition; 
					tweens[i].to = new Vector3(0,0,0);
					
					tweens[i].ResetToBeginning();
					tweens[i].enabled=true;
				}
			}
		}
	}

	/// <summary>
	/// Shows both buttons again after a reveal. After the first retry the one-more label text
	/// changes; after the second, the one-more button is hidden and the exit button is centred on
	/// x, keeping its y.
	/// </summary>
	public void OnEffectOff()
	{
		m_OnemoreButton.active = true;
		m_ExitButton.active = true;
		if(OnmoewBtnCnt == 1)
		{
			UILabel OnmoewLabel = m_OnemoreButton.transform.GetChild(1).gameObject.GetComponent<UILabel>();
			OnmoewLabel.text = "50개로 하나더 열기";
		}
		else if(OnmoewBtnCnt == 2)
		{
			m_OnemoreButton.active = false;
			m_ExitButton.transform.localPosition = new Vector3(0, m_ExitButton.transform.localPosition.y,0);
		}
	}

	public void OnExitBnt()
	{
		// Hands control back to the ResultGUI that Start cached.
		m_RewardPanel.active = false;
		m_ResultGUI.ActivePannel();
	}
}
