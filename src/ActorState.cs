using System.Text;
using UnityEngine;

/// <summary>
/// Actor 의 상태(FSM) 기반 클래스. Actor.AddState 로 등록되고 Actor.ChangeState 가
/// 이전 상태의 OnDestroy 와 새 상태의 InitState 를 부릅니다.
/// </summary>
public abstract class ActorState
{
	/// <summary>상태들이 로그/패킷 문자열을 만들 때 같이 쓰는 StringBuilder.</summary>
	protected static StringBuilder m_StrBuilder = new StringBuilder();

	/// <summary>이 상태를 가진 Actor.</summary>
	protected Actor m_MomActor;

	/// <summary>이 상태에서 진행 중인 PlayMaker 액션 (끝날 때 Finish 합니다).</summary>
	protected HutongGames.PlayMaker.FsmStateAction m_FsmAction = null;

	public void SetMomActor(Actor momActor)
	{
		m_MomActor = momActor;
	}

	public virtual eActorStateID GetStateID()
	{
		return eActorStateID.None;
	}

	public virtual void InitState(eActorStateID oldState)
	{
	}

	public virtual void InitState(eActorStateID oldState, object arg1, object arg2)
	{
		InitState(oldState);
	}

	public virtual void OnDestroy(eActorStateID changingState)
	{
	}

	/// <summary>상태를 다른 클라이언트에 동기화합니다.</summary>
	public virtual void SendStateSync()
	{
	}
}
