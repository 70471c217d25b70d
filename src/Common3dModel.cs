using UnityEngine;

/// <summary>
/// 
/// 이 스크립트를 붙이는 이유 
/// -> Night_Mare 캐릭터에 애니메이션 이팩트를 넣기 위해서는 
///     지정된 함수와 매핑을 시켜줘야 이팩트를 사용할 수 있습니다. 
///   그래서 애니메이션 Clip 들과 매핑할 함수를 붙여주어야 합니다. 
/// </summary>

public class Common3dModel : MonoBehaviour {

    /// <summary>
    /// Trigur Animation List~
    /// triger....
    /// </summary>
	public void AnimationTriger(string TrigerName) 
    {		
    }

    /// <summary>
    /// Trigur Animation List~
    /// Sound....
    /// </summary>
	public void AnimationSoundTriger(string TrigerName) 
    {
    }
	
	/// <summary>
	/// Trigur Animation List~
	/// Attack....
	/// </summary>
	public void AnimationAttackTriger() 
	{
    }
}
