/*
 * Holds the handlers that gacha animation clips call as events. Two of them forward to the
 * InStoreGachaEffect, and three spawn particle prefabs at the Target transforms.
 */
using UnityEngine;

public class InStoreGachaAnimkey : MonoBehaviour {
	public InStoreGachaEffect effect;
	public Transform[] Target;
	public GameObject[] Particle;

	#region === Custom Method
	/// <summary>
	/// Returns when no StaticUIMachine exists; otherwise clears the effect's saved gacha result.
	/// </summary>
	void _CallByResultView(){
		if(UIStateMachine.StaticUIMachine == null)	return;
		if(effect != null) effect.CallByReultView();
	}

	/// <summary>
	/// Hides the effect object instead of destroying it, so it can be shown again.
	/// </summary>
	void _DestroyAnim(){
		if(UIStateMachine.StaticUIMachine == null)	return;
		if(effect != null) NGUITools.SetActive(effect.gameObject, false);
	}
	#endregion

	#region === AnimationClip Event Method
	/// <summary>
	/// Particle Effect, FX_Gacha Script play
	/// </summary>
	public void Particle_1(){
		if(Particle[0] != null){
			// Spawns one unit in front of Target[0], moves every child onto this object's layer
			// and sets the FX level to Rank minus 4; for example, rank 6 gives level 2.
			FX_Gacha _fx = (GameObject.Instantiate(Particle[0], Target[0].position+Vector3.forward, Quaternion.identity) as GameObject).GetComponent<FX_Gacha>();
			if(_fx != null && effect.EffectSum != null){
				Transform[] all = _fx.GetComponentsInChildren<Transform>();
				for(byte i = 0 ; i < all.Length ; i++)	all[i].gameObject.layer = gameObject.layer;
				_fx.SetLevel(effect.EffectSum.Rank-4);
			}
		}
	}
	/// <summary>
	/// Particle Effect only play
	/// </summary>
	public void Particle_2(){
		if(Particle[1] != null){
			// Particle_2 and Particle_3 both spawn at Target[1] and set only the root object's
			// layer, not its children's.
			GameObject ga = GameObject.Instantiate(Particle[1], Target[1].position, Quaternion.identity) as GameObject;
			ga.layer = Target[1].gameObject.layer;
		}
	}
	/// <summary>
	/// Particle Effect only play
	/// </summary>
	public void Particle_3(){
		if(Particle[2] != null){
			GameObject ga = GameObject.Instantiate(Particle[2], Target[1].position, Quaternion.identity) as GameObject;
			ga.layer = Target[1].gameObject.layer;

		}
	}
	#endregion			//AnimationClip Event Method

}
