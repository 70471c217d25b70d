/*
 * Maps a shared latency value onto one of several gauge objects and replays that gauge's tweens
 * whenever the latency changes. Writing the static latency property raises the static onAck event.
 * Every live instance subscribes to that event in Awake and unsubscribes in OnDestroy, so a single
 * write refreshes all gauges. Each instance then recomputes the static level and normalized values
 * from its own thresholds, shows only the gauge at that level and caches the gauge's tweeners by
 * level.
 */
using System;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_PingGauge : MonoBehaviour
{
	public GameObject[] uiGuages;
	public static Action onAck;
	private static uint _oldLatency;
	private static uint _latency;
	/// <summary>
	/// Upper bounds, ascending, checked in order; latencyRanges[i] is the highest latency that
	/// still counts as level i.
	/// </summary>
	public int[] latencyRanges = new int[]
	{
		50,
		90,
		120,
		140,
		150
	};
	/// <summary>
	/// Holds only non-empty tweener arrays, so a gauge without tweeners is queried again on each
	/// update.
	/// </summary>
	private Dictionary<int, UITweener[]> tweenDict = new Dictionary<int, UITweener[]>();
	public static uint latency
	{
		get
		{
			return NHGUIItem_PingGauge._latency;
		}
        set
        {
            NHGUIItem_PingGauge._latency = value;
            // _oldLatency only advances while someone is subscribed, so a value written with no
            // listeners still fires once a listener exists and the value is written again.
            if (NHGUIItem_PingGauge._oldLatency != NHGUIItem_PingGauge._latency && NHGUIItem_PingGauge.onAck != null)
            {
                NHGUIItem_PingGauge._oldLatency = NHGUIItem_PingGauge._latency;
                NHGUIItem_PingGauge.onAck();
            }
        }
	}
	public static int level
	{
		get;
		private set;
	}
	public static float normalized
	{
		get;
		private set;
	}
	private void Awake()
	{
		NHGUIItem_PingGauge.onAck = (Action)Delegate.Combine(NHGUIItem_PingGauge.onAck, new Action(this.OnUpdateLatency));
		// Runs once immediately so the gauge reflects the current latency before any change
		// arrives.
		this.OnUpdateLatency();
	}
	private void OnDestroy()
	{
		NHGUIItem_PingGauge.onAck = (Action)Delegate.Remove(NHGUIItem_PingGauge.onAck, new Action(this.OnUpdateLatency));
	}
	private void OnUpdateLatency()
	{
		int num = this.latencyRanges.Length;
		NHGUIItem_PingGauge.level = num - 1;
		NHGUIItem_PingGauge.normalized = 1f;
		// Level is the first threshold at or above the latency, else the last index; e.g. 100
		// gives level 2 and normalized 2/5 = 0.4, while 200 gives level 4 and 0.8.
		for (int i = 0; i < num; i++)
		{
			if (NHGUIItem_PingGauge.latency <= (uint)((long)this.latencyRanges[i]))
			{
				NHGUIItem_PingGauge.level = i;
				break;
			}
		}
		NHGUIItem_PingGauge.normalized = (float)NHGUIItem_PingGauge.level / (float)num;
		if (this.uiGuages != null)
		{
			int j = 0;
			int num2 = this.uiGuages.Length;
			while (j < num2)
			{
				this.uiGuages[j].SetActive(false);
				j++;
			}
			// With fewer gauges than the level, every gauge stays hidden.
			if (this.uiGuages.Length > NHGUIItem_PingGauge.level)
			{
				UITweener[] uITweener = null;
				if (this.tweenDict.ContainsKey(NHGUIItem_PingGauge.level))
				{
					uITweener = this.tweenDict[NHGUIItem_PingGauge.level];
				}
				else
				{
					uITweener = this.uiGuages[NHGUIItem_PingGauge.level].GetComponents<UITweener>();
					if (uITweener != null && uITweener.Length > 0)
					{
						this.tweenDict[NHGUIItem_PingGauge.level] = uITweener;
					}
					else
					{
						uITweener = null;
					}
				}
				this.uiGuages[NHGUIItem_PingGauge.level].SetActive(true);
				if (uITweener != null)
				{
					int k = 0;
					int num3 = uITweener.Length;
					while (k < num3)
					{
						UITweener uITweener2 = uITweener[k];
						// Rewinding before playing makes each update restart the animation rather
						// than continue it.
						uITweener2.ResetToBeginning();
						uITweener2.PlayForward();
						k++;
					}
				}
			}
		}
	}
}
