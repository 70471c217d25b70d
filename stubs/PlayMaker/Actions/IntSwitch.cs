// Stand-in for PlayMaker: the stock action IntSwitch (HutongGames.PlayMaker.Actions).
namespace HutongGames.PlayMaker.Actions
{
	/// <summary> Sends the event of the first compareTo value that equals an int variable. </summary>
	public class IntSwitch : FsmStateAction
	{
		public FsmInt[] compareTo = new FsmInt[0];
	}
}
