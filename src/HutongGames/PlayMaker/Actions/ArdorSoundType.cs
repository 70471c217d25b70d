/*
 * Sound category: Effect is 0, which is also the default, and BGM is 1.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public enum ArdorSoundType
	{
		Effect = 0,
		BGM,
	}
}
