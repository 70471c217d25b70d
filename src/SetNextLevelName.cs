/*
 * Switches to in-game mode, stores the level name in LoadLevel.loadingLveelNmae, and loads the
 * scene named Loading. It never calls Finish.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class SetNextLevelName : FsmStateAction
{
	[RequiredField]
	public FsmString m_LevelName;

	public override void OnEnter()
	{
		 ZenriMexMgr.ModeID = ClientMode.InGame;
		LoadLevel.loadingLveelNmae = m_LevelName.Value;
		Application.LoadLevel("Loading");
	}
}
