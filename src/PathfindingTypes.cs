/*
 * Declares callback signatures for path, node, graph, scan and progress events, and enums for
 * connection kind, graph debug display, update threading, heuristic, path completion, logging and
 * path lifecycle, all typed against the Pathfinding namespace and AstarPath.
 */
using UnityEngine;

/// <summary>
/// Receives the path and the current position, and returns an array of points.
/// </summary>
public delegate Vector3[] GetNextTargetDelegate(Pathfinding.Path p, Vector3 currentPosition);

public delegate void NodeDelegate(Pathfinding.GraphNode node);

public delegate void OnGraphDelegate(Pathfinding.NavGraph graph);

public delegate void OnPathDelegate(Pathfinding.Path p);

public delegate void OnScanDelegate(AstarPath script);

public delegate void OnScanStatus(Pathfinding.Progress progress);

public delegate void OnVoidDelegate();

public enum ConnectionType
{
    Connection = 0,
    ModifyNode,
}

public enum GraphDebugMode
{
    Areas = 0,
    G,
    H,
    F,
    Penalty,
    Connections,
    Tags,
}

public enum GraphUpdateThreading
{
    UnityThread = 0,
    SeparateThread,
    SeparateAndUnityInit,
}

public enum Heuristic
{
    Manhattan = 0,
    DiagonalManhattan,
    Euclidean,
    None,
}

public enum PathCompleteState
{
    NotCalculated = 0,
    Error,
    Complete,
    Partial,
}

public enum PathLog
{
    None = 0,
    Normal,
    Heavy,
    InGame,
    OnlyErrors,
}

public enum PathState
{
    Created = 0,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned,
}
