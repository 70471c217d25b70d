using UnityEngine;
using ProtoData;
using ZenriMex;

/// <summary>
/// 스토어 가챠 패키지 이펙트 제어.
/// </summary>
public class InStoreGachaEffect : MonoBehaviour{
	
	/// <summary>
	/// Plays the gacha reveal for a summon or an item and keeps that result for the clip events.
	/// </summary>
	[HideInInspector]
	public Container_Store store;

	//Save 가챠
	Item saveItem;
	Summons saveSummon;

	/// <summary>
	/// Target
	/// </summary>
	public Transform Target;
	
	/// <summary>
	/// GameObject
	/// </summary>
	public GameObject Particle;

	public Animation[] GachaAnim;
	
	public Animation RankAnim;
	
	public AnimationClip[] RankAnimClip;
	
	[Range(1,7)]
	public int Rank;

	public UIWidget[] RankSGroup;
	
	//Gacha 사용.
	public Summons EffectSum{
		get{ return saveSummon; }
	}

	#region === Mono Method
	/// <summary>
	/// With no UI state machine, enabling plays the Inspector Rank directly, as a preview.
	/// </summary>
	void OnEnable(){
		if(UIStateMachine.StaticUIMachine == null){
			// Ranks below 6 hide the RankSGroup widgets; only ranks 6 and 7 show them.
			if(Rank < 6){
				for(byte i = 0 ; i < RankSGroup.Length ; i++)	RankSGroup[i].alpha = 0f;
			}
			FirstParticleFunc();
			GachaAnimationFunc(Rank);
		}
	}
	#endregion

	#region === Custom Method
	/// <summary>
	/// Sets the animation function.
	/// 이펙트 실행 함수.
	/// </summary>
	/// <param name="s">S.</param>
	/// <param name="i">The index.</param>
	public void SetAnimFunc(Summons s = null, Item i = null){
		NGUITools.SetActive(gameObject, true);


		if(UIStateMachine.StaticUIMachine != null){
			UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(true);	//OFF하면서 Resume
		}

		// Earlier results are cleared so an older summon is never passed to the particle events.
		saveSummon = null;saveItem = null;
		FirstParticleFunc();

		if(s != null){ 
			if(s.Rank < 6){
				for(byte j = 0 ; j < RankSGroup.Length ; j++)	RankSGroup[j].alpha = 0f;
			}
			else{
				for(byte j = 0 ; j < RankSGroup.Length ; j++)	RankSGroup[j].alpha = 1f;
			}
			saveSummon = s;
			GachaAnimationFunc(s.Rank);
		}
		else if(i != null){
			saveItem = i;
			ItemProtoInfo infoItem = ItemProto.GetItemInfo(i.KindID);
			// Items use their grade as rank, so grades must also lie in 1..RankAnimClip.Length.
			GachaAnimationFunc (infoItem.m_Grade);
		}
	}
	/// <summary>
	/// Gacha Animation Func
	/// </summary>
	/// <param name="Rank"></param>
	private void GachaAnimationFunc(int Rank){
		for(byte i = 0 ; i < GachaAnim.Length ; i++)
			GachaAnim[i].PlayQueued(GachaAnim[i].clip.name, QueueMode.PlayNow);
		// Rank is 1-based: rank 1 plays RankAnimClip[0].
		RankAnim.PlayQueued(RankAnimClip[Rank - 1].name, QueueMode.PlayNow);
	}
	/// <summary>
	/// Calls the by reult view.
	/// </summary>
	public void CallByReultView(){
		saveSummon = null;saveItem = null;
	}
	/// <summary>
	/// Firsts the particle func.
	/// </summary>
	private void FirstParticleFunc(){
		Transform[] all = (GameObject.Instantiate(Particle, Target.position+Vector3.forward, Quaternion.identity) as GameObject).GetComponentsInChildren<Transform>();
		for(byte i = 0 ; i < all.Length ; i++)	all[i].gameObject.layer = gameObject.layer;
	}
	#endregion  //Custom Method - Animation
}
