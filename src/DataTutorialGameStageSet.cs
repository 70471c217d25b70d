/*
 * Adds only a data path to DataStageSet; TableTutorialGameStageSet groups these rows by a packed
 * stage key.
 */
using ZenriMex;


public class DataTutorialGameStageSet : DataStageSet
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Tutorial/TutorialGameStageSet.txt";

	public DataTutorialGameStageSet()
	{
	}

}
