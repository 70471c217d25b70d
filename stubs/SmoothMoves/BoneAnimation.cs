// Stand-in for SmoothMoves: BoneAnimation, the 2D bone animation component, with its animation states, clips and user triggers.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	/// <summary> Called when an animation reaches a user trigger frame. </summary>
	public delegate void UserTriggerDelegate(UserTriggerEvent userTriggerEvent);

	/// <summary> A user trigger reached by an animation; tag names it. </summary>
	public class UserTriggerEvent
	{
		public string tag = "";
	}

	public class AnimationClipSM
	{
		public string name = "";
		public WrapMode wrapMode;
	}

	/// <summary> The play state of one clip of a BoneAnimation. </summary>
	public class AnimationStateSM
	{
		public AnimationClipSM clip = new AnimationClipSM();
		public float length;
		public float speed = 1f;
		public float normalizedSpeed = 1f;
		public float time;
		public WrapMode wrapMode;

		public string name
		{
			get { return clip.name; }
		}
	}

	/// <summary>
	/// Plays the clips of a bone-animated 2D character. The clips come with the animation asset,
	/// which does not exist here, so the component has no states unless they are added to
	/// mAnimationStates; a played clip counts as playing until its length has passed, or for good
	/// when it loops.
	/// </summary>
	public class BoneAnimation : MonoBehaviour
	{
		public List<AnimationStateSM> mAnimationStates = new List<AnimationStateSM>();
		public Color mMeshColor = Color.white;
		public AnimationClipSM clip;

		private AnimationStateSM m_Playing;
		private float m_PlayStartTime;
		private UserTriggerDelegate m_UserTriggerDelegate;
		private Dictionary<Material, Material> m_SwappedMaterials = new Dictionary<Material, Material>();

		/// <summary> The state of the named clip, or null. </summary>
		public AnimationStateSM this[string name]
		{
			get
			{
				int index = GetAnimationClipIndex(name);
				return index < 0 ? null : mAnimationStates[index];
			}
		}

		/// <summary> Index of the named clip in mAnimationStates, or -1. </summary>
		public int GetAnimationClipIndex(string clipName)
		{
			for (int i = 0; i < mAnimationStates.Count; ++i)
			{
				if (mAnimationStates[i].name == clipName)
					return i;
			}
			return -1;
		}

		public bool isPlaying
		{
			get { return m_Playing != null && IsPlaying(m_Playing.name); }
		}

		public bool IsPlaying(string clipName)
		{
			if (m_Playing == null || m_Playing.name != clipName)
				return false;
			if (m_Playing.wrapMode == WrapMode.Loop)
				return true;
			float speed = m_Playing.speed * m_Playing.normalizedSpeed;
			return speed > 0f && (Time.time - m_PlayStartTime) * speed < m_Playing.length;
		}

		public void Play(string clipName)
		{
			m_Playing = this[clipName];
			m_PlayStartTime = Time.time;
			if (m_Playing != null)
			{
				m_Playing.time = 0f;
				clip = m_Playing.clip;
			}
		}

		/// <summary>
		/// Plays the named clip after the current one. The states here hold no frames to wait
		/// through, so it starts at once; the returned state is the caller's to set up.
		/// </summary>
		public AnimationState PlayQueued(string clipName)
		{
			Play(clipName);
			return new AnimationState();
		}

		public void SetMeshColor(Color color)
		{
			mMeshColor = color;
		}

		public void RegisterUserTriggerDelegate(UserTriggerDelegate userTriggerDelegate)
		{
			m_UserTriggerDelegate += userTriggerDelegate;
		}

		/// <summary> Draws with swapMaterial wherever originalMaterial was used. </summary>
		public void SwapMaterial(Material originalMaterial, Material swapMaterial)
		{
			m_SwappedMaterials[originalMaterial] = swapMaterial;
		}
	}
}
