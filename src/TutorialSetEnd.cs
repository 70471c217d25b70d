/*
 * For index 1, makes sure a main camera exists: when Camera.main finds none, it tags the camera
 * named Main Camera. It then runs the town start check. Other indexes only finish.
 */
using UnityEngine;
using ZenriMex;
using System;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class TutorialSetEnd : FsmStateAction
{
	[RequiredField]
	public FsmInt m_Idx;


	public override void OnEnter()
	{
		switch(m_Idx.Value)
		{
		case 1:
		{
			if(Camera.main == null)
			{
				Camera[] arrayCamera = Camera.allCameras;
				
				for(int i = 0 ; i < arrayCamera.Length ; i ++)
				{
					if(arrayCamera[i].name.Equals("Main Camera"))
					{
						arrayCamera[i].tag = "MainCamera";
						break;
					}
				}
			}

			MyQuestMgr.Instance.SetTownSceneStartCheck();
		}
			break;
		}

		Finish();
	}
}
