/*
 * Sends the tutorial index to the server as a byte and finishes at once. The cast keeps only the
 * low 8 bits, so 256 becomes 0.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class SaveTutorialLevel : FsmStateAction
{
	[RequiredField]
	public FsmInt m_Idx;


	public override void OnEnter()
	{
		ArdorServerCaller.Instance.C2S_TutoralSave((byte)m_Idx.Value);

		Finish();
	}
}
