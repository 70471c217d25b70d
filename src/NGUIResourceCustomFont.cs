using UnityEngine;

/// <summary>
/// 언어별 글꼴을 쓴 UI 프리팹을 가리키는 에셋 (NHMainUIPath 의 경로로 읽는다). Label 이 그 프리팹이다.
/// </summary>
public class NGUIResourceCustomFont : MonoBehaviour
{
	public GameObject Label;
}
