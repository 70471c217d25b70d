using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NHScene_Town3D : MonoBehaviour {
	// 케릭 생성 포인트
	public Transform charCreatePoint = null;

	// 메인 카메라
	public Camera mainCamera = null;
	
	// 만들어진 NPC가 들어갈 곳
	public GameObject npcRoot = null;

	// 만들어진 조명이 들어갈 곳
	public GameObject lightRoot = null;

	// Scene Data
	public CarrotPicker carrotPicker = null;


	// Awake is called when the script instance is being loaded.
	protected virtual void Awake()
	{
		NHMessageObjectManager.CreateInstance(transform);
	}
	
	// lobby ui를 올려준다.
	protected IEnumerator AttachTownUI()
	{
		// 다른 씬 덧붙이기: 로비 씬
		NHAssets.LoadLevelAdditive("_TownUI");
		
		// 씬에 Lobby Root 객체가 추가될 때 까지 대기
		//   Scene에 'Lobby3D 객체가 추가 될 때까지 대기.'
		GameObject lobby3D = null;
		// The additive scene appears on a later frame, so the search runs once per frame until the
		// root object exists.
		while( null == lobby3D )
		{
			lobby3D = GameObject.Find("TownUI");
			yield return null;
		}
		
		// NHScene_LobbyUI 반환 대기
		//  - 씬 로딩이 끝나지 않으면, 로빙 씬 로딩. 

		NHScene_TownUI townUI = null;
		// The component may not be present on the first frame the root exists, so this also polls
		// once per frame.
		while( null == townUI )
		{
			townUI = lobby3D.GetComponent<NHScene_TownUI>();
			yield return null;
		}
		
		townUI.Regist3DTown( this );
	}
	public void SetVisibleCamera( bool _bSet )
	{
		mainCamera.enabled = _bSet;
	}
}
