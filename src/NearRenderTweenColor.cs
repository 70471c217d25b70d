using UnityEngine;

/// <summary>
/// 튜토리얼 대상 근처의 렌더러 색을 깜빡이는 연출. 튜토리얼이 enabled 로 켠다 (연출 자체는 프리팹/아트 쪽).
/// </summary>
public class NearRenderTweenColor : MonoBehaviour
{
}
