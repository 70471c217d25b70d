using UnityEngine;

/// <summary>
/// MonoBehaviour 에서 바로 NHMonoAction 체인을 만든다: this.MonoAction().WaitForSingleFrame().DoAction(...).Done()
/// </summary>
public static class NHMonoActionExtension
{
	public static NHMonoAction MonoAction(this MonoBehaviour mono)
	{
		return NHMonoAction.Target(mono);
	}
}
