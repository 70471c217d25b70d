using UnityEngine;
using SmoothMoves;

/// <summary>
/// 소환수 SM(SmoothMoves 본 애니메이션) 오브젝트에 붙는 컴포넌트. 같은 오브젝트나 자식의 BoneAnimation 을 재생한다.
/// </summary>
public class NHBoneAnimation : MonoBehaviour
{
	protected BoneAnimation boneAnimation;

	protected BoneAnimation BoneAnim
	{
		get
		{
			if (boneAnimation == null)
				boneAnimation = GetComponentInChildren<BoneAnimation>();
			return boneAnimation;
		}
	}

	/// <summary>
	/// 부모 아래 localPos 에 놓는다.
	/// </summary>
	public void Init(Vector3 localPos)
	{
		transform.localPosition = localPos;
		boneAnimation = GetComponentInChildren<BoneAnimation>();
	}

	/// <summary>
	/// 클립을 wrapMode 로 startTime 부터 재생한다. 같은 클립이 재생 중이면 restart 일 때만 처음부터 다시 재생한다.
	/// fadeLength 는 이전 클립과 섞는 시간 (섞기는 하지 않는다).
	/// </summary>
	public void Play(string clipName, WrapMode wrapMode, float startTime, float fadeLength, bool restart = false)
	{
		BoneAnimation anim = BoneAnim;
		if (anim == null)
			return;

		if (!restart && anim.IsPlaying(clipName))
			return;

		AnimationStateSM state = anim[clipName];
		if (state != null)
			state.wrapMode = wrapMode;

		anim.Play(clipName);

		if (state != null)
			state.time = startTime;
	}

	public bool IsPlaying(string clipName)
	{
		BoneAnimation anim = BoneAnim;
		return anim != null && anim.IsPlaying(clipName);
	}
}
