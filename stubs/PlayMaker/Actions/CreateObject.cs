// Stand-in for PlayMaker: the action CreateObject (HutongGames.PlayMaker.Actions) as this project edited it, with PreLoad.
namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Creates a GameObject from a prefab when its state is entered. PreLoad loads the prefab
	/// ahead of time; the prefab is named in the FSM asset, which does not exist here, so there is
	/// nothing to load.
	/// </summary>
	public class CreateObject : FsmStateAction
	{
		public void PreLoad()
		{
		}
	}
}
