/*
 * Fills a scenario-stage result popup from an NHResultInfo, then plays its closing sequence. Awake
 * builds the character area, level-up panel, summon slots and reward slots from prefabs and wires
 * the three buttons. ShowWindow writes every label and slot from the result, then starts the
 * ShowingWindow coroutine, which waits, plays the victory animation and level-up effects, and
 * raises follow-up popups. Each button broadcasts the same ResultGoToTown message with a different
 * eResultGoToTown value, and the slots built in Awake are reused by every later ShowWindow call.
 */
using System.Collections;
using UnityEngine;

public class NHPopup_ResultScenarioGame : NHGUIPopup<NHPopup_ResultScenarioGame>
{
	public UILabel uiGuildName;

	public UILabel uiCharacterName;

	public UISlider uiCharacterExpBar;

	public UILabel uiCharacterExpRate;

	public Animation uiCharacterLevelUp;

	public GameObject uiResultCharacterLevelUpAnchor;

	public GameObject uiResultCharacterLevelUpPrefab;

	public GameObject uiResultCharacterAreaAnchor;

	public GameObject uiResultCharacterAreaPrefab;

	public UILabel uiAcquiredExp;

	public UILabel uiAcquiredGold;

	public UIGrid uiResultSummonGrid;

	public GameObject[] uiResultSummonAnchors;

	public GameObject uiResultSummonPrefab;

	public UIGrid uiResultRewardGrid;

	public GameObject[] uiResultRewardAnchors;

	public GameObject uiResultRewardPrefab;

	public UIButton uiRetryButton;

	public UIButton uiNextStageButton;

	public UIButton uiConfirmButton;

	protected NHGUIResultCharacterArea uiResultCharacterArea;

	protected NHGUIResultCharacterLevelUp uiResultCharacterLevelUp;

	/// <summary>
	/// Slot i holds the item built under uiResultSummonAnchors[i]. A slot stays null when its
	/// anchor or the prefab is missing, and ShowWindow skips null slots.
	/// </summary>
	protected NHGUIItem_ResultSummon[] uiResultSummons = new NHGUIItem_ResultSummon[5];

	protected NHGUIItem_ResultReward[] uiResultRewards = new NHGUIItem_ResultReward[4];

	protected void Awake()
	{
		base.Awake();
		// Hidden here so the level-up animation appears only once ShowingWindow turns it on for a
		// result that levelled up.
		if (uiCharacterLevelUp != null)
		{
			uiCharacterLevelUp.gameObject.SetActive(false);
		}
		if (uiResultCharacterAreaPrefab != null)
		{
			// The character area goes under the popup root rather than an anchor; ShowWindow later
			// passes uiResultCharacterAreaAnchor's transform to its Init.
			GameObject gameObject = NGUITools.AddChild(base.gameObject, uiResultCharacterAreaPrefab);
			if (gameObject != null)
			{
				uiResultCharacterArea = gameObject.GetComponent<NHGUIResultCharacterArea>();
			}
		}
		if (uiResultCharacterLevelUpAnchor != null && uiResultCharacterLevelUpPrefab != null)
		{
			GameObject gameObject2 = NGUITools.AddChild(uiResultCharacterLevelUpAnchor, uiResultCharacterLevelUpPrefab);
			if (gameObject2 != null)
			{
				uiResultCharacterLevelUp = gameObject2.GetComponent<NHGUIResultCharacterLevelUp>();
				// Created inactive. ShowWindow initialises it and ShowingWindow calls Show only
				// when the result reports a level-up.
				gameObject2.SetActive(false);
			}
		}
		for (int i = 0; i < uiResultSummonAnchors.Length; i++)
		{
			if (uiResultSummonAnchors[i] != null && uiResultSummonPrefab != null)
			{
				GameObject gameObject3 = NGUITools.AddChild(uiResultSummonAnchors[i], uiResultSummonPrefab);
				if (gameObject3 != null)
				{
					gameObject3.SetActive(true);
					uiResultSummons[i] = gameObject3.GetComponent<NHGUIItem_ResultSummon>();
				}
			}
		}
		for (int j = 0; j < uiResultRewardAnchors.Length; j++)
		{
			if (uiResultRewardAnchors[j] != null && uiResultRewardPrefab != null)
			{
				GameObject gameObject4 = NGUITools.AddChild(uiResultRewardAnchors[j], uiResultRewardPrefab);
				if (gameObject4 != null)
				{
					gameObject4.SetActive(true);
					uiResultRewards[j] = gameObject4.GetComponent<NHGUIItem_ResultReward>();
				}
			}
		}
		if (uiRetryButton != null)
		{
			EventDelegate.Add(uiRetryButton.onClick, OnRetryButtonClick);
		}
		if (uiNextStageButton != null)
		{
			EventDelegate.Add(uiNextStageButton.onClick, OnNextStageButtonClick);
		}
		if (uiConfirmButton != null)
		{
			EventDelegate.Add(uiConfirmButton.onClick, OnConfirmButtonClick);
		}
	}

