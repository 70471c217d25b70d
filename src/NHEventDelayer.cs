using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rate limit by key: Pass lets an event through only when the given time has passed since the
/// last event it let through with the same key. Real time is used, so a paused game still counts.
/// </summary>
public static class NHEventDelayer
{
	static Dictionary<string, float> lastPassTimes = new Dictionary<string, float>();

	public static bool Pass(string key, float delaySeconds)
	{
		float now = Time.realtimeSinceStartup;
		float lastTime;
		if (lastPassTimes.TryGetValue(key, out lastTime) && now - lastTime < delaySeconds)
			return false;

		lastPassTimes[key] = now;
		return true;
	}
}
