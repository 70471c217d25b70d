/*
 * Four modes numbered 0 to 3, with None as the default value.
 */
using UnityEngine;
using System;

namespace Pathfinding {
	public enum HeuristicOptimizationMode {
		None,
		Random,
		RandomSpreadOut,
		Custom
	}
}
