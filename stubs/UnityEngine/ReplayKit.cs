// Stand-in for the Unity engine: UnityEngine.iOS.ReplayKit. No screen recording exists here.
namespace UnityEngine.iOS
{
	public static class ReplayKit
	{
		public static bool recordingAvailable { get { return false; } }

		public static void Preview() { }
		public static void Discard() { }
	}
}
