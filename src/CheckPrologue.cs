/*
 * When tutorial 1 is incomplete, waits until the UI state machine has a town or game menu, loads a
 * prologue prefab variant from an asset bundle or a file path, spawns it at the origin and
 * switches that menu to the story state. A cleared tutorial game selects variant 2; otherwise a
 * static flag lets variant 1 start only once per run.
 */
using System.Collections;
using System.Text;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class CheckPrologue : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives this component and blocks a second start of variant 1.
	/// </summary>
	static bool m_bMakePrefab = false;
	
    StringBuilder strBuilder = new StringBuilder();
	
	
	
	// Use this for initialization
	void Start () 
	{
		if( ZenriMexMgr.MyUser.tutorialSave.isComplteTutorial( 1 ) == false ) {
			if( GlobalData.Instance.m_bTutorialGameClear == true ) {
				GlobalData.Instance.m_bTutorialGameClear = false;
				// The coroutine argument picks the prefab suffix, so 2 gives NP001-B-02.
				StartCoroutine("CheckTownUI" , 2 );
			}
			else if( m_bMakePrefab == false ) {
				m_bMakePrefab = true;
				StartCoroutine("CheckTownUI" , 1 );
			}			
		}
	}
		
	IEnumerator CheckTownUI( int i )
	{
		UIStateMachine state = null;
		while (true) 
		{
			if( UIStateMachine.StaticUIMachine != null ) {
				if( UIStateMachine.StaticUIMachine.TownUI != null ) {
					// TownUI wins over GameUI when both are set.
					state = UIStateMachine.StaticUIMachine.TownUI;
				}
				else if( UIStateMachine.StaticUIMachine.GameUI != null ) {
					state = UIStateMachine.StaticUIMachine.GameUI;
				}
								
				// Stops once the machine exists and one of its menus is set.
				if( state != null ) {
					break;
				}
			}
				
			yield return null;
		}
		
		GameObject Prefab = null;
		// Empties the builder before the name is formatted.
		strBuilder.Length = 0;
		if ( BundleDownLoader.isUseBundle == true)
		{
			strBuilder.AppendFormat("NP001-B-0{0}", i );
					
			AssetBundle bundle = BundleDownLoader.GetBundleFromFile( "Prefab_Quest.assetBundle" );
			Prefab = bundle.Load(strBuilder.ToString(), typeof(GameObject)) as GameObject ;
		}
		else
		{
			strBuilder.AppendFormat( cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Quest/NP001-B-0{0}.prefab",i );
			
			Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
		}
		
		GameObject ob = Instantiate( Prefab , Vector3.zero , Quaternion.identity) as GameObject;
		
		// Uses the menu found while polling.
		state.CheageMenuState( eUIState.Common_Story, null, null );
	}
}
