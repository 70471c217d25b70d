using UnityEngine;

/// <summary>
/// 튜토리얼 대상의 파티클 크기 맞춤. 튜토리얼이 enabled 로 켠다 (연출 자체는 프리팹/아트 쪽).
/// </summary>
public class ParticleScale : MonoBehaviour
{
}
