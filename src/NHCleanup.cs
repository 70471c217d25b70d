using UnityEngine;
using System;

public class NHCleanup : MonoBehaviour
{
	// Leave a note : we've done cleanup.
	public static bool isDone = false;

	static NHCleanup()
	{
	}

	// Start cleanup.
    public static void Cleanup()
	{
		isDone = false;
		// The loaded scene is expected to hold an NHCleanup, whose Awake does the work.
		Application.LoadLevel( "Cleanup" );
	}

	void Awake()
	{
		BundleDownLoader.UnloadAllUnusedAssets();
		// Runs after unloading so that memory freed by the unloaded assets is reclaimed too.
		GC.Collect( GC.MaxGeneration, GCCollectionMode.Forced );
		isDone = true;
	}

}
