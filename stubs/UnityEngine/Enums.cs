// Stand-in for the Unity engine: the enums the scripts name (Unity's values).
namespace UnityEngine
{
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum Space { World = 0, Self = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
	public enum TextAnchor { MiddleLeft = 3 }
	public enum QualityLevel { Fast = 1, Simple = 2, Good = 3 }
	public enum FullScreenMovieControlMode { Hidden = 3 }
	public enum FullScreenMovieScalingMode { Fill = 3 }
	public enum RenderTextureFormat { ARGB32 = 0 }
	/// <summary>
	/// There are no members here, unlike Unity's FogMode, which has Linear, Exponential and
	/// ExponentialSquared.
	/// </summary>
	public enum FogMode { }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { None = 0, Escape = 27 }
	public enum EventType { KeyDown = 4, KeyUp = 5 }
}