	private void ShowWindow(NHResultInfo resultInfo)
	{
		if (uiGuildName != null)
		{
			uiGuildName.text = resultInfo.guildName;
		}
		if (uiCharacterName != null)
		{
			uiCharacterName.text = string.Format("Lv. {0} {1}", resultInfo.characterLevel, resultInfo.characterName);
		}
		if (uiCharacterExpBar != null)
		{
			uiCharacterExpBar.value = resultInfo.characterExpRate;
		}
		if (uiCharacterExpRate != null)
		{
			// characterExpRate is a fraction fed straight to the slider, and the percentage is
			// truncated rather than rounded, so 0.456 becomes 45.6 and then 45%.
			int num = (int)(resultInfo.characterExpRate * 100f);
			uiCharacterExpRate.text = $"{num}%";
		}
		if (uiResultCharacterArea != null)
		{
			uiResultCharacterArea.Init(resultInfo.owner, uiResultCharacterAreaAnchor.transform);
		}
		if (uiResultCharacterLevelUp != null && resultInfo.characterLevelUp)
		{
			uiResultCharacterLevelUp.Init(resultInfo.characterLevel);
		}
		if (uiAcquiredExp != null)
		{
			// The n0 format groups thousands with no decimals in the current culture, so 12345
			// shows as 12,345.
			uiAcquiredExp.text = string.Format("{0:n0}", resultInfo.acquiredExp);
		}
		if (uiAcquiredGold != null)
		{
			uiAcquiredGold.text = string.Format("{0:n0}", resultInfo.acquiredGold);
		}
		// summonInfos and rewardInfos are read by the same index as the slots, so each must hold
		// an entry for every filled slot.
		for (int i = 0; i < uiResultSummons.Length; i++)
		{
			if (uiResultSummons[i] != null)
			{
				uiResultSummons[i].Init(resultInfo.summonInfos[i]);
			}
		}
		if (uiResultSummonGrid != null)
		{
			// Asks the NGUI grid to lay out its children again on its next update, after the slots
			// have been reinitialised.
			uiResultSummonGrid.repositionNow = true;
		}
		for (int j = 0; j < uiResultRewards.Length; j++)
		{
			if (uiResultRewards[j] != null)
			{
				uiResultRewards[j].Init(resultInfo.rewardInfos[j]);
			}
		}
		if (uiResultRewardGrid != null)
		{
			uiResultRewardGrid.repositionNow = true;
		}
		// All labels and slots are set before the coroutine starts, so the timed effects run over
		// a filled window.
		StartCoroutine(ShowingWindow(resultInfo));
	}

	private IEnumerator ShowingWindow(NHResultInfo resultInfo)
	{
		// If the user has intimacy info, this waits for that display coroutine to finish;
		// otherwise it pauses one second. Either way the wait comes before any animation plays.
		if (ZenriMex.ArdorServer.MyUser.intimacyInfo != null)
		{
			yield return StartCoroutine(ZenriMex.ArdorServer.MyUser.intimacyInfo.Show());
		}
		else
		{
			yield return new WaitForSeconds(1f);
		}
		// The state info is cleared and then set to play the Victory01 clip once on the owner
		// actor through the AnimAction state.
		CharAnimActionState.sInitStateInfo sInitStateInfo = default(CharAnimActionState.sInitStateInfo);
		sInitStateInfo.Clear();
		sInitStateInfo.animName = "Victory01";
		sInitStateInfo.wrapMode = WrapMode.Once;
		resultInfo.owner.ChangeState(eActorStateID.AnimAction, sInitStateInfo);
		if (uiCharacterLevelUp != null)
		{
			uiCharacterLevelUp.gameObject.SetActive(resultInfo.characterLevelUp);
			if (resultInfo.characterLevelUp)
			{
				// Rewinding before Play restarts the animation from its first frame even if it
				// played for an earlier result.
				uiCharacterLevelUp.Rewind();
				uiCharacterLevelUp.Play();
			}
		}
		if (uiResultCharacterLevelUp != null && resultInfo.characterLevelUp)
		{
			uiResultCharacterLevelUp.Show();
		}
		// The friend-add popup appears only when GetRecommendFriend, given the friend the user
		// played with, returns someone.
		ZenriMex.Friend recommendFriend = ZenriMex.ArdorServer.MyUser.friendlist.GetRecommendFriend(ZenriMex.ArdorServer.MyUser.friendlist.playWithFriendOID);
		if (recommendFriend != null)
		{
			NHGUIPopup<NHPopup_AddFriend>.ShowModal(recommendFriend);
		}
		// Only Normal and Hard have a message. Any other non-zero type leaves the message null, so
		// nothing is shown.
		if (resultInfo.nextDifficultyType != 0)
		{
			string nextDifficultyMessage = null;
			if (resultInfo.nextDifficultyType == ZenriMex.eGameDifficultyType.Normal)
			{
				nextDifficultyMessage = TextLoader.Get(eCommon.SINARIOGAME_NORMAL_OPENDESC);
			}
			else if (resultInfo.nextDifficultyType == ZenriMex.eGameDifficultyType.Hard)
			{
				nextDifficultyMessage = TextLoader.Get(eCommon.SINARIOGAME_HARD_OPENDESC);
			}
			if (nextDifficultyMessage != null)
			{
				yield return NHGUIPopup<NHPopup_SimpleMessage>.ShowModal(nextDifficultyMessage, 5f);
			}
		}
	}

	/// <summary>
	/// Retry, NextStage and Normal are the three eResultGoToTown values sent by the buttons.
	/// Nothing is sent when the message manager instance is absent.
	/// </summary>
	private void OnRetryButtonClick()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ResultGoToTown, eResultGoToTown.Retry, null);
		}
	}

	private void OnNextStageButtonClick()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ResultGoToTown, eResultGoToTown.NextStage, null);
		}
	}

	private void OnConfirmButtonClick()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ResultGoToTown, eResultGoToTown.Normal, null);
		}
	}
}
